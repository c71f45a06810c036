/*
 * Shows the institution's announcements that are not cancelled in a grid, after a sign-in and
 * page-permission check. An edit command on a row redirects to duyuru_duzelt.aspx with the row's
 * id and a session-bound hash.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using nsAlnovia;
using nsUser;
using fscls;

/// <summary>
/// Announcement administration (duyurular.aspx, the permission duyuru_yeni and duyuru_duzelt check):
/// the institution's announcements, each opened for editing on duyuru_duzelt.
/// </summary>
public partial class duyurular : System.Web.UI.Page
{
    /// <summary>
    /// Set in Page_Load, which runs before GridView1_RowCommand on a postback, so the command
    /// handler can read sesID.
    /// </summary>
    UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); return; }

        nsTmpTbl.PagePermission2User pp2u = new PgScrt().getPagePermissions("duyurular.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); return; }

        // The grid is filled only on the first load.
        if (!IsPostBack)
        {
            using (gdba edbs = new gdba())
            {
                edbs.FillObj<GridView>(ref GridView1, "sduyurular2", "", false,
                    new NewSqlParam("@kurum_ID", SqlDbType.Int, uinf.KurumID),
                    new NewSqlParam("@iptal", SqlDbType.Bit, false),
                    new NewSqlParam("@iprm", SqlDbType.Int, 0));
            }
        }
    }

    protected void GridView1_RowCommand(Object sender, GridViewCommandEventArgs e)
    {
        // @@ is Str2SHA(id + sesID + "_t*x"), so the same id gets a different hash in another
        // session.
        if (e.CommandName == "edt" && e.CommandArgument != null)
            Response.Redirect("duyuru_duzelt.aspx?@=" + e.CommandArgument.ToString() + "&@@=" + ixfx.Str2SHA(e.CommandArgument.ToString() + uinf.sesID + "_t*x"));
    }
}
