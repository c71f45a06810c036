/*
 * Shows a summary grid of document records for one unit and a date range, filled by the
 * "sGxEvrakOzet" procedure from a unit ID and start and end dates. Page_Load first gets the
 * current user and checks the page permission, and redirects away if either check fails. On the
 * first request it sets both date boxes to today, loads the user's unit list, preselects the
 * user's own unit and binds the grid. Later refreshes, from the button or from a unit change,
 * rebind the grid from the current control values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Evrak_Kayit_Ozet : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        pp2u = new nsUser.PgScrt().getPagePermissions("Evrak_Kayit_Ozet.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Users whose permission record lacks the enter right are sent away before any data is
        // loaded.
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); return; }

        if (!IsPostBack)
        {
            // Both bounds start at today, so the first grid covers a single day; the "dd.MM.yyyy"
            // text is later read back with Convert.ToDateTime, which parses using the current
            // culture.
            txtEvrakKayitTrhBsl.Text = DateTime.Today.ToString("dd.MM.yyyy");
            txtEvrakKayitTrhBts.Text = DateTime.Today.ToString("dd.MM.yyyy");

            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                dba.FillObj<DropDownList>(ref this.drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false, new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, uinf.UserID));
                // The grid query below reads this selection, so it must be set after the list is
                // filled and before the grid is bound.
                drpBirim.SelectedValue = uinf.subekalemID.ToString();
                dba.FillObj<GridView>(ref this.GridView1, "sGxEvrakOzet", "", false, new nsAlnovia.NewSqlParam("@kalemID", System.Data.SqlDbType.Int, Convert.ToInt32(drpBirim.SelectedValue)),
                    new nsAlnovia.NewSqlParam("@BEDA", System.Data.SqlDbType.DateTime, Convert.ToDateTime(txtEvrakKayitTrhBsl.Text)),
                    new nsAlnovia.NewSqlParam("@ENDA", System.Data.SqlDbType.DateTime, Convert.ToDateTime(txtEvrakKayitTrhBts.Text)));
            }
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        try
        {
            // These conversions only test whether both dates parse; if either fails, both boxes
            // are reset to today instead of reporting an error, so the query below gets a usable
            // date.
            Convert.ToDateTime(txtEvrakKayitTrhBsl.Text);
            Convert.ToDateTime(txtEvrakKayitTrhBts.Text);
        }
        catch
        {
            txtEvrakKayitTrhBsl.Text = DateTime.Today.ToString("dd.MM.yyyy");
            txtEvrakKayitTrhBts.Text = DateTime.Today.ToString("dd.MM.yyyy");
        }


        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            dba.FillObj<GridView>(ref this.GridView1, "sGxEvrakOzet", "", false, new nsAlnovia.NewSqlParam("@kalemID", System.Data.SqlDbType.Int, Convert.ToInt32(drpBirim.SelectedValue)),
                    new nsAlnovia.NewSqlParam("@BEDA", System.Data.SqlDbType.DateTime, Convert.ToDateTime(txtEvrakKayitTrhBsl.Text)),
                    new nsAlnovia.NewSqlParam("@ENDA", System.Data.SqlDbType.DateTime, Convert.ToDateTime(txtEvrakKayitTrhBts.Text)));
        }
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Reuses the refresh handler, so a unit change rebinds the grid with the current dates;
        // that handler does not read its event arguments.
        btnRefresh_Click(this.btnRefresh, null);
    }
}
