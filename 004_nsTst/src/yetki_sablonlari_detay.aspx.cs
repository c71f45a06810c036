/*
 * Shows and saves the per-page permission flags of one permission template. Page_Load requires
 * enter and edit rights on yetki_sablonlari.aspx. On first load it checks the "@" id against an
 * "@@" hash of the id, session id and a constant, then loads the template name and detail grid.
 * btnDon_Click writes each grid row's eight checkboxes back with one stored procedure call per row
 * and rebinds on success. btnYenile_Click only rebinds, and btnApply opens a dialog whose link
 * carries its own hash.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using nsUser;
using nsTmpTbl;
using nsAlnovia;
using fscls;
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;

using System.Resources;
using System.ServiceProcess;
using System.Net.Mail;

public partial class yetki_sablonlari_detay : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;
    /// <summary>
    /// mrid is -1 until set from the query string. Postbacks read it back from ViewState.
    /// </summary>
    private int mrid
    {
        get { return (ViewState["mrid"] == null) ? -1 : Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        PgScrt ps = new PgScrt();
        pp2u = ps.getPagePermissions("yetki_sablonlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Both idEnter and idEdt are needed; lacking either one redirects.
        if (!pp2u.idEnter || !pp2u.idEdt) { Response.Redirect("timeout.aspx?@=4"); }

        if (!IsPostBack)
        {
            string s = "";
            //QUERY PARAM DENETIMI
            if ((!Request.QueryString.HasKeys()) || (Request.QueryString.Count != 2)) { Response.Redirect("timeout.aspx?@=6"); }
            try { this.mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }
            // An empty or missing "@@" redirects before the hash comparison.
            try { s = Request.QueryString["@@"].ToString(); if (s == "") { Response.Redirect("timeout.aspx?@=6"); } }
            catch { Response.Redirect("timeout.aspx?@=6"); }
            // The hash is recomputed from mrid, the session id and a constant. An id whose hash
            // does not match for this session is redirected.
            if (fscls.ixfx.Str2SHA(this.mrid.ToString() + uinf.sesID + "_@r_t?x") != s) { Response.Redirect("timeout.aspx?@=5"); }

            object[] oo = new object[1];
            using (gdba dba = new gdba())
            {
                dba.ClearParams();
                dba.NewParam("@rid", this.mrid);
                dba.GetValues("sPermissionTemplates4", "PermsName", ref oo, SQLObjectType.SCALAR);
                // The name lookup must give exactly one value; otherwise the connection is
                // disposed and the request redirected.
                if (oo == null || oo.Length != 1) { dba.Dispose(); Response.Redirect("timeout.aspx?@=8"); }
                this.Label4.Text = oo[0].ToString();
                dba.FillObj<GridView>(ref this.grdPgscrt, "sPermissionTemplatesDetail", "",false,
                    new NewSqlParam("@PermsId", SqlDbType.Int, this.mrid));
                dba.Dispose();
            }
            // The dialog link's hash uses a different constant from the one checked above.
            // Returning false keeps the button from posting back.
            this.btnApply.OnClientClick="javascript:privateDialog('Toplu Yetki Uygula',700,370,'yetki_sablonlari_uygula.aspx?@="+ mrid.ToString() +"&@@="+ fscls.ixfx.Str2SHA(this.mrid.ToString() + uinf.sesID + "_@r_t?x;") + "',''); return false;"  ;
        }
    }
    protected void btnDon_Click(object sender, EventArgs e)
    {
        bool anyErr = false; HiddenField hdnrid;string sPageName; PagePermission2User sp2u;
        CheckBox chk1, chk2, chk3, chk4, chk5, chk6, chk7, chk8;
        using (gdba dba = new gdba())
        {
            foreach (GridViewRow row in this.grdPgscrt.Rows)
            {
                sp2u = new PagePermission2User();
                // The page name comes from the hidden field "rid". It sits in cell 1 with chk1,
                // while chk2 to chk8 sit in cells 2 to 8.
                hdnrid=row.Cells[1].FindControl("rid") as HiddenField;
                sPageName=hdnrid.Value;
                chk1=row.Cells[1].FindControl("chk1")as CheckBox;sp2u.idEnter = chk1.Checked;
                chk2=row.Cells[2].FindControl("chk2")as CheckBox;sp2u.idDetail = chk2.Checked;
                chk3=row.Cells[3].FindControl("chk3")as CheckBox;sp2u.idReport = chk3.Checked;
                chk4=row.Cells[4].FindControl("chk4")as CheckBox;sp2u.idIns = chk4.Checked;
                chk5=row.Cells[5].FindControl("chk5")as CheckBox;sp2u.idEdt = chk5.Checked;
                chk6=row.Cells[6].FindControl("chk6")as CheckBox;sp2u.idDel = chk6.Checked;
                chk7=row.Cells[7].FindControl("chk7")as CheckBox;sp2u.idSearch = chk7.Checked;
                chk8=row.Cells[8].FindControl("chk8")as CheckBox;sp2u.idPageLog = chk8.Checked;
                // Parameters are cleared on each row so one row's values do not carry into the
                // next call.
                dba.ClearParams();
                dba.NewParam("@PermsId", this.mrid);
                dba.NewParam("@PageName", sPageName);
                dba.NewParam("@idEnter", sp2u.idEnter);
                dba.NewParam("@idDetail", sp2u.idDetail);
                dba.NewParam("@idReport", sp2u.idReport);
                dba.NewParam("@idIns", sp2u.idIns);
                dba.NewParam("@idEdt", sp2u.idEdt);
                dba.NewParam("@idDel", sp2u.idDel);
                dba.NewParam("@idSearch", sp2u.idSearch);
                dba.NewParam("@idPageLog", sp2u.idPageLog);
                dba.NewParam("@urid2", uinf.UserID);
                // The editing user's ID and the client IP are sent with every row update.
                dba.NewParam("@userIP", Request.UserHostAddress);
                // A failed row does not stop the loop, so later rows are still written and only
                // anyErr records the failure.
                if (!dba.ExcQuery("uPermissionTemplatesDetail", SQLReturnType.RETNONE).NoError) { anyErr = true; }
            }
            // On any error the grid is not rebound, so the posted checkbox states stay on screen
            // with the message, and formstatus is set to "1".
            if (anyErr) { this.formstatus.Value = "1"; lblerrr.Text = "Kayıt işlemi esnasında hata oluştu!"; return; }
            dba.FillObj<GridView>(ref this.grdPgscrt, "sPermissionTemplatesDetail", "", false,
                    new NewSqlParam("@PermsId", SqlDbType.Int, this.mrid));
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {

            // Rebinding from the database discards any checkbox changes that were not saved.
            dba.FillObj<GridView>(ref this.grdPgscrt, "sPermissionTemplatesDetail", "", false,
                    new NewSqlParam("@PermsId", SqlDbType.Int, this.mrid));
        }
    }
}
