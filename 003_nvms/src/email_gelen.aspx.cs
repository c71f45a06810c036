/*
 * Shows incoming mail for the user's branch as alternating HTML spans, 20 rows per page. The list
 * type, the total row count (max) and the page offset (start) live in ViewState, so they survive
 * postbacks. rcc recounts the rows and shows the first page, FillDBGrid renders one page from a
 * given offset, and objstatus turns the pager buttons on or off for the current offset. List type
 * -2 reads deleted mail keyed by MailConfigID, and any other type reads sInboxMail2 for that
 * folder value. With the detail right, each row gets a click handler that opens
 * gelenevrak_eposta2havale.aspx, with the row id and a session-bound hash, through GoIFrame.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class email_gelen : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    protected HiddenField sfx;
    protected ImageButton btnRefx;
    protected DropDownList drpListeTuru;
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

    /// <summary>
    /// The value is 0 when ViewState holds nothing, -1 when the type list is empty, and -2 to
    /// select the deleted-mail queries in rcc and FillDBGrid.
    /// </summary>
    private short _ListeTuru
    {
        get
        {
            return (ViewState["ListeTuru"] == null) ? (short)0 : Convert.ToInt16(ViewState["ListeTuru"]);
        }
        set
        {
            ViewState["ListeTuru"] = value;
        }
    }

    /// <summary>
    /// A value of -1 means the rows have not been counted yet. Page_Load relies on this to run rcc,
    /// and rcc sets it back to -1 before counting again.
    /// </summary>
    private int max
    {
        get
        {
            return (ViewState["max"] == null ? -1 : Convert.ToInt32(ViewState["max"]));
        }
        set
        {
            ViewState["max"] = value;
        }
    }

    private int start
    {
        get
        {
            return (ViewState["start"] == null ? 0 : Convert.ToInt32(ViewState["start"]));
        }
        set
        {
            ViewState["start"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        nsUser.PgScrt pg = new nsUser.PgScrt();
        pp2u = pg.getPagePermissions("email_gelen.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Only the enter right is needed to open the page. The detail right decides later whether
        // rows can be clicked.
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {

            using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
            {
                alnovia.FillObj<DropDownList>(ref drpListeTuru, "sInboxrlProcess");
            }
            // When the type list is empty, it is disabled and the type becomes -1. That value goes
            // down the normal folder branch as folder -1.
            if (drpListeTuru.Items.Count == 0)
            {
                drpListeTuru.Enabled = false;
                _ListeTuru = -1;
            }
            else
            {
                // On the first load, the page starts on the type whose value is "0".
                drpListeTuru.SelectedValue = "0";
                _ListeTuru = Convert.ToInt16(drpListeTuru.SelectedValue);
            }
        }

        // On the first request max is not yet in ViewState, so rcc runs here. On later postbacks
        // the stored count is reused unless a handler calls rcc.
        if (max == -1)
            rcc();
    }
    protected void drpListeTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            _ListeTuru = Convert.ToInt16(drpListeTuru.SelectedValue);
        }
        catch
        {
            // If the selected value does not convert, the list falls back to type 0 before
            // reloading.
            _ListeTuru = 0;
        }
        rcc();
    }

    private void rcc()
    {
        // sfx is cleared on every full reload.
        sfx.Value = "";
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
        {
            // The count and offset are reset before the query, so the count always comes from the
            // current list type.
            max = -1;
            start = 0;

            alnovia.ClearParams();

            nsAlnovia.ExType cmdx;
            // Deleted mail is counted by MailConfigID, using the branch id. Other types are
            // counted by branch and folder.
            if (_ListeTuru == -2)
            {
                alnovia.NewParam("@MailConfigID", uinf.sb_ID);
                cmdx = alnovia.ExcQuery("rcInboxMailDeleted", nsAlnovia.SQLReturnType.returnInteger, 1);
                max = cmdx.ReturnVal;
            }
            else
            {
                alnovia.NewParam("@SubeId", uinf.sb_ID);
                alnovia.NewParam("@Folderx", _ListeTuru);
                cmdx = alnovia.ExcQuery("rcInboxMail2", nsAlnovia.SQLReturnType.returnInteger, 1);
                max = cmdx.ReturnVal;
            }
        }
        // objstatus enables every button first, so the max <= 20 block must run after it.
        // Otherwise single-page lists would get active pager buttons.
        FillDBGrid(0);
        objstatus();
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
            // With zero rows, the "no records" text replaces whatever FillDBGrid wrote.
            if (max == 0)
                dvRecList.InnerHtml = "<b>Kay&#305;t bulunamad&#305;.</b>";
        }
    }

    private void FillDBGrid(int iprm)
    {
        // The list is cleared first because every row is appended to InnerHtml.
        dvRecList.InnerHtml = "";
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
        {
            DataTable dt = new DataTable();
            if (_ListeTuru == -2)
            {
                nsAlnovia.NewSqlParam[] nprms = new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@MailConfigID", SqlDbType.Int, uinf.sb_ID), new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm) };
                alnovia.FillObj<DataTable>(ref dt, "sInboxMailDeleted", "", false, nprms);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // reco alternates the row class: the first row gets srowLeftMenu1, the second
                    // srowLeftMenu2, the third srowLeftMenu1, and so on.
                    bool reco = false;
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (!reco)
                        {
                            // Columns are read by position: 5, then the date from 3, then 4 and 1.
                            // Text values are HTML-encoded before being added.
                            dvRecList.InnerHtml = dvRecList.InnerHtml + @"<span class=""srowLeftMenu1"">" + HttpUtility.HtmlEncode(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + nsStcCls.StcCls.prepareDate(dr[3], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                            reco = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + @"<span class=""srowLeftMenu2"">" + HttpUtility.HtmlEncode(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + nsStcCls.StcCls.prepareDate(dr[3], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                            reco = false;
                        }
                    }
                }
                else
                    dvRecList.InnerHtml = "<b>Kay&#305;t bulunamad&#305;.</b>";
            }
            else
            {
                nsAlnovia.NewSqlParam[] nprms = new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@SubeId", SqlDbType.Int, uinf.sb_ID), new nsAlnovia.NewSqlParam("@Folderx", SqlDbType.SmallInt, _ListeTuru), new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm) };
                alnovia.FillObj<DataTable>(ref dt, "sInboxMail2", "", false, nprms);
                if (dt != null && dt.Rows.Count > 0)
                {
                    bool reco = false;
                    string ssrx, ssrx2;
                    foreach (DataRow dr in dt.Rows)
                    {
                        ssrx = ">";
                        // Rows whose column 7 is false show column 4 in bold. Rows where it is
                        // true show it as plain encoded text.
                        ssrx2 = !Convert.ToBoolean(dr[7]) ? "<b>" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</b>" : HttpUtility.HtmlEncode(dr[4].ToString());
                        // Without the detail right, ssrx is just ">" and only closes the span tag,
                        // so the row has no handler. With the right, it adds an onclick that
                        // carries the row id and a hash of the id, the session id and a suffix.
                        if (pp2u.idDetail)
                            ssrx = @"onclick=""GoIFrame(this,'gelenevrak_eposta2havale.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + @"_eW1E?90*") + @"');"">";
                        if (!reco)
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + @"<span class=""srowLeftMenu1"" " + ssrx + ssrx2 + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "(<i>" + HttpUtility.HtmlEncode(dr[3].ToString()) + "</i>)<br />&nbsp;&nbsp;<i>" + nsStcCls.StcCls.prepareDate(dr[5], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</i></span>";
                            reco = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + @"<span class=""srowLeftMenu2"" " + ssrx + ssrx2 + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "(<i>" + HttpUtility.HtmlEncode(dr[3].ToString()) + "</i>)<br />&nbsp;&nbsp;<i>" + nsStcCls.StcCls.prepareDate(dr[5], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</i></span>";
                            reco = false;
                        }
                    }
                }
                else
                    dvRecList.InnerHtml = "<b>Kay&#305;t bulunamad&#305;.</b>";
            }
        }
        // The upper bound is always iprm + 20, even on a short last page. For example, max 45 and
        // iprm 40 show "45 [41 - 60]".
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
        // Stepping back never goes below offset 0. For example, start 10 goes to 0 rather than
        // -10.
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
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // If the next page would pass the end, the offset moves to max - 20 so that the page ends
        // at the last row. For example, with max 45, start 20 goes to 40, and start 40 goes to 25
        // (rows 26–45).
        if (((start + 20) + 1) > max)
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
        // The offset is the start of the last full block of 20. For example, max 45 gives 45 % 20
        // = 5, so start is 40. Max 40 gives 0, so start is 20.
        int imax = max % 20;
        if (imax == 0)
            imax = max - 20;
        else
            imax = max - imax;

        start = imax;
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
        // At offset 0, only first and prior are disabled. Otherwise next and last are disabled
        // once start + 20 reaches max, for example start 40 with max 45.
        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else
        {
            if ((start + 20) >= max)
            {
                btnnext.Enabled = false;
                btnlast.Enabled = false;
            }
        }
    }

    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // Input that does not parse leaves -1. That counts as invalid and jumps to the first page.
        int itrx = -1;
        try
        {
            itrx = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        if ((itrx - 1) > -1)
        {
            // Page number n becomes offset 20 × (n − 1). With max 45, page 3 gives 40 and is shown
            // directly. Page 4 gives 60, which is past max, so it goes to the last page instead.
            itrx = 20 * (itrx - 1);
            if (itrx > max)
            {
                // Null event args are passed because btnlast_Click does not read them.
                btnlast_Click(btnlast, null);
                return;
            }
            start = itrx;
            FillDBGrid(itrx);
            objstatus();

        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        // The refresh button recounts the rows and goes back to the first page, not just redrawing
        // the current one.
        rcc();
    }
    protected void btnRefx_Click(object sender, ImageClickEventArgs e)
    {
        // This button does the same full recount as btnRefresh.
        rcc();
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
}
