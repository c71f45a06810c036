/*
 * Builds a barcode print link for the signed-in user's branch. On first load it lists the branch's
 * barcode definitions and can prefill the fields from the query string. The print button packs the
 * fields into one encoded payload, hashes it together with the chosen definition and the session
 * id, and puts the finished URL in barprnCmd.Value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using fscls;

public partial class BarkodAyarlari_yazdir3 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    UserInf uinf;
    string _prx = "BarkodAyarlari_yazdir.aspx?@={0}&@@={1}&@@@={2}&@@@@={3}";

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
                dba.FillObj<DropDownList>(ref drpBars, "sBarcodeCnf4", "Tanım Seçiniz", false,
                        new nsAlnovia.NewSqlParam("@subeID", SqlDbType.Int, uinf.sb_ID));

            // Index 0 is the placeholder item added by FillObj, so index 1 preselects the first
            // real definition when there is one.
            if (drpBars.Items.Count > 1) drpBars.SelectedIndex = 1;

            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 5)
            {
                try
                {
                    // A missing key makes ToString throw, and the empty catch keeps any fields
                    // already filled.
                    txtbar.Text = Request.QueryString["bar"].ToString();
                    txtevrakno.Text = Request.QueryString["evrakno"].ToString();
                    txtsaat.Text = Request.QueryString["saat"].ToString();
                    txttarih.Text = Request.QueryString["tarih"].ToString();
                    txtdosyano.Text = Request.QueryString["dosyano"].ToString();
                }
                catch { }
            }
            else if (Request.QueryString.HasKeys() && Request.QueryString.Count == 1)
            {
                try
                {
                    txtbar.Text = Request.QueryString["bar"].ToString();
                }
                catch { }
            }

        }
    }
    protected void btnYazdir_Click(object sender, EventArgs e)
    {
        barprnCmd.Value = "";
        txtbar.Text = txtbar.Text.Trim();
        if (txtbar.Text != "")
        {
            // Example: bar "A1", evrakno "12" and the other fields empty give "A1||12|||".
            string _odf = txtbar.Text + "||" + txtevrakno.Text + "|" + txtsaat.Text + "|" + txttarih.Text + "|" + txtdosyano.Text;
            string _pddf = ixfx.StrToBase64String(_odf);

            // The hash covers the definition, the payload, the session id and a fixed suffix, so
            // the link only matches this session and these values.
            barprnCmd.Value = string.Format(_prx, drpBars.SelectedValue, _pddf, ixfx.Str2SHA(drpBars.SelectedValue + _pddf + uinf.sesID + "-R?_1*@0x"), "0");
        }
    }
}
