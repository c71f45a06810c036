/*
 * Resets another user's password to a random numeric code. Page_Load accepts the target user id
 * only with a session-bound hash in the query string, shows the user's details, and offers either
 * an SMS to the stored GSM number or showing the code on screen. btnSifirla_Click stores a hash of
 * the new code through uUsers3, then displays or texts the code. The ViewState-backed mrid carries
 * the target id between the two requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Security.Cryptography;
using nsTmpTbl;
using nsStcCls;
using nsUser;
using nsAlnovia;
using fscls;

public partial class kullanici_parola_sifirla : System.Web.UI.Page
{
    #region Degiskenler ve Ozellikler
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    UserInf uinf;

    #endregion

    /// <summary>
    /// Target user id; -1 when absent, which btnSifirla_Click refuses.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null) return -1;
            else
                return Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        // Cleared on every request so a message from a previous action does not linger.
        lblerrr.Text = "";

        if (!IsPostBack)
        {
            string[] sndQ = null;
            string ffxd = string.Empty;

            object[] prmvalues = new object[6];

            sndQ = Request.QueryString.AllKeys;
            // Exactly two query keys are required, "@" for the id and "@@" for its hash.
            if (sndQ == null || sndQ.Length != 2) Response.Redirect("timeout.aspx?@=6");

            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            try
            {
                ffxd = Request.QueryString["@@"].ToString();
            }
            catch { Response.Redirect("timeout.aspx?@=6"); }

            if (ffxd == "") Response.Redirect("timeout.aspx?@=6");
            // The hash must match the id, session id and this page's own fixed suffix, so a link
            // made for another page or session is rejected.
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "p_R1*") != ffxd) Response.Redirect("timeout.aspx?@=5");

            using (gdba dbx = new gdba())
            {
                dbx.NewParam("@urid", mrid, "");
                dbx.NewParam("@chkOnayEvrak", false, "");
                // Columns arrive as name-surname, title, GSM, username and two flags; only indices
                // 0 to 3 are used.
                dbx.GetValues("sUsers10", "namesurname, title, gsm, username, onyEvrak, onyHavale", ref prmvalues, SQLObjectType.Table);
            }
            if (prmvalues == null || prmvalues.Length != 6)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız!";
                return;
            }
            DropDownList1.Items.Clear();
            // The SMS option appears only when a GSM number exists, and its value is the number
            // itself, which is later passed as the SMS recipient.
            if (prmvalues[2] != null && prmvalues[2].ToString() != string.Empty)
            {
                DropDownList1.Items.Add(new ListItem(prmvalues[2].ToString() + " Numaralı GSM numarasına SMS gönder", prmvalues[2].ToString()));
            }
            Label2.Text = prmvalues[0].ToString();
            Label3.Text = prmvalues[1].ToString();
            Label4.Text = prmvalues[3].ToString();
            // The "-1" option shows the code on screen; without a GSM number it is the only
            // choice.
            DropDownList1.Items.Add(new ListItem("Parola sıfırlama sonucunu göreyim (SMS Gönderme)", "-1"));
        }

    }

    protected void btnSifirla_Click(object sender, EventArgs e)
    {
        if (mrid < 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tip dönüşüm hatası.";
            return;
        }

        // Four random bytes read as an unsigned int are reduced modulo 90000 and offset by 9999,
        // giving 9999 to 99998, e.g. 123456 % 90000 = 33456, + 9999 = 43455.
        byte[] rndBytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            rng.GetBytes(rndBytes);
        String PassChars = (9999 + (int)(BitConverter.ToUInt32(rndBytes, 0) % 90000)).ToString();

        gdba dba = new gdba();
        dba.NewParam("@urid", mrid, "");
        // Only a hash of the code combined with ixfx.usrPass is stored; the plain code stays in
        // PassChars for display or SMS.
        dba.NewParam("@Pass", ixfx.Str2SHA(PassChars + ixfx.usrPass), "");
        dba.NewParam("@urid2", uinf.UserID, "");
        dba.NewParam("@userIP", Request.UserHostAddress, "");
        // ReturnVal 1 means the user row was updated; any other value is reported as record not
        // found.
        ExType a5 = dba.ExcQuery("uUsers3", SQLReturnType.BitResult);
        if (!a5.NoError)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Parola sıfırlama başarısız!";
            dba.Dispose();
            return;
        }
        else if (a5.ReturnVal != 1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt bulunamadı!";
            dba.Dispose();
            return;
        }

        if (DropDownList1.SelectedValue == "-1")
        {
            formstatus.Value = "2";
            lblerrr.Text = Label2.Text + " isimli kullanıcının parolası sıfırlandı. Geçici parola: " + PassChars;
        }
        else
        {
            // Defaults in the settings array, with SendSmsOn2 false, are replaced by GetValues.
            object[] param5 = new object[7] { "", "", "", "", "", false, "" };

            dba.ClearParams();
            dba.NewParam("@usrid", mrid, "");
            // Indices used below: 0-2 the SMS account and post address, 4 the message template, 5
            // the on/off switch, and 6 the originator.
            dba.GetValues("sSmsEmailCnf2", "Smsusername, Smsuserpwd, Smspostadress, Smsminamount, Smstemplate2, SendSmsOn2, Orginator", ref param5, SQLObjectType.Table);

            if (param5 == null || param5.Length != 7)
            {
                formstatus.Value = "1";
                lblerrr.Text = "SMS ayarları okunamadı ! Kullanıcının geçici parolası: " + PassChars;
            }
            else if (!Convert.ToBoolean(param5[5]))
            {
                formstatus.Value = "1";
                lblerrr.Text = "SMS gönderi sistemi kapalı ! Kullanıcının geçici parolası: " + PassChars;
            }
            else
            {
                string retVal = string.Empty;

                string send2Content = param5[4].ToString();
                // The template placeholders %adisoyadi and %yenisifre receive the user's name and
                // the new code.
                send2Content = send2Content.Replace("%adisoyadi", Label2.Text).Replace("%yenisifre", PassChars.ToString());
                retVal = sendSms.smsFnc.sndSMS(DropDownList1.SelectedValue, send2Content, param5[0].ToString(), param5[1].ToString(), param5[2].ToString(), param5[6].ToString());
                // An empty reply or one containing '#' is treated as a failed send. Every failure
                // path here still shows the code, because the password has already been changed.
                if (retVal == string.Empty || retVal.IndexOf('#') > -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Geçici parola SMS olarak gönderilemedi ! Kullanıcının geçici parolası: " + PassChars;
                }
                else
                {
                    formstatus.Value = "2";
                    lblerrr.Text = Label2.Text + " isimli kullanıcının parolası sıfırlandı ve SMS gönderildi.";
                }
            }
        }
        dba.Dispose();
        // Controls are disabled only after a completed reset, so a second click on the same page
        // cannot reset the password again; the early-return error paths leave them enabled.
        btnSifirla.Enabled = false;
        DropDownList1.Enabled = false;
    }
}
