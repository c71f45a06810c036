/*
 * Searches a log table by form type, branch, date range and user login, and shows the matches 20
 * rows at a time in a GridView. The search handler turns the filters into a SQL condition, which
 * is kept in ViewState with the total count and the current offset so the paging buttons can
 * re-query on later postbacks. FillDgGrid asks a stored procedure for the count only while that
 * count is marked unknown (-1), then loads one 20-row window. Clicking a grid row loads that
 * record's XML and shows it as an HTML table. The two report buttons export the same condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Xml;
using System.Xml.XPath;

public class arama_hareketleri : System.Web.UI.Page
{
    /// <summary>
    /// Page name passed to the permission lookup in Page_Load.
    /// </summary>
    private const String cts_frmname = "arama_hareketleri.aspx";
    private nsTmpTbl.PagePermission2User pp2u;
    private nsUser.UserInf uinf;

    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button Button3;
    protected Button Button3x;
    protected Button btnRapx;
    protected Button btnRapy;
    protected HtmlInputText TextBox3;
    protected HtmlInputText TextBox4;
    protected HtmlInputText TextBox2;
    protected DropDownList drpSube;
    protected DropDownList drpFormTuru;
    protected GridView grdDetay;
    protected Literal status;
    protected TextBox txtGo;
    protected ImageButton btngo;
    protected ImageButton btnfirst;
    protected ImageButton btnprior;
    protected ImageButton btnnext;
    protected ImageButton btnlast;
    protected HtmlForm form1;


    /// <summary>
    /// Response.Redirect without a second argument ends the response, so a missing user or missing
    /// enter permission stops the load before any control is touched.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = (new nsUser.PgScrt()).getPagePermissions(cts_frmname, uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        lblerrr.Text = "&nbsp;";

        // On first load this fills the branch list, pre-selects its second item when there is one,
        // defaults both dates to today and runs a search at once.
        if (!IsPostBack)
        {
            using (nsAlnovia.gdba DB = new nsAlnovia.gdba())
            {
                DB.FillObj(ref drpSube, "sSube", "Şubeler", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            }
            if (drpSube.Items.Count > 1)
            {
                drpSube.SelectedIndex = 1;
            }
            TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
            TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");
            //
            // sayfa kisa yoldan cagrilmis olma ihtimali var
            //
            if (Request.QueryString.AllKeys != null && Request.QueryString.AllKeys.Length == 1)
            {
                // With exactly one query-string key, its value becomes the login filter and both
                // dates are cleared, so the first search matches that user over all dates.
                TextBox2.Value = Request.QueryString[0].ToString().Replace("'", "").Trim();
                TextBox3.Value = "";
                TextBox4.Value = "";
            }

            LinkButton1_Click(Button3, null);
        }
    }

    /// <summary>
    /// Condition text without its trailing " and ", built by LinkButton1_Click and reused by
    /// FillDgGrid and the report export.
    /// </summary>
    String SCondom
    {
        get { return(ViewState["SCondom"]==null? "": ViewState["SCondom"].ToString()); }
        set { ViewState["SCondom"] = value; }
    }

    short prm
    {
        get
        {
            if (ViewState["prm"] == null)
                return -1;
            return Convert.ToInt16(ViewState["prm"]);
        }
        set
        {
            ViewState["prm"] = value;
        }
    }
    /// <summary>
    /// Total row count: -1 means not yet counted, so the next FillDgGrid call recounts.
    /// </summary>
    int max
    {
        get
        {
            if (ViewState["max"] == null)
                return -1;
            return Convert.ToInt32(ViewState["max"]);
        }
        set
        {
            ViewState["max"] = value;
        }
    }
    /// <summary>
    /// Zero-based offset of the first row shown; paging handlers move it in steps of 20.
    /// </summary>
    int start
    {
        get
        {
            if (ViewState["start"] == null)
                return 0;
            return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }

    /// <summary>
    /// Builds the condition from every filter that is set, resets the count and offset, and loads
    /// the first page. A non-numeric dropdown value or an unknown login stops with a message and
    /// leaves the previous condition and grid untouched.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        btnRapx.Visible = false;
        btnRapy.Visible = false;
        TextBox2.Value = TextBox2.Value.Replace('\'', ' ').Trim();
        TextBox3.Value = TextBox3.Value.Replace('\'', ' ').Trim();
        TextBox4.Value = TextBox4.Value.Replace('\'', ' ').Trim();

        try
        {
            // The two results are discarded; the calls only throw if a value is not an integer,
            // which guards the later string concatenation.
            Convert.ToInt32(drpFormTuru.SelectedValue);
            Convert.ToInt32(drpSube.SelectedValue);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Sayısal değer bekleniyordu !";
            return;
        }

        DateTime dt1 = DateTime.Now;
        DateTime dt2 = DateTime.Now;


        // A date that fails to parse is blanked, which drops the date filter, because the BETWEEN
        // clause is added only when both boxes still hold text.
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
        String cond = String.Empty;

        if (drpFormTuru.SelectedValue != "-1")
        {
            cond = cond + "(arama_hareket.formid = " + drpFormTuru.SelectedValue + ") and ";
        }
        if (drpSube.SelectedValue != "-1")
        {
            cond = cond + "(Users.sb_ID = " + drpSube.SelectedValue + ") and ";
        }
        //
        // combobox leri secmeden, textleri de girmeden, direk veri getir derse biri, gocuklar !
        //
        

        if (TextBox3.Value != "" && TextBox4.Value != "")
        {
            // Dates are parsed with the current culture and written as yyyy-MM-dd, so 05.03.2024
            // to 07.03.2024 becomes BETWEEN '2024-03-05' and '2024-03-07'.
            cond = cond + "(arama_hareket.insdate BETWEEN '" + dt1.ToString("yyyy-MM-dd") + "' and '" + dt2.ToString("yyyy-MM-dd") + "') and ";
        }
        // The prompt text put in the box by Button3x counts as empty here.
        if (TextBox2.Value != String.Empty && TextBox2.Value != "Kullanıcı Adı")
        {
            using (nsAlnovia.gdba DB = new nsAlnovia.gdba())
            {
                DB.NewParam("@LoginName", TextBox2.Value);
                nsAlnovia.ExType exe = DB.ExcQuery("getUserID", nsAlnovia.SQLReturnType.ReturnValue);
                if (exe.NoError && exe.ReturnVal != -1)
                {
                    cond += "(arama_hareket.usrid = " + exe.ReturnVal.ToString() + ") and ";
                }
                else
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanıcı bulunamadı!";
                    return;
                }
            }
        }
        if (cond != "")
        {
            // Each clause ends with " and " (5 characters), so cutting 5 characters leaves a valid
            // condition, for example "(Users.sb_ID = 3)".
            SCondom = cond.Substring(0, cond.Length - 5);
            max = -1;
            start = 0;

            FillDgGrid(0);
            objstatus();
            // When everything fits on one page all paging buttons are disabled, overriding
            // objstatus, which disables next and last only when the offset is above zero.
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

    /// <summary>
    /// Counts rows through rcarama_hareket when max is -1, then binds the 20-row window starting at
    /// iprm through sarama_hareket. The report buttons appear only once the count is positive.
    /// </summary>
    private void FillDgGrid(int iprm)
    {
        using (nsAlnovia.gdba DB = new nsAlnovia.gdba())
        {
            if (max == -1)
            {
                DB.NewParam("@SCondom", SCondom);
                nsAlnovia.ExType exe = DB.ExcQuery("rcarama_hareket", nsAlnovia.SQLReturnType.ReturnValue);
                if (!exe.NoError || exe.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Sorgu çalıştırılamadı !";
                }
                // Both a failed query and a count below 1 clear the grid; a count of 0 sets max to 0
                // and a failure leaves it at -1. The caller then sees max <= 20, so paging stays disabled.
                if (!exe.NoError || exe.ReturnVal < 1)
                {
                    DB.Dispose();
                    grdDetay.DataSource = null;
                    grdDetay.DataBind();
                    if (exe.NoError && exe.ReturnVal == 0) max = 0;
                    return;
                }
                max = exe.ReturnVal;
            }
            if (max > 0)
            {
                btnRapx.Visible = true;
                btnRapy.Visible = true;
            }
            
            
            DB.FillObj(ref grdDetay, "sarama_hareket", "", false,
                new nsAlnovia.NewSqlParam("@SCondom", SqlDbType.NVarChar, SCondom),
                new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm)
            );
        }
        // The range always shows 20 rows, so iprm 40 gives "41 - 60" even when max is 45.
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" +
            (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 20).ToString() + "</strong>";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }

    /// <summary>
    /// Stepping back from an offset below 20 clamps to the first page rather than a negative
    /// offset.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {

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
    /// <summary>
    /// Past the end, the offset snaps to the last full window: start 40 with max 45 gives 61 &gt;
    /// 45, so start becomes 25.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        if ((start + 20) + 1 > max)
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
    /// <summary>
    /// Last page offset: max 45 gives remainder 5, so start is 40; max 40 gives remainder 0, so
    /// start is 20.
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int a = max % 20;
        if (a == 0)
        {
            a = max - 20;
        }
        else
        {
            a = max - a;
        }
        start = a;
        FillDgGrid(start);
        objstatus();
    }

    /// <summary>
    /// Re-enables every paging button and then disables the ones that point past either end of the
    /// current offset; it also clears the page-number box.
    /// </summary>
    void objstatus()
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
    /// Page numbers start at 1: page 3 gives offset 20 × 2 = 40. An offset above max jumps to the
    /// last page. Text that is not a number, or 0 or less, leaves icnt below 1 and returns to the
    /// first page.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int icnt = -1;
        try { icnt = Convert.ToInt32(txtGo.Text); }
        catch { }
        if (icnt - 1 > -1)
        {
            icnt = 20 * (icnt - 1);
            if (icnt > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = icnt;
            FillDgGrid(icnt);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    /// <summary>
    /// The row command argument is taken as a record id; an id that is missing, not a number or
    /// zero is ignored.
    /// </summary>
    protected void grdDetay_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            int crec = 0;
            if (e.CommandArgument != null)
                Int32.TryParse(e.CommandArgument.ToString(), out crec);
            if (crec != 0)
            {
                using (nsAlnovia.gdba DB = new nsAlnovia.gdba())
                {
                    DB.NewParam("@rcid", crec);
                    nsAlnovia.ExType exc = DB.ExcQuery("sarama_hareket2", nsAlnovia.SQLReturnType.ReturnValueAndList);
                    if (!exc.NoError || exc.ReturnVal2 == null || exc.ReturnVal2 == DBNull.Value)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Veri okunamadı !";
                        return;
                    }
                    String shtmltext = "";
                    XmlDocument xdoc = new XmlDocument();
                    // A null resolver stops the XML load from fetching external resources such as
                    // DTDs.
                    xdoc.XmlResolver = null;
                    try
                    {
                        xdoc.LoadXml(exc.ReturnVal2.ToString());
                    }
                    catch
                    {
                        xdoc = null;
                        shtmltext = "XML Text dönüştürülemedi !";
                    }

                    if (xdoc != null && xdoc.HasChildNodes)
                    {
                        // Each child of the document's first node becomes one name/value row,
                        // HTML-encoded because the result goes into a Literal as raw markup.
                        XmlNode n = xdoc.ChildNodes.Item(0);

                        int xl = n.ChildNodes.Count;
                        if (xl > 0)
                        {
                            for (int i = 0; i < xl; i++)
                            {
                                shtmltext += String.Format("<tr><td>{0}</td><td>:</td><td>{1}</td></tr>\r\n",
                                    HttpUtility.HtmlEncode(n.ChildNodes.Item(i).LocalName),
                                    HttpUtility.HtmlEncode(n.ChildNodes.Item(i).InnerText));
                            }
                        }
                        shtmltext = "<table>" + shtmltext + "</table>";
                    }
                    // Status 5, unlike the 1 used for errors, marks the literal as holding record
                    // detail instead of an error text.
                    formstatus.Value = "5";
                    lblerrr.Text = shtmltext;
                }
            }
        }
    }

    /// <summary>
    /// Export is refused when the last count was 0 or above 1000, and runs on the stored condition,
    /// not on the current filter boxes.
    /// </summary>
    protected void btnRapx_Click(object sender, EventArgs e)
    {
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



        // btnRapx sends onlyExcel false; the other button, btnRapy, sends true.
        bool onlyExcel = ((sender as Button).ID == "btnRapx" ? false : true);

        ppDynamicReport newReport = new ppDynamicReport();
        newReport.prepareGridRep("sarama_hareketRep", SCondom, new string[] { "", "Form Adı", "İşlem Tarihi", "Kullanıcı Bilgileri", "IP Adresi", "Şube" }, Response, onlyExcel);

    }
    /// <summary>
    /// Resets the dates, login and form type, but not the branch, then searches again with the
    /// branch still selected.
    /// </summary>
    protected void Button3x_Click(object sender, EventArgs e)
    {
        TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
        TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");
        TextBox2.Value = "Kullanıcı Adı";
        drpFormTuru.SelectedIndex = 0;
        LinkButton1_Click(null, null);
    }
    /// <summary>
    /// Changing the form type re-runs the whole search, which resets paging to the first page.
    /// </summary>
    protected void drpFormTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        LinkButton1_Click(null, null);
    }
}
