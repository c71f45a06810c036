/*
 * Shows the details of one forwarding record and, once the user gives an explanation, sends it
 * back through iGeHavaleSend2Back. The first load needs exactly three query keys: the forwarding
 * id, kalemId and a check key hashed from both ids and the session id. It then reads the document
 * fields for display and takes the document id from that same record. The ids are kept in
 * ViewState so the confirm postback can send them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsUser;
using fscls;

public partial class gelenevrak_havale_iptal : System.Web.UI.Page
{
    UserInf uinf;
    /// <summary>
    /// Forwarding id from query key "@"; -1 until it is set, which btnOkay_Click checks.
    /// </summary>
    private int gehid2
    {
        get
        {
            return (ViewState["gehid2"] == null) ? -1 : Convert.ToInt32(ViewState["gehid2"]);
        }
        set { ViewState["gehid2"] = value; }
    }
    private int geEvrakID
    {
        get
        {
            return ViewState["geEvrakID"] == null ? -1 : Convert.ToInt32(ViewState["geEvrakID"]);
        }
        set { ViewState["geEvrakID"] = value; }
    }
    /// <summary>
    /// Taken from query key "@@". It is part of the check hash and is sent with the confirm call.
    /// </summary>
    private int kalemId
    {
        get
        {
            return ViewState["kalemId"] == null ? -1 : Convert.ToInt32(ViewState["kalemId"]);
        }
        set { ViewState["kalemId"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");
        if (IsPostBack == false)
        {
            txtExplain.Focus();

            string[] prmky = Request.QueryString.AllKeys;
            string skey = "";
            // Exactly three keys are needed; any other count redirects before parsing.
            if (prmky == null || prmky.Length != 3)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                gehid2 = Convert.ToInt32(Request.QueryString["@"]);
                kalemId = Convert.ToInt32(Request.QueryString["@@"]);
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            try
            {
                skey = Request.QueryString["@@@"];
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            if (skey == "")
                Response.Redirect("timeout.aspx?@=6");

            int gkod = kalemId;
            // The hash input joins kalemId, then gehid2, with no separator. kalemId 5 and gehid2
            // 120 give "5120", followed by the session id and a fixed text.
            if (ixfx.Str2SHA(gkod.ToString() + gehid2.ToString() + uinf.sesID + "Gx*s2B?") != skey)
                Response.Redirect("timeout.aspx?@=5");


            object[] rval = new object[6];
            using (nsAlnovia.gdba gda = new nsAlnovia.gdba())
            {
                try
                {
                    gda.NewParam("@gehid2", gehid2);
                    gda.GetValues("sGelenEvrakFromGeHid2", "EvrakKayitNo, EvrakKayitTarihi, gEvrakKonusu, gYer, usrblg, geEvrakID", ref rval);
                    // Six values are expected, matching the column list. When the record is not
                    // found, both buttons are hidden so nothing can be submitted.
                    if (rval != null && rval.Length == 6)
                    {
                        Label1.Text = HttpUtility.HtmlEncode(rval[0].ToString());
                        // Label 2 is shown without HtmlEncode, unlike the others.
                        Label2.Text = rval[1].ToString();
                        Label3.Text = HttpUtility.HtmlEncode(rval[2].ToString());
                        // Any "++" in the place text is replaced by a space before encoding.
                        Label4.Text = HttpUtility.HtmlEncode(rval[3].ToString().Replace("++", " "));
                        Label5.Text = HttpUtility.HtmlEncode(rval[4].ToString());
                        // The document id comes from the stored record rather than the query, so
                        // it always belongs to the checked gehid2.
                        geEvrakID = Convert.ToInt32(rval[5]);
                    }
                    else
                    {
                        btnCancel.Visible = false;
                        btnOkay.Visible = false;
                    }
                }
                catch
                {
                    throw;
                }
            }
        }
    }
    protected void btnOkay_Click(object sender, EventArgs e)
    {
        // formstatus is set to "1" together with the message on each rejected submit.
        if (gehid2 == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçersiz kayıt ! Evrak Referans Numarası bekleniyordu";
            return;
        }

        // Only an exactly empty box is rejected; text made only of spaces passes.
        if (txtExplain.Text == "")
        {
            txtExplain.Focus();
            formstatus.Value = "1";
            lblerrr.Text = "Açıklama giriniz !";
            return;
        }
        using (nsAlnovia.gdba gda = new nsAlnovia.gdba())
        {
            gda.NewParam("@gehid2", gehid2);
            gda.NewParam("@geEvrakID", geEvrakID);
            gda.NewParam("@usr_id", uinf.UserID);
            gda.NewParam("@kalemId", kalemId);
            gda.NewParam("@explain1", txtExplain.Text);
            gda.ExcQuery("iGeHavaleSend2Back");
            // After the call the confirm button is hidden and Cancel becomes "Kapat", so the page
            // offers no second submit.
            btnOkay.Visible = false;
            btnCancel.Text = "Kapat";
        }
    }
}
