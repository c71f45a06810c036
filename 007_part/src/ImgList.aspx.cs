/*
 * Lists the records that the stored query sResims returns for the signed-in user, keyed by user
 * id, user type and anakalemID, and lets a row be removed through its "cncl" command. A missing
 * user session ends the request with a redirect before any query runs. The grid is filled on the
 * first request and again by the refresh button, both with the same three parameters. After a
 * removal the page redirects to itself, so the list is reloaded as a fresh first request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using nsUser;
using nsTmpTbl;
using nsAlnovia;
using nsStcCls;
using nsEnm;
using System.Resources;

public class ImgList : System.Web.UI.Page
{
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnyeni;
    protected Button btnYenile;
    protected GridView grd1;
    protected HtmlForm form1;

    UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx"); // invalid user access
        }
        if (!IsPostBack)
        {
            using (gdba db = new gdba())
            {
                // Runs only on the first request. Postbacks keep whatever the grid already holds
                // unless the refresh button reloads it.
                db.FillObj(ref grd1, "sResims", "", false, new NewSqlParam[] { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@utp", SqlDbType.Int, uinf.UserType), new NewSqlParam("@aki", SqlDbType.Int, uinf.anakalemID) });
            }
        }
    }

    protected void grd1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object gridArg = e.CommandArgument;

        if (gridArg != null)
        {
            if (e.CommandName == "cncl")
            {
                // The user id is fetched again here instead of taken from uinf. A value of -1
                // means no id was found, and then nothing is sent to the database.
                int usrid = GetUserInf.GetUsrID;
                if (usrid != -1)
                {
                    gdba db = new gdba();
                    db.NewParam("@rid", gridArg.ToString());
                    db.NewParam("@UsrID", usrid);
                    // The row's command argument goes as @rid, and no result is requested
                    // (SQLReturnType.nothing). The redirect that follows therefore reloads the
                    // list whatever the outcome.
                    db.ExcQuery("dresimler", SQLReturnType.nothing, 1);
                    db.Dispose();
                    Response.Redirect("ImgList.aspx");
                }

            }
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (gdba db = new gdba())
        {
            db.FillObj(ref grd1, "sResims", "", false, new NewSqlParam[] { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@utp", SqlDbType.Int, uinf.UserType), new NewSqlParam("@aki", SqlDbType.Int, uinf.anakalemID) });
        }
    }
}
