/*
 * Runs an ASP.NET search page over one of two record sets: the regular tables, or the archive
 * tables when _tblx is "_a". yenikl_Click turns the form fields into a WHERE fragment, stores it
 * in ViewState as SCondom, and calls a counting procedure whose result becomes max. FillDBGrid
 * then loads 20 rows at a time from offset start, and the paging handlers move start and call
 * objstatus to set which buttons are enabled. The same form can be saved, reloaded and deleted as
 * an XML template built by getXmlData, and btnRapx_Click exports the last search as a report.
 * Page_Load must run first because every handler relies on uinf.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using System.IO;
using System.Xml;

using nsTmpTbl;

using nsUser;
using nsAlnovia;
using nsStcCls;
using fscls;

public partial class evrakara_gelen : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Loaded at the start of every request in Page_Load. A missing user redirects before any
    /// handler runs, so the handlers read uinf without a null check.
    /// </summary>
    UserInf uinf = null;
    /// <summary>
    /// Permissions for the regular or the archive search page, chosen by _tblx in Page_Load.
    /// </summary>
    PagePermission2User pp2u = null;

    /// <summary>
    /// Empty for the regular tables and "_a" for the archive. It is appended to procedure names
    /// such as rcGelenEvrakAra and to the detail page name. It is kept in ViewState so the mode set
    /// from the query string carries across postbacks.
    /// </summary>
    private string _tblx
    {
        get
        {
            if (ViewState["tblx"] == null)
            {
                return "";
            }
            else
            {
                return ViewState["tblx"].ToString();
            }
        }
        set { ViewState["tblx"] = value; }
    }

    private short prm
    {
        get
        {
            if (ViewState["prm"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt16(ViewState["prm"]);
            }
        }
        set { ViewState["prm"] = value; }
    }

    /// <summary>
    /// Total match count returned by the counting procedure. yenikl_Click resets it to -1, so a
    /// failed search leaves -1. Paging uses it to clamp the offset, and the report uses it to
    /// refuse empty or oversized exports.
    /// </summary>
    private int max
    {
        get
        {
            if (ViewState["max"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["max"]);
            }
        }
        set { ViewState["max"] = value; }
    }

    /// <summary>
    /// Zero-based offset of the first grid row. It usually moves in steps of 20, the page size
    /// hard-coded in every paging handler and in FillDBGrid's status text.
    /// </summary>
    private int start
    {
        get
        {
            if (ViewState["start"] == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(ViewState["start"]);
            }
        }
        set { ViewState["start"] = value; }
    }

    private Int32 sbID
    {
        get
        {
            if (ViewState["sbID"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["sbID"]);
            }
        }
        set { ViewState["sbID"] = value; }
    }

    /// <summary>
    /// WHERE fragment built by yenikl_Click. It is kept in ViewState so paging and the report rerun
    /// exactly the last search, even if the user has edited the form since.
    /// </summary>
    private String SCondom
    {
        get
        {
            if (ViewState["SCondom"] == null)
            {
                return String.Empty;
            }
            else
            {
                return ViewState["SCondom"].ToString();
            }

        }
        set { ViewState["SCondom"] = value; }
    }

    /// <summary>
    /// Read from web config on the first load. When it is 0, a subject search always compares
    /// subject text. Otherwise the folder function is used unless cKlasorlerIsDiger reports 1 for
    /// the chosen item.
    /// </summary>
    private short knBagintiliAra
    {
        get
        {
            if (ViewState["knBagintiliAra"] == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt16(ViewState["knBagintiliAra"]);
            }
        }
        set { ViewState["knBagintiliAra"] = value; }
    }

    /// <summary>
    /// True only when the search was started by the button with ID btnPrivate. It is sent to the
    /// count, grid and report procedures. For UserType 5 it also drops the restriction to records
    /// the user added.
    /// </summary>
    private bool isHavale
    {
        get
        {
            if (ViewState["isHavale"] == null)
            {                
                return false;
            }
            else
            {
                return Convert.ToBoolean(ViewState["isHavale"]);
            }
        }
        set { ViewState["isHavale"] = value; }

    }


    protected void Page_Load(object sender, EventArgs e)
    {

        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        // A query string with exactly four keys is the checksummed link handled further down. Any
        // other query string may carry "@"; a value of 2 switches to archive mode. A missing or
        // non-numeric "@" throws inside the try and is ignored, leaving _tblx as it was.
        if (Request.QueryString.HasKeys() && Request.QueryString.Count != 4)
        {
            try
            {
                Int16 xTip = Convert.ToInt16(Request.QueryString["@"].ToString());
                if (xTip == 2) _tblx = "_a";
            }
            catch{};
        }

        if (_tblx == "")
        {
            // Permissions are looked up by page name, so archive mode is governed by a separate
            // page entry.
            pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        }
        else
        {
            pp2u = new PgScrt().getPagePermissions("gelenevrak_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        }

        // Both the enter and the search permission are required; lacking either redirects away.
        if (!pp2u.idEnter || !pp2u.idSearch) Response.Redirect("timeout.aspx?@=4");

        // The error label is cleared on every request, so a message shows only for the postback
        // that set it.
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            // Loads the dialog HTML template and renames one placeholder before filling titles.
            // The result is written into dynamicDiv1 once, on the first load.
            String sppMsg = System.IO.File.ReadAllText(Request.MapPath("htmlfl/") + "pinDialog.html");
            sppMsg = sppMsg.Replace("%changeGxflagxx", "changeGxflag");
            knBagintiliAra = Convert.ToInt16(StcCls.getWebConfigValue("knBagintiliAra"));

            txtkonusu.Attributes["readonly"] = "readonly";
            if (_tblx == "")
            {
                fieldset1x.Text = " Gelen Evrak Arama Kriterleri ";

                lblKonu.Text = "Dosya Planı";
                txtkonusu.Attributes["onclick"] = "sPicker(2,this);";
            }
            else
            {
                fieldset1x.Text = " Arşiv Gelen Evrak Arama Kriterleri ";

                lblKonu.Text = "Dosya Planı";
                txtkonusu.Attributes["onclick"] = "sPicker(10,this);";
            }

            using (gdba Cdba = new gdba())
            {
                DataTable pinTb = new DataTable();
                // Each returned row maps a placeholder suffix in column 0 to a title in column 1.
                // For example, a row ("3", "X") replaces "%title3" with "X" in the template.
                Cdba.FillObj(ref pinTb, "sgxEvrak_Flags_Title", "", false, new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));
                if (pinTb != null)
                {
                    foreach (DataRow row in pinTb.Rows)
                    {
                        sppMsg = sppMsg.Replace("%title" + row[0].ToString(), row[1].ToString());
                    }

                }
                pinTb.Dispose();
                this.dynamicDiv1.Text = sppMsg;
            }

            using (gdba Zdba = new gdba())
            {
                // formid 1 selects templates saved from the regular search and 2 those from the
                // archive search; the same mapping is used by every template call.
                NewSqlParam[] prms = { new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                                       new NewSqlParam("@formid", SqlDbType.SmallInt, (_tblx == "" ? 1 : 2))
                                     };

                // UserType 5 gets a single fixed entry and a disabled unit list. getXmlData skips
                // a disabled list, and yenikl_Click limits these users by their own user ID
                // instead of by unit.
                if (uinf.UserType == 5)
                {
                    drpBirim.Items.Add(new ListItem("Kayıt Ettiğim Evraklar", "0"));
                    drpBirim.Enabled = false;

                    Zdba.FillObj(ref lstTemplates, "sarama_sablonlari", "", false, prms);
                    txtTemplateName.Text = "";
                    txtTemplateName.Width = 166;
                    btnUpdate.Visible = false;
                    btnDelete.Visible = false;

                }
                else
                {
                    // Other users get the unit list from sEvrakCikisKalemi plus a leading entry.
                    // yenikl_Click treats the value "-1" as every unit listed here.
                    Zdba.FillObj(ref drpBirim, "sEvrakCikisKalemi", "(Tümü)", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                    Zdba.ClearParams();

                    Zdba.FillObj(ref lstTemplates, "sarama_sablonlari", "", false, prms);
                    txtTemplateName.Text = "";
                    txtTemplateName.Width = 166;
                    btnUpdate.Visible = false;
                    btnDelete.Visible = false;

                    if (drpBirim.Items.Count > 0)
                    {
                        // The user's own unit is preselected when the list has any items.
                        drpBirim.SelectedValue = uinf.subekalemID.ToString();
                    }
                }

            }
            txtGo.Text = "";
            // Paging stays disabled until a search has set max.
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;

            // The web config chooses the default subject operator, and the help tooltip shows
            // which one is active.
            if (StcCls.getWebConfigValue("defSearchOpIsLike") == "1")
            {
                drpKonuOpt.SelectedIndex = 1;
                btnHelp1.ToolTip = "Arama operatörleri hakkında detaylı bilgi için tıklayınız...  Varsayılan Operatör  /";
            }
            else
            {
                drpKonuOpt.SelectedIndex = 0;
                btnHelp1.ToolTip = "Arama operatörleri hakkında detaylı bilgi için tıklayınız...  Varsayılan Operatör  =";
            }

            
            /*Karekod Sayfasından Gelen Değişken Kotolarsa*/
            String[] xallKeys = Request.QueryString.AllKeys;
            // The four keys "@", "@@", "@@@" and "@@@@" come from a link. The fourth must equal
            // the SHA hash of the first three rebuilt in fixed order, plus the session ID and a
            // constant. An empty or mismatched checksum redirects, so the parameters cannot be
            // changed without recomputing it.
            if (xallKeys != null && xallKeys.Length == 4)
            {
                String o1 = Request.QueryString["@"].ToString();
                String o2 = Request.QueryString["@@"].ToString();
                String o3 = Request.QueryString["@@@"].ToString();
                String cSum = Request.QueryString["@@@@"].ToString();

                String SQChk = "@=" + o1 + "&@@=" + o2 + "&@@@=" + o3 + "&@@@@=";   
                if (cSum == "") Response.Redirect("timeout.aspx?@=6");

                if (ixfx.Str2SHA(SQChk + uinf.sesID + "QR_CHECKSUM_SALT") != cSum) Response.Redirect("timeout.aspx?@=5");
                
               // Only type "1" is accepted. It fills the registration number and, when a year Y is
               // given, the range 01.01.Y to 01.01.(Y+1) minus one day, which is 31.12.Y.
               if (o1 == "1")
                {
                    txtEvrakKayitNo.Text = o2;
							if (o3 != "")
							{
								txtEvrakKayitTrhBsl.Text = "01.01." + o3.ToString();
								txtEvrakKayitTrhBts.Text = (Convert.ToDateTime("01.01." + (Convert.ToInt32(o3) + 1))).AddDays(-1).ToString("dd.MM.yyyy");
							}
                    // Passes the yenikl button as sender, so the Button cast in yenikl_Click
                    // succeeds and isHavale stays false.
                    yenikl_Click(yenikl, null);
                }
                else
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
            }            
            else
            {
                // With the date limit enabled, the first view defaults to the last month up to
                // today, which keeps the first search within the one-year check.
                if (StcCls.getWebConfigValue("geEvrakArama_TarihKisitla") == "1")
                {
                    
                    txtEvrakKayitTrhBsl.Text = DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
                    txtEvrakKayitTrhBts.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
                }

            }
        }
    }

    /// <summary>
    /// Resets every criterion, clears the grid and the template selection, and sets the subject
    /// operator to index 2. The date boxes are cleared and then set to the last month regardless of
    /// the date-limit setting.
    /// </summary>
    protected void yenidl_Click(object sender, EventArgs e)
    {
        // "0" means no flag filter in yenikl_Click.
        sPinID.Value = "0";

        btnRapx.Visible = false;
        btnRapy.Visible = false;

        gw1.DataSource = null;
        gw1.DataBind();
        this.txtboyut1.Text = "";
        this.txtboyut2.Text = "";
        lblTimer.Text = "&nbsp;";
        status.Text = "&nbsp;";
        this.txtEvrakKayitNo.Text = "";
        this.txtEvrakKayitTrhBsl.Text = "";
        this.txtEvrakKayitTrhBts.Text = "";
        this.txtGelenEvrakNo.Text = "";
        this.txtkonusu.Value = "";
        this.txtAciklama.Text = "";
        this.txtGeldigiYer.Text = "";
        this.drpKonuOpt.SelectedIndex = 2;
        this.txtEvrakKayitNo.Focus();
        this.txtTemplateName.Text = "";
        this.txtTemplateName.Width = 166;
        btnUpdate.Visible = false;
        btnDelete.Visible = false;
        lstTemplates.SelectedIndex = -1;
        this.txtKonusu_Ex.Text = "";

        this.txtEvrakKayitTrhBsl.Text = DateTime.Now.Date.AddMonths(-1).ToString("dd.MM.yyyy");
        this.txtEvrakKayitTrhBts.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
    }

    /// <summary>
    /// Returns to offset 0 and reruns the stored SCondom.
    /// </summary>
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// Steps back 20 rows, stopping at 0. For example, start 40 loads offset 20, and start 10 loads
    /// offset 0.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        if (start - 20 < 0)
        {
            start = 0;
            FillDBGrid(start);
        }
        else
        {
            FillDBGrid(start - 20);
            start -= 20;
        }
        objstatus();
    }

    /// <summary>
    /// Steps forward 20 rows, or clamps so the last 20 rows show. For example, with max 55 and
    /// start 40, 40+21 &gt; 55, so start becomes 35 and rows 36 to 55 load.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        if (start + 20 + 1 > max)
        {
            start = max - 20;
            FillDBGrid(start);
        }
        else
        {
            start += 20;
            FillDBGrid(start);
        }
        objstatus();
    }

    /// <summary>
    /// Finds the offset of the last full or partial page. max 45 gives 45 % 20 = 5, so start is 40.
    /// max 40 gives remainder 0, so start is 20, and the last page still has 20 rows.
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int dther;
        dther = max % 20;
        if (dther == 0)
        {
            dther = max - 20;
        }
        else
        {
            dther = max - dther;
        }
        start = dther;
        FillDBGrid(start);

        objstatus();
    }

    /// <summary>
    /// Enables all buttons, then disables them by position. The early return at start 0 leaves next
    /// and last enabled, which is why yenikl_Click disables all of them when max is 20 or less.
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
            return;
        }
        if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }

    }

    /// <summary>
    /// Converts a one-based page number to an offset. Page 3 becomes 20 * 2 = 40. An offset beyond
    /// max goes to the last page. An empty, non-numeric or below-one entry jumps to the first page.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int goPage = -1;
        try { goPage = Convert.ToInt32(txtGo.Text); }
        catch { }

        if (goPage - 1 > -1)
        {
            goPage = 20 * (goPage - 1);
            if (goPage > max)
            {
                btnlast_Click(btnlast, null);
            }
            else
            {
                start = goPage;
                FillDBGrid(goPage);
                objstatus();
            }

        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);

        }

    }

    protected void yenikl_Click(object sender, EventArgs e)
    {
        // The handler serves more than one button; only the one with ID btnPrivate turns on
        // isHavale.
        isHavale = false;
        if ((sender as Button).ID == "btnPrivate") isHavale = true;

        lblTimer.Text = "&nbsp;";
        status.Text = "&nbsp;";
        if (_tblx.Length <= 1 || _tblx == "_a")
        {
            // Passed to prepareDynamicQuery for free-text fields, matching the default operator
            // chosen in Page_Load.
            Boolean DefaultType = StcCls.getWebConfigValue("defSearchOpIsLike") == "1" ? true : false;


            btnRapx.Visible = false;
            btnRapy.Visible = false;

            // Start time for the elapsed-time label, which is shown on both success and failure.
            DateTime oTimer = DateTime.Now;

            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            // Paging state is reset before the new condition is built, so an early return leaves
            // an empty grid and max at -1.
            start = 0;
            max = -1;
            gw1.DataSource = null;
            gw1.DataBind();

            // Apostrophes become spaces and values are trimmed before they are concatenated into
            // SCondom. The cleaned values are written back to the boxes, so the user sees exactly
            // what was searched.
            this.txtEvrakKayitNo.Text = this.txtEvrakKayitNo.Text.Replace('\'', ' ').Trim();
            this.txtEvrakKayitTrhBsl.Text = this.txtEvrakKayitTrhBsl.Text.Replace('\'', ' ').Trim();
            this.txtEvrakKayitTrhBts.Text = this.txtEvrakKayitTrhBts.Text.Replace('\'', ' ').Trim();
            this.txtGelenEvrakNo.Text = this.txtGelenEvrakNo.Text.Replace('\'', ' ').Trim();
            this.txtkonusu.Value = this.txtkonusu.Value.Replace('\'', ' ').Trim();
            this.txtKonusu_Ex.Text = this.txtKonusu_Ex.Text.Replace('\'', ' ').Trim();
            this.txtAciklama.Text = this.txtAciklama.Text.Replace('\'', ' ').Trim();
            this.txtGeldigiYer.Text = this.txtGeldigiYer.Text.Replace('\'', ' ').Trim();
            this.txtKayitYapanKullanici.Text = this.txtKayitYapanKullanici.Text.Replace('\'', ' ').Trim();

            SCondom = String.Empty;

            string stTrh = "", endTrh = "";
            TimeSpan oTime;
            string fTarih = "";

            // checkDate normalizes both boxes, and reversed dates are swapped. A span of 366 days
            // is allowed and 367 is rejected, which keeps leap years within the one-year limit.
            if (StcCls.getWebConfigValue("geEvrakArama_TarihKisitla") == "1")
            {
                StcCls.checkDate(txtEvrakKayitTrhBsl.Text, txtEvrakKayitTrhBts.Text, ref stTrh, ref endTrh, true);
                txtEvrakKayitTrhBsl.Text = stTrh;
                txtEvrakKayitTrhBts.Text = endTrh;

                if (Convert.ToDateTime(stTrh) > Convert.ToDateTime(endTrh))
                {
                    txtEvrakKayitTrhBsl.Text = endTrh;
                    txtEvrakKayitTrhBts.Text = stTrh;
                }
                oTime = (Convert.ToDateTime(txtEvrakKayitTrhBts.Text)) - Convert.ToDateTime(txtEvrakKayitTrhBsl.Text);
                if (oTime.Days > 366)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Tarihsel aralığınız bir yılı geçemez !";
                    return;
                }
            }
            else
            {
                StcCls.checkDate(txtEvrakKayitTrhBsl.Text, txtEvrakKayitTrhBts.Text, ref stTrh, ref endTrh, false);
                txtEvrakKayitTrhBsl.Text = stTrh;
                txtEvrakKayitTrhBts.Text = endTrh;
            }

            
            // Value "0" filters on the registration date column; any other value filters on the
            // document date column.
            if (drpTarihx.SelectedValue == "0")
            {
                fTarih = "EvrakKayitTarihi";
            }
            else
            {
                fTarih = "gEvrakTarihi";
            }

            ExType Rtyp;
            try
            {

                // A login name is resolved to an ID through getUserID. An error or a -1 result
                // stops the search with a message.
                if (txtKayitYapanKullanici.Text != String.Empty)
                {
                    using (gdba Tdba = new gdba())
                    {
                        Tdba.NewParam("@LoginName", txtKayitYapanKullanici.Text, "");
                        Rtyp = Tdba.ExcQuery("getUserID", SQLReturnType.ID, 1);
                    }

                    if (!Rtyp.NoError || Rtyp.ReturnVal == -1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kullanıcı bulunamadı !";
                        return;
                    }
                    SCondom += "(ekleyenKullaniciID=" + Rtyp.ReturnVal.ToString() + ") AND ";
                }

                // Option "5" is a range that needs both boxes; the bounds are swapped when
                // reversed. For example, 500 and 100 become the boxes 100 and 500 and the clause
                // "BETWEEN + 100 AND 500". The "+" is a unary plus that SQL Server accepts.
                if (drpBoyut.SelectedValue == "5" && txtboyut1.Text.Trim() != "" && txtboyut2.Text.Trim() != "")
                {
                    int boyut1 = -1, boyut2 = -1, itmt=-1;
                    try { boyut1 = Convert.ToInt32(txtboyut1.Text.Trim()); boyut2 = Convert.ToInt32(txtboyut2.Text.Trim()); }
                    catch { boyut1 = -1; boyut2 = -1; }

                    if (boyut1 > -1 && boyut2 > -1)
                    {
                        if (boyut1 > Int32.MaxValue || boyut2 > Int32.MaxValue)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Dosya boyutu en fazla 2147483647 KB olabilir!";
                            return;
                        }

                        if (boyut2 < boyut1)
                        {
                            txtboyut1.Text = boyut2.ToString();
                            txtboyut2.Text = boyut1.ToString();
                            itmt = boyut1; boyut1 = boyut2; boyut2 = itmt;
                        }
                        SCondom += "(documentSize BETWEEN + " + boyut1.ToString() + " AND " + boyut2.ToString() + ") AND ";                        

                    }
                }
                else
                if (txtboyut1.Text.Trim() != "")
                {
                    int boyut1 = -1;
                    try { boyut1 = Convert.ToInt32(txtboyut1.Text.Trim()); }
                    catch { boyut1 = -1; }

                    // Zero, negative and non-numeric sizes are ignored rather than reported.
                    if (boyut1 > 0)
                    {
                        if (boyut1 > Int32.MaxValue)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Dosya boyutu en fazla 2147483647 KB olabilir!";
                            return;
                        }

                        // Options "0" to "4" map to >, <, >=, <= and = against the single size
                        // value.
                        if (drpBoyut.SelectedValue == "0")
                        {
                            SCondom += "(documentSize > + " + boyut1 + ") AND ";
                        }
                        else if (drpBoyut.SelectedValue == "1")
                        {
                            SCondom += "(documentSize < + " + boyut1 + ") AND ";
                        }
                        else if (drpBoyut.SelectedValue == "2")
                        {
                            SCondom += "(documentSize >= + " + boyut1 + ") AND ";
                        }
                        else if (drpBoyut.SelectedValue == "3")
                        {
                            SCondom += "(documentSize <= + " + boyut1 + ") AND ";                            
                        }
                        else if (drpBoyut.SelectedValue == "4")
                        {
                            SCondom += "(documentSize = + " + boyut1 + ") AND ";                            
                        }

                    }
                }

                // Every fragment added to SCondom, including those from prepareDynamicQuery, must
                // end with " AND ", because the last five characters are cut off after the unit
                // clause.
                if (this.txtKonusu_Ex.Text != "")
                {
                    SCondom += StcCls.prepareDynamicQuery("gEvrakKonusu_Ex", txtKonusu_Ex.Text, SQLReturnType.String, true);
                }

                if (this.txtEvrakKayitNo.Text != "")
                {
                    SCondom += StcCls.prepareDynamicQuery("EvrakKayitNo", this.txtEvrakKayitNo.Text, SQLReturnType.ID, false);
                }

                // With both dates given, a BETWEEN on the chosen column uses yyyy-MM-dd strings.
                // With one date, prepareDynamicQuery builds the comparison.
                if (this.txtEvrakKayitTrhBsl.Text != "" && this.txtEvrakKayitTrhBts.Text != "")
                {
                    SCondom +="(" + fTarih + " BETWEEN '" + Convert.ToDateTime(this.txtEvrakKayitTrhBsl.Text).ToString("yyyy-MM-dd")  + "' AND '" + Convert.ToDateTime(this.txtEvrakKayitTrhBts.Text).ToString("yyyy-MM-dd")  + "') AND ";
                    
                }
                else
                    if (this.txtEvrakKayitTrhBsl.Text != "")
                    {
                        SCondom += StcCls.prepareDynamicQuery(fTarih, this.txtEvrakKayitTrhBsl.Text, SQLReturnType.Date, false);
                    }
                    else
                        if (this.txtEvrakKayitTrhBts.Text != "")
                        {
                            SCondom += StcCls.prepareDynamicQuery(fTarih, this.txtEvrakKayitTrhBts.Text, SQLReturnType.Date, false);
                        }

                // "-1" means any value. Other values pass through Convert.ToInt32, so a
                // non-numeric value ends in the catch below.
                if (this.drpGidisSekli.SelectedValue != "-1")
                {
                    SCondom += "(gSekli=" + Convert.ToInt32(this.drpGidisSekli.SelectedValue).ToString() + ") AND ";
                }

                if (this.txtGelenEvrakNo.Text != "")
                {
                    SCondom += StcCls.prepareDynamicQuery("gEvrakNo", this.txtGelenEvrakNo.Text, SQLReturnType.String, DefaultType);
                }

                // An empty or non-numeric idkonusu makes Convert.ToInt32 throw, which lands in the
                // catch and reports an invalid form.
                if (this.txtkonusu.Value != "")
                {

                    bool onlyklasor = false;
                    using (gdba Tdba = new gdba())
                    {
                        Tdba.NewParam("@id", Convert.ToInt32(StcCls.ReplaceExSQL(this.idkonusu.Value)), "");
                        Rtyp = Tdba.ExcQuery("cKlasorlerIsDiger", SQLReturnType.ID, 1);
                        if (Rtyp.NoError && Rtyp.ReturnVal == 1) onlyklasor = true;
                    }
                   
                    // Text matching is used when the item is a plain entry or when related search
                    // is off. Otherwise the folder function checks each record, with 0 or 1
                    // selecting the regular or archive tables.
                    if (onlyklasor || knBagintiliAra == 0)
                    {

                        // Operator "0" is exact, "1" is prefix and "2" is contains. Any other
                        // value adds no subject clause.
                        if (this.drpKonuOpt.SelectedValue == "0")
                        {
                            SCondom += "(gEvrakKonusu='" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "') AND ";
                        }
                        else if (this.drpKonuOpt.SelectedValue == "1")
                        {
                            SCondom += "(gEvrakKonusu Like '" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "%') AND ";
                        }
                        else if (this.drpKonuOpt.SelectedValue == "2")
                        {
                            SCondom += "(gEvrakKonusu Like '%" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "%') AND ";
                        }
                    }
                    else
                    {
                        SCondom += "(dbo.chkgxEvrakKlasor(" + (_tblx == "" ? "0" : "1") + ",geEvrakID," + StcCls.ReplaceExSQL(this.idkonusu.Value) + ") = 1) AND ";
                    }
                }



                if (this.drpEvrakTuru.SelectedValue != "-1")
                {
                    SCondom += "(evrakturu=" + Convert.ToInt32(this.drpEvrakTuru.SelectedValue).ToString() + ") AND ";
                }

                // A nonzero flag ID adds a per-user flag check. The column is qualified with the
                // table name, which differs between regular and archive, and Str2Int16 falls back
                // to 0.
                if (sPinID.Value != "0")
                {
                    if (_tblx == "")
                    {
                        SCondom += "(dbo.chkFlag_gelen(GelenEvrak.geEvrakID," + uinf.UserID.ToString() + "," + StcCls.Str2Int16(sPinID.Value, 0).ToString() + ")=1) AND ";
                    }
                    else
                    {
                        SCondom += "(dbo.chkFlag_a_gelen(a_GelenEvrak.geEvrakID," + uinf.UserID.ToString() + "," + StcCls.Str2Int16(sPinID.Value, 0).ToString() + ")=1) AND ";
                    }
                }
                if (this.txtAciklama.Text != "")
                {
                    SCondom += StcCls.prepareDynamicQuery("aciklama", this.txtAciklama.Text, SQLReturnType.String, DefaultType);
                }               

                if (this.txtGeldigiYer.Text != "")
                {
                    SCondom += StcCls.prepareDynamicQuery("gYer", this.txtGeldigiYer.Text, SQLReturnType.String, DefaultType);
                }
                // dolaplar kaytli_arsiv
                if (txtSaklamaOrtami.Value != "" && (txtSaklamaOrtami.Value.IndexOf('#') > 0))
                {
                    string sidx = txtSaklamaOrtami.Value.Substring(0, (txtSaklamaOrtami.Value.IndexOf('#')));
                    
                    if (StcCls.checkInt(sidx))
                    {
                        if (_tblx == "")
                        {
                            SCondom += "( dbo.cgxEvrakSaklamaBolumleri(geEvrakID," + sidx + ",0) = 1 ) AND ";
                        }
                        else
                        {
                            SCondom += "( dbo.cgxEvrakSaklamaBolumleri(geEvrakID," + sidx + ",1) = 1 ) AND ";
                        }
                    }
                }

            }
            catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Sorgu formu geçersiz değer içeriyor !";
                return;
            }



            // An empty condition becomes "(1 = 1) AND ", so the fixed clauses below and the
            // five-character trim still produce valid SQL.
            if (SCondom == "")
            {
                SCondom = "(1 = 1) AND ";
            }

            if (SCondom != "")
            {
                // Every branch adds eiptal = 0. UserType 5 is further limited to records it added,
                // unless the search is the isHavale variant.
                if (uinf.UserType == 5)
                {
                    if (!isHavale)
                    {
                        SCondom += "(ekleyenKullaniciID = " + uinf.UserID.ToString() + ") AND (eiptal = 0) AND ";
                    }
                    else
                    {
                        SCondom += "(eiptal = 0) AND ";
                    }
                }
                else
                {
                    // "-1" expands to every other listed unit. For example, items "-1", "3" and
                    // "7" give "3, 7, ", trimmed to "(sube_ID IN (3, 7))". An empty list falls
                    // back to -1.
                    if (drpBirim.SelectedValue == "-1")
                    {
                        string secilensubs = "";
                        foreach (ListItem li in drpBirim.Items)
                        {
                            if (li.Value != "-1")
                                secilensubs += li.Value + ", ";

                        }
                        if (secilensubs == "")
                            secilensubs = "-1, ";
                        secilensubs = secilensubs.Substring(0, secilensubs.Length - 2);

                        SCondom += "(sube_ID IN (" + secilensubs + ")) AND (eiptal = 0) AND ";

                    }
                    else
                    {
                        // A specific unit must parse as an integer before it is concatenated.
                        int birimID;
                        if (!Int32.TryParse(drpBirim.SelectedValue, out birimID))
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Sorgu formu geçersiz değer içeriyor !";
                            return;
                        }
                        SCondom += "(sube_ID = " + birimID.ToString() + ") AND (eiptal = 0) AND ";
                    }
                }


                // Removes the trailing " AND " (five characters) that every clause carries.
                SCondom = SCondom.Substring(0, SCondom.Length - 5);


                // Conditions longer than 500 characters are refused before any query runs.
                if (SCondom.Length > 500)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Sorgu kriterlerinizi azaltınız. Karakter aşımı!";
                    return;
                }
            }
            else
            {
                return;
            }

            int _count = 0;
            XmlNode cData = null;
            // The form values go along as XML only when getXmlData recorded at least one field.
            getXmlData(ref cData, ref _count);

            using (gdba Xdba = new gdba())
            {
                Xdba.NewParam("@SCondom", SCondom, "");
                Xdba.NewParam("@usrid", uinf.UserID, "");
                Xdba.NewParam("@userIP", Request.UserHostAddress, "");
                if (_count != 0)
                {
                    Xdba.NewParam("@formdata", cData, "");
                }

                if (txtkonusu.Value.Trim() != "")
                {
                    Xdba.NewParam("@itemval", txtkonusu.Value.Trim(), "");
                }

                Xdba.NewParam("@list_only", uinf.list_only, "");


                if (isHavale) Xdba.NewParam("@isHavale", true, "");


                // Returns the match count: -1 means failure and 0 means no match; both set the
                // message here.
                Rtyp = Xdba.ExcQuery("rcGelenEvrakAra" + _tblx, SQLReturnType.ID, 1);

                if (!Rtyp.NoError || Rtyp.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Sorgu çalıştırılamadı !";
                }
                else if (Rtyp.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!";
                }
            }

            // On failure or no match, the elapsed time is still shown and max stays -1, so paging
            // and the report remain unusable.
            if (!Rtyp.NoError || Rtyp.ReturnVal < 1)
            {
                DateTime cTimer = DateTime.Now;
                TimeSpan oTimeT = cTimer - oTimer;
                lblTimer.Text = "&nbsp;(&nbsp;Süre:&nbsp;" + oTimeT + "&nbsp;)";
                return;
            }

            max = Rtyp.ReturnVal;
            if (max > 0)
            {
                btnRapx.Visible = true;
                btnRapy.Visible = true;
            }

            // start is 0 here from the reset above, so the first page loads.
            FillDBGrid(start);
            objstatus();
            // A single page needs no navigation, which covers the case objstatus leaves enabled at
            // start 0.
            if (max <= 20)
            {
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = false;
                btnlast.Enabled = false;
                btngo.Enabled = false;
            }

            DateTime ccTimer = DateTime.Now;
            TimeSpan ooTimeT = ccTimer - oTimer;
            lblTimer.Text = "&nbsp;(&nbsp;Süre:&nbsp;" + ooTimeT + "&nbsp;)";
        }
    }

    /// <summary>
    /// Loads one page from the stored SCondom at offset iprm, choosing the procedure by _tblx. The
    /// status text always shows a 20-row window; for example, iprm 20 shows 21 to 40.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        using (gdba Xdba = new gdba())
        {
            NewSqlParam[] prms = { new NewSqlParam("@SCondom", SqlDbType.NVarChar, SCondom),
                                      new NewSqlParam("@srec", SqlDbType.Int, iprm),
                                      new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                                      new NewSqlParam("@list_only", SqlDbType.Bit, uinf.list_only),
                                   new NewSqlParam("@isHavale", SqlDbType.Bit, isHavale)
                                     };
            if (_tblx == "")
            {
                Xdba.FillObj(ref gw1, "sGelenEvrakAra", "", false, prms);
            }
            else
            {
                Xdba.FillObj(ref gw1, "sGelenEvrakAra_a", "", false, prms);
            }


        }
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + Convert.ToString(iprm + 20) + "</strong>";
    }

    /// <summary>
    /// For each data row, wires the row image to open the matching detail page. The link carries
    /// the record ID and a hash of that ID, the session ID, a constant and _tblx, so the link is
    /// tied to this session and mode.
    /// </summary>
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {

        if (e.Row.RowType == DataControlRowType.DataRow)
        {

            object EvrakID = DataBinder.Eval(e.Row.DataItem, "geEvrakID");
            HtmlImage flItem = e.Row.Cells[0].FindControl("flGoster") as HtmlImage;

            if (EvrakID != null && flItem != null)
            {
                /*==================== detay gösterim değerlendirmesi ======*/
                
                flItem.Attributes.Add("onclick", "javascript:OpenPageGeEvrak('gelenevrak_detay" + _tblx + ".aspx?@=" + EvrakID.ToString() + "&@@=" + ixfx.Str2SHA(EvrakID.ToString() + uinf.sesID + "Ge@9_x01" + _tblx) + "')");
            }
        }
    }

    /// <summary>
    /// Collects form fields into an XML node for the count procedure and for templates. The unit is
    /// included only when its list is enabled. Optional text fields are added only when non-empty,
    /// and the subject fields go in as a group. _count receives RowCount, which callers check for
    /// zero.
    /// </summary>
    private void getXmlData(ref XmlNode xdata, ref int _count)
    {

        using (xDataTable cform = new xDataTable("", "tbl"))
        {
            if (drpBirim.Enabled) cform.addChieldAfterChk("drpBirim", drpBirim.SelectedValue);
            cform.addChieldAfterChk("txtEvrakKayitNo", txtEvrakKayitNo.Text);
            cform.addChieldAfterChk("txtEvrakKayitTrhBsl", txtEvrakKayitTrhBsl.Text);
            cform.addChieldAfterChk("txtEvrakKayitTrhBts", txtEvrakKayitTrhBts.Text);
            cform.addChieldAfterChk("txtGelenEvrakNo", txtGelenEvrakNo.Text);
            cform.addChieldAfterChk("drpTarihx", drpTarihx.SelectedValue);
            cform.addChieldAfterChk("drpGidisSekli", drpGidisSekli.SelectedValue);
            cform.addChieldAfterChk("drpEvrakTuru", drpEvrakTuru.SelectedValue);                       

            if (txtKayitYapanKullanici.Text != "")
            {
                cform.addChieldAfterChk("txtKayitYapanKullanici", txtKayitYapanKullanici.Text);
            }

            if (txtkonusu.Value != "")
            {
                cform.addChieldAfterChk("txtkonusu", txtkonusu.Value);
                cform.addChieldAfterChk("drpKonuOpt", drpKonuOpt.SelectedValue);
                cform.addChieldAfterChk("idkonusu", idkonusu.Value);
            }

            if (txtAciklama.Text != "")
            {
                cform.addChieldAfterChk("txtAciklama", txtAciklama.Text);
            }
            if (txtGeldigiYer.Text != "")
            {
                cform.addChieldAfterChk("txtGeldigiYer", txtGeldigiYer.Text);
            }

            xdata = cform.getXmlObject();
            _count = cform.RowCount;
        }
    }

    //Arama Şablonları
    protected void btnInsert_Click(object sender, ImageClickEventArgs e)
    {

        // Serves both insert and update. The sender ID "btnUpdate" selects an update of the chosen
        // template; any other sender inserts. lstid stays -1 for an insert.
        int lstid=-1;

        // Apostrophes are removed from the template name, while the criteria boxes get the same
        // space replacement used by the search.
        this.txtTemplateName.Text = this.txtTemplateName.Text.Replace("'", "").Trim();

        this.txtEvrakKayitNo.Text = this.txtEvrakKayitNo.Text.Replace('\'', ' ').Trim();
        this.txtEvrakKayitTrhBsl.Text = this.txtEvrakKayitTrhBsl.Text.Replace('\'', ' ').Trim();
        this.txtEvrakKayitTrhBts.Text = this.txtEvrakKayitTrhBts.Text.Replace('\'', ' ').Trim();
        this.txtGelenEvrakNo.Text = this.txtGelenEvrakNo.Text.Replace('\'', ' ').Trim();
        this.txtkonusu.Value = this.txtkonusu.Value.Replace('\'', ' ').Trim();
        this.txtAciklama.Text = this.txtAciklama.Text.Replace('\'', ' ').Trim();
        this.txtGeldigiYer.Text = this.txtGeldigiYer.Text.Replace('\'', ' ').Trim();
        this.txtKayitYapanKullanici.Text = this.txtKayitYapanKullanici.Text.Replace('\'', ' ').Trim();
        

        if (this.txtTemplateName.Text == "") 
        {
            formstatus.Value = "1";
            lblerrr.Text = "Şablon adı belirtiniz";
            return;
        }

        // An update needs a selected template; a non-numeric selected value leaves lstid at -1,
        // which then inserts instead.
        if ((sender as ImageButton).ID == "btnUpdate")
        {
            if (lstTemplates.SelectedIndex > -1)
            {
                try { lstid = Convert.ToInt32(lstTemplates.SelectedValue); }
                catch { lstid = -1; }
            }
            else
            {
                formstatus.Value = "1";
                lblerrr.Text = "Şablon seçimi yapınız!";
                return;
            }
        }

        int _count = 0;
        XmlNode cData = null;
        getXmlData(ref cData, ref _count);

        // A form with no recorded fields is not saved.
        if (_count == 0)
        {
            //sorgu bölümü zorunluluklu doldurmayınız uyarısı
            formstatus.Value = "1";
            lblerrr.Text = "Arama formu yeterli kriter içermiyor";
            return;
        }

        using (gdba Idba = new gdba())
        {
            if (lstid!=-1)
            {                
                Idba.NewParam("@rcid",lstid,"");
            }          

            Idba.NewParam("@usrid", uinf.UserID, "");
            Idba.NewParam("@formid", (_tblx == "" ? 1 : 2), "");
            Idba.NewParam("@formcomment", this.txtTemplateName.Text, "");
            Idba.NewParam("@formdata", cData, "");
            ExType Rtyp;

            if (lstid == -1)
            {
                Rtyp = Idba.ExcQuery("iarama_sablonlari", SQLReturnType.ID, 1);
            }
            else
            {
                Rtyp = Idba.ExcQuery("uarama_sablonlari", SQLReturnType.ID, 1);
            }

            // -1 or an error means failure, 0 and -2 have their own messages, and any other value
            // is success. On success, the list reloads and the template controls return to insert
            // mode.
            if (!Rtyp.NoError || Rtyp.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız !";
            }
            else if (Rtyp.ReturnVal == 0)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Form bulunamadı";
            }
            else if (Rtyp.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Şablon tanımlı";
            }
            else
            {
                formstatus.Value = "2";
                lblerrr.Text = "Şablon kaydı tamamlandı";
                NewSqlParam[] prms = { new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                                    new NewSqlParam("@formid", SqlDbType.SmallInt, (_tblx == "" ? 1 : 2)) };
                Idba.FillObj(ref lstTemplates, "sarama_sablonlari", "", false, prms);
                this.txtTemplateName.Text = "";
                this.txtTemplateName.Width = 166;
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
        }
    }

    /// <summary>
    /// Reads the saved XML for the selected template and writes it back into the form. The template
    /// name appears in the name box, and the box narrows to 134 to make room for the update and
    /// delete buttons.
    /// </summary>
    protected void lstTemplates_SelectedIndexChanged(object sender, EventArgs e)
    {
        string formData = "";

        int lstid = -1;
        String nNNZt = "";
        using (gdba Sdba = new gdba())
        {

            try
            {
                lstid = Convert.ToInt32(lstTemplates.SelectedValue);
            }
            catch
            {
                lstid = -1;
            }

            Sdba.NewParam("@rcid", lstid, "");
            Sdba.NewParam("@usrid", uinf.UserID, "");
            Sdba.NewParam("@formid", (_tblx == "" ? 1 : 2), "");

            ExType Rtyp = Sdba.ExcQuery("sarama_sablonlari2", SQLReturnType.RETURN_VALUE_XML_TEXT, 1);
            // A null or DBNull result counts as a read failure, and the form is left unchanged.
            if (!Rtyp.NoError || Rtyp.ReturnVal2 == null || Rtyp.ReturnVal2 == System.DBNull.Value)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Veri okunamadı !";
            }
            else
            {
                formData =  Rtyp.ReturnVal2.ToString();

                this.txtTemplateName.Text = lstTemplates.SelectedItem.Text;
                txtTemplateName.Width = 134;
                btnUpdate.Visible = true;
                btnDelete.Visible = true;

                if (formData.Trim() == "")
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Form değerleri boş";
                    return;
                }


                using (xDataTable cform = new xDataTable(formData, "tbl"))
                {

                    // The unit is restored only when the list is enabled and the template stored a
                    // value, matching what getXmlData saved.
                    if (drpBirim.Enabled)
                    {
                        nNNZt = cform.getXmlVal("drpBirim");
                        if (nNNZt != "")
                        {
                            drpBirim.SelectedValue = nNNZt;
                        }
                    }

                    this.txtEvrakKayitNo.Text = cform.getXmlVal("txtEvrakKayitNo");
                    this.txtEvrakKayitTrhBsl.Text = cform.getXmlVal("txtEvrakKayitTrhBsl");
                    this.txtEvrakKayitTrhBts.Text = cform.getXmlVal("txtEvrakKayitTrhBts");
                    this.txtGelenEvrakNo.Text = cform.getXmlVal("txtGelenEvrakNo");
                    this.drpTarihx.SelectedValue = cform.getXmlVal("drpTarihx");
                    this.drpGidisSekli.SelectedValue = cform.getXmlVal("drpGidisSekli");
                    this.drpEvrakTuru.SelectedValue = cform.getXmlVal("drpEvrakTuru");

                    // The subject text, operator and item ID are restored together. When the
                    // template has no subject, all three are cleared so values from an earlier
                    // template do not remain.
                    nNNZt = cform.getXmlVal("txtkonusu");
                    if (nNNZt != "")
                    {
                        this.txtkonusu.Value = nNNZt;
                        this.drpKonuOpt.SelectedValue = cform.getXmlVal("drpKonuOpt");
                        this.idkonusu.Value = cform.getXmlVal("idkonusu");
                    }
                    else
                    {
                        this.txtkonusu.Value = "";
                        this.drpKonuOpt.ClearSelection();
                        this.idkonusu.Value = "";
                    }                  

                    // Optional fields missing from the template are cleared rather than left with
                    // previous values.
                    nNNZt = cform.getXmlVal("txtAciklama");
                    if (nNNZt != "")
                    {
                        this.txtAciklama.Text = nNNZt;
                    }
                    else
                    {
                        this.txtAciklama.Text = "";
                    }

                    nNNZt = cform.getXmlVal("txtKayitYapanKullanici");
                    if (nNNZt != "")
                    {
                        this.txtKayitYapanKullanici.Text = nNNZt;
                    }
                    else
                    {
                        this.txtKayitYapanKullanici.Text = "";
                    }
                    nNNZt = cform.getXmlVal("txtGeldigiYer");
                    if (nNNZt != "")
                    {
                        this.txtGeldigiYer.Text = nNNZt;
                    }
                    else
                    {
                        this.txtGeldigiYer.Text = "";
                    }

                }
            }
        }
    }

    /// <summary>
    /// Deletes the selected template for this user and form. On success, the list reloads and the
    /// controls return to insert mode.
    /// </summary>
    protected void btnDelete_Click(object sender, ImageClickEventArgs e)
    {
        int lstid = -1;
        using (gdba Zdba = new gdba())
        {
            try
            {
                lstid = Convert.ToInt32(lstTemplates.SelectedValue);
            }
            catch
            {
                lstid = -1;
            }

            Zdba.NewParam("@rcid", lstid, "");
            Zdba.NewParam("@usrid", uinf.UserID, "");
            Zdba.NewParam("@formid", (_tblx == "" ? 1 : 2), "");

            ExType Rtyp = Zdba.ExcQuery("darama_sablonlari", SQLReturnType.ID, 1);

            if (!Rtyp.NoError || Rtyp.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Veri okunamadı !";
            }
            else
            {
                Zdba.ClearParams();
                NewSqlParam[] prms = { new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                                    new NewSqlParam("@formid", SqlDbType.SmallInt, (_tblx == "" ? 1 : 2)) };
                Zdba.FillObj(ref lstTemplates, "sarama_sablonlari", "", false, prms);
                this.txtTemplateName.Text = "";
                this.txtTemplateName.Width = 166;
                btnUpdate.Visible = false;
                btnDelete.Visible = false;
            }
        }
    }

    //Arama Şablonları sonu

    protected void btnRapx_Click(object sender, EventArgs e)
    {

        // Exports the last search using the stored SCondom. The sender ID "btnRapx" gives xlMix
        // false and any other sender gives true. The report procedure is chosen by _tblx.
        string reportName = "";

        if (_tblx == "")
        {
            reportName = "sGelenEvrakAraRep";
        }
        else
        {
            reportName = "sGelenEvrakAra_aRep";
        }

        // max is 0 when no records match; the message uses status "2" instead of the error status.
        if (max == 0)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!";
            return;
        }

        // Exports are capped at 1000 matching records.
        if (max > 1000)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Kayıt sayısı 1000 üzeri. Arama kriterlerinizi kontrol ediniz !";
            return;
        }

        NewSqlParam[] ReportParams = { new NewSqlParam("@SCondom", SqlDbType.VarChar, SCondom),
                                      new NewSqlParam("@isHavale", SqlDbType.Bit, isHavale),
                                      new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID)
                                   };
        bool xlMix;
        ppDynamicReport Rpx = new ppDynamicReport();
        xlMix = ((sender as Button).ID == "btnRapx" ? false : true);

        // The five header strings label the report columns in the order the report procedure
        // returns them.
        Rpx.prepareGridRep(reportName, "", new string[] {"Referans No", "Evrak Kayıt No", "Evrak Kayıt Tarihi", "Geldiği Yer", "Evrak Konusu"}, Response, xlMix, "", "", ReportParams);
    }
}
