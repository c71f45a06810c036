/*
 * Lets the current user manage their own shortcuts: a drop-down filled by "spagePerms2" offers
 * pages, and a grid filled by "sUserShortcuts" lists the shortcuts already saved. Adding runs
 * "iUserShortcuts" and deleting from the grid runs "dUserShortcuts", both keyed by the user ID and
 * a page name. After each change, and on refresh, both controls are reloaded from the database in
 * the same order, so they match what is stored.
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

public partial class kullanici_kisayollari : System.Web.UI.Page
{
    private nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }
        if (!IsPostBack)
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                dba.FillObj<DropDownList>(ref this.DropDownList1, "spagePerms2", "Menü seçiniz", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
                dba.FillObj<GridView>(ref this.GridView1, "sUserShortcuts", "", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
            }
        }    
    }

    /// <summary>
    /// Only the "dlt" command is acted on, and its command argument is taken as the name of the
    /// page whose shortcut is removed.
    /// </summary>
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object obj1 = e.CommandArgument;
        // With no argument there is no page to delete, so the handler returns without touching the
        // database.
        if (obj1 == null) return;
        if (e.CommandName == "dlt")
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                dba.NewParam("@usrid", uinf.UserID);
                dba.NewParam("@pgnm", obj1.ToString());
                dba.ExcQuery("dUserShortcuts");

                // Both controls are reloaded after the delete, so the removed page drops out of
                // the grid.
                dba.FillObj<DropDownList>(ref this.DropDownList1, "spagePerms2", "Menü seçiniz", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
                dba.FillObj<GridView>(ref this.GridView1, "sUserShortcuts", "", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
            }
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            dba.FillObj<DropDownList>(ref this.DropDownList1, "spagePerms2", "Menü seçiniz", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
            dba.FillObj<GridView>(ref this.GridView1, "sUserShortcuts", "", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
        }
    }
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        // The value "-1", and any page value of 76 characters or more, is skipped; in that case
        // nothing is stored and the controls are not reloaded.
        if (DropDownList1.SelectedValue != "-1" && DropDownList1.SelectedValue.Length < 76)
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                // The insert procedure takes the user as "@urid", while the list and delete
                // procedures use "@usrid".
                dba.NewParam("@urid", uinf.UserID);
                dba.NewParam("@PageName", DropDownList1.SelectedValue);
                dba.ExcQuery("iUserShortcuts");

                dba.FillObj<DropDownList>(ref this.DropDownList1, "spagePerms2", "Menü seçiniz", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
                dba.FillObj<GridView>(ref this.GridView1, "sUserShortcuts", "", false, new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
            }
        }
    }
}
