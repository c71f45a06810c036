/*
 * Final page for a registered incoming document: it shows the document's barcode data, prepares
 * label printing and lets the user add the document to a follow-up group, optionally shared with
 * other users. Page_Load accepts only a link whose "@@" hash matches the document id and session
 * id. It then fills the group, barcode definition and user lists, and spreads the eight
 * ';'-separated fields from getGelenEvrakTarBar over the spans and _brmNo. btnYazdir_Click reads
 * those fields back to build a signed print URL in barprnCmd. btnTakipTamam_Click saves the
 * follow-up entry through iTakipEttigimEvr.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

public class gelenevrak_son : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    protected HiddenField barprnCmd;
    protected Label lblTimer;
    protected HiddenField _brmNo;
    protected HtmlGenericControl _tarih;
    protected HtmlGenericControl _saat;
    protected HtmlGenericControl _evrakno;
    protected HtmlGenericControl _barkod;
    protected HtmlGenericControl _dosyano;
    protected HtmlGenericControl _tarih_ge;
    protected HtmlGenericControl _evrakno_ge;
    protected DropDownList drpBars;
    protected Button btnYazdir;
    protected Button btn3;
    protected Button btn4;
    protected Button btnRefresh;
    protected HtmlGenericControl div5;
    protected Label lblinf2;
    protected TextBox txtUyariTarihi;
    protected ListBox drpOncelik;
    protected TextBox txtTakipAciklama;
    protected DropDownList drpEvrakGruplari;
    protected ImageButton btngrprmv;
    protected ImageButton btngrpedt;
    protected CheckBoxList drpUsr1;
    protected Button btnTakipTamam;
    protected Label lblerr;
    protected HtmlTable tbl5;
    protected HtmlForm form1;

    #region -   V A R I A B L E S   -
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
            { return -1; }
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }

    /// <summary>
    /// Document id from the "@" query key, kept in ViewState for the follow-up save; reads -1 when
    /// unset.
    /// </summary>
    private int geEvrakId
    {
        get
        {
            if (ViewState["geEvrakId"] == null)
            { return -1; }
            return Convert.ToInt32(ViewState["geEvrakId"]);
        }
        set { ViewState["geEvrakId"] = value; }
    }
    
    #endregion

    /// <summary>
    /// Print URL template: {0} is the barcode definition id, {1} the Base64 label text, {2} a SHA
    /// over both plus the session id and a suffix, and {3} is passed as "0".
    /// </summary>
    private string _prx = "BarkodAyarlari_yazdir.aspx?@={0}&@@={1}&@@@={2}&@@@@={3}";

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        if (!IsPostBack)
        {
            string st1 = "";
            string[] qstr1 = Request.QueryString.AllKeys;
            if (qstr1 == null)
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            short kt1 = 1;

            // A missing "@", "@@@" or "tt1" key throws on ToString and redirects with code 7; tt1
            // is only displayed as the recording time.
            try
            {
                this.geEvrakId = Convert.ToInt32(Request.QueryString["@"].ToString());
                kt1 = Convert.ToInt16(Request.QueryString["@@@"].ToString());
                st1 = Request.QueryString["tt1"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            // Mode 3 hides btn3 and btn4 and shows the refresh button instead.
            if (kt1 == 3)
            {
                btn3.Visible = false;
                btn4.Visible = false;
                btnRefresh.Visible = true;
            }
            // btn4 opens Evrak2Depo in a popup, signed with its own hash over the document id and
            // session id; its suffix differs from the one checked below.
            btn4.OnClientClick = "javascript:OpenPageX('Evrak2Depo.aspx?@=" + this.geEvrakId.ToString() + "&@@=0&@@@=" + fscls.ixfx.Str2SHA(this.geEvrakId.ToString() + uinf.sesID + "?G?r=7*+") + "','docstore',500,780); return false;";
            string st = "";
            try
            {
                st = Request.QueryString["@@"].ToString();
                if (st == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
                // "@@" must be the SHA of the document id, session id and a fixed suffix, or the
                // request is redirected with code 5. Any exception in this block, database errors
                // included, ends in a redirect with code 6.
                if (fscls.ixfx.Str2SHA(this.geEvrakId.ToString() + uinf.sesID + "ge0*") != st)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                nsAlnovia.ExType ext1 = new nsAlnovia.ExType();

                
                using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
                {
                    string brmNo = string.Empty;
                    string[] SQlObjects;

                    alnovia.FillObj<DropDownList>(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Evrak Grubu Seçiniz",
                        false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
                    alnovia.FillObj<DropDownList>(ref drpBars, "sBarcodeCnf4", "Tanım Seçiniz", false, new nsAlnovia.NewSqlParam("@subeID", SqlDbType.Int, uinf.sb_ID));

                    System.Data.DataTable dt1 = new System.Data.DataTable();
                    alnovia.FillObj<DataTable>(ref dt1, "sUsers5", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                        new nsAlnovia.NewSqlParam("@sb_ID", SqlDbType.Int, uinf.sb_ID));

                    // Each row supplies its text from column 1 and its value from column 0. With
                    // no rows a disabled "-1" placeholder stands in, and btnTakipTamam_Click then
                    // sends no users.
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        foreach (DataRow dr2 in dt1.Rows)
                        {
                            drpUsr1.Items.Add(new ListItem(dr2[1].ToString(), dr2[0].ToString()));
                        }
                        dt1.Dispose();
                    }
                    else
                    {
                        drpUsr1.Items.Add(new ListItem("Paylaşım için kullanıcı bulunamadı", "-1"));
                        drpUsr1.Enabled = false;
                    }

                    // Preselects index 1 whenever there is more than one entry, so a definition is
                    // already chosen if the branch has one.
                    if (drpBars.Items.Count > 1)
                    {
                        drpBars.SelectedIndex = 1;
                    }

                    alnovia.NewParam("@geEvrakID", this.geEvrakId);
                    // Returns one ';'-separated string, with 255 passed as its size. The fields
                    // are applied only when exactly eight are present; otherwise the spans stay
                    // empty.
                    ext1 = alnovia.ExcQuery("getGelenEvrakTarBar", nsAlnovia.SQLReturnType.Object2String, 255);
                    if (ext1.ReturnVal2 == null) { brmNo = ""; } else { brmNo = ext1.ReturnVal2.ToString(); }
                    if (brmNo != "")
                    {
                        SQlObjects = brmNo.Split(';');
                        if (SQlObjects != null && SQlObjects.Length == 8)
                        {
                            _barkod.InnerHtml = SQlObjects[0].ToString();
                            _tarih.InnerHtml = SQlObjects[1].ToString();
                            _saat.InnerHtml = SQlObjects[2].ToString();
                            _evrakno.InnerHtml = SQlObjects[3].ToString();
                            _dosyano.InnerHtml = SQlObjects[4].ToString();
                            _brmNo.Value = SQlObjects[5].ToString();
                            _tarih_ge.InnerHtml = SQlObjects[6].ToString();
                            _evrakno_ge.InnerHtml = SQlObjects[7].ToString();
                        }
                    }



                }

            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            lblTimer.Text = "Kayıt Süresi: " + st1;
        }
        
    }
    /// <summary>
    /// Runs only when the selected definition is not "-1". Six fields are packed as "a|b|c|d|e|f".
    /// If the config key ge_bar_TrhNo_Kayit_blg is "1", _evrakno and _tarih are used; any other
    /// value uses the _ge variants. The text is Base64-encoded and signed with the session id
    /// before the finished URL is written to barprnCmd.
    /// </summary>
    protected void btnYazdir_Click(object sender, EventArgs e)
    {
        if (drpBars.SelectedValue != "-1")
        {
            string barcodetext = "{0}|{1}|{2}|{3}|{4}|{5}";
            string txt = "";
            if (nsStcCls.StcCls.getWebConfigValue("ge_bar_TrhNo_Kayit_blg") == "1")
            {
                txt = string.Format(barcodetext, _barkod.InnerText, _brmNo.Value, _evrakno.InnerText, _saat.InnerText,
                    _tarih.InnerText, _dosyano.InnerText);
            }
            else
            {
                txt = string.Format(barcodetext, _barkod.InnerText, _brmNo.Value, _evrakno_ge.InnerText, _saat.InnerText,
                    _tarih_ge.InnerText, _dosyano.InnerText);
            }

            string prx = fscls.ixfx.StrToBase64String(txt);

            barprnCmd.Value = String.Format(_prx, drpBars.SelectedValue, prx, fscls.ixfx.Str2SHA(drpBars.SelectedValue + prx + uinf.sesID + "-R?_1*@0x"), "0");
        }
    }

    /// <summary>
    /// Refills drpEvrakGruplari from sTakipEttigimEvrGruplari for the current user.
    /// </summary>
    protected void btngrpedt_Click(object sender, ImageClickEventArgs e)
    {
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
        {
            alnovia.FillObj<DropDownList>(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Evrak Grubu Seçiniz", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
        }
    }

    protected void btnTakipTamam_Click(object sender, EventArgs e)
    {
        txtTakipAciklama.Text = txtTakipAciklama.Text.Replace('\'', ' ').Trim();

        string upuser = "";
        // A group is required; an empty list or the "-1" entry stops here.
        if (drpEvrakGruplari.Items.Count == 0 || drpEvrakGruplari.SelectedValue == "-1")
        {
            lblerr.Text = "Grup seçiniz !";
            return;
        }

        if (drpUsr1.Enabled)
        {
            // Selected users become a comma list with a trailing comma, so users 4 and 9 give
            // "4,9,". Convert.ToInt32 makes a value that is not a number throw before anything is
            // saved. The disabled placeholder is never sent.
            for (int j = 0; j < drpUsr1.Items.Count; j++)
            {
                if (drpUsr1.Items[j].Selected && drpUsr1.Items[j].Value != "-1")
                {
                    upuser += Convert.ToInt32(drpUsr1.Items[j].Value).ToString() + ",";
                }
            }
        }

        bool hayir = false;
        DateTime trh = DateTime.Now;
        // The warning date is sent only when the text parses. For empty or invalid text hayir
        // stays false, and @uyaritarihi is left out.
        if (txtUyariTarihi.Text != string.Empty) { hayir = DateTime.TryParse(txtUyariTarihi.Text, out trh); }

        nsAlnovia.ExType ext1;
        nsAlnovia.gdba alnovia = new nsAlnovia.gdba();
        alnovia.ClearParams();
        alnovia.NewParam("@rid", -1);
        alnovia.NewParam("@u_rid", uinf.UserID);
        alnovia.NewParam("@geEvrakID", geEvrakId);
        alnovia.NewParam("@oncelik", Convert.ToInt32(drpOncelik.SelectedValue));
        if (hayir) { alnovia.NewParam("@uyaritarihi", trh); }
        alnovia.NewParam("@Aciklama", txtTakipAciklama.Text);
        alnovia.NewParam("@grupid", Convert.ToInt32(drpEvrakGruplari.SelectedValue));
        if (upuser != "") { alnovia.NewParam("@toUsers", upuser); }
        ext1 = alnovia.ExcQuery("iTakipEttigimEvr", nsAlnovia.SQLReturnType.Integer);
        alnovia.Dispose();

        // Return codes: a database error or -1 is a failed save, -2 means already followed, -3
        // means the document data could not be read, -4 no record and -5 no group. Any other value
        // counts as success, which hides tbl5 and shows div5.
        if (ext1.NoError == false || ext1.ReturnVal == -1)
        {
            lblerr.Text = "Kayıt başarısız!";
            return;
        }
        if (ext1.ReturnVal == -2)
        {
            lblerr.Text = "Aktif evrak, takip ettiğiniz evraklar arasındadır.";
            return;
        }
        if (ext1.ReturnVal == -3)
        {
            lblerr.Text = "Evrak bilgilerine ulaşılamadı !";
            return;
        }
        if (ext1.ReturnVal == -4)
        {
            lblerr.Text = "Kayıt bulunamadı !";
            return;
        }
        if (ext1.ReturnVal == -5)
        {
            lblerr.Text = "Grup belirtilmemiş !";
            return;
        }

        lblerr.Text = "İşlem kayıt edildi.";
        div5.Visible = true;
        tbl5.Visible = false;

    }
    protected void btn3_Click(object sender, EventArgs e)
    {
        Response.Redirect("gelenevrak_yeni.aspx");
    }
}
