/*
 * Shows the signing details of one document to a user who has a valid session. On the first load,
 * the page reads three query-string values: a document id, a record type and a hash. It recomputes
 * the hash from the id, the type, the session id and a fixed suffix, and redirects to the timeout
 * page if the two differ. It then binds GridView1 from "ses_xfiles_detail3". For email sign
 * requests, it also asks "ces_xfiles_detail" whether this user may sign, and shows the e-sign
 * button if so. The id and the type stay in ViewState so that the button's postback can build a
 * hashed link to signxFiles.aspx.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;
using fscls;
using System.Web.Profile;
using TSplitter;


using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// İmzalanacak evrakları özetleyen sayfa
/// </summary>
public partial class digiList : System.Web.UI.Page
{
    /// <summary>
    /// Set again on every request by Page_Load, so btnEImza_Click uses the value loaded during its
    /// own postback.
    /// </summary>
    private UserInf uinf;

    /// <summary>
    /// Evrak ID sini tutan property
    /// </summary>
    private int gxId
    {
        // Gives -1 until a first load has stored an id from the query string.
        get { if (ViewState["gxId"] == null) { return -1; } else { return Convert.ToInt32(ViewState["gxId"]); } }
        set { ViewState["gxId"] = value; }
    }

    /// <summary>
    /// ses_xfiles_detail3 WS isteğinde gönderilecek gxType parametresi
    /// </summary>
    private short gxType
    {
        get { if (ViewState["gxType"] == null) { return -1; } else { return Convert.ToInt16(ViewState["gxType"]); } }
        set { ViewState["gxType"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // Binding only happens on the first request, and only when there are exactly three query
        // keys. Otherwise the grid stays empty and the button keeps the visibility set in the
        // markup.
        if ((!IsPostBack) && (Request.QueryString.HasKeys()) && (Request.QueryString.Count == 3))
        {
            string qstring_hash = string.Empty;

            try
            {
                // A missing key makes ToString throw, and a non-numeric value makes Convert throw;
                // the catch below handles both.
                gxId = Convert.ToInt32(Request.QueryString["@"].ToString());
                gxType = Convert.ToInt16(Request.QueryString["@@"].ToString());
                qstring_hash = Request.QueryString["@@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            if (gxType == (short)ixfx.RecordType.EmailSignRequest) // email ile gönderilecek imzalı dosyalar
            {
                // The hash input is the id, then the type, then the session id, then a suffix, all
                // joined as text. A link built in a different session therefore fails the
                // comparison.
                string ss = ixfx.Str2SHA(gxId.ToString() + gxType.ToString() + uinf.sesID + "+_t*x");

                if (ss != qstring_hash)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                using (gdba cgdba = new gdba())
                {
                    NewSqlParam[] ps = { new NewSqlParam("@gxEvrakId", SqlDbType.Int, gxId),
                                             new NewSqlParam("@record_type", SqlDbType.SmallInt, (short)ixfx.RecordType.EmailSignRequest) };
                    cgdba.FillObj(ref GridView1, "ses_xfiles_detail3", "", false, ps);
                }
            }
            else // harici imza isteği
            {
                // This suffix differs from the email branch, so a hash made for one type never
                // matches the other.
                string ss = ixfx.Str2SHA(gxId.ToString() + gxType.ToString() + uinf.sesID + "?+_t*x");

                if (ss != qstring_hash)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                using (gdba cgdba = new gdba())
                {
                    // Any type other than EmailSignRequest queries as ExternalSignRequest, not
                    // with the received gxType.
                    NewSqlParam[] ps = { new NewSqlParam("@gxEvrakId", SqlDbType.Int, gxId),
                                             new NewSqlParam("@record_type", SqlDbType.SmallInt, (short)ixfx.RecordType.ExternalSignRequest) };
                    cgdba.FillObj(ref GridView1, "ses_xfiles_detail3", "", false, ps);
                }
            }

            //Dosya paylaşımı - imza atma izni varsa e-imza düğmesini aktifleştirir
            if (gxType == (short)ixfx.RecordType.EmailSignRequest)
            {
                using (gdba cgdba = new gdba())
                {
                    cgdba.ClearParams();
                    cgdba.NewParam("@gxEvrakId", gxId, "");
                    cgdba.NewParam("@record_type", (short)ixfx.RecordType.EmailSignRequest, "");
                    cgdba.NewParam("@userID", uinf.UserID, "");
                    ExType csqlex = cgdba.ExcQuery("ces_xfiles_detail", SQLReturnType.Scalar);

                    // Only a scalar of exactly 1 grants signing; any other value hides the button.
                    if (csqlex.ReturnVal == 1)
                    {
                        btnEImza.Visible = true;
                    }
                    else
                    {
                        btnEImza.Visible = false;
                    }
                }
            }
        }
    }

    protected void btnEImza_Click(object sender, EventArgs e)
    {
        String sIUrl = "";
        // The hash covers "6", the id, the numeric EmailSignRequest value, the session id and its
        // own suffix. The fixed values 3 and 6 are passed as the "@@" and "@@@" parameters.
        sIUrl = @"signxFiles.aspx?@=" + gxId.ToString() + "&@@=3&@@@=6&@@@@=" + ixfx.Str2SHA("6" + gxId.ToString() + ((int)ixfx.RecordType.EmailSignRequest).ToString() + uinf.sesID + ";G*8;sX@_1"); ;

        // pop=0 is appended after the hash, so it is not part of the hashed input.
        Response.Redirect(sIUrl + @"&pop=0");
    }
}
