/*
 * Shows a paged GridView of email records, twenty rows per page, to a signed-in user who passes a
 * page permission check. On the first request the configuration id is looked up once with the
 * user's sb_ID; rcc then asks the database for the total used as max and fills the first page. The
 * max, start and cnfId values live in ViewState, so they survive postbacks and every navigation
 * handler reads and updates the same offset. Each handler moves start, calls FillDgGrid with the
 * new offset and then objstatus to enable or disable the paging buttons.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsUser;
using System.Xml.XPath;
using System.Xml.Xsl;
using nsStcCls;
using nsAlnovia;

public partial class email_giden : System.Web.UI.Page
{
    /// <summary>
    /// Filled again on every request by Page_Load and not kept in ViewState.
    /// </summary>
    private UserInf uinf =null;
    private nsTmpTbl.PagePermission2User pp2u = null;

    /// <summary>
    /// Total returned by the count query in rcc; -1 means not yet loaded, which makes Page_Load
    /// call rcc.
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
        set
        {
            ViewState["max"] = value;
        }
    }
    /// <summary>
    /// Zero-based row offset of the page now shown; 0 when ViewState holds none.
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
        set
        {
            ViewState["start"] = value;
        }
    }
    /// <summary>
    /// Defaults to 1 until Page_Load stores the looked-up id on the first request.
    /// </summary>
    private int cnfId
    {
        get
        {
            if (ViewState["cnfId"] == null)
            {
                return 1;
            }
            else
            {
                return Convert.ToInt32(ViewState["cnfId"]);
            }
        }
        set
        {
            ViewState["cnfId"] = value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        pp2u = new PgScrt().getPagePermissions("email_giden.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        lblerrr.Text = "";
        // The id is fetched only on the first request; postbacks reuse the copy in ViewState.
        if (!IsPostBack)
        {
            using (gdba g = new gdba())
            {
                g.NewParam("@sbId", uinf.sb_ID, "");
                ExType ext = g.ExcQuery("cSmsEmailCnf2", SQLReturnType.RETURN_VALUE_INT);
                cnfId = ext.ReturnVal;
            }
        }

        // max is -1 only before the first rcc, so postbacks keep the current page instead of
        // querying again.
        if (max == -1)
            rcc();

    }

    private void rcc()
    {

        // Resetting both values first means every refresh returns to the first page.
        max = -1;
        start = 0;
        using (gdba g = new gdba())
        {
            g.NewParam("@recdisable", false, "");
            g.NewParam("@emlOk", true, "");
            g.NewParam("@cnfId", cnfId, "");

            // The integer return value of this query becomes max and bounds all the paging
            // arithmetic below.
            ExType ext = g.ExcQuery("rcSmsEmail2Email", SQLReturnType.RETURN_VALUE_INT);
            max = ext.ReturnVal;
        }

        FillDgGrid(0);
        objstatus();

        // This runs after objstatus, which leaves next and last enabled when start is 0, so with
        // twenty rows or fewer this is what disables every button.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
        }
    }

    private void FillDgGrid(int iprm)
    {

        nsAlnovia.NewSqlParam[] p = null;

        using (gdba g = new gdba())
        {
            // Uses the same filter values as the count query in rcc, plus iprm as the row offset
            // of the page to show.
            p = new NewSqlParam[]{
                    new NewSqlParam("@recdisable", SqlDbType.Bit, false),
                    new NewSqlParam("@emlOk", SqlDbType.Bit, true),
                    new NewSqlParam("@cnfId", SqlDbType.Int, cnfId),
                    new NewSqlParam("@iprm", SqlDbType.Int, iprm)
        };

            g.FillObj<GridView>(ref GridView1, "sSmsEmail2Email", "", false, p);
        }
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {

        // Clamps to the first page when stepping back twenty would go below zero; start 15 gives
        // 0.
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
        // With start 20 and max 45, 41 is not above 45, so start becomes 40; otherwise start is
        // set to max minus 20.
        if (start + 20 + 1 > max)
        {
            start = max - 20;
            FillDgGrid(start);
        }
        else
        {
            FillDgGrid(start + 20);
            start = start + 20;
        }
        objstatus();


    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {

        // Offset of the final page: max 45 leaves remainder 5, so start is 40; max 40 leaves 0, so
        // start is 20 and the last page is full.
        int startx = max % 20;
        if (startx == 0)
            startx = max - 20;
        else startx = max - startx;
        start = startx;
        FillDgGrid(start);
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

        // On the first page the return skips the check for next and last, so those stay enabled.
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
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int sayi = -1;
        // Text that is not a number leaves sayi at -1, which sends the user to the first page.
        try
        {
            sayi = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        if (sayi - 1 > -1)
        {
            // Page numbers start at 1, so page 3 becomes offset 40; an offset at or past max jumps
            // to the last page instead.
            sayi = 20 * (sayi - 1);
            if (sayi >= max)
            {
                btnlast_Click(btnlast, null);
                return;
            }

            FillDgGrid(sayi);
            start = sayi;
            objstatus();

        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    /// <summary>
    /// Both handlers recount the rows and go back to the first page.
    /// </summary>
    protected void drpListeTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
}
