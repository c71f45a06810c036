/*
 * Lists error records in pages of 20 rows, filtered by branch, user login name, a date range and a
 * prefix of the error procedure name. LinkButton1_Click turns the filters into a SQL condition
 * string, saves it in view state as SCondom and resets max and start. FillDgGrid counts the
 * matching rows once, while max is -1, and then binds one page that starts at the given offset.
 * The paging buttons and btngo change start, call FillDgGrid and then objstatus, which sets the
 * navigation buttons from start and max. Row commands show one record's message and detail, and
 * the report buttons pass the same condition to a report builder.
 */
using System;
using System.Data;
using System.Web.Caching;
using System.Web.Security;
using System.Web.SessionState;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using nsAlnovia;
using nsUser;
using nsTmpTbl;

// Hata kayıtlarının görüntülendiği sayfa.
public class Tblerr : System.Web.UI.Page
{
    private PagePermission2User pp2u;

    protected HtmlHead Head1;
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button LinkButton1;
    protected Button Button3x;
    protected Button LinkButton2;
    protected Button btnRapx;
    protected Button btnRapy;
    protected HtmlInputText TextBox3;
    protected HtmlInputText TextBox4;
    protected HtmlInputText TextBox2;
    protected DropDownList drpSube;
    protected HtmlInputText TextBox1;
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
    /// Holds the condition from the last search without its trailing connector, so paging and
    /// report postbacks reuse the same filter; empty when nothing is stored.
    /// </summary>
    private string SCondom
    {
        get { if (ViewState["SCondom"] == null) { return ""; } else { return ViewState["SCondom"].ToString(); } }
        set { ViewState["SCondom"] = value; }
    }

    private Int16 prm
    {
        get { if (ViewState["prm"] == null) { return -1; } else { return Convert.ToInt16(ViewState["prm"]); } }
        set { ViewState["prm"] = value; }
    }

    /// <summary>
    /// Total number of rows for the current condition: -1 means not counted yet and makes
    /// FillDgGrid run the count query, and 0 means no rows were found.
    /// </summary>
    private int max
    {
        get { if (ViewState["max"] == null) { return -1; } else { return Convert.ToInt32(ViewState["max"]); } }
        set { ViewState["max"] = value; }
    }

    /// <summary>
    /// Zero-based offset of the first row on the current page.
    /// </summary>
    private int start
    {
        get { if (ViewState["start"] == null) { return 0; } else { return Convert.ToInt32(ViewState["start"]); } }
        set { ViewState["start"] = value; }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Giriş yapan kullanıcının haklarını getir.
        UserInf ussss = GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the request by default, so execution does not reach the
        // next line with a null user.
        if (ussss == null) { Response.Redirect("ivldusr.aspx"); }

        pp2u = new PgScrt().getPagePermissions("Tblerr.aspx", ussss.UserID, ussss.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }

        // Cleared on every request so a message from an earlier postback is not shown again.
        lblerrr.Text = "&nbsp;";

        if (!IsPostBack)
        {
            using (gdba g = new gdba())
            { g.FillObj(ref drpSube, "sSube", "Şubeler", false, new NewSqlParam("@urid", System.Data.SqlDbType.Int, ussss.UserID)); }

            // Selects the second entry when the list has more than one, so the first item is not
            // the default branch filter.
            if (drpSube.Items.Count > 1) { drpSube.SelectedIndex = 1; }
            
            TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
            TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");

            // Sorgu dizesinde tek parametre varsa kullanıcı adı olarak al.
            if (Request.QueryString.AllKeys != null && Request.QueryString.AllKeys.Length == 1)
            {
                // A single query-string value, under any key, is taken as a login name; the date
                // boxes are cleared so the search is not limited to today.
                TextBox2.Value = Request.QueryString[0].ToString().Replace("'", "").Trim();
                TextBox3.Value = "";
                TextBox4.Value = "";
            }

            // Runs the first search with the default filters; the handler does not use its sender
            // or event arguments.
            LinkButton1_Click(LinkButton1, null); // Show

        }
    }

    // Verileri göster ... 
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        // Rapor butonlarını görünmez yap.
        btnRapx.Visible = false;
        // Stay hidden unless FillDgGrid finds at least one row.
        btnRapy.Visible = false;

        // Koruma önlemi
        TextBox1.Value = TextBox1.Value.Replace('\'', ' ').Trim();
        // Single quotes become spaces because these values are placed inside quoted literals in
        // the condition string.
        TextBox2.Value = TextBox2.Value.Replace('\'', ' ').Trim();
        TextBox3.Value = TextBox3.Value.Replace('\'', ' ').Trim();
        TextBox4.Value = TextBox4.Value.Replace('\'', ' ').Trim();

        // The branch value goes into the condition without quotes, so it must parse as an integer;
        // -1 passes and later means no branch clause.
        try { Convert.ToInt32(drpSube.SelectedValue); }
        catch { formstatus.Value = "1"; lblerrr.Text = "Sayısal değer bekleniyordu !"; return; }

