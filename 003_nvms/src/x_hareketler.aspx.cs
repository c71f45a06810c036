/*
 * Lists logged activity rows that match filters for table, activity type, branch, date range,
 * reference id, user login and description, 20 rows at a time. Page_Load checks the user and page
 * permission, logs the visit on first load, fills the dropdowns and runs a first search. The
 * search joins the filters into one condition string and keeps it, the total row count and the
 * current offset in ViewState. FillDgGrid loads one window of rows for that condition, and the
 * paging handlers move the offset and call objstatus. Row selection turns a stored XML payload
 * into an HTML table, and the report buttons pass the same condition on.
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
using nsStcCls;
using System.Xml;
using nsAlnovia;
using fscls;

public partial class x_hareketler : System.Web.UI.Page
{
    /// <summary>
    /// Both are set at the top of every Page_Load, so later handlers in the same request can rely
    /// on them.
    /// </summary>
    nsTmpTbl.PagePermission2User pp2u;
    nsUser.UserInf uinf;

    /// <summary>
    /// Backed by ViewState so it survives postbacks; it reads as -1 when unset, and -1 adds no
    /// activity type clause.
    /// </summary>
    private short hrtr
    {
        get
        {
            if (ViewState["hrtr"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["hrtr"]);
        }
        set
        {
            ViewState["hrtr"] = value;
        }
    }
    /// <summary>
    /// Reads as -1 when unset, and -1 adds no table clause to the search.
    /// </summary>
    private short tblId
    {
        get
        {
            if (ViewState["tblId"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["tblId"]);
        }
        set
        {
            ViewState["tblId"] = value;
        }
    }
    /// <summary>
    /// Holds the joined search condition without its trailing " and ". Paging and the report reuse
    /// it, so it only changes when a new search succeeds.
    /// </summary>
    private string SCondom
    {
        get
        {
            if (ViewState["SCondom"] == null)
                return "";
            else
                return ViewState["SCondom"].ToString();
        }
        set
        {
            ViewState["SCondom"] = value;
        }
    }
    private short prm
    {
        get
        {
            if (ViewState["prm"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["prm"]);
        }
        set
        {
            ViewState["prm"] = value;
        }
    }
    /// <summary>
    /// Total count of matching rows. A value of -1 means "not counted yet" and makes FillDgGrid run
    /// the count query first.
    /// </summary>
    private int max
    {
        get
        {
            if (ViewState["max"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["max"]);
        }
        set
        {
            ViewState["max"] = value;
        }
    }
    /// <summary>
    /// Zero-based offset of the first row shown; the paging handlers move it in steps of 20.
    /// </summary>
    private int start
    {
        get
        {
            if (ViewState["start"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so the permission lookup below never runs
        // with a null uinf.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("x_hareketler.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter))
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        // Label text persists in ViewState, so messages are cleared on each request to keep one
        // postback's error from showing on the next.
        lblerrr.Text = "&nbsp;";
        lbltitle.Text = "";
        if (!IsPostBack)
        {
            // The using block disposes the data object after the visit log and the three dropdown
            // fills.
            using (gdba dt = new gdba())
            {
                dt.NewParam("@DetailID", uinf.UserID);
                dt.NewParam("@usrID", uinf.UserID);
                dt.NewParam("@aciklama", "x_hareketler.aspx");
                dt.NewParam("@userIP", Request.UserHostAddress);
                dt.NewParam("@htur", 15);
                dt.NewParam("@tbltp", 18);
                dt.ExcQuery("ipgx", SQLReturnType.RecordInserted, 1);

                dt.FillObj(ref drpSube, "sSube", "Şubeler", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                dt.FillObj(ref drpFormTuru, "sHareketTablolari2", "Hareket Tablosu");
                dt.FillObj(ref drpHarTur, "sHareketTurleri", "Hareket Türü");
            }
            // When the branch list has more than one entry, the second entry is selected, so the
            // first search is limited to that branch.
            if (drpSube.Items.Count > 1)
            {
                drpSube.SelectedIndex = 1;
            }
            TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
            TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");
            if (Request.QueryString.AllKeys != null)
            {
                // With exactly one query string key, its value is used as a login name with quotes
                // stripped. The dates are cleared so that user's rows are not limited to today.
                if (Request.QueryString.AllKeys.Length == 1)
                {
                    TextBox2.Value = (Request.QueryString[0].ToString()).Replace("'", "").Trim();
                    TextBox3.Value = "";
                    TextBox4.Value = "";
                }
            }
            LinkButton1_Click(null, null);
        }
    }
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        // The report buttons stay hidden unless FillDgGrid finds at least one row.
        btnRapx.Visible = false;
        btnRapy.Visible = false;
        TextBox2.Value = TextBox2.Value.Replace('\'', ' ').Trim();
        TextBox3.Value = TextBox3.Value.Replace('\'', ' ').Trim();
        TextBox4.Value = TextBox4.Value.Replace('\'', ' ').Trim();
        try
        {
            // A non-numeric value in any dropdown stops the search here. tmpint only checks the
            // branch value; the raw SelectedValue is what goes into the condition later.
            tblId = Convert.ToInt16(drpFormTuru.SelectedValue);
            hrtr = Convert.ToInt16(drpHarTur.SelectedValue);
            int tmpint = Convert.ToInt32(drpSube.SelectedValue);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Sayısal değer bekleniyordu !";
            return;
        }
        // Both dates default to now, but they are only used when both boxes still hold text. A
        // date that fails to parse empties its box, which drops the date clause.
        DateTime dt1 = DateTime.Now;
        DateTime dt2 = DateTime.Now;

        if (TextBox3.Value != "")
        {
            try
            {
                dt1 = Convert.ToDateTime(TextBox3.Value);
            }
            catch
            {
                TextBox3.Value = "";
            }
        }
        if (TextBox4.Value != "")
        {
            try
            {
                dt2 = Convert.ToDateTime(TextBox4.Value);
            }
            catch
            {
                TextBox4.Value = "";
            }
        }
   
            // Each clause ends in " and ". For example, table 3 with type 5 gives
            // "(…HareketTabloId = 3) and (…HareketTuru = 5) and ", and the trailing five
            // characters are cut off later.
            string tmpS = string.Empty;
            gdba dt = new gdba();
            if (tblId != -1)
            {
                tmpS += "(TabloHareketleri.HareketTabloId = " + tblId.ToString() + ") and ";
            }
            if (hrtr != -1)
            {
                tmpS += "(TabloHareketleri.HareketTuru = " + hrtr.ToString() + ") and ";
            }
            if (drpSube.SelectedValue != "-1")
            {
                tmpS += "(TabloHareketleri.subeID = " + drpSube.SelectedValue + ") and ";
            }
            if (TextBox3.Value != "" && TextBox4.Value != "")
            {
                // BETWEEN includes both ends, so a range from today to today matches rows dated
                // today.
                tmpS += "(TabloHareketleri.HareketTarihi BETWEEN '" + dt1.ToString("yyyy-MM-dd") + "' and '" + dt2.ToString("yyyy-MM-dd") + "') and ";
            }
            // The placeholder text counts as empty, and a non-integer reference id is silently
            // ignored.
            if (txtRefID.Value != string.Empty && txtRefID.Value != "RefID")
            {
                if (StcCls.checkInt(txtRefID.Value))
                {
                    tmpS += "(TabloHareketleri.DetailID = " + txtRefID.Value + ") and ";
                }
            }
            // The login name is resolved to a user id. If it is not found (ReturnVal -1) or the
            // query fails, the search stops with a message and the previous grid and condition
            // stay as they were.
            if (TextBox2.Value != string.Empty && TextBox2.Value != "Kullanıcı Adı")
            {
                dt.ClearParams();
                dt.NewParam("@LoginName", TextBox2.Value);
                ExType tmpex = dt.ExcQuery("getUserID", SQLReturnType.RecordCount, 1);
                if (!(tmpex.NoError && tmpex.ReturnVal != -1))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanıcı bulunamadı!";
                    return;
                }
                tmpS += "(TabloHareketleri.HareketKullaniciID = " + tmpex.ReturnVal.ToString() + ") and ";
            }
            if (TextBox5.Value != string.Empty && TextBox5.Value != "Açıklama")
            {
                // Single quotes are doubled and no wildcards are added, so partial matches only
                // happen if the user types % or _ themselves.
                tmpS += "(TabloHareketleri.aciklama LIKE '" + TextBox5.Value.Replace("'", "''") + "') and ";
            }
            dt.Dispose();
            if (tmpS != "")
            {
                // Removes the trailing " and " (five characters). max is reset to -1 and start to
                // 0 so FillDgGrid counts again from the first page.
                SCondom = tmpS.Substring(0, tmpS.Length - 5);
                max = -1;
                start = 0;
                FillDgGrid(0);
                objstatus();
                // Twenty rows or fewer fit on one page, so all navigation is disabled, overriding
                // what objstatus set. A zero count also clears the grid and shows a message.
                if (max <= 20)
                {
                    btnfirst.Enabled = false;
                    btnprior.Enabled = false;
                    btnnext.Enabled = false;
                    btnlast.Enabled = false;
                    btngo.Enabled = false;
                    if (max == 0)
                    {
                        grdDetay.DataSource = null;
                        grdDetay.DataBind();
                        status.Text = "&nbsp;";
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt bulunamadı.";
                    }
                }
            }
            else
            {
                formstatus.Value = "1";
                lblerrr.Text = "Geçerli bir sorgu giriniz!";
            }
        
    }
    private void FillDgGrid(int iprm)
    {
        gdba dt = new gdba();
        if (max == -1)
        {
            dt.NewParam("@SCondom", SCondom);
            ExType extype = dt.ExcQuery("rcTabloHareketleri", SQLReturnType.RecordCount, 1);
            // A failed count sets the message, and then the next check also returns because
            // NoError is false.
            if (!(extype.NoError && extype.ReturnVal != -1))
            {
                formstatus.Value = "1";
                lblerrr.Text = "Sorgu çalıştırılamadı !";
            }
            if (!(extype.NoError && extype.ReturnVal >= 1))
            {
                dt.Dispose();
                grdDetay.DataSource = null;
                grdDetay.DataBind();
                // Only a successful zero count sets max to 0. On failure max stays -1, so the next
                // call counts again.
                if (extype.NoError && extype.ReturnVal == 0) max = 0;
                return;
            }
            max = extype.ReturnVal;
        }
        if (max > 0)
        {
            btnRapx.Visible = true;
            btnRapy.Visible = true;
        }
        NewSqlParam[] par = new NewSqlParam[2]{
                new NewSqlParam("@SCondom",SqlDbType.NVarChar,SCondom),
                new NewSqlParam("@srec" ,SqlDbType.Int,iprm)
            };
        dt.FillObj(ref grdDetay, "sTabloHareketleri", "", false, par);
        dt.Dispose();
        // The shown range always ends at iprm + 20. For example, iprm 40 shows 41 - 60 whatever
        // max is.
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 20).ToString() + "</strong>";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Clamps at the first page; for example, start 10 goes to 0.
        if (start - 20 < 0)
        {
            start = 0;
            FillDgGrid(0);
        }
        else
        {
            FillDgGrid(start - 20);
            start = start - 20;
        }
        objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // When the next window would start past the last row, it jumps to max - 20. For example,
        // with max 45: start 20 moves to 40, and start 40 gives 61 > 45, so it moves to 25.
        if (start + 20 + 1 > max)
        {
            start = max - 20;
            FillDgGrid(start);
        }
        else
        {
            start = start + 20;
            FillDgGrid(start);
        }
        objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Aligns the last page to a multiple of 20. For example, max 45 gives 45 - 5 = 40, and max
        // 60 gives a remainder of 0, so 60 - 20 = 40.
        int fark = max % 20;
        if (fark == 0)
        {
            fark = max - 20;
        }
        else
        {
            fark = max - fark;
        }
        start = fark;
        FillDgGrid(start);
        objstatus();
    }
    /// <summary>
    /// At start 0, only first and prior are disabled, and next and last stay enabled.
    /// LinkButton1_Click separately disables everything when max is 20 or less.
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
    /// txtGo holds a 1-based page number that becomes offset 20 × (n - 1); for example, page 3
    /// gives 40. Text that is not a number, or a page below 1, goes to the first page. An offset
    /// above max goes to the last page.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int tmpint = -1;
        try
        {
            tmpint = Convert.ToInt32(txtGo.Text);
        }
        catch
        { }
        if (tmpint - 1 > -1)
        {
            tmpint = (20) * (tmpint - 1);
            if (tmpint > max)
            {
                btnlast_Click(btnlast, null);
            }
            else
            {
                start = tmpint;
                FillDgGrid(tmpint);
                objstatus();
            }
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }

    protected void grdDetay_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // CommandArgument is parsed as the row id. A missing or non-integer value leaves 0, and
        // nothing is done.
        if (e.CommandName == "sec")
        {
            int hareketId = 0;
            if (e.CommandArgument != null)
            {
                int.TryParse(e.CommandArgument.ToString(), out hareketId);
            }
            if (hareketId != 0)
            {
                using (gdba dt = new gdba())
                {
                    DataTable dtable = new DataTable();
                    // Column 0 of the first row holds the XML payload and column 1 the record
                    // type. When column 0 is empty, no detail is shown.
                    dt.FillObj(ref dtable, "sTabloHareketleriXmlDetay", "", false, new NewSqlParam("@hareketID", SqlDbType.Int, hareketId));
                    if (dtable == null || dtable.Rows.Count == 0)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Veri okunamadı !";
                    }
                    else if (dtable.Rows[0][0].ToString() != "")
                    {
                        string retValue = "";
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, LoadXml does not fetch external entities or DTDs.
                        // Malformed XML replaces the output with an error text.
                        doc.XmlResolver = null;
                        try
                        {
                            doc.LoadXml(dtable.Rows[0][0].ToString());
                        }
                        catch
                        {
                            doc = null;
                            retValue = "XML Text dönüştürülemedi !";
                        }
                        if (doc != null && doc.HasChildNodes)
                        {

                            // Only the first child of the document is used as the root. Each of
                            // its children becomes one name/value row.
                            XmlNode mainNode = doc.ChildNodes.Item(0);

                            int nodesCount = mainNode.ChildNodes.Count;
                            if (nodesCount > 0)
                            {
                                for (int k = 0; k < nodesCount; k++)
                                {
                                    string lName = mainNode.ChildNodes.Item(k).LocalName;
                                    string cValue = mainNode.ChildNodes.Item(k).InnerText;
                                    // Fields named USERID (any case) or urid (any case) that hold
                                    // an integer are replaced with the user name from
                                    // sUserNameTitle2. If that lookup fails, the number stays.
                                    if (lName.ToUpper() == "USERID" || lName.ToLower() == "urid")
                                    {
                                        if (StcCls.checkInt(cValue))
                                        {
                                            dt.ClearParams();
                                            dt.NewParam("@urid", Convert.ToInt32(cValue));
                                            ExType exTyp = dt.ExcQuery("sUserNameTitle2", SQLReturnType.DataReader, 185);
                                            if (exTyp.NoError && exTyp.ReturnVal2 != null)
                                            {
                                                cValue = exTyp.ReturnVal2.ToString();
                                            }
                                        }
                                    }
                                    // Both name and value are HTML-encoded because the result goes
                                    // into a label as raw HTML.
                                    retValue += String.Format("<tr><td>{0}</td><td>:</td><td>{1}</td></tr>\r\n", HttpUtility.HtmlEncode(lName), HttpUtility.HtmlEncode(cValue));

                                }
                            }
                            retValue = "<table>" + retValue + "</table>";
                        }
                        lbltitle.Text = "Kayıt Türü: " + dtable.Rows[0][1].ToString() + "<br>" ;
                        // "5" marks a detail view here, where "1" marks errors elsewhere on the
                        // page.
                        formstatus.Value = "5";

                        lblerrr.Text = retValue;


                    }
                }
            }
        }
    }

    protected void btnRapx_Click(object sender, EventArgs e)
    {

        // Reports are refused for zero rows or for more than 1000 rows.
        if (max == 0)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!";
        }
        else if (max > 1000)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Kayıt sayısı 1000 üzeri. Arama kriterlerinizi kontrol ediniz !";
        }
        else
        {
            // btnRapx and btnRapy share this handler: pr is false only for btnRapx and true for
            // any other sender.
            bool pr = (((Button)sender).ID == "btnRapx") ? false : true;
            ppDynamicReport tmp = new ppDynamicReport();
            // The header list is passed in column order to the report builder, together with the
            // stored condition.
            tmp.prepareGridRep("sTabloHareketleriRep", SCondom, new string[] { "", "Kullanıcı Bilgileri", "İşlem Tarihi", "Hareket Türü", "Açıklama", "IP Adresi", "Şube", "Hareket Tablosu", "" }, Response, pr);
        }
    }
    /// <summary>
    /// The placeholder texts count as empty in the search, so restoring them clears those filters.
    /// The branch and reference id are left as they are.
    /// </summary>
    protected void Button3x_Click(object sender, EventArgs e)
    {
        TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
        TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");
        TextBox2.Value = "Kullanıcı Adı";
        TextBox5.Value = "Açıklama";
        drpFormTuru.SelectedIndex = 0;
        drpHarTur.SelectedIndex = 0;
        LinkButton1_Click(null, null);
    }
    /// <summary>
    /// Changing either dropdown reruns the full search with the current filters.
    /// </summary>
    protected void drpFormTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        LinkButton1_Click(null, null);
    }
    protected void drpHarTur_SelectedIndexChanged(object sender, EventArgs e)
    {
        LinkButton1_Click(null, null);
    }
}
