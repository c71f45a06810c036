/*
 * Shows one outgoing document's attachment links and a preview frame after checking a hashed query
 * string. Page_Load reads two ids and a hash, then recomputes the hash from both ids and the
 * session id. It asks sGiden2Sube2 for the document id that belongs to these ids and the current
 * user, then loads that document's attachments. For each attachment it writes a link and a
 * download icon into a literal, and it points the frame at a file handler.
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


public class gidenevrak_detay_ozl : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
	
	protected System.Web.UI.WebControls.Literal ge_dosya_ekleri;
	
	protected System.Web.UI.HtmlControls.HtmlGenericControl frmonizle;
	
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	
	protected void Page_Load(object sender, EventArgs e) {
		nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();
		if (uinf == null) {
			Response.Redirect("ivldusr.aspx");
		}
		// Exactly three query keys are accepted: the two ids and the hash.
		if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3) {
			Response.Redirect("timeout.aspx?@=6");
		}
		int gisbID = 0;
		int msgID = 0;
		string hash = "";
		try {
			gisbID = Convert.ToInt32(Request.QueryString["@"].ToString());
			msgID = Convert.ToInt32(Request.QueryString["@@"].ToString());
			hash = Request.QueryString["@@@"].ToString();
		} catch {
			Response.Redirect("timeout.aspx?@=7");
		}
		// The hash joins both ids with the session id and a fixed string. Response.Redirect ends
		// the request, so nothing is loaded on a mismatch.
		if (fscls.ixfx.Str2SHA(gisbID.ToString() + msgID.ToString() + uinf.sesID + "gI*1_@9.") != hash) {
			Response.Redirect("timeout.aspx?@=5");
		}
		
		object[] values = new object[2];
		int evrakID = 0;
		nsAlnovia.gdba db = new nsAlnovia.gdba();
		db.ClearParams();
		db.NewParam("@gisbID", gisbID, "");
		db.NewParam("@msgID", msgID, "");
		db.NewParam("@usrID", uinf.UserID, "");
		db.GetValues("sGiden2Sube2", "giEvrakID, edosyaAdiMD5", ref values, nsAlnovia.SQLObjectType.StoredProcedure);
		// db is disposed before redirecting, because the redirect ends the request and the later
		// Dispose call would never run.
		if (values == null || values.Length != 2) {
			db.Dispose();
			Response.Redirect("timeout.aspx?@=8");
		}
		
		DataTable attachments = new DataTable();
		evrakID = Convert.ToInt32(values[0]);
		db.ClearParams();
		db.FillObj<DataTable>(ref attachments, "sgiDosyaEkleri", "", false,
			new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, Convert.ToInt32(values[0])) });
		db.Dispose();
		
		// With no attachment rows, the literal is hidden and only the preview frame remains.
		if (attachments != null && attachments.Rows.Count > 0) {
			ge_dosya_ekleri.Text = "<br /><br /><b>Dosya Ekleri</b>:&nbsp;";
			string linkFormat = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";
			foreach (DataRow row in attachments.Rows) {
				string script = nsStcCls.StcCls.ppareFileScript(3, evrakID, Convert.ToInt32(row[0]), uinf.sesID);
				// row[0] is the attachment id passed to the script builder, row[1] is the shown
				// name and row[2] is the title, both HTML-encoded. The icon's script inserts
				// "ex=1&" after "ashx?", so "f.ashx?a=1" becomes "f.ashx?ex=1&a=1".
				ge_dosya_ekleri.Text += string.Format(linkFormat, script, HttpUtility.HtmlEncode(row[2].ToString()), HttpUtility.HtmlEncode(row[1].ToString()), script.Replace("ashx?", "ashx?ex=1&"));
			}
			attachments.Dispose();
			ge_dosya_ekleri.Text += "<hr size=\"1\" />";
		} else {
			ge_dosya_ekleri.Visible = false;
		}
		
		// The preview handler needs its own hash built over type 8, document id, gisbID and
		// session, "|"-separated, in that order.
		frmonizle.Attributes["src"] = "prepareFile.ashx?@=8&@@=" + evrakID.ToString() + "&@@@=" + gisbID.ToString() + "&@@@@="
			+ fscls.ixfx.Str2SHA("8|" + evrakID.ToString() + "|" + gisbID.ToString() + "|" + uinf.sesID + "fl#*dl1g_" + fscls.ixfx.lnk);
	}
	
	public gidenevrak_detay_ozl() {
	}
}
