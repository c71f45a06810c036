#pragma warning disable 1591

using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/// <summary>
/// KullaniciTipleri class.
/// </summary>
public partial class KullaniciTipleri : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Current user, loaded again on every request.
    /// </summary>
    private nsUser.UserInf uinf;
    
    /// <summary>
    /// Page permissions of the current user, read on every request. Row binding and deletes use
    /// idEdt and idDel from it.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;
    
    /// <summary>
    /// formstatus control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    
    /// <summary>
    /// lblerrr control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    /// <summary>
    /// btnyenile control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btnyenile;
    
    /// <summary>
    /// btnyeni control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btnyeni;
    
    /// <summary>
    /// GridView1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.GridView GridView1;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Kept in ViewState under the key "sx". It reads false when the key was never set.
    /// </summary>
    private bool isystemuser {
        get {
            if (ViewState["sx"] == null) {
                return false;
            }
            return Convert.ToBoolean(ViewState["sx"]);
        }
        set {
            ViewState["sx"] = value;
        }
    }
    
    /// <summary>
    /// lblerrr is reset on every request, so a message shows for one round trip only.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("KullaniciTipleri.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) {
            Response.Redirect("timeout.aspx?@=4");
        }
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack) {
            btnyeni.Visible = pp2u.idIns;
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                db.FillObj<GridView>(ref GridView1, "sUserTypes3", "", false, new nsAlnovia.NewSqlParam[0]);
            }
        }
    }
    
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e) {
        object arg = e.CommandArgument;
        // The delete runs only for the "dlt" command and only when the user has the delete right;
        // otherwise nothing happens. The argument must convert to an int.
        if (arg != null && e.CommandName == "dlt" && pp2u.idDel) {
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                db.NewParam("@id", Convert.ToInt32(arg), "");
                nsAlnovia.ExType result = db.ExcQuery("dUserTypes", nsAlnovia.SQLReturnType.None, 1);
                if (!result.NoError) {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                } else {
                    // The grid is rebound only after a successful delete, so a failed delete
                    // leaves the list as it was.
                    db.FillObj<GridView>(ref GridView1, "sUserTypes3", "", false, new nsAlnovia.NewSqlParam[0]);
                }
            }
        }
    }
    
    protected void btnyenile_Click(object sender, EventArgs e) {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.FillObj<GridView>(ref GridView1, "sUserTypes3", "", false, new nsAlnovia.NewSqlParam[0]);
        }
    }
    
    /// <summary>
    /// Each data row gets an edit link signed with Str2SHA of its id, the session id, a fixed
    /// suffix and the secret key ixfx.lnk. The page that opens it has to check the same suffix.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e) {
        if (e.Row.RowType != DataControlRowType.DataRow) {
            return;
        }
        object id = DataBinder.Eval(e.Row.DataItem, "ID");
        HtmlImage btnDetail = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
        if (id != null && btnDetail != null && pp2u.idEdt) {
            btnDetail.Attributes.Add("onclick", "javascript:usrtype('?@=" + id.ToString() + "&@@=" + fscls.ixfx.Str2SHA(id.ToString() + uinf.sesID + ":+@r_M*x" + fscls.ixfx.lnk) + "')");
            return;
        }
        // Without the edit right, or without an id, both the detail icon and the delete icon of
        // the row are hidden.
        btnDetail.Visible = false;
        (e.Row.Cells[2].FindControl("lnkDel") as ImageButton).Visible = false;
    }
}
