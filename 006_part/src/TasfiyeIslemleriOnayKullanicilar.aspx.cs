/*
 * Lists the approval users of one program in GridView1. The user needs the enter, report and
 * page-log rights under TasfiyePlanlari.aspx. Then, when the query string has exactly two keys,
 * the program id and its hash of id, session id and a constant are read and checked before a
 * stored procedure fills the grid. With any other key count the grid is left unbound.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class TasfiyeIslemleriOnayKullanicilar : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string enc = "";int por=-1;
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        nsUser.PgScrt ups = new nsUser.PgScrt();
        nsTmpTbl.PagePermission2User uPP = ups.getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!uPP.idEnter || !uPP.idReport || !uPP.idPageLog)
        {
            Response.Redirect("timeout.aspx?@=4");
            return;
        }

        if (Request.QueryString.HasKeys() && Request.QueryString.Count==2 )
        {
            try
            {
                por = Convert.ToInt32(Request.QueryString["@"].ToString());
                enc = Request.QueryString["@@"].ToString();
            }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            // A hash mismatch sends the user to the timeout page with code 5 before any data is
            // read.
            if (fscls.ixfx.Str2SHA(por.ToString() + uinf.sesID + ";Tx*P=w?1") != enc)
            {
                Response.Redirect("timeout.aspx?@=5");
                return;
            }            

            using (nsAlnovia.gdba Adp = new nsAlnovia.gdba())
            {
                Adp.FillObj(ref GridView1, "sTasfiyePlanlariProgramOnay2", "", false, new nsAlnovia.NewSqlParam("@ProgramId", SqlDbType.Int, por));
            }
        }
    }
}