        DateTime strt = DateTime.Now;
        DateTime tstrt = DateTime.Now;
        string scondom = string.Empty;

        //<------ Tarih kontrolü
        if (TextBox3.Value != "") { try { strt = Convert.ToDateTime(TextBox3.Value); } catch { TextBox3.Value = ""; } }
        // A date that cannot be parsed clears its box, and the date clause is then skipped,
        // because it needs both boxes filled.
        if (TextBox4.Value != "") { try { tstrt = Convert.ToDateTime(TextBox4.Value); } catch { TextBox4.Value = ""; } }

        // Arama kriterlerini oluştur.
        if (drpSube.SelectedValue != "-1") { scondom += "(sb_ID = " + drpSube.SelectedValue + ") and "; }

        #region Kullanıcı Adı Kontrolü
        // The placeholder text that Button3x writes is treated the same as an empty box.
        if (TextBox2.Value != string.Empty && TextBox2.Value != "Kullanıcı Adı")
        {
            ExType xt = null;

            using (gdba g = new gdba()) { g.NewParam("@LoginName", TextBox2.Value, ""); xt = g.ExcQuery("getUserID", SQLReturnType.RETURN, 1); }
            // The stored procedure reports the user id through its return value; an error or -1
            // stops the search with a message.
            if (xt.NoError == true && xt.ReturnVal != -1) { scondom += "(userID = " + xt.ReturnVal.ToString() + ") and "; }
            else { formstatus.Value = "1"; lblerrr.Text = "Kullanıcı bulunamadı !"; return; }
        }
        #endregion
                
        // Covers the whole of both days, from 00:00:00 on the start date to 23:59:59 on the end
        // date.
        if (TextBox3.Value != "" && TextBox4.Value != "")
        { scondom += "(exDate BETWEEN '" + strt.ToString("yyyy-MM-dd") + " 00:00:00' and '" + tstrt.ToString("yyyy-MM-dd") + " 23:59:59') AND "; }
        
        if (TextBox1.Value != "" && TextBox1.Value != "Hata Fonsiyonu") { scondom += "(exProc LIKE '" + TextBox1.Value + "%') and "; }

