/*
 * Lets the current user send a document that is waiting for approval back to one of its listed
 * approvers, or cancel it outright. Page_Load first checks the user and the two query-string
 * values. It then keeps the document id in view state, fills the approver list and shows the
 * document's date, time and subject. btntamam_Click reads the chosen entry and calls the procedure
 * igi2onay2, with different status codes for a return and for a final cancel. It then reports the
 * outcome in lblerr.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;

public class evrak_onaybekleyenler_duzelt : System.Web.UI.Page
{
    protected HiddenField hf1;
    protected Label lblerr;
    protected LinkButton btntamam;
    protected LinkButton btnvazgec;
    protected Label lblTarihSaat;
    protected Label lblKonusu;
    protected DropDownList onaylayanlar;
    protected TextBox onay_aciklama;
    protected HtmlForm form1;
    private UserInf uinf = null;
    /// <summary>
    /// Holds the document id taken from the "@" query value. It is kept in view state so that
    /// button postbacks still see it, and it is -1 when nothing was stored.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null) return -1;
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect with one argument ends the request, so no later check runs after a
        // redirect.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        if (uinf.UserType == 6)
        {
            Response.Redirect("timeout2.aspx?@=4");
        }
        else if (uinf.UserType == 5 && uinf.vrsbrm == -1)
        {
            Response.Redirect("timeout2.aspx?@=29");
        }
        
        // Cleared on every request, so a message only lasts for the postback that set it.
        lblerr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            string[] q = Request.QueryString.AllKeys;

            string ssec = string.Empty;
            object[] oret = new object[3];


            if (q == null) Response.Redirect("timeout.aspx?@=6");
            // Exactly two query keys are accepted: "@" for the id and "@@" for its hash.
            if (q.Length != 2) Response.Redirect("timeout.aspx?@=6");
            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            
            ssec = Request.QueryString["@@"].ToString();
            if (ssec == "") Response.Redirect("timeout.aspx?@=6");
            // The "@@" value must equal the Str2SHA hash of the id, the session id and a fixed
            // suffix. A link therefore only passes for the id and session it was built for.
            if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "eO?1_*v+") != ssec) Response.Redirect("timeout.aspx?@=5");

            using (gdba gw = new gdba())
            {
                // Fills the list with the approvers of this document, passing "Kullanıcı seçiniz"
                // as the list's extra text.
                gw.FillObj(ref onaylayanlar, "sEvrakOnaycilar3", "Kullanıcı seçiniz", false,
                    new NewSqlParam("@giEvrakID", SqlDbType.Int, mrid));

                gw.ClearParams();
                gw.NewParam("@giEvrakID", mrid);
                gw.GetValues("sGidenEvrak7", "EvrakKayitTarihi, EvrakKayitSaati, gEvrakKonusu", ref oret,SQLObjectType.View);
            }

            // Any other result, including null, sends the user away, so the form is never shown
            // without a date and subject.
            if (oret != null && oret.Length == 3)
            {
                lblTarihSaat.Text = oret[0].ToString() + "  " + oret[1].ToString();
                lblKonusu.Text = HttpUtility.HtmlEncode(oret[2].ToString());
            }
            else
            {
                Response.Redirect("timeout2.aspx?@=8");
            }
            // Appended after the fill, so it is the last entry. Its value "0" selects the
            // final-cancel branch in btntamam_Click.
            onaylayanlar.Items.Add(new ListItem("Geriye İade Yapmadan KESİN İPTAL", "0"));
            // With more than one entry, index 1 is preselected. With a single entry the selection
            // is left as it is.
            if (onaylayanlar.Items.Count > 1) onaylayanlar.SelectedIndex = 1;
            onay_aciklama.Focus();
        }
    }
    protected void btntamam_Click(object sender, EventArgs e)
    {
        int to_usr_id = -1;
        // Fixed at 4, so the branches below are decided by to_usr_id alone: a value above 0
        // returns the document to that user, and 0 cancels it.
        short mOtp = 4;
        // A non-numeric or negative selected value stops here, before any database call.
        if (!int.TryParse(onaylayanlar.SelectedValue, out to_usr_id))
        {
            lblerr.Text = "Geriye iade yapılacak kullanıcı bilgisi geçersiz!";
            return;
        }
        if (to_usr_id < 0)
        {
            lblerr.Text = "Geçersiz kullanıcı";
            return;
        }
        if (mrid != -1)
        {
            /*
             Evrak Onay Durum Kodlar
            1->Onaya Gönderildi
            2->İade
            3->İptal
            4->Onaylandı
            5->Onaylamaktan Vazgeçildi
             */

            if (mOtp==4 && to_usr_id > 0)
            {
                // The user cannot return the document to themselves.
                if (to_usr_id == uinf.UserID)
                {
                    lblerr.Text = "Aktif evrak gidebileceği son noktada. Geriye iade başarısız!";
                    return;
                }
                ExType retex;
                using (gdba gw = new gdba())
                {
                    gw.NewParam("@giEvrakID", mrid);
                    gw.NewParam("@usr_id", uinf.UserID);
                    gw.NewParam("@to_usr_id", to_usr_id);
                    gw.NewParam("@aciklama", onay_aciklama.Text);
                    gw.NewParam("@otp", mOtp);
                    gw.NewParam("@motp", mOtp);
                    gw.NewParam("@userIP", HttpContext.Current.Request.UserHostName);

                    // ReturnVal 1 counts as success, and -1 or an error as failure. Any other
                    // count, such as 0, is reported as the document possibly having already passed
                    // approval.
                    retex = gw.ExcQuery("igi2onay2", SQLReturnType.RetunsRowCount, 1);
                }

                if (!retex.NoError || retex.ReturnVal == -1)
                {
                    lblerr.Text = "İşlem başarısız!";
                    return;
                }
                else if (retex.ReturnVal == 1)
                {
                    // On success the button is disabled and hf1 is set to "1", so this page cannot
                    // submit the same change again.
                    btntamam.Enabled = false;
                    lblerr.Text = "İşlem tamamlandı!";
                    hf1.Value = "1";
                    return;
                }
                else
                {
                    lblerr.Text = "İşlem başarısız! Evrak Onaydan Geçmiş Olabilir!";
                }
            }
            else if (mOtp == 4 && to_usr_id == 0)//kesin iptal onaylandı
            {
                ExType retex;
                using (gdba gw = new gdba())
                {
                    gw.NewParam("@giEvrakID", mrid);
                    gw.NewParam("@usr_id", uinf.UserID);
                    gw.NewParam("@to_usr_id", to_usr_id);
                    gw.NewParam("@aciklama", onay_aciklama.Text);
                    // Here @otp is 3 while @motp stays 4. In the return call above both are 4, so
                    // this is what marks the call as a cancel.
                    gw.NewParam("@otp", 3);
                    gw.NewParam("@motp", 4);
                    gw.NewParam("@userIP", HttpContext.Current.Request.UserHostName);

                    retex = gw.ExcQuery("igi2onay2", SQLReturnType.RetunsRowCount, 1);
                }

                if (!retex.NoError || retex.ReturnVal == -1)
                {
                    lblerr.Text = "İşlem başarısız!";
                    return;
                }
                else if (retex.ReturnVal == 1)
                {
                    btntamam.Enabled = false; 
                    hf1.Value = "1";
                    lblerr.Text = "İşlem tamamlandı!";
                    return;
                }
                else
                {
                    lblerr.Text = "İşlem başarısız! Evrak Onaydan Geçmiş Olabilir!";
                }
            }
            else
            {
                lblerr.Text = "Beklenmeyen değer!";
            }
        }
        else
        {
            lblerr.Text = "Beklenmeyen değer!";
            return;
        }
    }
}
