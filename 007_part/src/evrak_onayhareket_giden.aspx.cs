/*
 * Shows the approval movements of one outgoing document, plus a summary of its current approval
 * step. The query string carries the document id ("@"), a hash ("@@") and an optional flag ("@@@"
 * equal to "1"). The flag switches both the hash suffix and the two stored queries to their "_a"
 * variants. After the hash check, one query fills the grid and another returns three values that
 * set the three labels.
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
using nsEnm;
using nsStcCls;
using fscls;


public class evrak_onayhareket_giden : System.Web.UI.Page
{
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnClose;
    protected Label Label1;
    protected Label Label2;
    protected Label Label3;
    protected GridView grdHareketler;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx"); // invalid user access
        }

        if (!IsPostBack)
        {
            string[] l_qrr = Request.QueryString.AllKeys;
            // Only requires at least one key. A missing "@" or "@@" fails in the try below,
            // because ToString is called on null and the catch redirects.
            if (l_qrr == null || l_qrr.Length == 0) Response.Redirect("timeout.aspx?@=6");

            int evrakID = -1;
            string ll_sha = "";
            bool param3 = false;

            try
            {
                evrakID = Convert.ToInt32(Request.QueryString["@"].ToString());
                ll_sha = Request.QueryString["@@"].ToString();
                if (Request.QueryString["@@@"] != null && Request.QueryString["@@@"].ToString() == "1")
                {
                    param3 = true;
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7"); // error in url
            }
            // Reached when "@@" is present but empty.
            if (ll_sha == "") Response.Redirect("timeout.aspx?@=6");

            // Each mode hashes with a different suffix, so a hash built for one mode never matches
            // in the other.
            if (!param3)
            {
                if (ixfx.Str2SHA(evrakID.ToString() + uinf.sesID + "c?Q8") != ll_sha)
                {
                    Response.Redirect("timeout.aspx?@=5"); // unathorized user
                }
            }
            else
            {
                if (ixfx.Str2SHA(evrakID.ToString() + uinf.sesID + "*@c?Q8") != ll_sha)
                {
                    Response.Redirect("timeout.aspx?@=5"); // unathorized user
                }
            }

            // GetValues fills this array with onay_tip_id, usrblg and TValue in that order. The
            // check below redirects when the result is missing or has another length.
            object[] arow = new object[3];
            if (!param3)
            {
                using (gdba db = new gdba())
                {
                    db.FillObj(ref grdHareketler, "sgi2usr2onay", "", false, new NewSqlParam[] { new NewSqlParam("@giEvrakID", SqlDbType.Int, evrakID) });

                    db.NewParam("@giEvrakID", evrakID);
                    db.GetValues("sgi2onay", "onay_tip_id, usrblg, TValue", ref arow);
                }
            }
            else
            {
                using (gdba db = new gdba())
                {
                    db.FillObj(ref grdHareketler, "sgi2usr2onay_a", "", false, new NewSqlParam[] { new NewSqlParam("@giEvrakID", SqlDbType.Int, evrakID) });

                    db.NewParam("@giEvrakID", evrakID);
                    db.GetValues("sgi2onay_a", "onay_tip_id, usrblg, TValue", ref arow);
                }
            }
            if (arow == null || arow.Length != 3)
            {
                Response.Redirect("timeout.aspx?@=17");
            }
            // onay_tip_id selects the Label2 caption: 1, 2 and 5 have their own text, 3 and 4
            // share one, and anything else gets the fallback marker. A null first value converts
            // to 0 and so lands in the fallback.
            short opid = Convert.ToInt16(arow[0]);
            // TValue goes to Label1 and usrblg to Label3, independent of the caption chosen below.
            Label1.Text = arow[2].ToString();
            Label3.Text = arow[1].ToString();
            if (opid == 1)
            {
                Label2.Text = "Onay'ı Beklenen";
            }
            else if (opid == 2)
            {
                Label2.Text = "Onaylayan";
            }
            else if (opid == 3 || opid == 4)
            {
                Label2.Text = "Geriye İade Edilen";
            }
            else if (opid == 5)
            {
                Label2.Text = "Evrak'ı Hazırlayan";
            }
            else
            {
                Label2.Text = "#Beklenmeyen Değer";
            }
        }
    }
}
