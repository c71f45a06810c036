/*
 * Lets a user add and delete text-matching rules that belong to one mail configuration, whose id
 * arrives in the query string. Page_Load checks the user and the page permissions. On the first
 * load it also reads the id and a hash, recomputes the hash from the id and the session id, and
 * fills the rule grid and both rule dropdowns. The id is kept in view state through mrid, so the
 * save and delete postbacks reuse it without reading the query string again. After a successful
 * change, both handlers reload the grid from the same stored procedure.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using dsShemaTableAdapters;
using System.Data;
using System.Web.Profile;


public class Eml_Filter_edit : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
	
	private nsUser.UserInf uinf;
	
	private nsTmpTbl.PagePermission2User pp2u;
	
	protected System.Web.UI.WebControls.HiddenField formstatus;
	
	protected System.Web.UI.WebControls.Literal lblerrr;
	
	protected System.Web.UI.WebControls.Button btnYeni;
	
	protected System.Web.UI.WebControls.Button btnKaydet;
	
	protected System.Web.UI.WebControls.TextBox txtRuleWord;
	
	protected System.Web.UI.WebControls.DropDownList drpRuleType;
	
	protected System.Web.UI.WebControls.DropDownList drpRuleProcess;
	
	protected System.Web.UI.WebControls.GridView GridView1;
	
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	
	/// <summary>
	/// Stored in view state so it survives postbacks. It reads as -1 until the first load has
	/// parsed the id from the query string.
	/// </summary>
	private int mrid {
		get {
			if (this.ViewState["mrid"] == null) {
				return -1;
			}
			return Convert.ToInt32(this.ViewState["mrid"].ToString());
		}
		set {
			this.ViewState["mrid"] = value;
		}
	}
	
	protected void Page_Load(object sender, EventArgs e) {
		uinf = nsUser.GetUserInf.GetUsrInf();
		if (uinf == null) {
			Response.Redirect("ivldusr.aspx");
		}
		// Permissions are looked up under another page's name, so this page follows that page's
		// rights. Both the enter right and the insert right are required.
		pp2u = new nsUser.PgScrt().getPagePermissions("SmsEmailCnf.aspx", uinf.UserID, uinf.usrGropPermsId);
		if (!pp2u.idEnter || !pp2u.idIns) {
			Response.Redirect("timeout.aspx?@=4");
		}
		// Cleared on every request so that an error status from an earlier postback is not shown
		// again.
		formstatus.Value = "";
		if (!IsPostBack) {
			string hash = string.Empty;
			// Exactly two query keys are accepted: "@" carries the id and "@@" carries the hash.
			if (!Request.QueryString.HasKeys() || Request.QueryString.Keys.Count != 2) {
				Response.Redirect("timeout.aspx?@=6");
			}
			try {
				mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
				hash = Request.QueryString["@@"].ToString();
			} catch {
				Response.Redirect("timeout.aspx?@=7");
			}
			// The expected hash joins the id with the session id and a fixed string, so a link
			// matches only within the session it was built for. Response.Redirect ends the
			// request, so nothing is loaded on a mismatch.
			if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "+W?1*0x") != hash) {
				Response.Redirect("timeout.aspx?@=5");
			}
			using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
				db.FillObj<GridView>(ref GridView1, "sInboxMailRules", "", false,
					new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@MailConfigID", SqlDbType.Int, mrid) });
				db.ClearParams();
				db.FillObj<DropDownList>(ref drpRuleType, "sInboxrlTypes", "", false, new nsAlnovia.NewSqlParam[0]);
				db.FillObj<DropDownList>(ref drpRuleProcess, "sInboxrlProcess", "", false, new nsAlnovia.NewSqlParam[0]);
			}
		}
	}
	
	protected void btnYeni_Click(object sender, EventArgs e) {
		txtRuleWord.Text = "";
		txtRuleWord.Focus();
	}
	
	protected void btnKaydet_Click(object sender, EventArgs e) {
		short ruleType = -1;
		short ruleProcess = -1;
		// Single quotes become spaces before trimming. For example, " O'Brien " becomes "O Brien",
		// which is 7 characters long.
		txtRuleWord.Text = txtRuleWord.Text.Replace('\'', ' ').Trim();
		formstatus.Value = "";
		// If either selected value is empty or is not a short integer, the -1 default stays and
		// the check below rejects it.
		try {
			ruleType = Convert.ToInt16(drpRuleType.SelectedValue);
			ruleProcess = Convert.ToInt16(drpRuleProcess.SelectedValue);
		} catch {
		}
		// The rule word must have at least 7 characters after cleaning. For example, "abc def"
		// passes and "abcdef" fails.
		if (ruleType == -1 || ruleProcess == -1 || txtRuleWord.Text.Length < 7) {
			formstatus.Value = "1";
			lblerrr.Text = "Gerekli alanları doldurunuz!";
			return;
		}
		using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
			db.NewParam("@MailConfigID", mrid, "");
			db.NewParam("@RuleWord", txtRuleWord.Text, "");
			db.NewParam("@RuleType", ruleType, "");
			db.NewParam("@RuleProcess", ruleProcess, "");
			nsAlnovia.ExType result = db.ExcQuery("iInboxMailRules", nsAlnovia.SQLReturnType.ReturnValue, 1);
			// A return value of -1 is treated as a failure, the same as an execution error.
			if (!result.NoError || result.ReturnVal == -1) {
				formstatus.Value = "1";
				lblerrr.Text = "İşlem gerçekleştirilemedi!";
			} else {
				txtRuleWord.Text = "";
				db.ClearParams();
				db.FillObj<GridView>(ref GridView1, "sInboxMailRules", "", false,
					new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@MailConfigID", SqlDbType.Int, mrid) });
			}
		}
	}
	
	protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e) {
		object ruleId = e.CommandArgument;
		// Deleting needs a command argument, the "dlt" command name and the delete right. Without
		// all three the event does nothing.
		if (ruleId != null && e.CommandName == "dlt" && pp2u.idDel) {
			using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
				db.NewParam("@RuleID", Convert.ToInt32(ruleId), "");
				db.NewParam("@urid", uinf.UserID, "");
				db.NewParam("@userIP", Request.UserHostAddress, "");
				nsAlnovia.ExType result = db.ExcQuery("dInboxMailRules", nsAlnovia.SQLReturnType.ReturnValue, 1);
				if (!result.NoError || result.ReturnVal == -1) {
					formstatus.Value = "1";
					lblerrr.Text = "İşlem gerçekleştirilemedi!";
				} else if (result.ReturnVal == 0) {
					formstatus.Value = "1";
					lblerrr.Text = "Kayıt bulunamadı !";
				} else {
					db.ClearParams();
					db.FillObj<GridView>(ref GridView1, "sInboxMailRules", "", false,
						new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@MailConfigID", SqlDbType.Int, mrid) });
				}
			}
		}
	}
	
	public Eml_Filter_edit() {
	}
}
