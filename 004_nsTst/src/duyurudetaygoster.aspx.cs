/*
 * Shows one announcement. It first checks the session user and two query parameters: a numeric id
 * "@" and a hash "@@" tied to that id and the session. It then reads the record's date, title,
 * file name and cancel flag and renders them into Literal1, followed by the content of the
 * matching file. Any failed check redirects to timeout.aspx with its own code.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using nsConstans;
using nsAlnovia;
using nsStcCls;
using nsUser;
using fscls;



public partial class duyurudetaygoster : System.Web.UI.Page
{
    
       
        protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();
        // Without a user the page leaves here; uinf.sesID is needed later for the hash check.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        
        if (!IsPostBack)
        {

            string[] keys = null;
            string prm2check = "";

            keys = Request.QueryString.AllKeys;
            
            // Exactly two keys, "@" and "@@", are accepted.
            if (keys == null || keys.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            int pid = -1;
            try
            {
                // A missing "@" makes ToString throw and ends in the catch, as does a non-integer
                // value.
                pid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            try
            {
                prm2check = Request.QueryString["@@"].ToString();
                if (prm2check == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                }

                // The expected hash is built from the id, the session id and a fixed suffix; for
                // pid 15 the input starts with "15" and then sesID, so a link only verifies for
                // that id in that session.
                if (ixfx.Str2SHA((pid.ToString() + uinf.sesID + "+n?c*")) != prm2check)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            // GetValues fills the slots in column-list order: 0 kayittarihi, 1 baslik, 2
            // dosyaAdiMD5, 3 iptal.
            object[] retVals = new object[4];

            using (gdba dbase = new gdba())
            {
                dbase.NewParam("@rid", pid);
                dbase.GetValues("sduyurular3", "kayittarihi,baslik,dosyaAdiMD5,iptal", ref retVals, SQLObjectType.Vw);
            }

            if (retVals == null || retVals.Length != 4)
            {
                Response.Redirect("timeout.aspx?@=17");
            }

            if (Convert.ToBoolean(retVals[3]))
            {
                Response.Redirect("timeout.aspx?@=20");
            }

            // Plain concatenation, so the NtfDir value must already end with a path separator.
            string notiffilepath = StcCls.getWebConfigValue("NtfDir") + retVals[2].ToString();

            // Title and date are HTML-encoded, but the file body appended below is not, so its
            // markup renders as HTML.
            Literal1.Text = "<p>Duyuru Konusu: " + HttpUtility.HtmlEncode(retVals[1].ToString()) + "</p>" +
                            "<p>Duyuru Tarihi: " + HttpUtility.HtmlEncode(retVals[0].ToString()) + "</p>" +
                            "<p><b>Detaylar;</b></p>";

            if (File.Exists(notiffilepath))
            {
                try
                {
                    // The file is read with code page 28599; if the read fails, the headers are
                    // replaced by an error line and the exception is logged.
                    this.Literal1.Text +=
                        File.ReadAllText(notiffilepath, Encoding.GetEncoding(28599));
                                        
                }
                catch (Exception ee)
                {
                    DbaException.WriteExc("duyuru_detay_goster", -1, "Duyuru dusyası yüklenemedi", ee.Message, ExRecordType.Cls);
                    this.Literal1.Text = "<p>Hata oluştu!</p>";
                }
            }
            else
            {                
                this.Literal1.Text = "<p>Dosya bulunamadı!</p>";
            }
            
        }       
    }
        
        
       

    
}
