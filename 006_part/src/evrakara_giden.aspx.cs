/*
 * Searches outgoing document records in either a live set of tables or an archive set, pages the
 * results 20 rows at a time, and keeps per-user saved search templates. Page_Load checks the user
 * and chooses the mode, stored as the ViewState value _tblx: empty for live tables, "_a" for the
 * archive. yenikl_Click turns the form fields into a SQL condition string, SCondom, and a count
 * procedure stores the number of matches in max. The paging handlers, FillDBGrid and the report
 * buttons then reuse SCondom, max and start from ViewState, so none of them has results until a
 * search has succeeded. Templates are the form snapshot that getXmlData builds, stored under form
 * id 5 for live tables and 6 for the archive.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using nsUser;

using nsTmpTbl;


using nsAlnovia;

public partial class evrakara_giden : System.Web.UI.Page {
    /// <summary>
    /// Loaded again on every request in Page_Load. Every handler relies on its UserID, UserType,
    /// sesID and list_only.
    /// </summary>
    UserInf uinf;
    /// <summary>
    /// Permissions are looked up under one of two page names, depending on the mode, so archive
    /// searching needs the archive page's rights.
    /// </summary>
    PagePermission2User pp2u;

    /// <summary>
    /// Mode suffix kept in ViewState across postbacks: "" means live tables and "_a" means archive.
    /// It is appended to procedure names, for example "rcGidenEvrakAra" + _tblx, and it also
    /// selects the "a_" table prefix used in SCondom.
    /// </summary>
    private string _tblx {
        get {
            if (ViewState["tblx"] == null)
                return "";
            return ViewState["tblx"].ToString();
        }
        set { ViewState["tblx"] = value; }
    }
    #region Properties

    private short prm
    {
        get { if (ViewState["prm"] == null)return -1; else return Convert.ToInt16(ViewState["prm"]); }
        set { ViewState["prm"] = value; }
    }
    /// <summary>
    /// Total number of matches from the last count query. It is -1 until a search succeeds, and
    /// yenikl_Click resets it to -1 before each new search.
    /// </summary>
    private int max
    {
        get { if (ViewState["max"] == null)return -1; else return Convert.ToInt32(ViewState["max"]); }
        set { ViewState["max"] = value; }
    }
    /// <summary>
    /// Zero-based offset of the first row on the current page. The paging handlers move it in steps
    /// of 20.
    /// </summary>
    private int start
    {
        get { if (ViewState["start"] == null)return 0; else return Convert.ToInt32(ViewState["start"]); }
        set { ViewState["start"] = value; }
    }
    private int sbID
    {
        get { if (ViewState["sbID"] == null)return -1; else return Convert.ToInt32(ViewState["sbID"]); }
        set { ViewState["sbID"] = value; }
    }
    /// <summary>
    /// SQL condition text built by yenikl_Click. Keeping it in ViewState lets paging postbacks and
    /// reports run the same filter without reading the form again.
    /// </summary>
    private string SCondom
    {
        get { if (ViewState["SCondom"] == null)return string.Empty; else return ViewState["SCondom"].ToString(); }
        set { ViewState["SCondom"] = value; }
    }
    /// <summary>
    /// Read from configuration on first load. When it is 0, the subject filter always compares the
    /// subject text column directly. Otherwise it goes through the folder function, unless the
    /// chosen folder is flagged by cKlasorlerIsDiger.
    /// </summary>
    private short knBagintiliAra
    {
        get { if (ViewState["knBagintiliAra"] == null)return 0; else return Convert.ToInt16(ViewState["knBagintiliAra"]); }
        set { ViewState["knBagintiliAra"] = value; }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect(url) ends the response, so no code below runs when there is no user.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // A query string with exactly four keys is the signed deep link handled further down, and
        // it never switches the mode. Any other query string with "@"=2 selects archive mode.
        // Parse failures are swallowed, which leaves live mode.
        if (Request.QueryString.HasKeys() && Request.QueryString.Count != 4)
        {
            try
            {
                short tbltype = Convert.ToInt16((Request.QueryString["@"]).ToString());
                if (tbltype == 2) _tblx = "_a";
            }
            catch { }
        }

        if (_tblx == "")
            pp2u = new PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        else
            pp2u = new PgScrt().getPagePermissions("gidenevrak_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);

        // Both entering the page and searching must be allowed; otherwise the user is redirected
        // with code 4.
        if (!pp2u.idEnter || !pp2u.idSearch)
            Response.Redirect("timeout.aspx?@=4");

        // Cleared on every request so that only the current handler's message is shown.
        lblerrr.Text = "&nbsp;";

        if (!IsPostBack) {
            // The dialog HTML is read from disk and its placeholders are replaced before it is
            // written into dynamicDiv1.
            String htmlPin = System.IO.File.ReadAllText(Request.MapPath("htmlfl/") + "pinDialog.html");
            htmlPin = htmlPin.Replace("%changeGxflagxx", "changeGxflag");

            // The configuration value must parse as a short, or Convert.ToInt16 throws.
            knBagintiliAra = Convert.ToInt16(nsStcCls.StcCls.getWebConfigValue("knBagintiliAra"));

            // The subject field is read-only, so it is filled through the client-side sPicker. The
            // picker argument is 2 in live mode and 10 in archive mode.
            txtkonusu.Attributes["readonly"] = "readonly";
            if (_tblx == "")
            {
                fieldset1x.Text = " Giden Evrak Arama Kriterleri ";
                lblKonu.Text = "Dosya Planı";
                txtkonusu.Attributes["onclick"] = "sPicker(2,this);";
            }
            else
            {
                fieldset1x.Text = " Arşiv Giden Evrak Arama Kriterleri ";
                lblKonu.Text = "Dosya Planı";
                txtkonusu.Attributes["onclick"] = "sPicker(10,this);";
            }


            // One gdba instance serves several queries here. ClearParams is called between them so
            // that parameters from one query do not carry over into the next.
            gdba gd = new gdba();

            #region Flag Dialog Fill
            DataTable dtFlgDlg = new DataTable();

            // Column 0 of each row is a key and column 1 is a title. The text "%title" + key is
            // replaced with the title: a row (3, "X") turns "%title3" into "X".
            gd.FillObj<DataTable>(ref dtFlgDlg, "sgxEvrak_Flags_Title", "", false,
                                  new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));

            if (dtFlgDlg != null)
                foreach (DataRow drFlg in dtFlgDlg.Rows)
                    htmlPin = htmlPin.Replace("%title" + drFlg[0].ToString(), drFlg[1].ToString());

            dtFlgDlg.Dispose();
            dynamicDiv1.Text = htmlPin;
            #endregion

            gd.ClearParams();

            //fill templates
            NewSqlParam[] inpsrch = {
                                    new NewSqlParam("@usrid",SqlDbType.Int, uinf.UserID),
                                    new NewSqlParam("@formid",SqlDbType.SmallInt, _tblx=="" ? 5 : 6)
                                };
            // User type 5 gets one fixed, disabled unit entry. Because the dropdown is disabled,
            // yenikl_Click filters by the user's own approval link instead of unit IDs, and
            // getXmlData leaves the unit out of the snapshot.
            if (uinf.UserType == 5)
            {
                drpBirim.Items.Add(new ListItem("Kayıt Ettiğim Evraklar", "0"));
                drpBirim.Enabled = false;
                gd.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, inpsrch);
                txtTemplateName.Text = "";
                txtTemplateName.Width = Unit.Pixel(167);
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
            else
            {
                // "(Tümü)" is passed as the extra entry. When the selected value is -1,
                // yenikl_Click expands the search to every other unit in the list.
                gd.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi", "(Tümü)",
                                    false,
                                    new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                gd.ClearParams();

                gd.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, inpsrch);
                txtTemplateName.Text = "";
                txtTemplateName.Width = Unit.Pixel(167);
                btnUpdate.Visible = false;
                btnDelete.Visible = false;

                // The user's own unit is preselected when the list is not empty.
                if (drpBirim.Items.Count > 0)
                    drpBirim.SelectedValue = uinf.subekalemID.ToString();
            }
            gd.Dispose();

            // Paging stays disabled until a search returns more than one page.
            txtGo.Text = "";
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;

            // The same setting decides optLike in yenikl_Click, so the operator shown by default
            // matches the one the search uses.
            if (nsStcCls.StcCls.getWebConfigValue("defSearchOpIsLike") == "1")
            {
                drpKonuOpt.SelectedIndex = 1;
                btnHelp1.ToolTip = "Arama operatörleri hakkında detaylı bilgi için tıklayınız...  Varsayılan Operatör  /";
            }
            else
            {
                drpKonuOpt.SelectedIndex = 0;
                btnHelp1.ToolTip = "Arama operatörleri hakkında detaylı bilgi için tıklayınız...  Varsayılan Operatör  =";
            }

            // Deep link: exactly the keys "@", "@@", "@@@" and "@@@@" are expected, with "@@@@"
            // carrying the signature.
            String[] keys = Request.QueryString.AllKeys;
            if (keys != null && keys.Length == 4)
            {
                String value1 = Request.QueryString["@"].ToString();
                String value2 = Request.QueryString["@@"].ToString();
                String value3 = Request.QueryString["@@@"].ToString();
                String value4 = Request.QueryString["@@@@"].ToString();

                // The signed text is the query string with the signature value left empty,
                // followed by the session ID and a fixed suffix. The value fscls.ixfx.Str2SHA
                // returns for it must equal "@@@@". A link is therefore tied to the session it was
                // built for.
                String paramsx = "@=" + value1 + "&@@=" + value2 + "&@@@=" + value3 + "&@@@@=";

                // An empty signature redirects with code 6, and a mismatched signature with code
                // 5.
                if (value4 == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                    return;
                }
                if (fscls.ixfx.Str2SHA(paramsx + uinf.sesID + "gie@q(?)1_") != value4)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }

                // Only link type "2" is accepted: a record number plus an optional year. Any other
                // type redirects with code 6.
                if (value1 == "2")
                {
                    txtEvrakKayitNo.Text = value2;
                    if (value3 != "")
                    {
                        txtEvrakKayitTrhBsl.Text = "01.01." + value3.ToString();
                        // A year turns into a full-year range. For "2021", the start is
                        // "01.01.2021" and the end is 01.01.2022 minus one day, which is
                        // "31.12.2021".
                        txtEvrakKayitTrhBts.Text = Convert.ToDateTime("01.01." + Convert.ToString(Convert.ToInt32(value3) + 1)).AddDays(-1).ToString("dd.MM.yyyy");
                    }
                    // The search runs at once, as if the search button had been clicked.
                    yenikl_Click(yenikl, null);
                }
                else Response.Redirect("timeout.aspx?@=6");
            }
            else if (nsStcCls.StcCls.getWebConfigValue("giEvrakArama_TarihKisitla") == "1")
            {
                // When date restriction is on, the form starts with the last month. That keeps the
                // default inside the one-year limit that yenikl_Click enforces.
                txtEvrakKayitTrhBsl.Text = System.DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
                txtEvrakKayitTrhBts.Text = System.DateTime.Now.Date.ToString("dd.MM.yyyy");
            }

        }
    }

    /// <summary>
    /// Clears the result grid and the criteria fields. sPinID "0" means no flag filter. The date
    /// range is always reset to the last month, whatever the date-restriction setting.
    /// </summary>
    protected void yenidl_Click(object sender, EventArgs e)
    {
        sPinID.Value = "0";
        btnRapx.Visible = false;
        btnRapy.Visible = false;
        gw1.DataSource = null;
        gw1.DataBind();

        txtboyut1.Text = "";
        txtboyut2.Text = "";

        lblTimer.Text = "&nbsp;";
        status.Text = "&nbsp;";
        txtEvrakKayitNo.Text = "";
        txtEvrakKayitTrhBsl.Text = "";
        txtEvrakKayitTrhBts.Text = "";
        txtkonusu.Value = "";
        txtAciklama.Text = "";
        txtGittigiYer.Text = "";

        txtEvrakKayitNo.Focus();

        txtTemplateName.Text = "";
        txtTemplateName.Width = Unit.Pixel(167);
        btnUpdate.Visible = false;
        btnDelete.Visible = false;
        lstTemplates.SelectedIndex = -1;

        txtKonusu_Ex.Text = "";

        txtEvrakKayitTrhBsl.Text = System.DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
        txtEvrakKayitTrhBts.Text = System.DateTime.Now.Date.ToString("dd.MM.yyyy");
    }

    /// <summary>
    /// Loads one page of up to 20 rows into gw1, starting at offset iprm. Both branches pass the
    /// same parameters; only the procedure name changes, by mode and by whether the user is type 5.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        using (gdba gd = new gdba()) {
            NewSqlParam[] inpSp;
            if (_tblx == "")
            {
                inpSp = new nsAlnovia.NewSqlParam[]{
                                    new nsAlnovia.NewSqlParam("@SCondom",SqlDbType.NVarChar,SCondom),
                                    new nsAlnovia.NewSqlParam("@srec",SqlDbType.Int,iprm),
                                    new nsAlnovia.NewSqlParam("@usrid",SqlDbType.Int,uinf.UserID),
                                    new nsAlnovia.NewSqlParam("@list_only",SqlDbType.Bit,uinf.list_only)
                                };
                if (uinf.UserType == 5)
                {
                    gd.FillObj<GridView>(ref gw1, "sGidenEvrakAra", "", false, inpSp);
                }
                else
                {
                    gd.FillObj<GridView>(ref gw1, "sGidenEvrakAra2", "", false, inpSp);
                }
            }
            else
            {
                inpSp = new nsAlnovia.NewSqlParam[]{
                                    new nsAlnovia.NewSqlParam("@SCondom",SqlDbType.NVarChar,SCondom),
                                    new nsAlnovia.NewSqlParam("@srec",SqlDbType.Int,iprm),
                                    new nsAlnovia.NewSqlParam("@usrid",SqlDbType.Int,uinf.UserID),
                                    new nsAlnovia.NewSqlParam("@list_only",SqlDbType.Bit,uinf.list_only)
                                };
                if (uinf.UserType == 5)
                {
                    gd.FillObj<GridView>(ref gw1, "sGidenEvrakAra_a", "", false, inpSp);
                }
                else
                {
                    gd.FillObj<GridView>(ref gw1, "sGidenEvrakAra2_a", "", false, inpSp);
                }


            }
        }
        // Shows the total and the page range, for example "41 - 60" when iprm is 40. The upper
        // number is always iprm + 20.
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 20) + "</strong>";
    }

    /// <summary>
    /// The first page is offset 0.
    /// </summary>
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    /// <summary>
    /// Steps back 20 rows and stops at 0. From start 40 the grid loads offset 20.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        if ((start - 20) < 0)
        {
            start = 0;
            FillDBGrid(0);
        }
        else
        {
            FillDBGrid(start - 20);
            start = start - 20;
        }
        objstatus();
    }
    /// <summary>
    /// Steps forward 20 rows. If that would pass the end, it shows the last 20 rows instead. With
    /// max 45 and start 20, 41 &gt; 45 is false, so the new offset is 40.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        if ((start + 20 + 1) > max)
        {
            start = max - 20;
            FillDBGrid(start);
        }
        else
        {
            start = start + 20;
            FillDBGrid(start);
        }
        objstatus();
    }
    /// <summary>
    /// The offset of the last page is max rounded down to a multiple of 20, but a full last page
    /// keeps its own start. Max 45 leaves 5, giving offset 40 (rows 41–45). Max 60 leaves 0, so the
    /// offset is 60 − 20 = 40 (rows 41–60).
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int whatleft = max % 20;
        int st;
        if (whatleft == 0)
            st = max - 20;
        else
        {
            st = max - whatleft;
        }
        start = st;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// Enables every paging control, then disables by position. Offset 0 disables first and prior.
    /// A later page that reaches max disables next and last.
    /// </summary>
    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        btngo.Enabled = true;
        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }

    /// <summary>
    /// Goes to a 1-based page number typed by the user. The offset is 20 × (page − 1). With max 45,
    /// page 3 gives 40 and loads, while page 4 gives 60 &gt; 45 and goes to the last page.
    /// Non-numeric input or a page below 1 goes to the first page.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int gno = -1;
        try { gno = Convert.ToInt32(txtGo.Text); }
        catch { }
        if (gno - 1 > -1)
        {
            gno = 20 * (gno - 1);
            if (gno > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = gno;
            FillDBGrid(gno);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    /// <summary>
    /// Builds SCondom from the form, runs the count procedure and shows the first page. Every
    /// validation failure sets formstatus to "1", writes a message to lblerrr and returns without a
    /// grid.
    /// </summary>
    protected void yenikl_Click(object sender, EventArgs e) {
        lblTimer.Text = "&nbsp;";
        status.Text = "&nbsp;";

        // Only "" or "_a" is allowed past this point, since _tblx is joined into procedure names
        // further down.
        if (_tblx.Length > 1 && _tblx != "_a")
            return;

        // Table prefix placed before each GidenEvrak column in the condition text.
        string theTbl = _tblx == "" ? "" : "a_";

        bool optLike = nsStcCls.StcCls.getWebConfigValue("defSearchOpIsLike") == "1" ? true : false;

        btnRapx.Visible = false;
        btnRapy.Visible = false;

        //***timer start***
        DateTime startX = DateTime.Now;
        TimeSpan ts;
        //***timer end***
        
        btnfirst.Enabled = false;
        btnprior.Enabled = false;
        btnnext.Enabled = false;
        btnlast.Enabled = false;

        // Paging state and the grid are reset before anything is checked, so a failed search
        // leaves no page from the previous search.
        start = 0;
        max = -1;
        gw1.DataSource = null;
        gw1.DataBind();


        // Single quotes become spaces in every free-text field. The cleaned text is written back
        // to the controls, and the conditions below are built from it.
        txtEvrakKayitNo.Text = txtEvrakKayitNo.Text.Replace('\'', ' ').Trim();
        txtEvrakKayitTrhBsl.Text = txtEvrakKayitTrhBsl.Text.Replace('\'', ' ').Trim();
        txtEvrakKayitTrhBts.Text = txtEvrakKayitTrhBts.Text.Replace('\'', ' ').Trim();
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtAciklama.Text = txtAciklama.Text.Replace('\'', ' ').Trim();
        txtGittigiYer.Text = txtGittigiYer.Text.Replace('\'', ' ').Trim();
        txtKayitYapanKullanici.Text = txtKayitYapanKullanici.Text.Replace('\'', ' ').Trim();
        txtKonusu_Ex.Text = txtKonusu_Ex.Text.Replace('\'', ' ').Trim();

        // Every fragment appended to SCondom ends with " AND ". The trailing five characters are
        // cut off once all fragments are in place.
        SCondom = string.Empty;

        // In restricted mode, reversed dates are swapped and ranges longer than 366 days are
        // refused. For example, 01.01.2020–31.12.2020 spans 365 days and passes.
        if (nsStcCls.StcCls.getWebConfigValue("giEvrakArama_TarihKisitla") == "1")
        {
            String nd1 = "", nd2 = "";
            nsStcCls.StcCls.checkDate(txtEvrakKayitTrhBsl.Text, txtEvrakKayitTrhBts.Text,
                ref nd1, ref nd2, true);

            txtEvrakKayitTrhBsl.Text = nd1;
            txtEvrakKayitTrhBts.Text = nd2;

            if (Convert.ToDateTime(nd1) > Convert.ToDateTime(nd2))
            {
                txtEvrakKayitTrhBsl.Text = nd2;
                txtEvrakKayitTrhBts.Text = nd1;
            }

            if ((Convert.ToDateTime(txtEvrakKayitTrhBts.Text) - Convert.ToDateTime(txtEvrakKayitTrhBsl.Text)).Days > 366)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Tarihsel aralığınız bir yılı geçemez !";
                return;
            }
        }
        else
        {
            // Without the restriction, the dates are only passed through checkDate and written
            // back to the fields.
            String nd1 = "", nd2 = "";
            nsStcCls.StcCls.checkDate(txtEvrakKayitTrhBsl.Text, txtEvrakKayitTrhBts.Text,
                ref nd1, ref nd2, false);

            txtEvrakKayitTrhBsl.Text = nd1;
            txtEvrakKayitTrhBts.Text = nd2;

        }

        // Any exception while the condition is being built ends the search with the generic
        // "invalid value" message.
        try
        {
            //kayit yapan kullanici
            if (txtKayitYapanKullanici.Text != string.Empty)
            {
                // The login name typed by the user is resolved to an ID through getUserID. An
                // error, or a return value of -1, stops the search with "user not found".
                ExType retQryx = null;
                using (gdba gdx = new gdba())
                {
                    gdx.NewParam("@LoginName", txtKayitYapanKullanici.Text, "");
                    retQryx = gdx.ExcQuery("getUserID", SQLReturnType.Int, 1);
                }

                if (retQryx.NoError == false || retQryx.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanıcı bulunamadı !";
                    return;
                }
                else SCondom += "(" + theTbl + "GidenEvrak.ekleyenKullaniciID=" + retQryx.ReturnVal.ToString() + ") AND ";

            }
            //boyut
            if (drpBoyut.SelectedValue == "5" && txtboyut1.Text.Trim() != "" &&
                txtboyut2.Text.Trim() != "")
            {
                // Size option "5" is a range. When either box does not parse, both values become
                // -1 and no condition is added. Reversed bounds are swapped in both the boxes and
                // the variables: 500 and 100 become BETWEEN 100 AND 500.
                int value1 = -1;
                int value2 = -1;
                int tempVal = -1;

                try
                {
                    value1 = Convert.ToInt32(txtboyut1.Text.Trim());
                    value2 = Convert.ToInt32(txtboyut2.Text.Trim());
                }
                catch
                {
                    value1 = -1;
                    value2 = -1;
                }

                if (value1 > -1 && value2 > -1)
                {
                    if (value1 > Int32.MaxValue | value2 > Int32.MaxValue)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Dosya boyutu en fazla 2147483647 KB olabilir!";
                        return;
                    }
                    if (value2 < value1)
                    {
                        txtboyut1.Text = value2.ToString();
                        txtboyut2.Text = value1.ToString();
                        tempVal = value1;
                        value1 = value2;
                        value2 = tempVal;
                    }
                    if (_tblx == "")
                        SCondom += "(GidenEvrak.documentSize BETWEEN + " + value1.ToString() + " AND " + value2.ToString() + ") AND ";
                    else
                        SCondom += "(a_GidenEvrak.documentSize BETWEEN + " + value1.ToString() + " AND " + value2.ToString() + ") AND ";


                }
            }
            else if (txtboyut1.Text.Trim() != "")
            {
                // Single-bound size filter. Options 0–4 map to >, <, >=, <= and =, and the value
                // must be above 0. If option "5" is chosen with only the first box filled, none of
                // these options match and no size condition is added.
                int value1 = -1;

                try
                {
                    value1 = Convert.ToInt32(txtboyut1.Text.Trim());
                }
                catch
                {
                    value1 = -1;
                }

                if (value1 > 0)
                {
                    if (value1 > Int32.MaxValue)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Dosya boyutu en fazla 2147483647 KB olabilir!";
                        return;
                    }
                    if (_tblx == "")
                    {
                        if (drpBoyut.SelectedValue == "0")
                            SCondom += "(GidenEvrak.documentSize > + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "1")
                            SCondom += "(GidenEvrak.documentSize < + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "2")
                            SCondom += "(GidenEvrak.documentSize >= + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "3")
                            SCondom += "(GidenEvrak.documentSize <= + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "4")
                            SCondom += "(GidenEvrak.documentSize = + " + value1.ToString() + ") AND ";
                    }
                    else
                    {
                        if (drpBoyut.SelectedValue == "0")
                            SCondom += "(a_GidenEvrak.documentSize > + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "1")
                            SCondom += "(a_GidenEvrak.documentSize < + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "2")
                            SCondom += "(a_GidenEvrak.documentSize >= + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "3")
                            SCondom += "(a_GidenEvrak.documentSize <= + " + value1.ToString() + ") AND ";
                        else if (drpBoyut.SelectedValue == "4")
                            SCondom += "(a_GidenEvrak.documentSize = + " + value1.ToString() + ") AND ";
                    }
                }
            }
            //konusu ex
            if (txtKonusu_Ex.Text != "")
                SCondom += nsStcCls.StcCls.prepareDynamicQuery(theTbl + "GidenEvrak.gEvrakKonusu_Ex", txtKonusu_Ex.Text,
                                    SQLReturnType.String, true);
            
            //evrak no
            if (txtEvrakKayitNo.Text != "")
                SCondom += nsStcCls.StcCls.prepareDynamicQuery(theTbl + "GidenEvrak.gEvrakNo", txtEvrakKayitNo.Text,
                    SQLReturnType.Int, false);

            //evrak tarihi
            if (txtEvrakKayitTrhBsl.Text != "" && txtEvrakKayitTrhBts.Text != "")
            {
                // Both dates give a BETWEEN with yyyy-MM-dd literals, and a start date alone gives
                // >=. An end date alone is handed to prepareDynamicQuery as DateTimeLes.
                SCondom += "(" + theTbl + "GidenEvrak.EvrakKayitTarihi BETWEEN '" +
                    Convert.ToDateTime(txtEvrakKayitTrhBsl.Text).ToString("yyyy-MM-dd") + "' AND '" +
                    Convert.ToDateTime(txtEvrakKayitTrhBts.Text).ToString("yyyy-MM-dd") + "') AND ";
            }
            else if (txtEvrakKayitTrhBsl.Text != "")
            {
                SCondom += "(" + theTbl + "GidenEvrak.EvrakKayitTarihi >= '" +
                    Convert.ToDateTime(txtEvrakKayitTrhBsl.Text).ToString("yyyy-MM-dd") + "') AND ";
            }
            else if (txtEvrakKayitTrhBts.Text != "")
            {
                SCondom += nsStcCls.StcCls.prepareDynamicQuery(theTbl + "GidenEvrak.EvrakKayitTarihi", txtEvrakKayitTrhBts.Text,
                    SQLReturnType.DateTimeLes, false);
            }

            //gidiş şekli
            if (drpGidisSekli.SelectedValue != "-1")
                SCondom += "(" + theTbl + "GidenEvrak.gSekli=" + Convert.ToInt32(drpGidisSekli.SelectedValue).ToString() + ") AND ";

            //konusu
            if (txtkonusu.Value != "")
            {
                // idkonusu must be an integer, or the Convert throws into the generic error.
                // cKlasorlerIsDiger returning 1 marks the folder for plain text matching.
                bool konuType = false;
                using (gdba gdx = new gdba())
                {
                    gdx.NewParam("@id", Convert.ToInt32(nsStcCls.StcCls.ReplaceExSQL(idkonusu.Value)), "");
                    ExType retQryx = gdx.ExcQuery("cKlasorlerIsDiger", SQLReturnType.Int, 1);
                    if (retQryx.NoError && retQryx.ReturnVal == 1) konuType = true;
                }

                // Operator 0 is an exact match, 1 a prefix LIKE and 2 a contains LIKE. Any other
                // operator adds no subject condition.
                if (konuType || knBagintiliAra == 0)
                {
                    if (drpKonuOpt.SelectedValue == "0")
                        SCondom += "(" + theTbl + "GidenEvrak.gEvrakKonusu='" +
                            nsStcCls.StcCls.ReplaceExSQL(txtkonusu.Value) + "') AND ";
                    else if (drpKonuOpt.SelectedValue == "1")
                        SCondom += "(" + theTbl + "GidenEvrak.gEvrakKonusu Like '" +
                            nsStcCls.StcCls.ReplaceExSQL(txtkonusu.Value) + "%') AND ";
                    else if (drpKonuOpt.SelectedValue == "2")
                        SCondom += "(" + theTbl + "GidenEvrak.gEvrakKonusu Like '%" +
                            nsStcCls.StcCls.ReplaceExSQL(txtkonusu.Value) + "%') AND ";
                }
                else
                {
                    // Folder-based matching calls the folder function with mode 3 for live tables
                    // and 2 for the archive, plus the record ID and the folder ID.
                    SCondom += "(dbo.chkgxEvrakKlasor(" + (_tblx == "" ? "3" : "2") + "," +
                        theTbl + "GidenEvrak.giEvrakID," + nsStcCls.StcCls.ReplaceExSQL(idkonusu.Value) + ") = 1) AND ";
                }
            }

            //evrakturu
            if (drpEvrakTuru.SelectedValue != "-1")
                SCondom += "(" + theTbl + "GidenEvrak.evrakturu=" + Convert.ToInt32(drpEvrakTuru.SelectedValue).ToString() + ") AND ";

            //flag stcc
            if (sPinID.Value != "0")
            {
                // A non-zero sPinID filters by the current user's flag, using the live or archive
                // flag function. If it does not parse, Str2Int16 falls back to 0.
                if (_tblx == "")
                    SCondom += "(dbo.chkFlag_giden(GidenEvrak.giEvrakID," + uinf.UserID.ToString() +
                        "," + nsStcCls.StcCls.Str2Int16(sPinID.Value, 0) + ")=1) AND ";
                else
                    SCondom += "(dbo.chkFlag_a_giden(a_GidenEvrak.giEvrakID," +
                        uinf.UserID.ToString() + "," + nsStcCls.StcCls.Str2Int16(sPinID.Value, 0) + ")=1) AND ";

            }

            //acıklama
            if (txtAciklama.Text != "")
                SCondom += nsStcCls.StcCls.prepareDynamicQuery(theTbl + "GidenEvrak.aciklama", txtAciklama.Text,
                    SQLReturnType.String, optLike);

            //gittigi yer
            if (txtGittigiYer.Text != "")
                SCondom += nsStcCls.StcCls.prepareDynamicQuery(theTbl + "Giden2Sube.gYer", txtGittigiYer.Text,
                    SQLReturnType.String, optLike);
                
             //saklama bölmeleri
            if (txtSaklamaOrtami.Value != "" && txtSaklamaOrtami.Value.IndexOf('#') > 0)
            {

                // The storage value holds an ID before the first '#', for example "12#x" gives
                // "12". IndexOf > 0 requires at least one character before the '#', and checkInt
                // must accept the ID before it is used.
                string svalue = txtSaklamaOrtami.Value.Substring(0, txtSaklamaOrtami.Value.IndexOf('#'));
                if (nsStcCls.StcCls.checkInt(svalue))
                {
                    if (_tblx == "")
                        SCondom += "( dbo.cgxEvrakSaklamaBolumleri(GidenEvrak.giEvrakID," + svalue + ",3) = 1 ) AND ";
                    else
                        SCondom += "( dbo.cgxEvrakSaklamaBolumleri(a_GidenEvrak.giEvrakID," + svalue + ",2) = 1 ) AND ";
                }
            }


        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Sorgu formu geçersiz değer içeriyor !";
            return;
        }
        // When no criteria were given, a no-op term is used. The unit clause and the trim below
        // then still produce valid condition text, so the check after this is always true.
        if (SCondom == "")
            SCondom = "(1 = 1) AND ";

        if (SCondom != "")
        {
            // Unit scope: live tables also require ebitti = 1, while the archive does not. A
            // disabled dropdown (user type 5) limits the search to the user's own approval rows.
            if (_tblx == "")
            {
                if (drpBirim.Enabled)
                {
                    if (drpBirim.SelectedValue == "-1")
                    {
                        // "All units" becomes an IN list of every item value except -1. Items -1,
                        // 4 and 7 give "4, 7" once the trailing ", " is cut. An empty list gives
                        // "-1".
                        string sbs = "";
                        foreach (ListItem li in drpBirim.Items)
                        {
                            if (li.Value != "-1")
                                sbs = sbs + Convert.ToInt32(li.Value).ToString() + ", ";
                        }
                        if (sbs == "")
                            sbs = "-1, ";
                        sbs = sbs.Substring(0, sbs.Length - 2);
                        SCondom = SCondom + "(GidenEvrak.ebitti = 1) AND (GidenEvrak.sube_ID IN (" + sbs + ")) AND ";
                    }
                    else
                        SCondom = SCondom + "(GidenEvrak.ebitti = 1) AND (GidenEvrak.sube_ID = " + Convert.ToInt32(drpBirim.SelectedValue).ToString() + ") AND ";
                }
                else
                {
                    SCondom = SCondom + "(GidenEvrak.ebitti = 1) AND (gi2usr2onay2.usr_id  = " + uinf.UserID.ToString() + ") AND ";
                }
            }
            else
            {
                if (drpBirim.Enabled)
                {
                    if (drpBirim.SelectedValue == "-1")
                    {
                        string sbs = "";
                        foreach (ListItem li in drpBirim.Items)
                        {
                            if (li.Value != "-1")
                                sbs = sbs + Convert.ToInt32(li.Value).ToString() + ", ";
                        }
                        if (sbs == "")
                            sbs = "-1, ";
                        sbs = sbs.Substring(0, sbs.Length - 2);
                        SCondom = SCondom + "(a_GidenEvrak.sube_ID IN (" + sbs + ")) AND ";
                    }
                    else
                        SCondom = SCondom + "(a_GidenEvrak.sube_ID = " + Convert.ToInt32(drpBirim.SelectedValue).ToString() + ") AND ";
                }
                else
                {
                    SCondom = SCondom + "(a_gi2usr2onay2.usr_id  = " + uinf.UserID.ToString() + ") AND ";
                }


            }
            // Removes the last " AND ", so "(1 = 1) AND (x) AND " becomes "(1 = 1) AND (x)".
            SCondom = SCondom.Substring(0, SCondom.Length - 5);
            // The finished condition may be at most 500 characters. Longer ones are refused before
            // any query runs.
            if (SCondom.Length > 500)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Sorgu kriterlerinizi azaltınız. Karakter aşımı!";
                return;
            }

            // A snapshot of the form goes along with the count query, but only when it has at
            // least one entry.
            int _count = 0;
            XmlNode xdata = null;
            getXmlData(ref xdata, ref _count);

            ExType retQry;
            // The count procedure is chosen by user type plus the _tblx suffix. @itemval is sent
            // only when a subject is set.
            using (gdba gd = new gdba()) {
                gd.NewParam("@SCondom", SCondom, "");
                gd.NewParam("@usrid", uinf.UserID, "");
                gd.NewParam("@userIP", Request.UserHostAddress, "");

                if (_count != 0)
                    gd.NewParam("@formdata", xdata, "");

                if (txtkonusu.Value.Trim() != "")
                    gd.NewParam("@itemval", txtkonusu.Value.Trim(), "");

                gd.NewParam("@list_only", uinf.list_only, "");

                if (uinf.UserType == 5)
                    retQry = gd.ExcQuery("rcGidenEvrakAra" + _tblx, SQLReturnType.Int, 1);
                else
                    retQry = gd.ExcQuery("rcGidenEvrakAra2" + _tblx, SQLReturnType.Int, 1);

                // A return of -1 or an error means the query failed. 0 means nothing matched, and
                // any positive number is the match count.
                if (retQry.NoError == false || retQry.ReturnVal == -1) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Sorgu çalıştırılamadı !";
                }
                else if (retQry.ReturnVal == 0) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!";
                }
            }

            // Failed or empty searches still report the elapsed time before returning.
            if (retQry.NoError == false || retQry.ReturnVal < 1)
            {
                ts = DateTime.Now - startX;
                lblTimer.Text = "&nbsp;(&nbsp;Süre:&nbsp;" + ts + "&nbsp;)";
                return;
            }
            else
            {
                // The count becomes max, which the paging handlers and the report limits use
                // later.
                max = retQry.ReturnVal;

                if (max > 0)
                {
                    btnRapx.Visible = true;
                    btnRapy.Visible = true;
                }

                // The first page loads at offset 0. A single page of 20 rows or fewer then
                // disables all paging, overriding objstatus.
                FillDBGrid(0);
                objstatus();
                if (max <= 20)
                {
                    btnfirst.Enabled = false;
                    btnprior.Enabled = false;
                    btnnext.Enabled = false;
                    btnlast.Enabled = false;
                    btngo.Enabled = false;
                }
            }
        }

        //***timer start***
        ts = DateTime.Now - startX;
        lblTimer.Text = "&nbsp;(&nbsp;Süre:&nbsp;" + ts + "&nbsp;)";
        //***timer end***

    }
    /// <summary>
    /// For each data row, the two image controls get client links to the detail and preview pages.
    /// Each link carries the record ID and a Str2SHA value over the ID, the session ID and fixed
    /// text, so a link only works in the session that built it.
    /// </summary>
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object evrakID = DataBinder.Eval(e.Row.DataItem, "giEvrakID");
            object subeid = DataBinder.Eval(e.Row.DataItem, "gisbID");
            HtmlImage img = e.Row.Cells[0].FindControl("flGoster") as HtmlImage;
            HtmlImage imgImg = e.Row.Cells[1].FindControl("flGoster2") as HtmlImage;

            // Live mode links to the live detail page. Archive mode links to the archive detail
            // page with its own suffix, and adds "@@@@@@=7" to the preview link.
            if (_tblx == "")
            {
                if (evrakID != null && img != null)
                    img.Attributes.Add("onclick", "javascript:OpenPageGiEvrak('gidenevrak_detay.aspx?@=" + evrakID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(evrakID.ToString() + uinf.sesID + "Gi_9@0x1") + "')");
                if (subeid != null && imgImg != null)
                    imgImg.Attributes.Add("onclick", "javascript:OpenPageGiEvrak('gidenevrak_onizle.aspx?@=" + evrakID.ToString() +
                        "&@@=" + fscls.ixfx.Str2SHA(evrakID.ToString() + uinf.sesID + subeid.ToString() + "e=O1_" + fscls.ixfx.lnk) + "&@@@=1&@@@@@=" + subeid.ToString() + "')");
            }
            else
            {
                if (evrakID != null && img != null)
                    img.Attributes.Add("onclick", "javascript:OpenPageGiEvrak('gidenevrak_detay_a.aspx?@=" + evrakID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(evrakID.ToString() + uinf.sesID + "Gi_9@0x1_a") + "')");
                if (subeid != null && imgImg != null)
                    imgImg.Attributes.Add("onclick", "javascript:OpenPageGiEvrak('gidenevrak_onizle.aspx?@@@@@@=7&@=" + evrakID.ToString() +
                        "&@@=" + fscls.ixfx.Str2SHA(evrakID.ToString() + uinf.sesID + subeid.ToString() + "e=O1_" + fscls.ixfx.lnk) + "&@@@=1&@@@@@=" + subeid.ToString() + "')");
            }
        }
    }

    private void getXmlData(ref XmlNode xdata, ref int _count)
    {
        using (xDataTable xdt = new xDataTable("", "tbl"))
        {

            if (drpBirim.Enabled)
                xdt.addChieldAfterChk("drpBirim", drpBirim.SelectedValue);

            xdt.addChieldAfterChk("txtEvrakKayitNo", txtEvrakKayitNo.Text);
            xdt.addChieldAfterChk("txtEvrakKayitTrhBsl", txtEvrakKayitTrhBsl.Text);
            xdt.addChieldAfterChk("txtEvrakKayitTrhBts", txtEvrakKayitTrhBts.Text);
            xdt.addChieldAfterChk("drpGidisSekli", drpGidisSekli.SelectedValue);
            xdt.addChieldAfterChk("drpEvrakTuru", drpEvrakTuru.SelectedValue);

            if (txtKayitYapanKullanici.Text != "")
                xdt.addChieldAfterChk("txtKayitYapanKullanici", txtKayitYapanKullanici.Text);

            // Subject text, operator and folder ID are kept together, so loading a template
            // restores all three at once.
            if (txtkonusu.Value != "")
            {
                xdt.addChieldAfterChk("txtkonusu", txtkonusu.Value);
                xdt.addChieldAfterChk("drpKonuOpt", drpKonuOpt.SelectedValue);
                xdt.addChieldAfterChk("idkonusu", idkonusu.Value);
            }
            if (txtAciklama.Text != "")
                xdt.addChieldAfterChk("txtAciklama", txtAciklama.Text);
            if (txtGittigiYer.Text != "")
                xdt.addChieldAfterChk("txtGittigiYer", txtGittigiYer.Text);

            xdata = xdt.getXmlObject();
            _count = xdt.RowCount;
        }

    }
    protected void btnInsert_Click(object sender, ImageClickEventArgs e)
    {

        int selectedTemplateIndex = -1;
        txtTemplateName.Text = txtTemplateName.Text.Replace("'", "").Trim();
        txtEvrakKayitNo.Text = txtEvrakKayitNo.Text.Replace('\'', ' ').Trim();
        txtEvrakKayitTrhBsl.Text = txtEvrakKayitTrhBsl.Text.Replace('\'', ' ').Trim();
        txtEvrakKayitTrhBts.Text = txtEvrakKayitTrhBts.Text.Replace('\'', ' ').Trim();
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtAciklama.Text = txtAciklama.Text.Replace('\'', ' ').Trim();
        txtGittigiYer.Text = txtGittigiYer.Text.Replace('\'', ' ').Trim();

        // A template name is required.
        if (txtTemplateName.Text == "")
        {
            formstatus.Value = "1";
            lblerrr.Text = "Şablon adı belirtiniz";
            return;
        }

        if ((sender as ImageButton).ID == "btnUpdate")
        {
            if (lstTemplates.SelectedIndex > -1)
            {
                try { selectedTemplateIndex = Convert.ToInt32(lstTemplates.SelectedValue); }
                catch { selectedTemplateIndex = -1; }
            }
            else
            {
                formstatus.Value = "1";
                lblerrr.Text = "Şablon seçimi yapınız!";
                return;
            }
        }

        //generate xml data
        int _count = 0;
        XmlNode xdata = null;
        // A snapshot with no entries is refused, so templates never hold an empty form.
        getXmlData(ref xdata, ref _count);

        if (_count == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Arama formu yeterli kriter içermiyor";
            return;
        }

        using (gdba gd = new gdba())
        {
            if (selectedTemplateIndex != -1)
                gd.NewParam("@rcid", selectedTemplateIndex, "");

            gd.NewParam("@usrid", uinf.UserID, "");
            gd.NewParam("@formid", (_tblx == "" ? 5 : 6), "");
            gd.NewParam("@formcomment", txtTemplateName.Text, "");
            gd.NewParam("@formdata", xdata, "");

            ExType retQry;
            // Without an @rcid the template is inserted; with one it is updated.
            if (selectedTemplateIndex == -1)
                retQry = gd.ExcQuery("iarama_sablonlari", SQLReturnType.Int, 1);
            else
                retQry = gd.ExcQuery("uarama_sablonlari", SQLReturnType.Int, 1);

            // Return codes: -1 or an error means failure, 0 means form not found and -2 means the
            // name is already taken. Any other value means success.
            if (retQry.NoError == false || retQry.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız !";
            }
            else if (retQry.ReturnVal == 0)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Form bulunamadı";
            }
            else if (retQry.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Şablon tanımlı";
            }
            else
            {
                // After a save, the template list is reloaded and the name box and buttons go back
                // to their new-template state.
                formstatus.Value = "2";
                lblerrr.Text = "Şablon kaydı tamamlandı";

                NewSqlParam[] inpsrch = {
                                        new NewSqlParam("@usrid",SqlDbType.Int, uinf.UserID),
                                        new NewSqlParam("@formid",SqlDbType.SmallInt, _tblx=="" ? 5 : 6)
                                    };
                gd.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, inpsrch);
                txtTemplateName.Text = "";
                txtTemplateName.Width = Unit.Pixel(167);
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }



        }



    }
    /// <summary>
    /// Loads the chosen template's stored form data and fills the criteria fields from it. An empty
    /// value from getXmlVal clears the field it belongs to.
    /// </summary>
    protected void lstTemplates_SelectedIndexChanged(object sender, EventArgs e)
    {
        string formdata = "";
        int selectedTemplateIndex = -1;
        string value = "";
        using (gdba gd = new gdba())
        {
            //select indexed form data
            try { selectedTemplateIndex = Convert.ToInt32(lstTemplates.SelectedValue); }
            catch { selectedTemplateIndex = -1; }

            gd.NewParam("@rcid", selectedTemplateIndex, "");
            gd.NewParam("@usrid", uinf.UserID, "");
            gd.NewParam("@formid", (_tblx == "" ? 5 : 6), "");

            ExType retQry = gd.ExcQuery("sarama_sablonlari2", SQLReturnType.Reader, 1);

            // A null or DBNull result from the reader query is treated as unreadable.
            if (retQry.NoError == false || retQry.ReturnVal2 == null ||
                retQry.ReturnVal2 == System.DBNull.Value)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Veri okunamadı !";
            }
            else
            {
                formdata = retQry.ReturnVal2.ToString();
                txtTemplateName.Text = lstTemplates.SelectedItem.Text;
                // The name box is 134 pixels wide while update and delete are visible. The other
                // paths set it back to 167.
                txtTemplateName.Width = Unit.Pixel(134);
                btnUpdate.Visible = true;
                btnDelete.Visible = true;

                if (formdata.Trim() == "")
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Form değerleri boş";
                }
                else
                {
                    //clear current form and fill new

                    using (xDataTable xdt = new xDataTable(formdata, "tbl"))
                    {

                        // The unit is restored only when the dropdown is enabled and the template
                        // holds a value.
                        if (drpBirim.Enabled)
                        {
                            value = xdt.getXmlVal("drpBirim");
                            if (value != "")
                                drpBirim.SelectedValue = value;
                        }

                        txtEvrakKayitNo.Text = xdt.getXmlVal("txtEvrakKayitNo");
                        txtEvrakKayitTrhBsl.Text = xdt.getXmlVal("txtEvrakKayitTrhBsl");
                        txtEvrakKayitTrhBts.Text = xdt.getXmlVal("txtEvrakKayitTrhBts");
                        drpGidisSekli.SelectedValue = xdt.getXmlVal("drpGidisSekli");
                        drpEvrakTuru.SelectedValue = xdt.getXmlVal("drpEvrakTuru");

                        value = xdt.getXmlVal("txtkonusu");
                        if (value != "")
                        {
                            txtkonusu.Value = value;
                            drpKonuOpt.SelectedValue = xdt.getXmlVal("drpKonuOpt");
                            idkonusu.Value = xdt.getXmlVal("idkonusu");
                        }
                        else
                        {
                            txtkonusu.Value = "";
                            drpKonuOpt.ClearSelection();
                            idkonusu.Value = "";
                        }

                        value = xdt.getXmlVal("txtAciklama");
                        if (value != "")
                        {
                            txtAciklama.Text = value;
                        }
                        else
                        {
                            txtAciklama.Text = "";
                        }

                        value = xdt.getXmlVal("txtKayitYapanKullanici");
                        if (value != "")
                        {
                            txtKayitYapanKullanici.Text = value;
                        }
                        else
                        {
                            txtKayitYapanKullanici.Text = "";
                        }

                        value = xdt.getXmlVal("txtGittigiYer");
                        if (value != "")
                        {
                            txtGittigiYer.Text = value;
                        }
                        else
                        {
                            txtGittigiYer.Text = "";
                        }
                    }
                }
            }
        }

    }
    protected void btnDelete_Click(object sender, ImageClickEventArgs e)
    {
        int selectedTemplateIndex = -1;

        using (gdba gd = new gdba())
        {
            try { selectedTemplateIndex = Convert.ToInt32(lstTemplates.SelectedValue); }
            catch { selectedTemplateIndex = -1; }

            gd.NewParam("@rcid", selectedTemplateIndex, "");
            gd.NewParam("@usrid", uinf.UserID, "");
            gd.NewParam("@formid", (_tblx == "" ? 5 : 6), "");

            ExType retQry = gd.ExcQuery("darama_sablonlari", SQLReturnType.Int, 1);

            if (retQry.NoError == false || retQry.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Veri okunamadı !";
            }
            else
            {
                gd.ClearParams();
                NewSqlParam[] inpsrch = {
                                            new NewSqlParam("@usrid",SqlDbType.Int, uinf.UserID),
                                            new NewSqlParam("@formid",SqlDbType.SmallInt, _tblx=="" ? 5 : 6)
                                        };
                gd.FillObj<ListBox>(ref lstTemplates, "sarama_sablonlari", "", false, inpsrch);
                txtTemplateName.Text = "";
                txtTemplateName.Width = Unit.Pixel(167);
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }





        }

    }
    /// <summary>
    /// Shared by btnRapx, which gives isLand false, and the other report button, which gives true.
    /// It reports the last search using the stored SCondom, on a view chosen by the same four-way
    /// rule as FillDBGrid.
    /// </summary>
    protected void btnRapx_Click(object sender, EventArgs e)
    {
        string vwName = "";
        if (_tblx == "")
        {
            if (uinf.UserType == 5)
                vwName = "sGidenEvrakAraRep";
            else
                vwName = "sGidenEvrakAra2Rep";
        }
        else
        {
            if (uinf.UserType == 5)
                vwName = "sGidenEvrakAra_aRep";
            else
                vwName = "sGidenEvrakAra2_aRep";
        }


        // Reports are refused for zero matches or for more than 1000 matches.
        if (max == 0)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!";
            return;
        }
        if (max > 1000)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Kayıt sayısı 1000 üzeri. Arama kriterlerinizi kontrol ediniz !";
            return;
        }

        bool isLand = (sender as Button).ID == "btnRapx" ? false : true;


        // The header array has six entries, and the fourth is left empty.
        new ppDynamicReport().prepareGridRep(vwName,
            SCondom,
            new string[] { "Referans No",
                                    "Evrak Kayıt No",
                                    "Evrak Kayıt Tarihi",
                                    "",
                                    "Gittiği Yer",
                                    "Evrak Konusu" },
            Response, isLand, "", "", new NewSqlParam[0]);





    }
}
