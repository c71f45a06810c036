/*
 * Builds the login page that hosts a signing applet. Each load sets the page title and appends a
 * fixed footer overlay. Only when the SignatureOn setting is "1" does it fetch a parameter string
 * from the database for the client's address, encrypt and Base64-encode it, and pass it with the
 * site's base URL to a helper that writes the applet markup into Literal1. When the setting is
 * anything else, Literal1 is left as the markup declares it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class elogin_applet : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Title = "EDYS v3.0210";
        // The second div sits under the first (z-index 3 against 4) with the same 48px height at
        // 11% opacity, so the footer text gets a faint white backdrop.
        this.Controls.Add(new LiteralControl("<div style =\"z-index:4; color:Black;overflow:hidden;display:block;text-align:center;position:absolute;left:0px;bottom:0px;height: 48px;width:100%;font-weight:bolder;\"><div style =\"padding-top:5px;color:gray;\">EDYS, 6 Ocak 2005 Tarih ve 25692 Sayılı resmi gazetede yayınlanan, Elektronik İmza Kanununun uygulanmasına ilişkin usül ve esaslar hakkındaki yönetmeliğe göre hazırlanmıştır.</div><div style =\"padding-top:8px;color:#514444;\">EDYS v3.0210&nbsp;&nbsp;|&nbsp;&nbsp;<a href =\"http://www.docsuite.example\">www.docsuite.example</a>&nbsp;&nbsp;|&nbsp;&nbsp;<a href =\"http://www.vendorsite.example\">www.vendorsite.example</a></div></div><div style =\"z-index:3; background-color:White; filter:alpha(opacity=11); opacity:0.11; color:Black;overflow:hidden;\tdisplay:block;text-align:center;position:absolute;left:0px;bottom:0px;height: 48px;width:100%;font-weight:bolder;\">&nbsp;</div>"));
        prepare_login_applet();
    }
    protected void btnTmp_Click(object sender, EventArgs e)
    {
    }

    private void prepare_login_applet()
    {
        #region "signature on"
        if (nsStcCls.StcCls.getWebConfigValue("SignatureOn") == "1")
        {
            string rslt = "";
            nsAlnovia.ExType excTyp = new nsAlnovia.ExType();
            
            using (nsAlnovia.gdba edb = new nsAlnovia.gdba())
            {
                edb.NewParam("@record_type", 2);
                edb.NewParam("@uha", Request.UserHostAddress);
                excTyp = edb.ExcQuery("ies_xParameters", nsAlnovia.SQLReturnType.StringVal, 40);
            }

            if (excTyp.NoError && excTyp.ReturnVal2 != null)
            {
                // The key joins a fixed value with today's date as two-digit day, month and year
                // separated by dots, so the encoded parameter changes every day.
                string parametr = fscls.ixfx.StrToBase64String(fscls.ixfx.EncryptString(excTyp.ReturnVal2.ToString(), fscls.ixfx.dsg + DateTime.Today.ToString("dd.MM.yy")));

                rslt = parametr;
            }
            else
            {
                // Response.Redirect ends the request here, so an empty rslt never reaches the
                // applet markup.
                Response.Redirect("timeout.aspx?@=8");
            }

            string thost = Request.ServerVariables["HTTP_HOST"];
            string tprot = Request.Url.Scheme.ToLower();
            string tdirf = Request.ServerVariables["URL"];

            // Reduces the request path to its first folder. For example, "/app/elogin_applet.aspx"
            // becomes "app", while "/elogin_applet.aspx" at the site root becomes "".
            if (tdirf[0] == '/')
                tdirf = tdirf.Substring(1);

            if (tdirf.ToLower() == "elogin_applet.aspx")
                tdirf = "";
            else if (tdirf.IndexOf('/') > 0)
                tdirf = tdirf.Substring(0, tdirf.IndexOf('/'));
            //------------
            string host1 = (tprot.IndexOf("https") >= 0 ? "https://" : "http://") + thost + "/" + (tdirf == "" ? "" : tdirf + "/");
            Literal1.Text = nsStcCls.StcCls.prepareJarHtml_Login(host1, rslt);
        }
        #endregion
    }
}
