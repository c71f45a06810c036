/*
 * Shows one user's details and per-page permission grid and lets an authorised editor save, reload
 * or reset them. Page_Load checks the viewer's own rights to this page. On the first request it
 * needs exactly the query keys "@" (target user id, kept in mrid) and "@@" (a hash tied to that id
 * and the session), and redirects to timeout.aspx with a distinct code for each failed check. It
 * then records the visit, fills the labels and loads grdPgscrt. The button handlers write the grid
 * back or reload it for mrid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using fscls;
using nsUser;
using nsAlnovia;
using nsTmpTbl;

public partial class pp2user : System.Web.UI.Page
{

    #region My Private Fields

    private UserInf uinf;
    /// <summary>
    /// The viewer's rights on this page: idEnter gates entry and idEdt shows the save button.
    /// </summary>
    private PagePermission2User pp2u;

    #endregion

    #region My Private Properties

            /// <summary>
            /// Target user id from the query string, kept in ViewState for the postback handlers;
            /// -1 when unset.
            /// </summary>
            private int mrid
            {
                get
                {
                    if (ViewState["mrid"] == null) return -1;
                    return Convert.ToInt32(ViewState["mrid"]);
                }
                set
                {
                    ViewState["mrid"] = value;
                }
            }

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (null == uinf) Response.Redirect("ivldusr.aspx");
        PgScrt pgscrt = new PgScrt();
        pp2u = pgscrt.getPagePermissions("pp2user.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            string prm_key = "";
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 2) Response.Redirect("timeout.aspx?@=6");
            try { mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }
            try
            {
                prm_key = Request.QueryString["@@"].ToString();
                if (prm_key == "") Response.Redirect("timeout.aspx?@=6");
            }
            catch { Response.Redirect("timeout.aspx?@=6"); }

            // The recomputed hash must match "@@", so an "@" changed without a matching hash is
            // redirected with code 5.
            if (prm_key != ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "p2P_?")) Response.Redirect("timeout.aspx?@=5");

            btnDon.Visible = pp2u.idEdt;

            // Six slots, one for each column named in the GetValues list; index 3 is USRType.
            object[] objarr = new object[6];
            gdba dba = new gdba();
            dba.NewParam("@DetailID",mrid);
            dba.NewParam("@usrID",uinf.UserID);
            dba.NewParam("@aciklama","pp2user.aspx");
            dba.NewParam("@userIP", Request.UserHostAddress);
            dba.NewParam("@tbltp", 4);
            dba.ExcQuery("ipgx", SQLReturnType.Non);
            dba.ClearParams();
            dba.NewParam("@urid", mrid);
            dba.GetValues("sUsers4", "namesurname,title,username,USRType,TValue,sblg", ref objarr);
            if (null == objarr || objarr.Length != 6)
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }
            // A target whose USRType is 1 can be opened only by that same user; anyone else gets
            // code 30.
            if (Convert.ToInt32(objarr[3]) == 1 && mrid != uinf.UserID)
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=30");
            }


            Label1.Text = HttpUtility.HtmlEncode(objarr[0].ToString());
            Label2.Text = HttpUtility.HtmlEncode(objarr[1].ToString());
            // Labels are not filled in index order: Label4 gets index 2 and Label3 gets index 4.
            Label4.Text = HttpUtility.HtmlEncode(objarr[2].ToString());
            Label3.Text = HttpUtility.HtmlEncode(objarr[4].ToString());
            Label5.Text = HttpUtility.HtmlEncode(objarr[5].ToString());


            dba.FillObj<GridView>(ref grdPgscrt, "sUserPerms2", "", false, new NewSqlParam("@UserID",SqlDbType.Int,mrid));
            // dba is disposed by hand here and in each early-exit branch before its redirect.
            dba.Dispose();
        }
    }
    /// <summary>
    /// Writes each grid row back with one uUserPerms call, reading the page name from the hidden
    /// field rid and the flags from chk1–chk8. A failed row does not stop the loop; any failure
    /// shows the error and skips the reload, so the grid keeps the edits.
    /// </summary>
    protected void btnDon_Click(object sender, EventArgs e)
    {
        bool blErr = false;
        using (gdba dba = new gdba())
        {
            PagePermission2User upx;
            foreach (GridViewRow grarr in grdPgscrt.Rows)
            {
                upx = new PagePermission2User();
                string spgName= ((HiddenField)grarr.Cells[1].FindControl("rid")).Value;
                upx.idEnter = ((CheckBox)grarr.Cells[1].FindControl("chk1")).Checked;
                upx.idDetail = ((CheckBox)grarr.Cells[2].FindControl("chk2")).Checked;
                upx.idReport = ((CheckBox)grarr.Cells[3].FindControl("chk3")).Checked;
                upx.idIns = ((CheckBox)grarr.Cells[4].FindControl("chk4")).Checked;
                upx.idEdt = ((CheckBox)grarr.Cells[5].FindControl("chk5")).Checked;
                upx.idDel = ((CheckBox)grarr.Cells[6].FindControl("chk6")).Checked;
                upx.idSearch = ((CheckBox)grarr.Cells[7].FindControl("chk7")).Checked;
                upx.idPageLog = ((CheckBox)grarr.Cells[8].FindControl("chk8")).Checked;

                // The same dba serves every row, so parameters from the previous row must be
                // cleared first.
                dba.ClearParams();
                dba.NewParam("@urid", mrid);
                dba.NewParam("@PageName", spgName);
                dba.NewParam("@idEnter", upx.idEnter);
                dba.NewParam("@idDetail", upx.idDetail);
                dba.NewParam("@idReport", upx.idReport);
                dba.NewParam("@idIns", upx.idIns);
                dba.NewParam("@idEdt", upx.idEdt);
                dba.NewParam("@idDel", upx.idDel);
                dba.NewParam("@idSearch", upx.idSearch);
                dba.NewParam("@idPageLog", upx.idPageLog);
                dba.NewParam("@urid2", uinf.UserID);
                dba.NewParam("@userIP", Request.UserHostAddress);
                if (!dba.ExcQuery("uUserPerms", SQLReturnType.Non).NoError)
                {
                    blErr = true;
                }
            }
            if (blErr)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt işlemi esnasında hata oluştu!";
            }
            else
            {
                dba.FillObj<GridView>(ref grdPgscrt, "sUserPerms2", "", false, new NewSqlParam("@UserID", SqlDbType.Int, mrid));
            }
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {
            dba.FillObj<GridView>(ref grdPgscrt, "sUserPerms2", "", false, new NewSqlParam("@UserID", SqlDbType.Int, mrid));
        }
    }
    protected void btnYetkiYenile_Click(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {
            // Parameter roles are the reverse of uUserPerms: here @urid is the viewer and @urid2
            // the target user.
            dba.NewParam("@urid", uinf.UserID);
            dba.NewParam("@urid2", mrid);
            dba.NewParam("@userIP", Request.UserHostAddress);
            dba.ExcQuery("uResetUserPerms", SQLReturnType.Non);
        }
        btnYenile_Click(null, null);
    }
}
