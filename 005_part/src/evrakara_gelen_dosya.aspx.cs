/*
 * Runs a search page for files attached to incoming documents, in either a live or an archive mode
 * that is fixed on first load and kept in ViewState. Page_Load checks the user and page
 * permissions and fills the criteria controls. btnara_Click validates the form and copies the
 * criteria into ViewState. rcc then runs a first query with them and hands over to FillDBGrid,
 * which pages through results 20 rows at a time using that snapshot. The same form values can be
 * stored as named XML templates through getXmlData, then reloaded, updated or deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using nsAlnovia;
using nsStcCls;
using nsUser;
using nsTmpTbl;
using fscls;

public partial class evrakara_gelen_dosya : System.Web.UI.Page
{
    /// <summary>
    /// Loaded fresh on every request in Page_Load and never kept in ViewState. Every event handler
    /// reads UserID, UserType, sesID or list_only from it, so they depend on Page_Load running
    /// before postback events, as the page lifecycle guarantees.
    /// </summary>
    private UserInf uinf;
    /// <summary>
    /// Permissions are read for the live page name or the archive page name, depending on _tblx.
    /// Only idEnter and idSearch are checked.
    /// </summary>
    PagePermission2User pp2uge;

    /// <summary>
    /// Read from web.config on first load only, then kept in ViewState. A value of 0, which is also
    /// the default when nothing is stored, makes btnara always match a chosen topic by its text
    /// instead of by its id.
    /// </summary>
    private Int16 knBagintiliAra
    {
        get {
            if (ViewState["knBagintiliAra"] == null) { return 0; }
            return Convert.ToInt16(ViewState["knBagintiliAra"]); }
        set { ViewState["knBagintiliAra"] = value; }
    }
    
    /// <summary>
    /// Empty selects the live tables and "_a" selects the archive. Every mode branch below picks
    /// the _a procedures, the archive page names and form id 4 when it is set. Keeping it in
    /// ViewState lets the mode survive postbacks.
    /// </summary>
    private string _tblx
    {
        get { return (ViewState["tblx"] == null)? "" : ViewState["tblx"].ToString() ; }
        set { ViewState["tblx"] = value; }
    }

    /// <summary>
    /// Set on first load: true only when UserType is 1.
    /// </summary>
    private bool ssc
    {
        get { return (ViewState["ssc"] == null) ? false : Convert.ToBoolean(ViewState["ssc"]); }
        set { ViewState["ssc"] = value; }
    }

    private Int16 prm
    {
        get { return (ViewState["prm"] == null) ? (Int16)(-1) : Convert.ToInt16(ViewState["prm"]); }
        set { ViewState["prm"] = value; }
    }

    /// <summary>
    /// Current 1-based page number while results are shown. rcc sets it to 0 just before
    /// FillDBGrid(Home) so that call is not cut short by the page-1 check.
    /// </summary>
    private int _pgn
    {
        get { return (ViewState["pgn"] == null) ? 0 : Convert.ToInt32(ViewState["pgn"]); }
        set { ViewState["pgn"] = value; }
    }

    private int start
    {
        get { return (ViewState["start"] == null) ? 0 : Convert.ToInt32(ViewState["start"]); }
        set { ViewState["start"] = value; }
    }

    #region arama formu
    /// <summary>
    /// These vr-keyed values are the criteria snapshot taken when Ara is clicked. FillDBGrid pages
    /// with them rather than with the live controls, so edits made after a search only take effect
    /// on the next Ara. -1 or "" means not set.
    /// </summary>
    private Int16 _drpAramaKonumu
    {
        get { return (ViewState["vr1"] == null) ? (Int16)(-1) : Convert.ToInt16(ViewState["vr1"]); }
        set { ViewState["vr1"] = value; }
    }
    private Int16 _drpEvrakTuru
    {
        get { return (ViewState["vr2"] == null) ? (Int16)(-1) : Convert.ToInt16(ViewState["vr2"]); }
        set { ViewState["vr2"] = value; }
    }
    private Int32 _sbID
    {
        get { return (ViewState["vr3"] == null) ? (Int32)(-1) : Convert.ToInt32(ViewState["vr3"]); }
        set { ViewState["vr3"] = value; }
    }
    private string _txtbaslangic
    {
        get { return (ViewState["vr4"] == null) ? "" : Convert.ToString(ViewState["vr4"]); }
        set { ViewState["vr4"] = value; }
    }
    private string _txtbitis
    {
        get { return (ViewState["vr5"] == null) ? "" : Convert.ToString(ViewState["vr5"]); }
        set { ViewState["vr5"] = value; }
    }
    private string _keyword
    {
        get { return (ViewState["vr6"] == null) ? "" : Convert.ToString(ViewState["vr6"]); }
        set { ViewState["vr6"] = value; }
    }
    private string _konu_ids
    {
        get { return (ViewState["vr7"] == null) ? "" : Convert.ToString(ViewState["vr7"]); }
        set { ViewState["vr7"] = value; }
    }
    /// <summary>
    /// True means _konu_ids holds a topic id. False means it holds a text pattern, possibly with %
    /// wildcards, or is empty.
    /// </summary>
    private bool _ikonu_ids
    {
        get { return (ViewState["vr8"] == null)? false : Convert.ToBoolean(ViewState["vr8"]); }
        set { ViewState["vr8"] = value; }
    }
    private Int16 _drptarihTur
    {
        get { return (ViewState["vr9"] == null) ? (Int16)(-1) : Convert.ToInt16(ViewState["vr9"]); }
        set { ViewState["vr9"] = value; }
    }
    private string _konu_ex
    {
        get { return (ViewState["vr14"] == null) ? "" : ViewState["vr14"].ToString(); }
        set { ViewState["vr14"] = value; }
    }
    private string _EvrakKayitNo
    {
        get { return (ViewState["vr10"] == null) ? "" : ViewState["vr10"].ToString(); }
        set { ViewState["vr10"] = value; }
    }
    private string _GelenEvrakNo
    {
        get { return (ViewState["vr11"] == null) ? "" : ViewState["vr11"].ToString(); }
        set { ViewState["vr11"] = value; }
    }
    private string _DosyaEvrakKayitNo
    {
        get { return (ViewState["vr12"] == null) ? "" : ViewState["vr12"].ToString(); }
        set { ViewState["vr12"] = value; }
    }
    private int _gEvrakGrubu
    {
        get { return (ViewState["vr13"] == null) ? -1 : Convert.ToInt32(ViewState["vr13"].ToString()); }
        set { ViewState["vr13"] = value; }
    }
    #endregion

    /// <summary>
    /// Identifies the user, picks the mode, enforces permissions, and on first load only builds the
    /// criteria controls, the unit list and the template list.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        if (Request.QueryString.HasKeys())
        {
            //kayıt tipini algıla
            try
            {
                // Only "@=2" switches to archive mode. A missing key or a non-numeric value throws
                // inside the try and is ignored, leaving the live mode or whatever mode is already
                // stored in ViewState.
                Int16 i = Convert.ToInt16(Request.QueryString["@"].ToString());
                if (i == 2) { _tblx = "_a"; }
            }
            catch { }
        }

        if (_tblx == "")
        { 
            pp2uge = new PgScrt().getPagePermissions("gelenevrak_dosya.aspx", uinf.UserID, uinf.usrGropPermsId);
        }
        else
        {
            pp2uge = new PgScrt().getPagePermissions("gelenevrak_dosya_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        }

        // Both enter and search rights are needed; lacking either sends the user to timeout.aspx
        // with code 4.
        if (pp2uge.idEnter == false || pp2uge.idSearch == false)
        { Response.Redirect("timeout.aspx?@=4"); }

        // Reset on every request, so a message only shows on the postback that set it.
        lblerr.Text = "&nbsp;";

        if (!IsPostBack)
        {
            // The config key picks which drpKonuOpt entry starts selected. btnara maps that
            // dropdown's values 0, 1 and 2 to an exact, trailing-% and surrounding-% topic
            // pattern.
            if (StcCls.getWebConfigValue("defSearchOpIsLike") == "1")
            { drpKonuOpt.SelectedIndex = 1; }
            else
            { drpKonuOpt.SelectedIndex = 0; }
            knBagintiliAra = (Int16)Convert.ToInt16(StcCls.getWebConfigValue("knBagintiliAra"));

            drpAramaKonumu.Items.Clear();
            drpEvrakTuru.Items.Clear();

            // The two modes use different drpAramaKonumu values: 0 (index) and 2 (names and
            // descriptions) for live, 1 and 3 for archive. gw1_RowDataBound and the search-all
            // mapping in btnara rely on exactly these values.
            if (_tblx == "")
            {
                drpAramaKonumu.Items.Add(new ListItem("Dosya Eklerinde Ara (index)", "0"));
                drpAramaKonumu.Items.Add(new ListItem("Dosya Ad ve Açıklamalarında Ara", "2"));
                fieldset1x.Text = " GELEN EVRAK Dosya Eklerinde Arama Kriterleri ";
                lblKonu.Text = "Dosya Planları";
                txtkonusu.Attributes.Add("onclick", "sPicker(2,this);");
                btnNewn.Attributes.Add("onclick", "OpenPageX('evrakara_gelen_dosya.aspx?@=1','evrakara_gelen_dosya',600,800); return false;");

                drpEvrakTuru.Items.Add(new ListItem("Gelen Evraklar", "1"));
                drpEvrakTuru.Items.Add(new ListItem("Kişisel Havale Gelen Evraklar", "2"));
                drpEvrakTuru.Items.Add(new ListItem("Paylaşılmış Gelen Evraklar", "3"));
                if (uinf.UserType > 4) { drpEvrakTuru.Items.Add(new ListItem("Kurumsal Havale Gelen Evraklar", "4")); }
            }
            else
            {
                drpAramaKonumu.Items.Add(new ListItem("Dosya Eklerinde Ara (index)", "1"));
                drpAramaKonumu.Items.Add(new ListItem("Dosya Ad ve Açıklamalarında Ara", "3"));
                fieldset1x.Text = " ARŞİV GELEN EVRAK Dosya Eklerinde Arama Kriterleri ";
                lblKonu.Text = "Dosya Planları";
                txtkonusu.Attributes.Add("onclick", "sPicker(2,this);");
                btnNewn.Attributes.Add("onclick", "OpenPageX('evrakara_gelen_dosya.aspx?@=2','evrakara_gelen_dosya_arsiv',600,800); return false;");

                drpEvrakTuru.Items.Add(new ListItem("Gelen Evraklar", "1"));
            }
            drpEvrakTuru.SelectedIndex = 0;

            // A mode that produced no search location is treated like missing permission.
            if (drpAramaKonumu.Items.Count == 0)
            { Response.Redirect("timeout.aspx?@=4"); }
            if (uinf.UserType == 1) { ssc = true; }
            else { ssc = false; }
            
            NewSqlParam[] pxs;

            // With dates restricted, the range defaults to the month ending today in dd.MM.yyyy.
            // This keeps it inside btnara's one-year limit.
            if (StcCls.getWebConfigValue("geEvrakArama_TarihKisitla") == "1")
            {
                txtbaslangic.Text = DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
                txtbitis.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
            }
            txtTemplateName.Text = "";
            txtTemplateName.Width = (Unit)166;
            btnUpdate.Visible = false;
            btnDelete.Visible = false;
            // Form id 3 marks live templates and 4 marks archive ones, here and in every template
            // call below, so each mode sees only its own templates.
            pxs = new NewSqlParam[2];
            pxs[0] = new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID);
            pxs[1] = new NewSqlParam("@formid", SqlDbType.SmallInt, (_tblx == "") ? 3 : 4);
            // UserType 5 gets one fixed unit with value "0" and a disabled dropdown. btnara
            // accepts 0 because it rejects only -1, and getXmlData leaves a disabled drpBirim out
            // of templates.
            if (uinf.UserType == 5)
            {
                drpBirim.Items.Add(new ListItem("Kayıt Ettiğim Evraklar", "0"));
                drpBirim.Enabled = false;
                using (gdba alnovia = new gdba())
                {
                    alnovia.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, pxs);
                    alnovia.FillObj<DropDownList>(ref drpEvrakGrubu, "sgxDosyaEkleriGruplari", "(Tümü)", false);
                }
            }
            else
            {
                using (gdba alnovia = new gdba())
                {
                    alnovia.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                    alnovia.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, pxs);
                    alnovia.FillObj<DropDownList>(ref drpEvrakGrubu, "sgxDosyaEkleriGruplari", "(Tümü)", false);
                }
                if (drpBirim.Items.Count > 0)
                {
                    // Preselects the user's own unit. This needs subekalemID to be among the
                    // loaded values.
                    drpBirim.SelectedValue = uinf.subekalemID.ToString();
                }
            }

            // On the live page a UserType above 4 has four entries here, and index 3 is the one
            // added for that type above, so the list ends with three. Archive mode has one entry
            // and nothing is removed.
            if (uinf.UserType > 4 && drpEvrakTuru.Items.Count > 3) { drpEvrakTuru.Items.RemoveAt(3); }
            txtAranan.Focus();
            objstatus(true);
        }
    }

    /// <summary>
    /// Validates and normalises the form, copies every criterion into the ViewState snapshot, and
    /// only then calls rcc. Any failed check returns early with a message and an empty grid.
    /// </summary>
    protected void btnara_Click(object sender, EventArgs e)
    {
        // Cleared first so a rejected search shows no stale rows from an earlier one.
        gwPager.Visible = false;
        gw1.DataSource = null; gw1.DataBind();

        txtAranan.Text = txtAranan.Text.Trim();
        txtkonusu_ex.Text = txtkonusu_ex.Text.Trim();

        int sbID = -1;
        // The unit value must parse as an integer, and -1 counts as "not chosen".
        if (!int.TryParse(drpBirim.SelectedValue, out sbID))
        { lblerr.Text = "Geçersiz birim referans numarası!"; return; }
        if (sbID == -1) { lblerr.Text = "Arama yapılacak birim seçiniz!"; return; }
        string kw = txtAranan.Text.Trim();
        // Search-all needs a phrase of several words. A single word or an empty box quietly
        // unchecks it, so the word filter below applies instead.
        if (chkSearchAll.Checked)
        {
            if (kw.IndexOf(' ') == -1 || kw == "")
            { chkSearchAll.Checked = false; }
        }

        // Keeps only words longer than three characters, joined by single spaces. "ab kira
        // sozlesme" becomes "kira sozlesme", while "ab cde" becomes "", so the search then runs
        // with no keyword at all.
        if (!chkSearchAll.Checked && kw != "")
        {
            String[] arrSplit;
            arrSplit = kw.Split(' ');
            if (arrSplit == null || arrSplit.Length == 0)
            { lblerr.Text = "Geçerli bir değer giriniz"; return; }
            kw = "";
            foreach (string s in arrSplit)
            {
                if (s.Trim().Length > 3) { kw += s.Trim() + ' '; }
            }
            kw = kw.Trim();
        }
        if (kw != "")
        {
            // The limit applies to the filtered string, so it counts only the kept words plus
            // their joining spaces.
            if (kw.Length < 3 || kw.Length > 50)
            { lblerr.Text = "Aranacak kelime 3-50 karakter arasında olmalıdır."; return; }
        }

        _ikonu_ids = false;
        _konu_ids = "";

        #region konu id
        // txtkonusu holds the picked topic's text and idkonusu its id. The id must parse as an
        // integer for the lookup below.
        if (txtkonusu.Value != "")
        {
            bool knBagintiliTarama = false;
            using (gdba alnovia = new gdba())
            {
                alnovia.NewParam("@id", Convert.ToInt32(nsStcCls.StcCls.ReplaceExSQL(idkonusu.Value)));
                ExType rstx = alnovia.ExcQuery("cKlasorlerIsDiger", SQLReturnType.SingleRecord, 1);
                // A return value of 1 from cKlasorlerIsDiger forces text matching for this topic,
                // just as knBagintiliAra being 0 does.
                if (rstx.NoError == true && rstx.ReturnVal == 1)
                { knBagintiliTarama = true; }
            }
            // In text mode, topic "ABC" with option 2 is stored as "%ABC%". Otherwise the id
            // itself is stored and _ikonu_ids tells the procedures to match by id.
            if (knBagintiliTarama || knBagintiliAra == (Int16)(0))
            {
                _ikonu_ids = false;
                if (drpKonuOpt.SelectedValue == "0")
                { _konu_ids = StcCls.ReplaceExSQL(txtkonusu.Value); }
                else if (drpKonuOpt.SelectedValue == "1")
                { _konu_ids = StcCls.ReplaceExSQL(txtkonusu.Value) + "%"; }
                else if (drpKonuOpt.SelectedValue == "2")
                { _konu_ids = "%" + StcCls.ReplaceExSQL(txtkonusu.Value) + "%"; }
            }
            else
            {
                _ikonu_ids = true;
                _konu_ids = nsStcCls.StcCls.ReplaceExSQL(idkonusu.Value);
            }
        }
        #endregion

        #region tarih kontrol ve düzenleme
        // checkDate normalises both dates before they are compared. If the start is later than the
        // end, the text boxes are swapped, and the span below is taken from the swapped values.
        if (nsStcCls.StcCls.getWebConfigValue("geEvrakArama_TarihKisitla") == "1")
        {
            string stdBaslangic = "", stdBitis = "";
            nsStcCls.StcCls.checkDate(txtbaslangic.Text, txtbitis.Text, ref stdBaslangic, ref stdBitis, true);
            txtbaslangic.Text = stdBaslangic;
            txtbitis.Text = stdBitis;
            if (Convert.ToDateTime(stdBaslangic) > Convert.ToDateTime(stdBitis))
            {
                txtbaslangic.Text = stdBitis;
                txtbitis.Text = stdBaslangic;
            }
            // After the swap the start is never later than the end. A span of 366 days passes, 367
            // is rejected.
            TimeSpan timeDiff = (Convert.ToDateTime(txtbitis.Text) - Convert.ToDateTime(txtbaslangic.Text));
            if (timeDiff.Days > 366)
            {
                lblerr.Text = "Tarihsel aralığınız bir yılı geçemez !";
                return;
            }
        }
        DateTime dtKontrol;
        // Runs whether or not the restriction is on. An empty box is allowed and simply sends no
        // @bsl or @bts parameter.
        if ((txtbaslangic.Text != "" && !DateTime.TryParse(txtbaslangic.Text, out dtKontrol)) ||
            (txtbitis.Text != "" && !DateTime.TryParse(txtbitis.Text, out dtKontrol)))
        { lblerr.Text = "Geçerli bir tarih giriniz"; return; }
        #endregion

        #region Evrak Kayıt No
        if (txtEvrakKayitNo1.Text != "" && !nsStcCls.StcCls.checkInt(txtEvrakKayitNo1.Text))
        {
            lblerr.Text = "Evrak Kayıt No sayısal değer olmalı !"; txtEvrakKayitNo1.Focus(); return;
        }
        #endregion

        // In search-all mode both index searches, 0 live and 1 archive, become 10. The name
        // searches, 2 and 3, keep their own value.
        if (chkSearchAll.Checked)
        {
            if (drpAramaKonumu.SelectedValue == "0" ||
                drpAramaKonumu.SelectedValue == "1")
            { _drpAramaKonumu = 10; }
            else
            { _drpAramaKonumu = Convert.ToInt16(drpAramaKonumu.SelectedValue); }
        }
        else
        { _drpAramaKonumu = Convert.ToInt16(drpAramaKonumu.SelectedValue); }

        // From here the validated values are copied into ViewState. rcc and every later page
        // request read only these copies.
        _konu_ex = txtkonusu_ex.Text;
        _drpEvrakTuru = Convert.ToInt16(drpEvrakTuru.SelectedValue);
        _drptarihTur = Convert.ToInt16(drptarihTur.SelectedValue);
        _sbID = sbID;
        _txtbaslangic = txtbaslangic.Text;
        _txtbitis = txtbitis.Text;

        // The keyword, like the topic values above, passes through ReplaceExSQL before it is
        // stored.
        if (kw != "")
        { _keyword = nsStcCls.StcCls.ReplaceExSQL(kw); }
        else
        { _keyword = ""; }

        // Only the document registration number was checked as numeric. The other two numbers are
        // stored as trimmed text.
        _EvrakKayitNo = txtEvrakKayitNo1.Text.Trim();
        _GelenEvrakNo = txtGelenEvrakNo1.Text.Trim();
        _DosyaEvrakKayitNo = txtDosyaEvrakNo1.Text.Trim();
        _gEvrakGrubu =  Convert.ToInt32(drpEvrakGrubu.SelectedValue);

        // Must come after the snapshot, because rcc and FillDBGrid read the ViewState copies and
        // not the controls.
        rcc();
    }

    /// <summary>
    /// Clears the keyword, number and topic fields and the result grid. Unit, dropdowns and
    /// templates are left as they are. Dates are reset to the last month only when the restriction
    /// key is "0".
    /// </summary>
    protected void btntemizle_Click(object sender, EventArgs e)
    {
        gwPager.Visible = false;
        gw1.DataSource = null; gw1.DataBind();

        lblTimer.Text = "&nbsp;";
        txtAranan.Text = "";
        lblerr.Text = "Aranacak sözcük ya da deyim giriniz";
        lblerr.ToolTip = "";
        if (StcCls.getWebConfigValue("geEvrakArama_TarihKisitla") == "0")
        {
            txtbaslangic.Text = DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
            txtbitis.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
        }
            
        txtEvrakKayitNo1.Text = "";
        txtGelenEvrakNo1.Text = "";
        txtDosyaEvrakNo1.Text = "";

        txtkonusu_ex.Text = "";

        idkonusu.Value = "";
        txtkonusu.Value = "";
        txtAranan.Focus();
    }	//temizle    

    /// <summary>
    /// Wires each data row's detail icon and file icon using the row's geEvrakID and ekID.
    /// </summary>
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object geEvrakID = DataBinder.Eval(e.Row.DataItem, "geEvrakID");
            object ekID = DataBinder.Eval(e.Row.DataItem, "ekID");

            HtmlImage oi = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
            HtmlImage oi1 = e.Row.Cells[1].FindControl("ffileName") as HtmlImage;

            if (geEvrakID != null && oi != null)
            {
                // Values 0 and 2 open the live detail page and 1 and 3 the archive one, read from
                // the dropdown as posted. The @@ value is Str2SHA of the id, the session id and a
                // fixed suffix that differs between the two pages, so it is tied to the current
                // session.
                if (drpAramaKonumu.SelectedValue == "0" || drpAramaKonumu.SelectedValue == "2")
                { oi.Attributes.Add("onclick", "javascript:OpenPageX('gelenevrak_detay.aspx?@=" + geEvrakID.ToString() + "&@@=" + ixfx.Str2SHA(geEvrakID.ToString() + uinf.sesID + "Ge@9_x01") + "','geEvrak',750,900)"); }
                else if (drpAramaKonumu.SelectedValue == "1" || drpAramaKonumu.SelectedValue == "3")
                { oi.Attributes.Add("onclick", "javascript:OpenPageX('gelenevrak_detay_a.aspx?@=" + geEvrakID.ToString() + "&@@=" + ixfx.Str2SHA(geEvrakID.ToString() + uinf.sesID + "Ge@9_x01_a") + "','geEvrak_a',750,900)"); }
            }
            else
            { oi.Disabled = true; }

            // ppareFileScript gets mode 2 for live and 6 for archive. Both ids must convert to
            // integers.
            if (ekID != null && oi1 != null)
            {
                if (_tblx == "")
                {
                    oi1.Attributes.Add("onclick", StcCls.ppareFileScript(2, Convert.ToInt32(geEvrakID.ToString()), Convert.ToInt32(ekID.ToString()), uinf.sesID));
                }
                else
                {
                    oi1.Attributes.Add("onclick", StcCls.ppareFileScript(6, Convert.ToInt32(geEvrakID.ToString()), Convert.ToInt32(ekID.ToString()), uinf.sesID));
                }
            }
        }
    }			//gw1 veri esnasında

    /// <summary>
    /// Runs the first procedure with the snapshot criteria and the current form XML. Only its
    /// success matters here: no error and a return value other than -1. Paging is then reset and
    /// page one is loaded.
    /// </summary>
    private void rcc()
    {
        using (gdba alnovia = new gdba())
        {
            ExType rstx = new ExType();
            _pgn = 1; start = 0;
            Int32 _cnt = 0; XmlNode xdata = null;
            // Reads the live controls, not the snapshot. @formdata is only sent when the XML has
            // at least one row.
            getXmlData(ref xdata, ref _cnt);

            alnovia.ClearParams();
            alnovia.NewParam("@sbID", _sbID);
            if (_txtbaslangic != "") { alnovia.NewParam("@bsl", Convert.ToDateTime(_txtbaslangic)); }
            if (_txtbitis != "") { alnovia.NewParam("@bts", Convert.ToDateTime(_txtbitis)); }
            alnovia.NewParam("@usrID", uinf.UserID);
            alnovia.NewParam("@usrTp", uinf.UserType);
            alnovia.NewParam("@evrTuru", _drpEvrakTuru);
            alnovia.NewParam("@aranan", _keyword);
            alnovia.NewParam("@knids", _konu_ids);
            alnovia.NewParam("@iknids", _ikonu_ids);
            alnovia.NewParam("@armKnm", _drpAramaKonumu);
            alnovia.NewParam("@userIP", Request.UserHostAddress);
            alnovia.NewParam("@list_only", uinf.list_only);
            if (_cnt != 0)
            { alnovia.NewParam("@formdata", xdata); }
            alnovia.NewParam("@konu_ex", _konu_ex);
            
            if (_tblx == "")
            { rstx = alnovia.ExcQuery("rcGelenEvrakDosyaAra", SQLReturnType.SingleRecord, 1); }
            else
            { rstx = alnovia.ExcQuery("rcGelenEvrakDosyaAra_a", SQLReturnType.SingleRecord, 1); }

            if (rstx.NoError == false || rstx.ReturnVal == -1)
            {
                lblerr.Text = "Kayıt sayısı alınmadı. Hata oluştu !";
                gw1.DataSource = null; gw1.DataBind();
                return;
            }
        }
        gwPager.Visible = true;
        // Setting _pgn to 0 lets FillDBGrid(Home) get past its page-1 check and actually query.
        start = 0; _pgn = 0;

        FillDBGrid(GridPage.Home);
    }	//sorgu

    /// <summary>
    /// Moves the page cursor, queries one 20-row page with the snapshot criteria, and shows the
    /// page number and elapsed time.
    /// </summary>
    private void FillDBGrid(GridPage _pgx)
    {
        DateTime d1 = DateTime.Now;

        // On page 1, Home and Prior run no query and leave the grid as it is; only the timer is
        // refreshed.
        if (_pgn == 1 && _pgx == GridPage.Home || 
            _pgn == 1 && _pgx == GridPage.Prior )
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else
        {
            Int32 _atrec = 0;
            if (_pgx == GridPage.Home)
            {
                start = 0; _pgn = 1; _atrec = 0;
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = true;
            }
            else if (_pgx == GridPage.Prior)
            {
                if (_pgn > 1)
                {
                    // Page 3 at offset 40 becomes page 2 at offset 20.
                    start = start - 20;
                    _pgn = _pgn - 1;
                    _atrec = start;
                }
                btnnext.Enabled = true;
            }
            else if (_pgx == GridPage.Next)
            {
                // Advances before knowing whether more rows exist: page 3 at offset 40 becomes
                // page 4 at offset 60. An empty result below steps it back.
                start = start + 20;
                _pgn = _pgn + 1;
                _atrec = start;
                btnfirst.Enabled = true;
                btnprior.Enabled = true;
            }

            using (gdba alnovia = new gdba())
            {
                List<NewSqlParam> list = new List<NewSqlParam>();

                list.Add(new NewSqlParam("@sbID", SqlDbType.Int, _sbID));
                if (_txtbaslangic != "") 
                { list.Add(new NewSqlParam("@bsl", SqlDbType.DateTime, Convert.ToDateTime(_txtbaslangic))); }
                if (_txtbitis != "") 
                { list.Add(new NewSqlParam("@bts", SqlDbType.DateTime, Convert.ToDateTime(_txtbitis))); }
                list.Add(new NewSqlParam("@usrID", SqlDbType.Int, uinf.UserID));
                list.Add(new NewSqlParam("@usrTp", SqlDbType.Int, uinf.UserType));
                list.Add(new NewSqlParam("@evrTuru", SqlDbType.SmallInt, _drpEvrakTuru));
                list.Add(new NewSqlParam("@aranan", SqlDbType.VarChar, _keyword));
                list.Add(new NewSqlParam("@knids", SqlDbType.VarChar, _konu_ids));
                list.Add(new NewSqlParam("@iknids", SqlDbType.Bit, _ikonu_ids));
                list.Add(new NewSqlParam("@armKnm", SqlDbType.SmallInt, _drpAramaKonumu));
                list.Add(new NewSqlParam("@srec", SqlDbType.Int, _atrec));
                list.Add(new NewSqlParam("@list_only", SqlDbType.Bit, uinf.list_only));
                // Date type is read from the dropdown as posted, not from the _drptarihTur
                // snapshot.
                list.Add(new NewSqlParam("@tarihTur", SqlDbType.SmallInt, Convert.ToInt16(drptarihTur.SelectedValue)));
                list.Add(new NewSqlParam("@EvrakKayitNo", SqlDbType.VarChar, _EvrakKayitNo));
                list.Add(new NewSqlParam("@gEvrakNo", SqlDbType.VarChar, _GelenEvrakNo));
                list.Add(new NewSqlParam("@DosyaEvrakKayitNo", SqlDbType.VarChar, _DosyaEvrakKayitNo));
                list.Add(new NewSqlParam("@gEvrakGrubu", SqlDbType.Int, _gEvrakGrubu));
                list.Add(new NewSqlParam("@konu_ex", SqlDbType.VarChar, _konu_ex));
                  
                DataTable dt = new DataTable();
                if (_tblx == "")
                { alnovia.FillObj<DataTable>(ref dt, "sGelenEvrakDosyaAra", "", false, list.ToArray()); }
                else
                { alnovia.FillObj<DataTable>(ref dt, "sGelenEvrakDosyaAra_a", "", false, list.ToArray()); }
                
                if (dt == null) 
                { 
                    lblerr.Text = "Sayfa getirilemedi !"; 
                }
                else if (dt.Rows.Count == 0)
                {
                    // Past the last page the cursor returns to the previous page and Next is
                    // disabled. The grid is not rebound, so it still shows that page's rows. An
                    // empty Home or Prior result leaves the grid unchanged.
                    if (_pgx == GridPage.Next)
                    {
                        start = start - 20;
                        _pgn = _pgn - 1;
                        btnnext.Enabled = false;
                        lblerr.Text = "Son sayfadasınız.";
                    }
                }
                else
                {
                    gw1.DataSource = dt;
                    gw1.DataBind();
                }
                status.Text = "<label>Sayfa&nbsp;" + _pgn.ToString() + "</label>";
            }
        }

        DateTime d2 = DateTime.Now;
        TimeSpan qTime = d2 - d1;
        // The elapsed time uses TimeSpan's default format, e.g. 00:00:01.2345678.
        lblTimer.Text = "&nbsp;(&nbsp;Süre:&nbsp;" + qTime + "&nbsp;)";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    { FillDBGrid(GridPage.Home); }

    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    { FillDBGrid(GridPage.Prior); }

    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    { FillDBGrid(GridPage.Next); }

    private void objstatus(bool disableAllOf = false)
    {

    }

    /// <summary>
    /// Serialises the current form controls into XML rows named after the controls and returns the
    /// node and its row count. rcc and btnInsert_Click use it, and
    /// lstTemplates_SelectedIndexChanged reads the same names back.
    /// </summary>
    private void getXmlData(ref XmlNode xdata, ref int _count)
    {
        using (xDataTable xo = new xDataTable("", "tbl"))
        {
            // A disabled drpBirim, as for UserType 5, is left out, matching the restore logic.
            if (drpBirim.Enabled)
            { xo.addChieldAfterChk("drpBirim", drpBirim.SelectedValue); }
            
            xo.addChieldAfterChk("txtAranan", txtAranan.Text);
            xo.addChieldAfterChk("txtbaslangic", txtbaslangic.Text);
            xo.addChieldAfterChk("txtbitis", txtbitis.Text);
            xo.addChieldAfterChk("drpAramaKonumu", drpAramaKonumu.SelectedValue);
            xo.addChieldAfterChk("drpEvrakTuru", drpEvrakTuru.SelectedValue);
            // The topic text and id are stored together or not at all.
            if (txtkonusu.Value != "")
            {
                xo.addChieldAfterChk("txtkonusu", txtkonusu.Value);
                xo.addChieldAfterChk("idkonusu", idkonusu.Value);
            }
            
            xdata = xo.getXmlObject();
            _count = xo.RowCount;
        }
    }

    /// <summary>
    /// Handles both the insert and the update button. The sender's ID decides which, and the
    /// template procedures' return codes are turned into messages.
    /// </summary>
    protected void btnInsert_Click(object sender, ImageClickEventArgs e)
    {
        int id = -1;
        // Apostrophes are stripped from the keyword before it is captured into the template XML.
        txtAranan.Text = txtAranan.Text.Replace("'", "").Trim();
        if (txtTemplateName.Text == "")
        { lblerr.Text = "Şablon adı belirtiniz"; return; }
        if ((sender as ImageButton).ID == "btnUpdate")
        {
            if (lstTemplates.SelectedIndex > -1)
            {
                // A selection that does not parse falls back to -1, which turns the update into an
                // insert below.
                try { id = Convert.ToInt32(lstTemplates.SelectedValue); }
                catch { id = -1; }
            }
            else
            { lblerr.Text = "Şablon seçimi yapınız!"; return; }
        }

        int _count = 0;
        XmlNode xdata = null;

        getXmlData(ref xdata, ref _count);
        // A form that produced no XML rows is refused, so empty templates are not stored.
        if (_count == 0)
        { lblerr.Text = "Arama formu yeterli kriter içermiyor"; return; }
        using (gdba alnovia = new gdba())
        {
            if (id != -1)
            { alnovia.NewParam("@rcid", id); }
            alnovia.NewParam("@usrid", uinf.UserID);

            if (_tblx == "")
            { alnovia.NewParam("@formid", 3); }
            else
            { alnovia.NewParam("@formid", 4); }

            alnovia.NewParam("@formcomment", txtTemplateName.Text);
            alnovia.NewParam("@formdata", xdata);
            ExType rst;
            if (id == -1)
            {
                rst = alnovia.ExcQuery("iarama_sablonlari", SQLReturnType.SingleRecord, 1);
            }
            else
            {
                rst = alnovia.ExcQuery("uarama_sablonlari", SQLReturnType.SingleRecord, 1);
            }
            // -1 or an error means failure, 0 means the form was not found, and -2 means the
            // template is already defined. Any other value is success.
            if (rst.NoError == false || rst.ReturnVal == -1)
            { lblerr.Text = "İşlem başarısız !"; }
            else
            {
                if (rst.ReturnVal == 0)
                { lblerr.Text = "Form bulunamadı"; }
                else if (rst.ReturnVal == -2)
                { lblerr.Text = "Şablon tanımlı"; }
                else
                {
                    lblerr.Text = "Şablon kaydı tamamlandı";

                    NewSqlParam[] pxs;
                    pxs = new NewSqlParam[2];
                    pxs[0] = new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID);
                    pxs[1] = new NewSqlParam("@formid", SqlDbType.SmallInt, (_tblx == "") ? 3 : 4);
                    // Reloads the list so the new or renamed template appears, then leaves edit
                    // state.
                    alnovia.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, pxs);
                    
                    txtTemplateName.Text = "";
                    txtTemplateName.Width = (Unit)166;
                    btnUpdate.Visible = false;
                    btnDelete.Visible = false;
                }
            }
        }
    }

    /// <summary>
    /// Loads the selected template's XML and writes its values back into the form controls. It also
    /// switches the name box into edit state, with the update and delete buttons shown and the box
    /// narrowed to 133.
    /// </summary>
    protected void lstTemplates_SelectedIndexChanged(object sender, EventArgs e)
    {
        string xmldata = "";
        int id = -1;
        string _tmpx = "";
        using (gdba alnovia = new gdba())
        {
            // A non-numeric selection becomes -1, which is still sent to the procedure.
            try { id = Convert.ToInt32(lstTemplates.SelectedValue); }
            catch { id = -1; }
            alnovia.NewParam("@rcid", id);
            alnovia.NewParam("@usrid", uinf.UserID);
            alnovia.NewParam("@formid", (_tblx == "") ? 3 : 4);
            ExType rst = alnovia.ExcQuery("sarama_sablonlari2", SQLReturnType.ReturnValue2, 1);
            // A null or DBNull value is reported as unreadable. An empty string is handled
            // separately below.
            if (rst.NoError == false || rst.ReturnVal2 == null || rst.ReturnVal2 == DBNull.Value)
            { lblerr.Text = "Veri okunamadı !"; }
            else
            {
                xmldata = (rst.ReturnVal2).ToString();

                txtTemplateName.Text = lstTemplates.SelectedItem.Text;
                txtTemplateName.Width = (Unit)133;
                btnUpdate.Visible = true;
                btnDelete.Visible = true;
                if (xmldata.Trim() == "")
                { lblerr.Text = "Form değerleri boş"; }
                else
                {
                    using (xDataTable xo = new xDataTable(xmldata, "tbl"))
                    {
                        if (drpBirim.Enabled)
                        {
                            // Restored only when the dropdown is enabled, mirroring getXmlData. An
                            // empty stored value leaves the current unit selected.
                            _tmpx = xo.getXmlVal("drpBirim");
                            if (_tmpx != "") { drpBirim.SelectedValue = _tmpx; }
                        }
                        txtAranan.Text = xo.getXmlVal("txtAranan");
                        txtbaslangic.Text = xo.getXmlVal("txtbaslangic");
                        txtbitis.Text = xo.getXmlVal("txtbitis");
                        drptarihTur.SelectedValue = xo.getXmlVal("drptarihTur");
                        drpAramaKonumu.SelectedValue = xo.getXmlVal("drpAramaKonumu");
                        drpEvrakTuru.SelectedValue = xo.getXmlVal("drpEvrakTuru");
                        _tmpx = xo.getXmlVal("txtkonusu");
                        // Topic text and id are restored together, or both cleared, so a stale id
                        // never remains next to a missing text.
                        if (_tmpx != "")
                        {
                            txtkonusu.Value = _tmpx; idkonusu.Value = xo.getXmlVal("idkonusu");
                        }
                        else
                        {
                            txtkonusu.Value = ""; idkonusu.Value = "";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deletes the selected template for this user and mode. On success it reloads the list and
    /// leaves edit state.
    /// </summary>
    protected void btnDelete_Click(object sender, ImageClickEventArgs e)
    {
        int id = -1;
        using (gdba alnovia = new gdba())
        {
            try { id = Convert.ToInt32(lstTemplates.SelectedValue); }
            catch { id = -1; }
            alnovia.NewParam("@rcid", id);
            alnovia.NewParam("@usrid", uinf.UserID);
            alnovia.NewParam("@formid", (_tblx == "") ? 3 : 4);
            ExType rst = alnovia.ExcQuery("darama_sablonlari", SQLReturnType.SingleRecord, 1);
            if (rst.NoError == false || rst.ReturnVal == -1)
            { lblerr.Text = "Veri okunamadı !"; }
            else
            {
                // Drops the parameters registered for the delete before the list is refilled with
                // its own parameter array.
                alnovia.ClearParams();

                NewSqlParam[] pxs;
                pxs = new NewSqlParam[2];
                pxs[0] = new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID);
                pxs[1] = new NewSqlParam("@formid", SqlDbType.SmallInt, (_tblx == "") ? 3 : 4);
                alnovia.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, pxs);
                
                txtTemplateName.Text = "";
                txtTemplateName.Width = (Unit)166;
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
        }
    }
}	//Page
