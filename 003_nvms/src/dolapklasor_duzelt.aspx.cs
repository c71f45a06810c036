/*
 * Edits one record that is read by sKlasorler3 and written back by uKlasorler; the record is named
 * by the query string value "@". On the first GET, Page_Load checks the session user, checks the
 * edit permission for dolapklasor.aspx and verifies a hash that ties the record id to the session,
 * then fills the form from one 18-column row. The id is kept in ViewState, so btnyeni_Click
 * updates the same record on postback without reading the query string again. The click handler
 * validates the input and reports every outcome through lblerr.
 */
using nsAlnovia;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsUser;
using nsTmpTbl;
using nsDocTrk;
using nsStcCls;
using nsDocFunc;
using fscls;
using nsProtocolLib;
using sendSMS;

public partial class dolapklasor_duzelt : System.Web.UI.Page
{

    /// <summary>
    /// Set on every request by Page_Load, which runs before btnyeni_Click, so the click handler can
    /// read UserID from it.
    /// </summary>
    private UserInf uinf = null;
    /// <summary>
    /// Kept in ViewState because the query string is only parsed on the first GET; if nothing was
    /// stored, the value is -1.
    /// </summary>
    private int mrid { get { if (this.ViewState["mrid"] == null) { return -1; } return Convert.ToInt32(this.ViewState["mrid"]); } set { this.ViewState["mrid"] = value; } }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Response.Redirect with the default endResponse ends the request here, so the code
            // below never runs with a null uinf.
            Response.Redirect("ivldusr.aspx");
        }

        nsUser.PgScrt pgsc = new nsUser.PgScrt();
        // Permissions are looked up under the list page's name rather than this page's, and the
        // user needs both enter and edit rights on it.
        nsTmpTbl.PagePermission2User pp2u = pgsc.getPagePermissions("dolapklasor.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idEdt))
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            string hkey = string.Empty;

            // The link must carry exactly the three keys "@", "@@" and "@@@"; any other count is
            // rejected before parsing.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3) Response.Redirect("timeout.aspx?@=6");
            lblRefID.Text = "";

            try
            {
                // A missing key makes ToString throw on null, and a non-numeric value makes
                // Convert throw; both land in the catch and redirect.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                // "@@" is only checked to be a 16-bit integer, so "40000" is rejected here, and
                // the parsed value is not kept.
                Convert.ToInt16(Request.QueryString["@@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            

            try
            {
                hkey = Request.QueryString["@@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            if (hkey == "") Response.Redirect("timeout.aspx?@=6");
            // The expected value is built from the record id, the session id and a fixed suffix.
            // If "@" is changed in the URL, or the link is opened in another session, it no longer
            // matches "@@@".
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "EDIT_LINK_SALT") != hkey)
            {
                Response.Redirect("timeout.aspx?@=5");
            }

            // The 18 slots line up with the 18 column names below: 0 is itemcode, 5 is recStatus,
            // 12 and 13 are the validity dates, 14 to 17 are the four sk_ flags.
            object[] results = new object[18];
            gdba g = new gdba();

            g.NewParam("@rid", mrid, "");
            g.GetValues("sKlasorler3", "itemcode, itemval, ssuresi, ssuresikd, saklamakd, recStatus, insDate, insTime, DisDate, DisTime, SaklamaOrtami, ustbilgikilitli, gecerlilikba, gecerlilikbi, sk_idari, sk_mali, sk_hukuki, sk_tarihi", ref results);
            g.Dispose();

            // Anything other than exactly 18 values means the row could not be read, so the form
            // is not filled.
            if(results == null || results.Length != 18)
            {
                Response.Redirect("timeout.aspx?@=8");
                return;
            }
            
            lblRefID.Text = " [ RefID: " + mrid.ToString() + " ]";
            txt1.Text = results[0].ToString();
            txt2.Text = results[1].ToString();
            txt2x.Text = results[2].ToString();
            txt2x0.Text = results[3].ToString();
            txt2x1.Text = results[4].ToString();
            // Setting SelectedValue to a value that is not in the drop-down list makes ASP.NET
            // throw, so the stored codes must match the list items.
            drprecStatus.SelectedValue = results[5].ToString();
            drpSkOrtami.SelectedValue = results[10].ToString();
            chkkilitli.Checked = Convert.ToBoolean(results[11]);
            sak1.Checked = Convert.ToBoolean(results[14]);
            sak2.Checked = Convert.ToBoolean(results[15]);
            sak3.Checked = Convert.ToBoolean(results[16]);
            sak4.Checked = Convert.ToBoolean(results[17]);

            // A validity date that is null in the database shows as an empty box, which
            // btnyeni_Click reads back as no date.
            if (results[12] == DBNull.Value || results[12] == null)
                TextBox1.Text = "";
            else
                TextBox1.Text = Convert.ToDateTime(results[12]).ToString("dd.MM.yyyy");

            if (results[13] == DBNull.Value || results[13] == null)
                TextBox2.Text = "";
            else
                TextBox2.Text = Convert.ToDateTime(results[13]).ToString("dd.MM.yyyy");

            // The insert and disable stamps keep the date and the time in separate columns; they
            // are joined as "dd.MM.yyyy time", or shown as "---" when there is no date.
            if (results[6] == DBNull.Value || results[6] == null)
                Label1.Text = "---";
            else
                Label1.Text = Convert.ToDateTime(results[6]).ToString("dd.MM.yyyy") + " " + results[7].ToString();
            if (results[8] == DBNull.Value || results[8] == null)
                Label2.Text = "---";
            else
                Label2.Text = Convert.ToDateTime(results[8]).ToString("dd.MM.yyyy") + " " + results[9].ToString();

            txt1.Focus();
        }
    }
    protected void btnyeni_Click(object sender, EventArgs e)
    {
        System.Nullable<DateTime> gbas = null;
        System.Nullable<DateTime> gbit = null;

        short i = -1;

        string errStr = string.Empty;

        // Single quotes become spaces before both validation and saving, so "O'NEIL" is stored as
        // "O NEIL". The two kd codes are also upper-cased.
        txt1.Text = txt1.Text.Replace('\'', ' ').Trim();
        txt2.Text = txt2.Text.Replace('\'', ' ').Trim();
        txt2x0.Text = txt2x0.Text.Replace('\'', ' ').Trim().ToUpper();
        txt2x1.Text = txt2x1.Text.Replace('\'', ' ').Trim().ToUpper();

        if (txt1.Text == string.Empty)
        {
            errStr += "*Numara belirtiniz. ";
        }
        if (txt2.Text == string.Empty)
        {
            errStr += "*Detay belirtiniz. ";
        }

        // Convert.ToDateTime follows the server culture; text that fails to parse adds an error
        // instead of being dropped silently.
        if (TextBox1.Text != "")
        {
            try
            {
                gbas = Convert.ToDateTime(TextBox1.Text);
            }
            catch
            {
                errStr += "Geçerlilik başlangıç tarihi geçersiz. ";
            }
        }

        if (TextBox2.Text != "")
        {
            try
            {
                gbit = Convert.ToDateTime(TextBox2.Text);
            }
            catch
            {
                errStr += "Geçerlilik bitiş tarihi geçersiz. ";
            }
        }

        try
        {
            i = Convert.ToInt16(txt2x.Text);
            // Only -1 and 1 to 1200 pass: "0" and "-5" fail the range check, and "40000" overflows
            // Int16 and falls into the catch.
            if (i == 0 || i < -1 || i > 1200)
            {
                errStr += "*Saklama süresi sıfır ve -1 den küçük ve 1200'den büyük olamaz<br>";
            }
        }
        catch
        {
            errStr += "*Saklama süresi geçersiz<br>";
        }

        // Field errors are collected first so that one message lists them all. The date-pair
        // checks below only run once every field has parsed.
        if (errStr != string.Empty)
        {
            lblerr.Text = errStr;
            return;
        }

        // The validity dates must be given as a pair; for example, a start with no end is refused.
        if (gbas.HasValue == true && gbit.HasValue == false)
        {
            lblerr.Text = "Bitiş tarihini belirtiniz.";
            return;
        }
        if (gbas.HasValue == false && gbit.HasValue == true)
        {
            lblerr.Text = "Başlangıç tarihini belirtiniz.";
            return;
        }
        // Equal dates pass, but 10.05 as start with 01.05 as end is refused.
        if (gbas.HasValue == true && gbit.HasValue == true && gbas.Value > gbit.Value)
        {
            lblerr.Text = "Başlangıç tarihi bitiş tarihinden büyük olamaz !";
            return;
        }

        nsAlnovia.ExType xRs = new nsAlnovia.ExType();
        using (gdba g = new gdba())
        {
            g.NewParam("@id", mrid, "");
            g.NewParam("@itemcode", txt1.Text, "");
            g.NewParam("@itemval", txt2.Text, "");
            g.NewParam("@ssuresi", i, "");
            g.NewParam("@ssuresikd", txt2x0.Text, "");
            g.NewParam("@saklamakd", txt2x1.Text, "");
            g.NewParam("@recStatus", Convert.ToInt16(drprecStatus.SelectedValue), "");
            g.NewParam("@SaklamaOrtami", Convert.ToInt16(drpSkOrtami.SelectedValue), "");
            g.NewParam("@ustbilgikilitli", chkkilitli.Checked, "");
            g.NewParam("@usrID", uinf.UserID, "");
            g.NewParam("@sk_idari", sak1.Checked, "");
            g.NewParam("@sk_mali", sak2.Checked, "");
            g.NewParam("@sk_hukuki", sak3.Checked, "");
            g.NewParam("@sk_tarihi", sak4.Checked, "");

            // When neither date is given, the two validity parameters are not added at all, so
            // uKlasorler receives no date arguments.
            g.NewParam("@userIP", Request.UserHostAddress, "");

            if (gbas.HasValue == true && gbit.HasValue == true)
            {
                g.NewParam("@gecerlilikba", gbas.Value, "");
                g.NewParam("@gecerlilikbi", gbit.Value, "");
            }

            xRs = g.ExcQuery("uKlasorler", SQLReturnType.RowCount, 1);
        }

        if (xRs.NoError == false)
        {
            lblerr.Text = "Güncelleme başarısız!";
            return;
        }

        // Only a ReturnVal of zero counts as success; any other value is reported as "Kayıt
        // tanımlı!" and nothing more is done.
        if (xRs.ReturnVal != 0)
        {
            lblerr.Text = "Kayıt tanımlı!";
            return;
        }

        lblerr.Text = "Güncelleme işlemi tamamlandı!";
    }
}