        if (scondom != "")
        {
            // Every clause ends with a five-character connector, so removing the last 5 characters
            // turns "(sb_ID = 3) and " into "(sb_ID = 3)".
            SCondom = scondom.Substring(0, scondom.Length - 5);

            // Resetting max to -1 makes FillDgGrid count the rows again for the new condition.
            max = -1;
            start = 0;

            FillDgGrid(0);
            objstatus();
            
            // Twenty rows or fewer fit on one page, so all navigation is disabled after objstatus
            // runs; a failed count leaves max at -1 and also lands here.
            if (max <= 20)
            {
                // Linkleri kapat.
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = false;
                btnlast.Enabled = false;
                btngo.Enabled = false;

                // Kayıt yok ...
                if (max == 0)
                {
                    grdDetay.DataSource = null;
                    grdDetay.DataBind();
                    status.Text = "&nbsp;";

                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı.";
                    return;
                }
            }

        }
        else { formstatus.Value = "1"; lblerrr.Text = "Geçerli bir sorgu giriniz!"; }

    }

    // Grid Row Commands
    protected void grdDetay_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // Row Command is used to catch the events of LinkButtons, Link and Buttons on a row. 
        // This command can be used if you have programmed any event other than that of insert, delete and edit mode.

        if (e.CommandName == "Go") // Kayıt detayını göster ...
        {
            // The argument is the record id and is converted to int for the detail query.
            object rid = e.CommandArgument;
            if (rid != null)
            {
                object[] vals = new object[2];

                // Reads the exMsg and exDetail columns of the record into vals in that order.
                using (gdba g = new gdba()) { g.NewParam("@rid", Convert.ToInt32(rid), ""); g.GetValues("sExceptions2", "exMsg,exDetail", ref vals, SQLObjectType.PROC); }

                if (vals == null || vals.Length != 2)
                { formstatus.Value = "1"; lblerrr.Text = "Kayıt detayları okunamadı!"; return; }

                // Both values are HTML-encoded because the Literal writes its text as markup.
                lblerrr.Text = string.Format("<b>Hata :</b> {0}<br><br><b>Hata Detayı :</b> {1}", Server.HtmlEncode(vals[0].ToString()), Server.HtmlEncode(vals[1].ToString()));
                formstatus.Value = "5";
            }
        }
    }

    private void FillDgGrid(int iprm)
    {
        // Disposed by hand on both exit paths instead of with a using block.
        gdba g = new gdba();

        ExType xt;

        // Satır sayısını oku.
        if (max == -1)
        {
            g.NewParam("@SCondom", SCondom, "");
            // The count comes back as the return value, and -1 marks a failed query.
            xt = g.ExcQuery("rcExceptions", SQLReturnType.RETURN, 1);
            if (xt.NoError == false || xt.ReturnVal == -1) { formstatus.Value = "1"; lblerrr.Text = "Sorgu çalıştırılamadı !"; }

            // On an error max stays -1, so the next call counts again; only a successful count of
            // zero sets max to 0.
            if (xt.NoError == false || xt.ReturnVal < 1)
            { g.Dispose(); grdDetay.DataSource = null; grdDetay.DataBind(); if (xt.NoError && xt.ReturnVal == 0) { max = 0; } return; }

            max = xt.ReturnVal;
        }

        // Raporları göster.
        if (max > 0) { btnRapx.Visible = true; btnRapy.Visible = true; }

        // @srec is the zero-based starting offset, and the page size of 20 is fixed throughout the
        // page.
        NewSqlParam[] np = new NewSqlParam[]
        { 
            new NewSqlParam("@SCondom", System.Data.SqlDbType.NVarChar, SCondom), 
            new NewSqlParam("@srec", System.Data.SqlDbType.Int, iprm)
        };

        g.FillObj(ref grdDetay, "sExceptions", "", false, np);

        g.Dispose();
        // The upper bound is always iprm + 20, so offset 40 shows "41 - 60" whatever max is.
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1) + "</strong> - <strong>" + (iprm + 20) + "</strong>";
    }

    // << ilk ...
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }

    // . Geriye Doğru.
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Offsets below zero go to the first page; start 10 goes to 0.
        if ((start - 20) < 0) { start = 0; FillDgGrid(0); }
        else { FillDgGrid(start - 20); start = start - 20; }
        objstatus();
    }

    // Sonraki .
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // With max 45, start 20 moves to 40, and from 40 the check 61 > 45 sets start to 25, which
        // shows the final 20 rows.
        if ((start + 20 + 1) > max) { start = max - 20; FillDgGrid(start); }
        else { start = start + 20; FillDgGrid(start); }
        objstatus();
    }

    // >> son...
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Offset of the last page: max 45 gives 45 % 20 = 5, so 40; max 40 gives 0, so 20.
        int toplam = max % 20;
        if (toplam == 0) { toplam = max - 20; }
        else { toplam = max - toplam; }

        start = toplam;

        FillDgGrid(start);

        objstatus();
    }

    /// <summary>
    /// Enables every button, then disables the ones that cannot move; at start 0 it returns early,
    /// so next and last stay enabled even when only one page exists.
    /// </summary>
    private void objstatus()
    {
        // Araya girme englle.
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

        // The current page already reaches the last row.
        if ((start + 20) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }

    }

    // Git
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int sr = -1;
        // Text that is not a number leaves sr at -1, which goes to the first page.
        try { sr = Convert.ToInt32(txtGo.Text); }
        catch { }

        if ((sr - 1) > -1)
        {
            // Converts a one-based page number to an offset: page 3 gives 40; an offset at or past
            // max goes to the last page.
            sr = 20 * (sr - 1);
            if (sr >= max)
            {

                // Son kayıtta ...
                btnlast_Click(btnlast, null);
                return;
            }

            start = sr;
            FillDgGrid(sr);
            objstatus();

        } else { txtGo.Text = ""; btnfirst_Click(btnfirst, null); }

    }

    // Raporlayıcı sayfasına git.
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        Response.Redirect("Tblerr2.aspx");
    }

    // ##################### Rapor Al 
    protected void btnRapx_Click(object sender, EventArgs e)
    {
        if (max == 0)
        { formstatus.Value = "2"; lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!"; return; }

        if (max > 1000)
        { formstatus.Value = "2"; lblerrr.Text = "Kayıt sayısı 1000 üzeri. Arama kriterlerinizi kontrol ediniz !"; return; }

        // Asp.Net excel al bug' unu aşmak için flag.
        bool Excel = ((sender as Button).ID == "btnRapx" ? false : true);

        // Excel is false only for btnRapx; any other sender, such as btnRapy sharing this handler,
        // gives true.
        ppDynamicReport dynReport = new ppDynamicReport();

        // Uses the same SCondom condition as the grid and writes the report to the current
        // Response under the given column headers.
        dynReport.prepareGridRep(
            "sExceptionsRep",
            SCondom,
            new string[] { "", "İşlem Tarihi", "IP Adresi", "Kullanıcı Bilgileri", "Şube", "Hata Alanı" }, 
            Response,
            Excel, "", "", new NewSqlParam[0]);

    }

    protected void Button3x_Click(object sender, EventArgs e)
    {
        // Resets the dates to today and the text boxes to placeholders that the search ignores,
        // then runs the search again.
        TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
        TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");
        TextBox2.Value = "Kullanıcı Adı";
        TextBox1.Value = "Hata Fonsiyonu";
        LinkButton1_Click(null, null); 
    }

}
