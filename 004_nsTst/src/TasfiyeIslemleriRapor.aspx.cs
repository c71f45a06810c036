/*
 * Serves the Tasfiye document report. It first confirms a logged-in user who holds every
 * permission on the Tasfiye plan page. It then reads the report type, plan id, sub id, an output
 * flag and a token from the query string, and recomputes the token from those values and the
 * session id. If everything matches, it builds one parameter set for
 * ppDynamicReport.prepareGridRep, which receives the Response to write into. Each failed check
 * ends the request with a redirect to timeout.aspx carrying its own code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class TasfiyeIslemleriRapor : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // Permissions are read for TasfiyePlanlari.aspx, not for this page. The report opens only
        // when enter, report, delete, edit and insert are all granted, and lacking any one of them
        // redirects with code 4.
        nsTmpTbl.PagePermission2User pp2u = new nsUser.PgScrt().getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idReport || !pp2u.idDel || !pp2u.idEdt || !pp2u.idIns)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            short reportType = 0;
            int tasId = 0, sbId = 0;
            bool showReport = false;
            string vSHA = string.Empty;
            
            // Exactly five keys are expected: @, @@, @@@, @@@@ and r. An empty query string, or
            // any other count of keys, redirects with code 6.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 5)
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            // A missing key makes ToString throw on null, and a non-numeric id makes the
            // conversion throw; both land in the catch and redirect with code 7. For example,
            // @=0&@@=15&@@@=3&r=html plus the token gives reportType 0, tasId 15, sbId 3 and
            // showReport true.
            try
            {
                reportType = Convert.ToInt16(Request.QueryString["@"].ToString());
                tasId = Convert.ToInt32(Request.QueryString["@@"].ToString());
                sbId = Convert.ToInt32(Request.QueryString["@@@"].ToString());
                // Only r=xls turns showReport off; any other value, including an empty one, leaves
                // it on.
                if (Request.QueryString["r"].ToString() == "xls")
                {
                    showReport = false;
                }
                else
                {
                    showReport = true;
                }
                vSHA = Request.QueryString["@@@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            // The token must equal Str2SHA of the type, plan id, sub id, session id and a fixed
            // suffix, joined with no separators. A link carrying a token made for another session
            // or other ids fails with code 5, so these values must be joined in this order
            // wherever the token is produced.
            if (fscls.ixfx.Str2SHA(reportType.ToString() +
                                    tasId.ToString() +
                                    sbId.ToString() +
                                    uinf.sesID +
                                    "?+i*H1=0x") != vSHA)
            {
                Response.Redirect("timeout.aspx?@=5");
            }

            ppDynamicReport dyn = new ppDynamicReport();
            // Both report kinds send these same five parameters to sTasfiyeList2. @rc_type carries
            // reportType and is the only value that distinguishes the two kinds at the database
            // call; @userIP is the client address as reported by the request.
            nsAlnovia.NewSqlParam[] sqlprm = new nsAlnovia.NewSqlParam[] 
            {                                                                          
                new nsAlnovia.NewSqlParam("@tasfiyeID",System.Data.SqlDbType.Int,tasId),
                new nsAlnovia.NewSqlParam("@sbId",System.Data.SqlDbType.Int,sbId),                
                new nsAlnovia.NewSqlParam("@usrid",System.Data.SqlDbType.Int,uinf.UserID),                
                new nsAlnovia.NewSqlParam("@userIP",System.Data.SqlDbType.VarChar,Request.UserHostAddress),
                new nsAlnovia.NewSqlParam("@rc_type",System.Data.SqlDbType.SmallInt,reportType)
            };

            string Title, FileName;

            // Type 0 selects the incoming list with eight column headers, and every other value,
            // for example 1 or 7, selects the outgoing list with six headers. File names follow
            // sbId_UserID_name_ddMMyyHHmmss.html, so sbId 3 and user 12 give
            // 3_12_TasfiyeGelenEvrakRapor_ followed by the timestamp.
            if (reportType == 0)
            {
                FileName = sbId.ToString() + "_" + uinf.UserID.ToString() + "_TasfiyeGelenEvrakRapor_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".html";
                Title = "Tasfiye Edilecek Gelen Evraklar";
                dyn.prepareGridRep("sTasfiyeList2", "", new string[]{"Evrak Türü",
                                                                    "Kayıt Tarihi",
                                                                    "Kayıt No", 
                                                                    "Evrak Tarihi",
                                                                    "Evrak No", 
                                                                    "Evrak Konusu",
                                                                    "İlgi",
                                                                    "Geldiği Yer"},
                                                            Response, showReport, Title, FileName, sqlprm);
            }
            else
            {
                FileName = sbId.ToString() + "_" + uinf.UserID.ToString() + "_TasfiyeGidenEvrakRapor_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".html";
                Title = "Tasfiye Edilecek Giden Evraklar";
                dyn.prepareGridRep("sTasfiyeList2", "", new string[]{"Evrak Türü",
                                                                    "Kayıt Tarihi",
                                                                    "Kayıt No", 
                                                                    "Evrak Konusu",
                                                                    "İlgi",
                                                                    "Gittiği Yer(ler)"},
                                                            Response, showReport, Title, FileName, sqlprm);
            }
        }
    }
}
