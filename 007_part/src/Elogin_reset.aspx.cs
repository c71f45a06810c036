/*
 * Handles a password reset by SMS: Page_Load drops any signed-in user from the session, and the
 * image button checks the login name and phone against the database, reads the SMS settings, texts
 * a random code, and only after a successful send stores the Str2SHA form of that code through
 * uResetPwd. Each failed step writes a message to lblerr and stops.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class elogin_reset : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Clearing UserInf means that reaching this page ends any current session login before a
        // reset is attempted.
        if (Session["UserInf"] != null)
        {
            Session["UserInf"] = null;
        }
        lblerr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            TextBox1.Focus();
        }
    }
    protected void Button3_Click(object sender, ImageClickEventArgs e)
    {
        // Apostrophes are stripped from both inputs, and spaces are also stripped from the phone,
        // so "12 34" is matched as "1234".
        string uName = TextBox1.Text.Replace("'", "");
        string sgsm = kullanicigsm.Text.Replace("'", "").Replace(" ","");

        if (uName == "" || sgsm == "")
        {
            lblerr.Text = "Bilgilerinizi giriniz";
            return;
        }

        nsAlnovia.gdba bs = new nsAlnovia.gdba();
        Object[] smsinf = new Object[7];
        bs.NewParam("@LoginName", uName);
        bs.NewParam("@gsm", sgsm);
        bs.NewParam("@userIP", Request.UserHostAddress);
        nsAlnovia.ExType ex = new nsAlnovia.ExType();
        ex = bs.ExcQuery("cResetPwd", nsAlnovia.SQLReturnType.Integer);
        // cResetPwd must return a non-zero value for the reset to continue; zero or a database
        // error stops here.
        if (!ex.NoError || ex.ReturnVal == 0)
        {
            lblerr.Text = "Kontrol başarısız!";
            bs.Dispose();
            return;
        }

        bs.ClearParams();
        bs.NewParam("@usrnm", uName);
        bs.GetValues("sSmsEmailCnf2", "Smsusername, Smsuserpwd, Smspostadress, Smsminamount, Smstemplate2, SendSmsOn2, Orginator", ref smsinf, nsAlnovia.SQLObjectType.SPRC);
        // The seven requested columns land in smsinf in this order: 0 user, 1 password, 2 post
        // address, 3 minimum amount, 4 template, 5 the send-enabled flag, 6 originator.
        if (smsinf == null || smsinf.Length != 7)
        {
            lblerr.Text = "SMS ayarları okunamadı !";
            bs.Dispose();
            return;
        }
        if (!System.Convert.ToBoolean(smsinf[5]))
        {
            lblerr.Text = "SMS gönderi sistemi kapalı !";
            bs.Dispose();
            return;
        }

        int newpwd;
        using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            byte[] rb = new byte[4];
            rng.GetBytes(rb);
            // The remainder is 0 to 899999, so the code is 99999 to 999998; for example, a
            // remainder of 1 gives 100000.
            newpwd = 99999 + (int)(BitConverter.ToUInt32(rb, 0) % 900000u);
        }

        string smsrep = string.Empty;
        string msg = smsinf[4].ToString();
        msg = msg.Replace("%adisoyadi", uName).Replace("%yenisifre", newpwd.ToString());
        smsrep = sendSms.smsFnc.sndSMS(sgsm, msg, smsinf[0].ToString(), smsinf[1].ToString(), smsinf[2].ToString(), smsinf[6].ToString());

        // A '#' anywhere in the SMS reply counts as failure, and the password has not been changed
        // yet at this point.
        if (smsrep.IndexOf('#')>-1 )
        {
            lblerr.Text = "SMS Başarısız !";
            return;
        }

        // sgsm is reused to hold the Str2SHA result of the new digits followed by
        // fscls.ixfx.usrPass; that value, not the digits, is what uResetPwd receives.
        sgsm = fscls.ixfx.Str2SHA(newpwd.ToString() + fscls.ixfx.usrPass);

        bs.ClearParams();
        bs.NewParam("@usrpwd", sgsm);
        bs.NewParam("@LoginName", uName);
        bs.NewParam("@userIP", Request.UserHostAddress);
        ex = bs.ExcQuery("uResetPwd", nsAlnovia.SQLReturnType.Integer);
        if (!ex.NoError || ex.ReturnVal == -1)
        {
            lblerr.Text = "Şifre sıfırlama başarısız!";
            return;
        }

        if (ex.ReturnVal == -2)
        {
            lblerr.Text = "Kullanıcı bulunamadı !";
            return;
        }

        lblerr.Text = "SMS Gönerildi. Ref:" + smsrep.ToString();

        TextBox1.Text = "";
        kullanicigsm.Text = "";

    }
}
