/*
 * Shows the current user's documents of a chosen type, optionally narrowed by a group, as a paged
 * list of twenty rows with links to detail pages. Page_Load checks the page permission, fills the
 * type and group lists on the first request, and calls rcc while no total is stored. rcc reads the
 * row count into max, resets start to 0 and draws the first page. The paging buttons and the go
 * box move start and call FillDBGrid, and objstatus then sets which buttons are enabled. eturu,
 * start and max live in view state, so the position survives postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;
using nsTmpTbl;
using nsStcCls;

public class skullandigim_evraklar : System.Web.UI.Page
{
    UserInf uinf = null;
    PagePermission2User pp2u = null;
    protected ImageButton btnRefresh2;
    protected DropDownList drpEvrakTuru;
    protected DropDownList drpGroup;
    protected HtmlGenericControl dvToolBar;
    protected HtmlGenericControl dvRecx;
    protected HtmlGenericControl dvRecList;
    protected ImageButton btnfirst;
    protected ImageButton btnprior;
    protected ImageButton btnnext;
    protected ImageButton btnlast;
    protected ImageButton btnRefresh;
    protected ImageButton btngo;
    protected TextBox txtGo;
    protected Literal status;
    protected HtmlGenericControl dvRecPager;
    protected HtmlGenericControl ifrmPreview;
    protected TSplitter.SplitterBar sbFilelist;
    protected HtmlForm form1;
    private short prm
    {
        set { ViewState["prm"] = value; }
        get
        {
            if (ViewState["prm"] == null) return -1;
            return Convert.ToInt16(ViewState["prm"]);
        }
    }
    /// <summary>
    /// Total row count from rcFavoriEvraklarim. The value -1 means not yet counted, which makes
    /// Page_Load call rcc.
    /// </summary>
    private int max
    {
        set { ViewState["max"] = value; }
        get
        {
            if (ViewState["max"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["max"]);
        }
    }
    /// <summary>
    /// Zero-based offset of the first row on the page being shown.
    /// </summary>
    private int start
    {
        set { ViewState["start"] = value; }
        get
        {
            if (ViewState["start"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["start"]);
        }
    }
    /// <summary>
    /// Selected document type, 0 to 3 for the four link layouts in FillDBGrid, or -1 when none is
    /// chosen.
    /// </summary>
    private short eturu
    {
        set { ViewState["eturu"] = value; }
        get
        {
            if (ViewState["eturu"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["eturu"]);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        // The user must have enter permission for this page, read by user id and permission group,
        // or is redirected.
        pp2u = new PgScrt().getPagePermissions("skullandigim_evraklar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            drpEvrakTuru.Items.Clear();
            using (gdba gv = new gdba())
            {
                gv.FillObj(ref drpEvrakTuru, "sFavoriEvraklarimDrp", "", false, new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
                gv.FillObj(ref drpGroup, "sTakipEttigimEvrGruplari", "Evrak Gruplarım", false, new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }
            // This runs right after filling the list. When sFavoriEvraklarimDrp returns no rows,
            // eturu stays -1.
            if (drpEvrakTuru.Items.Count > 0)
            {
                drpEvrakTuru.SelectedIndex = 0;

                eturu = Convert.ToInt16(drpEvrakTuru.SelectedValue);
            }
        }
        // Runs on the first load and on any postback where rcc left max at -1, for example while
        // no type is selected.
        if (max == -1)
        {
            rcc();
        }
    }
    protected void drpEvrakTuru_SelectedIndexChanged(object sender, EventArgs e)
    {

        // Set to -1 first, so a value that fails to convert makes rcc show the prompt instead of
        // keeping the old type.
        eturu = -1;
        try
        {
            eturu = Convert.ToInt16(drpEvrakTuru.SelectedValue);
        }
        catch
        {
        }
        rcc();
    }
    private void rcc()
    {
        // Without a type, the paging is switched off, max is set back to -1 and only the prompt is
        // shown.
        if (eturu == -1)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            start = 0;
            max = -1;
            dvRecList.InnerHtml = "<b>Evrak türü seçiniz.</b>";
            return;
        }
        max = -1;
        start = 0;
        using (gdba gv = new gdba())
        {
            gv.NewParam("@usrid", uinf.UserID);
            gv.NewParam("@rc_type", eturu);
            gv.NewParam("@grupId", Convert.ToInt32(drpGroup.SelectedValue));
            // Counts rows with the same user, type and group that FillDBGrid uses, so max matches
            // the pages drawn.
            ExType ret = gv.ExcQuery("rcFavoriEvraklarim", SQLReturnType.RetunsRowCount, 1);
            max = ret.ReturnVal;
        }
        FillDBGrid(0);
        objstatus();
        // With 20 rows or fewer, everything fits on one page. Paging and go are turned off here,
        // after objstatus has enabled them.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
            if (max == 0)
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }
    }
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba gv = new gdba())
        {

            DataTable dt = new DataTable();

            NewSqlParam[] p = new NewSqlParam[]{
                new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID)
                ,new NewSqlParam("@grupId", SqlDbType.Int, Convert.ToInt32(drpGroup.SelectedValue))
                ,new NewSqlParam("@srec", SqlDbType.Int, iprm)
            };
            gv.FillObj(ref dt, "sFavoriEvraklarim" + eturu.ToString(), "", false, p);
            if (dt != null && dt.Rows.Count > 0)
            {
                // secRow flips after each row, so the rows alternate between srowLeftMenu1 and
                // srowLeftMenu2.
                bool secRow = false;
                if (eturu == 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column 1 is the document id. The link carries the id and a Str2SHA hash
                        // of the id, the session id and a suffix that differs per target page,
                        // which ties the link to the session.
                        string link = "gelenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01");
                        if (!secRow)
                        {
                            // Column 2 goes through prepareDate and column 5 through _prepareGyer.
                            // Columns 3 and 4 are HTML-encoded before they are added to the
                            // markup.
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = false;
                        }
                    }
                }
                // Type 1 uses the gelenevrak_detay_a page and its own hash suffix; otherwise its
                // rows are drawn as for type 0.
                if (eturu == 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string link = "gelenevrak_detay_a.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01_a");
                        if (!secRow)
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = false;
                        }
                    }
                }

                if (eturu == 2)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The outgoing types 2 and 3 also add "&@@@=2" to the link.
                        string link = "gidenevrak_detay_a.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1_a")+"&@@@=2"; ;
                        if (!secRow)
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = false;
                        }
                    }
                }

                if (eturu == 3)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string link = "gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2"; ;
                        if (!secRow)
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + link + "');\">" + StcCls.prepareDate(dr[2]) + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            secRow = false;
                        }
                    }
                }

            }
            else
            {
                // Also covers a null table, so an empty result shows a message instead of a blank
                // list.
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }
        // The range always spans 20 rows from the offset. For example, max 45 at iprm 40 shows "
        // 45 [41 - 60]".
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Steps back 20 rows but never below offset 0.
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
        // If the next page would begin past max, the offset is pulled back to max - 20 so a full
        // last page is shown. For example, with max 45: start 20 gives 41, which is not above 45,
        // so start becomes 40. From 40, 61 is above 45, so start becomes 25 and rows 26 to 45 are
        // shown.
        if (start + 20 + 1 > max)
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
        // The last page starts at the last multiple of 20 below max. For example, max 45 leaves a
        // remainder of 5, so start is 40. For max 40 the remainder is 0, so start is 20.
        int odur = max % 20;
        if (odur == 0)
        {
            odur = max - 20;
        }
        else
        {
            odur = max - odur;
        }
        start = odur;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// Enables all four buttons and go, then disables first and previous on the first page, or next and
    /// last on the final one. The early return means a single page that starts at 0 keeps next and
    /// last enabled. rcc turns them off afterwards when max is 20 or less.
    /// </summary>
    private void objstatus()
    {
        txtGo.Text = "";
        btngo.Enabled = true;
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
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
            return;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int odur = -1;
        try
        {
            odur = Convert.ToInt32(txtGo.Text);
        }
        catch
        {
        }
        // Page numbers below 1, or text that cannot be read as a number, go to the first page
        // instead.
        if (odur - 1 > -1)
        {
            // Converts a 1-based page number into an offset: page 3 gives 40.
            odur = 20 * (odur - 1);
            // Only an offset above max jumps to the last page. For example, with max 45, page 4
            // gives 60 and goes to offset 40. An offset equal to max, such as page 3 with max 40,
            // passes this check and is drawn as is.
            if (odur > max)
            {
                btnlast_Click(btnlast, null);
            }
            else
            {
                start = odur;
                FillDBGrid(odur);
                objstatus();
            }
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
            return;
        }
    }

    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        // A refresh recounts from the first page rather than redrawing the current offset.
        rcc();
    }
    protected void drpGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A new group changes both the count and the rows, so the count and first page are
        // rebuilt.
        rcc();
    }
}
