/*
 * Lets the user named in a first-login link replace their password. On first load, Page_Load
 * accepts the link only if it has exactly two query keys and @@ equals Str2SHA of the @ name, the
 * current day-and-hour stamp and a fixed suffix. The name is then kept in ViewState for postbacks.
 * Button1_Click checks the new password on the page, then sends salted hashes of the old and new
 * passwords to the cPassOk procedure.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using nsTmpTbl;
using nsUser;
using nsAlnovia;
using fscls;


public partial class elogin_first_login : System.Web.UI.Page
{

    /// <summary>
    /// Holds the user name across postbacks in ViewState. It reads as an empty string when nothing
    /// was stored.
    /// </summary>
    private string kullaniciadi
    {
        get
        {
            if (ViewState["usrnm"] == null)
                return "";
            return ViewState["usrnm"].ToString();
        }
        set
        {
            ViewState["usrnm"] = value;
        }

    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["UserInf"] != null)
            Session["UserInf"] = null;

        lblerr.Text = "&nbsp;";

        if (!IsPostBack)
        {
            if (!Request.QueryString.HasKeys() || Request.QueryString.Keys.Count != 2)
                Response.Redirect("timeout2.aspx?@=6");

            // A missing @ key makes ToString throw, and the catch sends the user to code 7. The
            // next try does the same for @@ but uses code 6.
            try
            {
                kullaniciadi = Request.QueryString["@"].ToString();
            }
            catch (Exception)
            {
                Response.Redirect("timeout2.aspx?@=7");
            }

            string hval = string.Empty;
            try
            {
                hval = Request.QueryString["@@"].ToString();
            }
            catch (Exception)
            {
                Response.Redirect("timeout2.aspx?@=6");
            }

            if (hval == "")
                Response.Redirect("timeout2.aspx?@=6");

            // The token matches only within the clock hour it was made in. A link built at 14:59
            // hashes the stamp with hour 14, so at 15:00 the recomputed hash uses 15 and the link
            // is rejected.
            if (ixfx.Str2SHA(kullaniciadi.ToString() + DateTime.Now.ToString("dd.MM.yy HH") + "*f_L1?)Ix") != hval)
                Response.Redirect("timeout2.aspx?@=5");

            lblusername.Text = kullaniciadi;
            oldpassword.Focus();
        }
    }
    protected void Button1_Click(object sender, ImageClickEventArgs e)
    {
        string pw1 = oldpassword.Text;
        string pw2 = newpassword.Text;

        // The checks run in a fixed order and each stops at its first failure with its own
        // message. The first four also clear both new-password boxes.
        if (pw1 == pw2)
        {
            newpassword.Text = "";
            newpassword2.Text = "";

            newpassword.Focus();

            lblerr.Text = "Eski ve Yeni Parola benzer olamaz!";

            return;
        }


        if (pw2 != newpassword2.Text)
        {
            newpassword.Text = "";
            newpassword2.Text = "";

            newpassword.Focus();

            lblerr.Text = "Parola ve doğrulama eşit eğil!";
            return;
        }


        if (pw2.Length < 5)
        {
            newpassword.Text = "";
            newpassword2.Text = "";

            newpassword.Focus();

            lblerr.Text = "Parola en az 5 karakter olmalı!";
            return;
        }

        if (pw2.IndexOf(kullaniciadi) != -1)
        {
            newpassword.Text = "";
            newpassword2.Text = "";

            newpassword.Focus();

            lblerr.Text = "Parola kullanıcı adını içeremez!";
            return;
        }

        char[] saylar = "0123456789".ToCharArray();
        // The letter set includes Turkish letters in both cases, so a password whose only letters
        // are 'ş' or 'Ğ' still passes.
        char[] harfler = "qwertyuıopğüasdfghjklşizxcvbnmöçQWERTYUIOPĞÜASDFGHJKLŞİZXCVBNMÖÇ".ToCharArray();

        if (pw2.IndexOfAny(saylar) == -1)
        {
            lblerr.Text = "Parola en az bir sayı içermeli!";
            return;
        }

        if (pw2.IndexOfAny(harfler) == -1)
        {
            lblerr.Text = "Parola en az bir harf içermeli!";
            return;
        }

        oldpassword.Text = "";

        // These guards return without setting any message, after the old-password box has already
        // been cleared.
        if (kullaniciadi.Trim() == "") return;

        if (pw1 == "") return;

        // Both passwords are salted with ixfx.usrPass before hashing, so only hashes reach the
        // procedure.
        string ole = ixfx.Str2SHA(pw1 + ixfx.usrPass);

        string ne = ixfx.Str2SHA(pw2 + ixfx.usrPass);

        gdba maest = new gdba();
        maest.NewParam("@LoginName", kullaniciadi);
        maest.NewParam("@oldpw", ole);
        maest.NewParam("@newpw", ne);
        maest.NewParam("@userIP", Request.UserHostAddress);

        ExType ext = maest.ExcQuery("cPassOk", SQLReturnType.ReturnVal);

        // A driver error or a return value of -1 counts as failure. Any other return value is
        // treated as success.
        if (!ext.NoError || ext.ReturnVal == -1)
        {
            lblerr.Text = "İşlem gerçekleştirilemedi!";
            return;
        }

        lblusername.Text = "";
        oldpassword.Text = "";
        newpassword.Text = "";
        newpassword2.Text = "";

        lblerr.Text = "İşlem tamamlandı.";

        // hf1 is set to 1 only on this success path.
        hf1.Value = "1";
    }
}
