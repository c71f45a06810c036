/*
 * Searches the attached files of outgoing documents in one of two modes: a current mode, or an
 * archive mode used when the query string key @ equals 2. The mode switches the permissions
 * checked, the stored procedures, the dropdown items and the template form ids. Page_Load checks
 * the user and page permissions and, on first load, fills the unit, template and criteria lists.
 * btnara_Click validates the form, copies the criteria into ViewState-backed fields and calls rcc,
 * which runs a count procedure and then calls FillDBGrid to fetch pages of 20 rows by offset. The
 * paging buttons reuse those stored criteria, while search templates are saved, loaded and deleted
 * as XML built by getXmlData and read back into the same controls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Xml;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsStcCls;
using nsUser;
using nsTmpTbl;
using fscls;

public partial class evrakara_giden_dosya : System.Web.UI.Page
{
    #region define properties
    /// <summary>
    /// Filled on every request in Page_Load from GetUserInf; every handler reads the user id, type,
    /// session id and unit from it.
    /// </summary>
    UserInf uinf = null;

    /// <summary>
    /// Copied from the knBagintiliAra config value on first load; 0 makes a chosen subject always
    /// match by its text instead of by its id.
    /// </summary>
    private short knBagintiliAra
    {
        get { return ViewState["knBagintiliAra"] == null ? (short)0 : System.Convert.ToInt16(ViewState["knBagintiliAra"]); }
        set { ViewState["knBagintiliAra"] = value; }

    }
    /// <summary>
    /// Empty in current mode and "_a" in archive mode; it is set from the query string and kept in
    /// ViewState, so postbacks stay in the same mode.
    /// </summary>
    private string _tblx
    {
        get { return ViewState["tblx"] == null ? "" : ViewState["tblx"].ToString(); }
        set { ViewState["tblx"] = value; }
    }
    private bool ssc
    {
        get { return ViewState["ssc"] == null ? false : System.Convert.ToBoolean(ViewState["ssc"]); }
        set { ViewState["ssc"] = value; }
    }
    private short prm
    {
        get { return ViewState["prm"] == null ? (short)-1 : System.Convert.ToInt16(ViewState["prm"]); }
        set { ViewState["prm"] = value; }
    }
    /// <summary>
    /// Current page number shown to the user; rcc sets it to 0 so that FillDBGrid queries even for
    /// GridPage.First.
    /// </summary>
    private int _pgn
    {
        get { return ViewState["pgn"] == null ? 0 : System.Convert.ToInt32(ViewState["pgn"]); }
        set { ViewState["pgn"] = value; }
    }
    /// <summary>
    /// Return value of cOnaycimi; for a user type above 4, a value below 1 hides the "1" document
    /// type item.
    /// </summary>
    private int onaycimi
    {
        get { return ViewState["onaycimi"] == null ? -1 : System.Convert.ToInt32(ViewState["onaycimi"]); }
        set { ViewState["onaycimi"] = value; }
    }
    private int start
    {
        get { return ViewState["start"] == null ? 0 : System.Convert.ToInt32(ViewState["start"]); }
        set { ViewState["start"] = value; }
    }
    // ARAMA ÖLÇÜTLERİ
    private short _drpAramaKonumu
    {
        // The criteria fields from here down hold the last accepted search, so paging repeats that
        // search even after the form has been edited.
        get { return ViewState["vr1"] == null ? (short)-1 : System.Convert.ToInt16(ViewState["vr1"]); }
        set { ViewState["vr1"] = value; }
    }
    private int _EvrakKayitNo
    {
        get { return ViewState["vr10"] == null ? 0 : System.Convert.ToInt32(ViewState["vr10"]); }
        set { ViewState["vr10"] = value; }

    }
    private short _drpEvrakTuru
    {
        get { return ViewState["vr2"] == null ? (short)-1 : System.Convert.ToInt16(ViewState["vr2"]); }
        set { ViewState["vr2"] = value; }
    }
    private int _sbID
    {
        get { return ViewState["vr3"] == null ? -1 : System.Convert.ToInt32(ViewState["vr3"]); }
        set { ViewState["vr3"] = value; }
    }
    private string _txtbaslangic
    {
        get { return ViewState["vr4"] == null ? "" : System.Convert.ToString(ViewState["vr4"]); }
        set { ViewState["vr4"] = value; }
    }
    private string _txtbitis
    {
        get { return ViewState["vr5"] == null ? "" : System.Convert.ToString(ViewState["vr5"]); }
        set { ViewState["vr5"] = value; }
    }
    private string _keyword
    {
        get { return ViewState["vr6"] == null ? "" : System.Convert.ToString(ViewState["vr6"]); }
        set { ViewState["vr6"] = value; }
    }
    private string _konu_ids
    {
        get { return ViewState["vr7"] == null ? "" : System.Convert.ToString(ViewState["vr7"]); }
        set { ViewState["vr7"] = value; }
    }
    private bool _ikonu_ids
    {
        get { return ViewState["vr8"] == null ? false : System.Convert.ToBoolean(ViewState["vr8"]); }
        set { ViewState["vr8"] = value; }
    }
    /// <summary>
    /// Stored by btnara_Click; the paging query sends drptarihTur's current selection rather than
    /// this value.
    /// </summary>
    private short _drptarihTur
    {
        get { return ViewState["vr9"] == null ? (short)-1 : System.Convert.ToInt16(ViewState["vr9"]); }
        set { ViewState["vr9"] = value; }
    }
    private string _konu_ex
    {
        get { return ViewState["vr11"] == null ? "" : ViewState["vr11"].ToString(); }
        set { ViewState["vr11"] = value; }
    }

    #endregion
    #region PagePermission2User pp2ugi = null;
    /// <summary>
    /// Permissions for the page name chosen by mode; Page_Load requires both idEnter and idSearch.
    /// </summary>
    PagePermission2User pp2ugi = null;
    #endregion

    #region Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        // Redirect ends the response, so a request without user info never reaches the code below.
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (Request.QueryString.HasKeys())
        {
            try
            {
                // A missing @ key throws on ToString, and a non-numeric value throws in Convert;
                // both are swallowed and leave _tblx as it was, so only the value 2 switches to
                // archive mode.
                short _tdx = Convert.ToInt16(Request.QueryString["@"].ToString());
                if (_tdx == 2) _tblx = "_a";
            }
            catch { }
        }
        // Archive mode is checked against the permissions of the archive page name, and current
        // mode against the current page name.
        if (_tblx == "") 
            pp2ugi = new PgScrt().getPagePermissions("gidenevrak_dosya.aspx", uinf.UserID, uinf.usrGropPermsId);
        else
            pp2ugi = new PgScrt().getPagePermissions("gidenevrak_dosya_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2ugi.idEnter || !pp2ugi.idSearch)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        // Reset on every request so that a message from the previous postback does not linger.
        lblerr.Text = "&nbsp;";
        if (!Page.IsPostBack)
        {
            // Picks the default subject match option: index 1 when the config value is "1",
            // otherwise index 0.
            if (StcCls.getWebConfigValue("defSearchOpIsLike") == "1")
                drpKonuOpt.SelectedIndex = 1;
            else
                drpKonuOpt.SelectedIndex = 0;

            knBagintiliAra = Convert.ToInt16(StcCls.getWebConfigValue("knBagintiliAra"));
            using (gdba dba = new gdba())
            {
                // Built here but first used for the template list below; formid is 7 in current
                // mode and 8 in archive mode, and the same pair is used when saving, loading and
                // deleting templates.
                NewSqlParam[] npbr = new NewSqlParam[2] { 
                            new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                            new NewSqlParam("@formid", SqlDbType.SmallInt, _tblx == ""?7:8)
                        };
                dba.NewParam("@usrId", uinf.UserID);
                onaycimi = dba.ExcQuery("cOnaycimi", SQLReturnType.RETURN_VALUE_INT).ReturnVal;

                // Cleared before each later call so that the parameter added for cOnaycimi is not
                // sent along with sEvrakCikisKalemi.
                dba.ClearParams();
                dba.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi",
                        "Birim seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                dba.ClearParams();
                dba.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari",
                        "", false, npbr);

                txtTemplateName.Text = "";
                txtTemplateName.Width = 165;
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
            this.drpAramaKonumu.Items.Clear();
            this.drpEvrakTuru.Items.Clear();
            #region NewValues

            if (_tblx == "")
            {
                drpAramaKonumu.Items.Add(new ListItem("Giden Evrak Dosyalarında Ara", "0"));
                drpAramaKonumu.Items.Add(new ListItem("Giden Evrak Dosya Ad ve Açıklamalarında Ara", "2"));

                fieldset1x.Text = " GİDEN EVRAK Dosya Eklerinde Arama Kriterleri ";
                txtkonusu.Attributes["onclick"] = "sPicker(2,this);";
                btnNewn.Attributes["onclick"] = "OpenPageX('evrakara_giden_dosya.aspx?@=1','evrakara_giden_dosya',600,800); return false;";

                // The "1" item is hidden only for a user type above 4 whose onaycimi is below 1;
                // for example, type 5 with onaycimi 0 sees only items 2 and 3.
                bool eg = true;
                if (uinf.UserType > 4)
                    if (onaycimi < 1)
                        eg = false;

                if (eg)
                    drpEvrakTuru.Items.Add(new ListItem("Giden Evraklar", "1"));

                drpEvrakTuru.Items.Add(new ListItem("Paylaşılmış Giden Evraklar", "2"));
                drpEvrakTuru.Items.Add(new ListItem("Kayıt Yaptığım Giden Evraklar", "3"));

                // Users of type 4 or lower always get item 1, since eg stays true for them, so
                // this selection always finds its item.
                if (uinf.UserType > 4)
                    drpEvrakTuru.SelectedValue = "3";
                else
                    drpEvrakTuru.SelectedValue = "1";
                drptarihTur.Visible = false;
            }
            else
            {
                // Archive mode offers locations 1 and 3, and current mode offers 0 and 2; the row
                // links and the search-all mapping depend on this split.
                drpAramaKonumu.Items.Add(new ListItem("Arşiv Giden Evrak Dosyalarında Ara", "1"));
                drpAramaKonumu.Items.Add(new ListItem("Arşiv Giden Evrak Dosya Ad ve Açıklamalarında Ara", "3"));

                fieldset1x.Text = " ARŞİV GİDEN EVRAK Dosya Eklerinde Arama Kriterleri ";
                txtkonusu.Attributes["onclick"] = "sPicker(2,this);";
                btnNewn.Attributes["onclick"] = "OpenPageX('evrakara_giden_dosya.aspx?@=2','evrakara_giden_dosya_arsiv',600,800); return false;";

                bool eg = true;
                if (uinf.UserType > 4)
                    if (onaycimi < 1)
                        eg = false;

                if (eg)
                    drpEvrakTuru.Items.Add(new ListItem("Giden Evraklar", "1"));

                drpEvrakTuru.Items.Add(new ListItem("Kayıt Yaptığım Giden Evraklar", "3"));

                // Index 0 is item 1 when eg holds, and item 3 otherwise.
                drpEvrakTuru.SelectedIndex = 0;

                drptarihTur.Visible = true;
            }
            if (drpAramaKonumu.Items.Count == 0)
                Response.Redirect("timeout.aspx?@=4");

            drpAramaKonumu.SelectedIndex = 0;

            #endregion
            if (uinf.UserType == 1) ssc = true; else ssc = false;


            // With the flag set, presets a range in dd.MM.yyyy text that runs from one month ago
            // to today.
            if (StcCls.getWebConfigValue("giEvrakArama_TarihKisitla") == "1")
            {
                txtbaslangic.Text = DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
                txtbitis.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
            }
            // Preselects the user's own unit; type 5 users cannot change it, and their templates
            // then carry no unit.
            if (drpBirim.Items.Count > 0)
                drpBirim.SelectedValue = uinf.subekalemID.ToString();

            if (uinf.UserType == 5)
                drpBirim.Enabled = false;

            txtAranan.Focus();
        }
    }
    #endregion

    #region btnara_Click
    protected void btnara_Click(object sender, EventArgs e)
    {
        // Old results are cleared first, so any validation failure below leaves an empty grid and
        // a hidden pager.
        this.gwPager.Visible = false;
        gw1.DataSource = null;
        gw1.DataBind();

        this.txtAranan.Text = txtAranan.Text.Trim();
        this.txtkonusu_ex.Text = txtkonusu_ex.Text.Trim();

        #region Fill .._ex
        int subeid = -1;

        // A selection whose value is -1 passes TryParse but is rejected in the next check.
        if (!int.TryParse(drpBirim.SelectedValue, out subeid))
        {
            lblerr.Text = "Geçersiz birim referans numarası!";
            return;
        }
        if (subeid == -1)
        {
            lblerr.Text = "Arama yapılacak birim seçiniz!";
            return;
        }
        string _aranan = this.txtAranan.Text.Trim();

        // Search-all is kept only for text that contains a space; a single word unchecks it and is
        // then handled as a keyword list.
        if (this.chkSearchAll.Checked)
        {
            if (_aranan.IndexOf(' ') == -1 || _aranan == "")
                this.chkSearchAll.Checked = false;
        }
        // Splits the text on commas and keeps only pieces longer than 3 characters, joined by
        // spaces; for example "ab, report, letter" becomes "report letter", while "abc" becomes
        // empty and the search runs with no keyword.
        if (!this.chkSearchAll.Checked && _aranan != "")
        {

            string[] kws = _aranan.Split(',');
            if (kws == null || kws.Length == 0)
            {
                lblerr.Text = "Geçerli bir değer giriniz";
                return;
            }
            _aranan = "";
            foreach (string kws_ in kws)
            {
                if (kws_.Trim().Length > 3)
                    _aranan += kws_.Trim() + " ";
            }
            _aranan = _aranan.Trim();
        }

        if (_aranan != "")
        {
            // Applies to the joined text; kept pieces have at least 4 characters, so the lower
            // bound matters only for search-all text, while anything over 50 characters is
            // rejected.
            if (_aranan.Length < 3 || _aranan.Length > 50)
            {
                lblerr.Text = "Aranacak kelime 3-50 karakter arasında olmalıdır.";
                return;
            }
        }
        _ikonu_ids = false;
        _konu_ids = "";
        // A chosen subject is matched either by its text or by its id, and cKlasorlerIsDiger
        // decides which; idkonusu must hold an integer here or Convert throws.
        if (this.txtkonusu.Value != "")
        {
            bool isSearchDeep = false;
            using (gdba tdba = new gdba())
            {
                tdba.NewParam("@id", Convert.ToInt32(StcCls.ReplaceExSQL(this.idkonusu.Value)));
                ExType xt = tdba.ExcQuery("cKlasorlerIsDiger", SQLReturnType.RETURN_VALUE_INT);
                if (xt.NoError && xt.ReturnVal == 1)
                    isSearchDeep = true;
            }
            // Text matching is used when the procedure returns 1 without error or when
            // knBagintiliAra is 0: option 0 is exact, 1 appends % for a prefix match, 2 wraps the
            // text in % for a contains match, and any other value leaves _konu_ids empty.
            if (isSearchDeep || knBagintiliAra == 0)
            {
                _ikonu_ids = false;

                if (drpKonuOpt.SelectedValue == "0")
                {
                    _konu_ids = StcCls.ReplaceExSQL(this.txtkonusu.Value);
                }
                else if (drpKonuOpt.SelectedValue == "1")
                {
                    _konu_ids = StcCls.ReplaceExSQL(this.txtkonusu.Value) + "%";
                }
                else if (drpKonuOpt.SelectedValue == "2")
                {
                    _konu_ids = "%" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "%";
                }
            }
            else
            {
                // Otherwise the subject id is sent with _ikonu_ids set, so the stored procedure
                // receives an id instead of a pattern.
                _ikonu_ids = true;
                _konu_ids = StcCls.ReplaceExSQL(this.idkonusu.Value);
            }
        }
        #region Tarih kısıtlaması
        // Only with the config flag set, the dates go through checkDate, are put in order and are
        // limited to 366 days, so a 367-day span is refused while 366 passes.
        if (StcCls.getWebConfigValue("giEvrakArama_TarihKisitla") == "1")
        {
            string bsl = "", bts = "";
            StcCls.checkDate(this.txtbaslangic.Text, this.txtbitis.Text, ref bsl, ref bts, true);
            this.txtbaslangic.Text = bsl;
            this.txtbitis.Text = bts;
            // Reversed dates are swapped in the boxes, and the span below is taken from the boxes.
            if (Convert.ToDateTime(bsl) > Convert.ToDateTime(bts))
            {
                txtbaslangic.Text = bts;
                txtbitis.Text = bsl;
            }
            TimeSpan ts = Convert.ToDateTime(txtbitis.Text) - Convert.ToDateTime(txtbaslangic.Text);
            if (ts.Days > 366)
            {
                lblerr.Text = "Tarihsel aralığınız bir yılı geçemez !";
                return;
            }
        }
        DateTime dtKontrol;
        // Empty dates are allowed and mean no bound, in which case rcc and FillDBGrid omit @bsl or
        // @bts; parsing uses the current culture, as Convert.ToDateTime does later.
        if ((txtbaslangic.Text != "" && !DateTime.TryParse(txtbaslangic.Text, out dtKontrol)) ||
            (txtbitis.Text != "" && !DateTime.TryParse(txtbitis.Text, out dtKontrol)))
        { lblerr.Text = "Geçerli bir tarih giriniz"; return; }
        #endregion
        #endregion

        // With search-all, locations 0 and 1 are both sent as 10, while 2 and 3 are sent
        // unchanged.
        if (this.chkSearchAll.Checked)
        {
            if (drpAramaKonumu.SelectedValue == "0" || drpAramaKonumu.SelectedValue == "1")
                _drpAramaKonumu = 10;
            else
                _drpAramaKonumu = Convert.ToInt16(drpAramaKonumu.SelectedValue);
        }
        else
            _drpAramaKonumu = Convert.ToInt16(drpAramaKonumu.SelectedValue);

        // Criteria are copied into ViewState only after every check has passed, so a rejected
        // search leaves the previous search's values in place.
        _konu_ex = this.txtkonusu_ex.Text;

        _drpEvrakTuru = Convert.ToInt16(drpEvrakTuru.SelectedValue);
        _drptarihTur = Convert.ToInt16(drptarihTur.SelectedValue);
        _sbID = subeid;
        _txtbaslangic = this.txtbaslangic.Text;
        _txtbitis = this.txtbitis.Text;
        // The keyword goes through ReplaceExSQL before it is stored; an empty keyword sends an
        // empty @aranan.
        if (_aranan != "")
            _keyword = StcCls.ReplaceExSQL(_aranan);
        else
            _keyword = "";
        // A value that fails checkInt is sent as 0 in @EvrakKayitNo.
        if (StcCls.checkInt(txtEvrakKayitNo.Text))
            _EvrakKayitNo = Convert.ToInt32(txtEvrakKayitNo.Text);
        else
            _EvrakKayitNo = 0;
        // rcc runs the count query and then loads the first page.
        rcc();
    }
    #endregion
    #region btntemizle_Click
    protected void btntemizle_Click(object sender, EventArgs e)
    {
        // Clears the visible form and results; the stored criteria fields keep their values, but
        // the pager stays hidden until the next search.
        this.gwPager.Visible = false;
        gw1.DataSource = null;
        gw1.DataBind();
        lblTimer.Text = "&nbsp;";
        txtAranan.Text = "";
        idkonusu.Value = "";
        txtkonusu.Value = "";
        txtEvrakKayitNo.Text = "";
        txtkonusu_ex.Text = "";
        if (_tblx == "")
            lblerr.Text = "Aranacak sözcük ya da deyim giriniz";
        else
            lblerr.Text = "Aranacak sözcük ya da deyim giriniz";
        lblerr.ToolTip = "";
        // The date boxes are reset to the last month only when the config key
        // geEvrakArama_TarihKisitla reads "0"; otherwise they keep their values.
        if (StcCls.getWebConfigValue("geEvrakArama_TarihKisitla") == "0")
        {
            txtbaslangic.Text = DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
            txtbitis.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
        }
        txtAranan.Focus();
    }
    #endregion

    #region gw1_RowDataBound
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header, footer and pager rows carry no data item and are skipped.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object oi = DataBinder.Eval(e.Row.DataItem, "giEvrakID");
            object id = DataBinder.Eval(e.Row.DataItem, "ekID");

            HtmlImage hi = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
            HtmlImage hif = e.Row.Cells[1].FindControl("ffileName") as HtmlImage;

            if (oi != null && hi != null)
            {
                // The detail page follows the location dropdown's current value: 0 or 2 opens the
                // current detail page and 1 or 3 the archive one, each with the id and a hash of
                // the id, the session id and a fixed suffix that differs between the two.
                if (this.drpAramaKonumu.SelectedValue == "0" || this.drpAramaKonumu.SelectedValue == "2")
                    hi.Attributes.Add("onclick", "javascript:OpenPageX('gidenevrak_detay.aspx?@=" + oi.ToString() +
                            "&@@=" + fscls.ixfx.Str2SHA(oi.ToString() + uinf.sesID + "Gi_9@0x1") + "','giEvrak',759,900)");
                else if (this.drpAramaKonumu.SelectedValue == "1" || this.drpAramaKonumu.SelectedValue == "3")
                    hi.Attributes.Add("onclick", "javascript:OpenPageX('gidenevrak_detay_a.aspx?@=" + oi.ToString() +
                            "&@@=" + fscls.ixfx.Str2SHA(oi.ToString() + uinf.sesID + "Gi_9@0x1_a") + "','giEvrak_a',750,900)");

            }
            else
            {
                // When there is no document id, the detail image is disabled instead of linked.
                hi.Disabled = true;
            }

            // The file script is chosen by mode through _tblx rather than by the dropdown, with a
            // different first argument in archive mode; it needs both the document id and the
            // attachment id.
            if (id != null && hif != null)
            {
                if (_tblx == "")
                    hif.Attributes.Add("onclick", StcCls.ppareFileScript(3, Convert.ToInt32(oi.ToString()), Convert.ToInt32(id.ToString()), uinf.sesID));
                else
                    hif.Attributes.Add("onclick", StcCls.ppareFileScript(7, Convert.ToInt32(oi.ToString()), Convert.ToInt32(id.ToString()), uinf.sesID));
            }
        }
    }
    #endregion

    #region  rcc
    private void rcc()
    {

        // Starts each new search: the count procedure gets the same criteria as the page query,
        // plus the client IP and, when the form has any entries, the form's XML.
        using (gdba dba = new gdba())
        {
            ExType xt = new ExType();

            _pgn = 1;
            start = 0;
            int _count = 0;
            XmlNode xdata = null;
            // Builds the form XML now so it can be sent as @formdata with the search.
            getXmlData(ref xdata, ref _count);

            dba.ClearParams();
            dba.NewParam("@sbID", _sbID);
            if (_txtbaslangic != "")
                dba.NewParam("@bsl", Convert.ToDateTime(_txtbaslangic));
            if (_txtbitis != "")
                dba.NewParam("@bts", Convert.ToDateTime(_txtbitis));
            dba.NewParam("@usrID", uinf.UserID);
            dba.NewParam("@usrTp", uinf.UserType);
            dba.NewParam("@evrTuru", _drpEvrakTuru);
            dba.NewParam("@aranan", _keyword);
            dba.NewParam("@knids", _konu_ids);
            dba.NewParam("@iknids", _ikonu_ids);
            dba.NewParam("@armKnm", _drpAramaKonumu);
            dba.NewParam("@userIP", Request.UserHostAddress);
            dba.NewParam("@list_only", uinf.list_only);
            if (_count != 0)
                dba.NewParam("@formdata", xdata);
            dba.NewParam("@konu_ex", _konu_ex);

            // The returned value is checked only for an error or -1; on either, the grid is
            // emptied and no page is loaded.
            if (this._tblx == "")
                xt = dba.ExcQuery("rcGidenEvrakDosyaAra", SQLReturnType.RETURN_VALUE_INT);
            else
                xt = dba.ExcQuery("rcGidenEvrakDosyaAra_a", SQLReturnType.RETURN_VALUE_INT);
            if (!xt.NoError || xt.ReturnVal == -1)
            {
                lblerr.Text = "Kayıt sayısı alınmadı. Hata oluştu !";
                gw1.DataSource = null;
                gw1.DataBind();
                return;
            }
        }

        this.gwPager.Visible = true;
        // _pgn is set to 0 so that FillDBGrid skips its page-1 shortcut and actually queries the
        // first page.
        start = 0;
        _pgn = 0;
        FillDBGrid(GridPage.First);
    }
    #endregion
    #region FillDBGrid
    private void FillDBGrid(GridPage _pgx)
    {

        // The elapsed time from here to the end is shown in lblTimer, even when no query runs.
        DateTime ds = DateTime.Now;

        // && binds tighter than ||, so this branch means page 1 with First or Prior: the buttons
        // are disabled, no query runs and the grid is left as it is.
        if (_pgn == 1 && _pgx == GridPage.First || _pgn == 1 && _pgx == GridPage.Prior)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else
        {
            int _rec = 0;
            if (_pgx == GridPage.First)
            {
                start = 0;
                _pgn = 1;
                _rec = 0;
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = true;
            }
            else if (_pgx == GridPage.Prior)
            {
                // From page 3 at offset 40, Prior gives page 2 at offset 20; below page 2 nothing
                // moves.
                if (_pgn > 1)
                {
                    start = start - 20;
                    _pgn = _pgn - 1;
                    _rec = start;
                }
                btnnext.Enabled = true;
            }
            else if (_pgx == GridPage.Next)
            {
                // From page 2 at offset 20, Next asks for offset 40 as page 3; if that returns no
                // rows, the step is undone below.
                start = start + 20;
                _pgn = _pgn + 1;
                _rec = start;
                btnfirst.Enabled = true;
                btnprior.Enabled = true;
            }
            using (gdba dba = new gdba())
            {
                // Criteria come from the ViewState fields set by btnara_Click, plus @srec for the
                // offset, while @tarihTur is read from the dropdown's current selection.
                List<NewSqlParam> np = new List<NewSqlParam>();
                np.Add(new NewSqlParam("@sbID", SqlDbType.Int, _sbID));
                if (_txtbaslangic != "")
                    np.Add(new NewSqlParam("@bsl", SqlDbType.DateTime, Convert.ToDateTime(_txtbaslangic)));
                if (_txtbitis != "")
                    np.Add(new NewSqlParam("@bts", SqlDbType.DateTime, Convert.ToDateTime(_txtbitis)));
                np.Add(new NewSqlParam("@usrID", SqlDbType.Int, uinf.UserID));
                np.Add(new NewSqlParam("@usrTp", SqlDbType.Int, uinf.UserType));
                np.Add(new NewSqlParam("@evrTuru", SqlDbType.SmallInt, _drpEvrakTuru));
                np.Add(new NewSqlParam("@aranan", SqlDbType.VarChar, _keyword));
                np.Add(new NewSqlParam("@knids", SqlDbType.VarChar, _konu_ids));
                np.Add(new NewSqlParam("@iknids", SqlDbType.Bit, _ikonu_ids));
                np.Add(new NewSqlParam("@armKnm", SqlDbType.SmallInt, _drpAramaKonumu));
                np.Add(new NewSqlParam("@srec", SqlDbType.Int, _rec));
                np.Add(new NewSqlParam("@list_only", SqlDbType.Bit, uinf.list_only));
                np.Add(new NewSqlParam("@tarihTur", SqlDbType.SmallInt, Convert.ToInt16(drptarihTur.SelectedValue)));
                np.Add(new NewSqlParam("@EvrakKayitNo", SqlDbType.Int, _EvrakKayitNo));
                np.Add(new NewSqlParam("@konu_ex", SqlDbType.VarChar, this._konu_ex));

                DataTable ds1 = new DataTable();
                if (_tblx == "")
                    dba.FillObj<DataTable>(ref ds1, "sGidenEvrakDosyaAra", "", false, np.ToArray());
                else
                    dba.FillObj<DataTable>(ref ds1, "sGidenEvrakDosyaAra_a", "", false, np.ToArray());

                // A null table reports a failure and keeps the previous rows on screen.
                if (ds1 == null)
                {
                    lblerr.Text = "Sayfa getirilemedi !";
                }
                else
                    if (ds1.Rows.Count == 0)
                    {
                        // After Next, an empty result rolls the offset and page back and disables
                        // Next; for First or Prior, an empty result binds nothing, so whatever the
                        // grid showed stays.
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
                        gw1.DataSource = ds1;
                        gw1.DataBind();
                    }

                // The label shows _pgn after any rollback.
                status.Text = "<label>Sayfa&nbsp;" + _pgn.ToString() + "</label>";
            } // using (gdba dba = new gdba())
        }

        DateTime de = DateTime.Now;
        TimeSpan kk = de - ds;
        lblTimer.Text = "&nbsp;(&nbsp;Süre:&nbsp;" + kk.ToString() + "&nbsp;)";
    }
    #endregion

    #region btnfirst_Click,btnprior_Click,btnnext_Click
    /// <summary>
    /// The three paging handlers only pick the direction; all state changes happen in FillDBGrid.
    /// </summary>
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        FillDBGrid(GridPage.First);
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        FillDBGrid(GridPage.Prior);
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        FillDBGrid(GridPage.Next);
    }

    #endregion

    #region Sablon Procs.

    /// <summary>
    /// Collects the form into XML with one entry per control; _count is the row count reported by
    /// the XML table, and callers treat 0 as an empty form.
    /// </summary>
    private void getXmlData(ref XmlNode xdata, ref int _count)
    {
        using (xDataTable tblXml = new xDataTable("", "tbl"))
        {
            // The unit is saved only when its dropdown is enabled, so templates from type 5 users
            // leave it out.
            if (drpBirim.Enabled)
                tblXml.addChieldAfterChk("drpBirim", drpBirim.SelectedValue);

            tblXml.addChieldAfterChk("txtAranan", txtAranan.Text);
            tblXml.addChieldAfterChk("txtbaslangic", txtbaslangic.Text);
            tblXml.addChieldAfterChk("txtbitis", txtbitis.Text);
            tblXml.addChieldAfterChk("drpAramaKonumu", drpAramaKonumu.SelectedValue);
            tblXml.addChieldAfterChk("drpEvrakTuru", drpEvrakTuru.SelectedValue);
            // Subject text and subject id are saved together, and only when a subject is chosen.
            if (this.txtkonusu.Value != "")
            {
                tblXml.addChieldAfterChk("txtkonusu", txtkonusu.Value);
                tblXml.addChieldAfterChk("idkonusu", idkonusu.Value);
            }

            xdata = tblXml.getXmlObject();
            _count = tblXml.RowCount;
        }
    }

    /// <summary>
    /// Serves both save buttons: btnUpdate overwrites the selected template, and any other sender
    /// inserts a new one.
    /// </summary>
    protected void btnInsert_Click(object sender, ImageClickEventArgs e)
    {
        int tID = -1;
        // Apostrophes are removed from the search text before it is saved into the template XML.
        txtAranan.Text = txtAranan.Text.Replace("'", "").Trim();
        if (txtTemplateName.Text == "")
        {
            lblerr.Text = "Şablon adı belirtiniz";
            return;
        }
        // An update needs a selected template; an id that does not parse falls back to -1, which
        // inserts instead.
        if ((sender as ImageButton).ID == "btnUpdate")
        {
            if (lstTemplates.SelectedIndex > -1)
                try
                {
                    tID = Convert.ToInt32(lstTemplates.SelectedValue);
                }
                catch { tID = -1; }
            else
            {
                lblerr.Text = "Şablon seçimi yapınız!";
                return;
            }
        }
        int _count = 0;
        XmlNode xdata = null;
        getXmlData(ref xdata, ref _count);
        // Nothing is saved when getXmlData reports no entries.
        if (_count == 0)
        {
            lblerr.Text = "Arama formu yeterli kriter içermiyor";
            return;
        }

        using (gdba dba = new gdba())
        {
            if (tID != -1)
                dba.NewParam("@rcid", tID);
            dba.NewParam("@usrid", uinf.UserID);
            dba.NewParam("@formid", _tblx == "" ? 7 : 8);
            dba.NewParam("@formcomment", txtTemplateName.Text);
            dba.NewParam("@formdata", xdata);

            ExType xt;
            if (tID == -1)
                xt = dba.ExcQuery("iarama_sablonlari", SQLReturnType.RETURN_VALUE_INT);
            else
                xt = dba.ExcQuery("uarama_sablonlari", SQLReturnType.RETURN_VALUE_INT);

            // Return values: an error or -1 means failure, 0 means the form was not found, -2
            // means the template already exists, and anything else means success.
            if (!xt.NoError || xt.ReturnVal == -1)
                lblerr.Text = "İşlem başarısız !";
            else if (xt.ReturnVal == 0)
                lblerr.Text = "Form bulunamadı";
            else if (xt.ReturnVal == -2)
                lblerr.Text = "Şablon tanımlı";
            else
            {
                // After success, the list is reloaded for the same user and form id, and the name
                // box returns to its unselected state.
                lblerr.Text = "Şablon kaydı tamamlandı";
                NewSqlParam[] npbr = new NewSqlParam[2] { 
                            new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                            new NewSqlParam("@formid", SqlDbType.SmallInt, _tblx == ""?7:8)
                        };
                dba.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari",
                        "", false, npbr);

                txtTemplateName.Text = "";
                txtTemplateName.Width = 165;
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
        }
    }
    /// <summary>
    /// Loads the selected template's XML with sarama_sablonlari2 and copies its values back into
    /// the form controls.
    /// </summary>
    protected void lstTemplates_SelectedIndexChanged(object sender, EventArgs e)
    {
        #region Fill Lst
        string xValues = "";

        int _tID = -1;
        string targetValue = "";
        using (gdba dba = new gdba())
        {
            try
            {
                // A selection that does not parse is sent as id -1.
                _tID = Convert.ToInt32(lstTemplates.SelectedValue);
            }
            catch { _tID = -1; }

            dba.NewParam("@rcid", _tID);
            dba.NewParam("@usrid", uinf.UserID);
            dba.NewParam("@formid", _tblx == "" ? 7 : 8);
            ExType xt = dba.ExcQuery("sarama_sablonlari2", SQLReturnType.Val);
            // A null or DBNull value means no template was read, and nothing in the form changes.
            if (!xt.NoError || xt.ReturnVal2 == null || xt.ReturnVal2 == DBNull.Value)
                lblerr.Text = "Veri okunamadı !";
            else
            {
                xValues = xt.ReturnVal2.ToString();
                this.txtTemplateName.Text = this.lstTemplates.SelectedItem.Text;

                // With a template selected, the name box narrows to 133 and the update and delete
                // buttons appear; saving or deleting sets it back to 165 and hides them again.
                this.txtTemplateName.Width = 133;
                btnUpdate.Visible = true;
                btnDelete.Visible = true;

                if (xValues.Trim() == "")
                    lblerr.Text = "Form değerleri boş";
                else
                {
                    using (xDataTable xtbXml = new xDataTable(xValues, "tbl"))
                    {
                        // The unit is restored only when its dropdown is enabled and the template
                        // holds a value for it.
                        if (drpBirim.Enabled)
                        {
                            targetValue = xtbXml.getXmlVal("drpBirim");
                            if (targetValue != "")
                                drpBirim.SelectedValue = targetValue;
                        }
                        // drptarihTur is applied only when the template has a non-empty entry for
                        // it.
                        string tv = xtbXml.getXmlVal("drptarihTur");

                        this.txtAranan.Text = xtbXml.getXmlVal("txtAranan");
                        this.txtbaslangic.Text = xtbXml.getXmlVal("txtbaslangic");
                        this.txtbitis.Text = xtbXml.getXmlVal("txtbitis");
                        if (tv != "")
                            this.drptarihTur.SelectedValue = tv;
                        // These values must exist among the items Page_Load added for the current
                        // mode, since SelectedValue is set without a check.
                        this.drpAramaKonumu.SelectedValue = xtbXml.getXmlVal("drpAramaKonumu");
                        this.drpEvrakTuru.SelectedValue = xtbXml.getXmlVal("drpEvrakTuru");
                        // A template without a subject clears both subject fields rather than
                        // keeping the current ones.
                        targetValue = xtbXml.getXmlVal("txtkonusu");
                        if (targetValue != "")
                        {
                            this.txtkonusu.Value = targetValue;
                            this.idkonusu.Value = xtbXml.getXmlVal("idkonusu");
                        }
                        else
                        {
                            this.txtkonusu.Value = "";
                            this.idkonusu.Value = "";
                        }
                    }
                }
            }
        }
        #endregion

    }
    /// <summary>
    /// Deletes the selected template by id, user and form id; an unparsable selection is sent as
    /// -1.
    /// </summary>
    protected void btnDelete_Click(object sender, ImageClickEventArgs e)
    {
        int _tID = -1;
        using (gdba dba = new gdba())
        {
            try
            {
                _tID = Convert.ToInt32(lstTemplates.SelectedValue);
            }
            catch { _tID = -1; }

            dba.NewParam("@rcid", _tID);
            dba.NewParam("@usrid", uinf.UserID);
            dba.NewParam("@formid", _tblx == "" ? 7 : 8);
            ExType xt = dba.ExcQuery("darama_sablonlari", SQLReturnType.RETURN_VALUE_INT);

            // On success, the list is reloaded and the template controls are reset as after a
            // save.
            if (!xt.NoError || xt.ReturnVal == -1)
                lblerr.Text = "Veri okunamadı !";
            else
            {
                dba.ClearParams();
                NewSqlParam[] npbr = new NewSqlParam[2] { 
                            new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                            new NewSqlParam("@formid", SqlDbType.SmallInt, _tblx == ""?7:8)
                        };
                dba.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari",
                        "", false, npbr);

                txtTemplateName.Text = "";
                txtTemplateName.Width = 165;
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
        }
    }
    #endregion

}
