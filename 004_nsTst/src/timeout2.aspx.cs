/*
 * Turns the @ query value into a message in Label1; the first-login page redirects here with such
 * codes. Codes 0 to 17, 29, 41 to 48 and the text codes LOFF and IPNA each have their own message.
 * Any other value gives a generic undefined-error text, and a missing @ gives '?'. Code 0 also
 * shows the browser name and major version reported for the request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using nsUser;
using nsStcCls;
using System.Web.SessionState;

public partial class timeout2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        // Each branch compares the value exactly and case-sensitively, so 'loff' or ' 5' fall
        // through to the final else.
        if (Request.QueryString["@"] != null)
        {
            if (Request.QueryString["@"].ToString() == "0")
            {
                // Request.Browser holds the capabilities the server derives from the request's
                // user agent.
                System.Web.HttpBrowserCapabilities browser = Request.Browser;
                Label1.Text = browser.Browser + " " + browser.MajorVersion.ToString() + " : Tarayıcınız desteklenmiyor. Minimum: IE8, Chrome 12, Firefox 6, Safari 5, IEMobile 8";
            }
            else if (Request.QueryString["@"].ToString() == "1")
            {
                Label1.Text = "Geçersiz kullanıcı. işlem zaman aşımına uğradı. uygulmayı sonlandırınız ve yeniden giriş yapınız";
            }
            else if (Request.QueryString["@"].ToString() == "2")
            {
                Label1.Text = "Kullanıcı bilgileri dönüştürülemedi(!)";
            }
            else if (Request.QueryString["@"].ToString() == "3")
            {
                Label1.Text = "Kullanıcı yetki bilgileri okunamadı(!)";
            }
            else if (Request.QueryString["@"].ToString() == "4")
            {
                Label1.Text = "Sayfaya girme yetkiniz yok(!)";
            }
            else if (Request.QueryString["@"].ToString() == "5")
            {
                // The first-login page sends code 5 when its @@ token does not match.
                Label1.Text = "Parametreler için doğrulama hatalı (!)";
            }
            else if (Request.QueryString["@"].ToString() == "6")
            {
                // The first-login page sends code 6 when the query lacks exactly two keys or its
                // @@ value is missing or empty.
                Label1.Text = "Parametreler okunamadı (!)";
            }
            else if (Request.QueryString["@"].ToString() == "7")
            {
                // The first-login page sends code 7 when the @ value cannot be read.
                Label1.Text = "Parametre geçerli tipe dönüştürülemedi. Parametre hatalı(!)";
            }
            else if (Request.QueryString["@"].ToString() == "8")
            {
                Label1.Text = "Kayıt bilgileri okunamadı!";
            }
            else if (Request.QueryString["@"].ToString() == "9")
            {
                Label1.Text = "ViewState nesnesi okunamadı!";
            }
            else if (Request.QueryString["@"].ToString() == "10")
            {
                Label1.Text = "Seçtiğiniz Evrak onaylanmış!";
            }
            else if (Request.QueryString["@"].ToString() == "11")
            {
                Label1.Text = "Seçtiğiniz Evrak bulunamadı!";
            }
            else if (Request.QueryString["@"].ToString() == "12")
            {
                Label1.Text = "Sistem içi gelen evrak değiştirilemez!";
            }
            else if (Request.QueryString["@"].ToString() == "13")
            {
                Label1.Text = "Sistem içi giden evrak değiştirilemez!";
            }
            else if (Request.QueryString["@"].ToString() == "14")
            {
                Label1.Text = "Yakalanamayan bir hata oluştu. Sistem yöneticinizle irtibata geçiniz!";
            }
            else if (Request.QueryString["@"].ToString() == "15")
            {
                Label1.Text = "Görmeye çalıştığınız evrak için yetkiniz yetersiz!";
            }
            else if (Request.QueryString["@"].ToString() == "16")
            {
                Label1.Text = "Şube tanımlarına erişilemedi!";
            }
            else if (Request.QueryString["@"].ToString() == "17")
            {
                Label1.Text = "Beklenmeyen değer dönüşü![NULL]";
            }
            else if (Request.QueryString["@"].ToString() == "29")
            {
                Label1.Text = "Herhangi bir birim üyeliğiniz bulunamadı!";
            }
            else if (Request.QueryString["@"].ToString() == "41")
            {
                // The codes jump from 17 to 29 and then to 41, so values in between, such as 20,
                // get the generic message.
                Label1.Text = "Kaydınız hatalı sistem girişleri sonrası bloke olmuştur ! Sistem yöneticinizle irtibata geçiniz veya SMS Şifre sıfırlama sistemini kullanınız.";
            }
            else if (Request.QueryString["@"].ToString() == "42")
            {
                Label1.Text = "Seçilen evrak sayısı ile listelenen evrak sayıları farklı !";
            }
            else if (Request.QueryString["@"].ToString() == "43")
            {
                Label1.Text = "Aynı anda, size ait evraklar ve sizi vekil atayan kullanıcı adına size gönderilmiş evraklar onaydan geçirilemez! ";
            }
            else if (Request.QueryString["@"].ToString() == "44")
            {
                Label1.Text = "Sisteme giriş başarısız !";
            }
            else if (Request.QueryString["@"].ToString() == "45")
            {
                Label1.Text = "Harici giden evrak kaydı yalnızca harici oluşturma ortamından düzeltilebilir !";
            }
            else if (Request.QueryString["@"].ToString() == "46")
            {
                Label1.Text = "Sisteme giriş için geçerlilik süreniz izin verilen aralıkta değil !";
            }
            else if (Request.QueryString["@"].ToString() == "47")
            {
                Label1.Text = "Hiç bir şube için yetkili olarak görünmüyorsunuz !";
            }
            else if (Request.QueryString["@"].ToString() == "48")
            {
                Label1.Text = "Kullanıcı kaydınız kapatılmış, sisteme giriş yapılamadı !";
            }
            else if (Request.QueryString["@"].ToString() == "LOFF")
            {
                // LOFF and IPNA are non-numeric codes matched in the same way.
                Label1.Text = "Sistem girişi geçici olarak devre dışı bırakılmış !";
            }
            else if (Request.QueryString["@"].ToString() == "IPNA")
            {
                Label1.Text = "Geçersiz IP Adresi !";
            }
            else
            {
                // Any unlisted @ value, including an empty one, ends here.
                Label1.Text = "Tanımsız Hata!";
            }

        }
        else
        {
            // Reached only when the query has no @ key at all.
            Label1.Text = "?";
        }
    }
}
