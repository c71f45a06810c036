/*
 * Shows the signed-in user's list of records awaiting approval, 20 rows per page, filtered by the
 * value chosen in drpSubeler. Page_Load rejects a missing user and fills the drop-down on the
 * first request. rcc gets the total row count into max and resets start, then shows the first
 * page. Each pager handler changes start and calls FillDBGrid with that row offset, then objstatus
 * to enable or disable the buttons. max and start live in ViewState, so they survive postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using nsAlnovia;
using nsUser;
using fscls;
using AjaxControlToolkit;

using ftx;
using ftx.Writer;

public partial class evrak_onaylayacaklarim : System.Web.UI.Page
{
    #region variables
    private UserInf uinf;
    private short prm
    {
        // Returns -1 when nothing has been stored yet.
        get { if (ViewState["prm"] == null) return -1; else return Convert.ToInt16(ViewState["prm"]); }
        set { ViewState["prm"] = value; }
    }
    private Int32 max
    {
        // -1 means the count has not been fetched; Page_Load calls rcc only in that case.
        get { if (ViewState["max"] == null) return -1; else return Convert.ToInt32(ViewState["max"]); }
        set { ViewState["max"] = value; }
    }
    private Int32 start
    {
        // Zero-based offset of the first row on the current page.
        get { if (ViewState["start"] == null) return 0; else return Convert.ToInt32(ViewState["start"]); }
        set { ViewState["start"] = value; }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect with one argument ends the response, so uinf.UserID below is not
        // reached with a null uinf.
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // The drop-down is only filled on the first request; postbacks do not rebuild it here.
        if (!IsPostBack)
        {
            gdba oAlnoVia = new gdba();
            oAlnoVia.FillObj<DropDownList>(ref drpSubeler, "sOnayBekleyenler1_drp", "(Tümü)", false,
            new NewSqlParam("@otp", SqlDbType.TinyInt, 1),
            new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            oAlnoVia.Dispose();
        }
        if (max == -1)
            rcc();
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        // Refilling the list loses the selection, so the old value is kept and restored
        // afterwards.
        string x=drpSubeler.SelectedValue;
        gdba oAlnoVia = new gdba();
        oAlnoVia.FillObj<DropDownList>(ref drpSubeler, "sOnayBekleyenler1_drp", "(Tümü)", false,
        new NewSqlParam("@otp", SqlDbType.TinyInt, 1),
        new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
        oAlnoVia.Dispose();
        // Setting a value that is no longer in the list throws; the exception is swallowed and the
        // list keeps whatever selection the refill left.
        try { drpSubeler.SelectedValue = x; }
        catch { }
        rcc(); 
    }
    private void rcc()
    {
        srcx.Value = "";

        gdba oAlnoVia = new gdba();

        // max is reset to -1 before the count query runs.
        max = -1;        
        start = 0;
        oAlnoVia.ClearParams();
        oAlnoVia.NewParam("@otp", 1, "");
        oAlnoVia.NewParam("@usrid", uinf.UserID, "");
        oAlnoVia.NewParam("@sbID", Convert.ToInt32(drpSubeler.SelectedValue), "");
        // The row count for the current user and selected drop-down value comes back as ReturnVal.
        ExType retEx = oAlnoVia.ExcQuery("rcOnayBekleyenler1", SQLReturnType.Int32, 1);
        max = retEx.ReturnVal;
        oAlnoVia.Dispose();

        FillDBGrid(0);
        objstatus();
        // objstatus has just enabled all buttons, so a result of one page needs this block. With
        // max 20 and start 0, objstatus only disables first and prior; this disables the rest.
        // When max is 0, the "no record" message replaces the table.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
            if (max == 0)
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
    }
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "<table id=\"tblRecList\" cellpadding=\"0\" cellspacing=\"0\">";
        srcx.Value = "";

        gdba oAlnoVia = new gdba();
        DataTable dt = new DataTable();
        oAlnoVia.FillObj<DataTable>(ref dt, "sOnayBekleyenler1", "", false,
        new NewSqlParam("@otp", SqlDbType.TinyInt, 1),
        new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
        new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(drpSubeler.SelectedValue)),
        new NewSqlParam("@srec", SqlDbType.Int, iprm));

        if (dt != null && dt.Rows.Count > 0)
        {
            bool bRowcss = false;
            // {0} makes a unique checkbox id; {1} is the same key with a trailing comma, passed to
            // rcChk.
            string chk = "<input id=\"rx{0}\" type=\"checkbox\" onclick=\"rcChk('{1}');\"  />";
            string url, arch, tar, f2, f3, f4, f6;
            foreach (DataRow dr in dt.Rows)
            {
                // The detail link carries the key plus a hash of the key, the session id and a
                // fixed string.
                url = "evrak_onayla_giden_detay.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "gI_Ox@=0?6");

                // Rows whose column 7 is above zero get a "* " prefix before column 5.
                arch = Convert.ToInt32(dr[7]) > 0 ? "* " : "";
                tar = HttpUtility.HtmlEncode(dr[5].ToString());
                f2 = HttpUtility.HtmlEncode(dr[2].ToString());
                f3 = HttpUtility.HtmlEncode(dr[3].ToString());
                f4 = HttpUtility.HtmlEncode(dr[4].ToString());
                f6 = HttpUtility.HtmlEncode(dr[6].ToString());
                
                // Rows alternate between the srowLeftMenu1 and srowLeftMenu2 classes.
                if (!bRowcss)
                {
                    dvRecList.InnerHtml += "<tr><td>" + string.Format(chk, dr[1].ToString(), dr[1].ToString() + ",") + "</td>" +
                        "<td class=\"srowLeftMenu1\" onclick=\"GoIFrame2(this,'" + url + "');\">" +
                        f3 + "&nbsp;&nbsp;" + f2 + "<br />" + f4 + "<br />" + arch + tar +
                        (f6 != "" ? "<br /><label class=\"onayAciklama\">" + f6 + "</label>" : "") + "</td></tr>";
                    bRowcss = true;
                }
                else
                {
                    dvRecList.InnerHtml += "<tr><td>" + string.Format(chk, dr[1].ToString(), dr[1].ToString() + ",") + "</td>" + 
                        "<td class=\"srowLeftMenu2\" onclick=\"GoIFrame2(this,'" + url + "');\">" +
                        f3 + "&nbsp;&nbsp;" + f2 + "<br />" + f4 + "<br />" + arch + tar +
                        (f6 != "" ? "<br /><label class=\"onayAciklama\">" + f6 + "</label>" : "") + "</td></tr>";
                    bRowcss = false;
                }
            }
        }
        else
        {
            dvRecList.InnerHtml += "<tr><td><b>Kayıt bulunamadı.</b></td></tr>";
        }
        oAlnoVia.Dispose();

        //'use space nbsp instead of spacebar!
        dvRecList.InnerHtml += "</table>";
        // The range always ends at iprm+20: with max 45 and iprm 40 it shows "45 [41 - 60]".
        status.Text = "&nbsp;" + max + "&nbsp;[" + (iprm + 1) + "&nbsp;-&nbsp;" + (iprm + 20) + "]";        
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Clamps at zero, so start 10 goes back to 0.
        if (start - 20 < 0)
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
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // With max 45 and start 40, 61 > 45, so start becomes 25 and rows 26 to 45 are shown. With
        // start 20 it moves to 40.
        if ((start + 20) + 1 > max)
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
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // With max 45, the remainder 5 gives start 40. With max 40, the remainder is 0, so start
        // is 20 and rows 21 to 40 are shown.
        int iMod = max % 20;
        if (iMod == 0) iMod = (max - 20);
        else iMod = max - iMod;
        start = iMod;
        FillDBGrid(start);
        objstatus();
    }
    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        btngo.Enabled = true;
        // The start check comes first, so on the first page next and last stay enabled. With max
        // 45 and start 25, 45 >= 45 disables next and last.
        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else if ((start + 20) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // Text that does not parse leaves -1, which leads to the first page.
        int irec = -1;
        try { irec = Convert.ToInt32(txtGo.Text); }
        catch { }
        if ((irec - 1) > -1)
        {
            // Page numbers are 1-based: entering 3 gives offset 40. With max 45 that is below max;
            // entering 5 gives 80, which jumps to the last page.
            irec = ((irec - 1) * 20);
            if (irec >= max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = irec;
            FillDBGrid(irec);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    /// <summary>
    /// Reuses the drop-down refresh, which recounts and returns to the first page.
    /// </summary>
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        btnyenile_Click(null, null);
    }
    /// <summary>
    /// A new selection changes the query filter, so the count and the pager start over.
    /// </summary>
    protected void drpSubeler_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
}
