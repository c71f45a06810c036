/*
 * Pages through a per-user document list twenty rows at a time, with first, previous, next, last
 * and go-to-page controls. Entry needs a session and the enter permission registered for
 * gidenevrak.aspx. The total count (max) and the current offset (start) live in view state, and
 * max of -1 means "not counted yet". In that case Page_Load calls rcc to count and show the first
 * page, and the refresh button forces the same. Every navigation handler sets start, refills the
 * grid from that offset and calls objstatus to enable or disable the buttons.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;
using nsUser;
using nsTmpTbl;
using nsStcCls;
using nsEnm;
using fscls;

public class evrak_onaylanmis_giden : System.Web.UI.Page
{
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnyenile;
    protected GridView gw1;
    protected Literal status;
    protected TextBox txtGo;
    protected ImageButton btngo;
    protected ImageButton btnfirst;
    protected ImageButton btnprior;
    protected ImageButton btnnext;
    protected ImageButton btnlast;
    protected HtmlForm form1;

    UserInf uinf;
    PagePermission2User pp2u;

    private short prm
    {
        set { ViewState["prm"] = value; }
        get
        {
            object l_r = ViewState["prm"];
            if (l_r != null) return Convert.ToInt16(l_r);
            else return -1;
        }
    }
    /// <summary>
    /// Total row count returned by rcOnayBekleyenler4. It is -1 until counted or after a refresh
    /// resets it.
    /// </summary>
    private int max
    {
        set { ViewState["max"] = value; }
        get
        {
            object r = ViewState["max"];
            if (r != null) return Convert.ToInt32(r);
            else return -1;
        }
    }

    /// <summary>
    /// Zero-based offset of the first row shown. It reads 0 when unset.
    /// </summary>
    private int start
    {
        set { ViewState["start"] = value; }
        get
        {
            object r = ViewState["start"];
            if (r != null) return Convert.ToInt32(r);
            else return 0;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx"); // invalid user access
        }
        PgScrt ops = new PgScrt();
        pp2u = ops.getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        // Because max persists in view state, this runs on the first request only, unless
        // something resets max. Ordinary postbacks keep the current page.
        if (max == -1)
        {
            rcc();
        }
    }
    private void rcc()
    {
        max = -1;
        start = 0;
        ExType exc;
        using (gdba db = new gdba())
        {
            db.NewParam("@usrid", uinf.UserID);
            exc = db.ExcQuery("rcOnayBekleyenler4", SQLReturnType.integer, 1);
            max = exc.ReturnVal;
        }
        FillDBGrid(0);
        objstatus();
        // With 20 or fewer rows a single page holds everything. objstatus has just enabled the
        // buttons, so they are all turned off again here.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
            return;
        }
    }
    private void FillDBGrid(int iprm)
    {
        gw1.SelectedIndex = -1;
        using (gdba db = new gdba())
        {
            db.FillObj(ref gw1, "sOnayBekleyenler4", "", false, new NewSqlParam[] { new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@srec", SqlDbType.Int, iprm) });
        }
        // The range text always assumes a full page of 20. At offset 40 it shows "41 - 60" even
        // when only 45 rows exist.
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1) + "</strong> - <strong>" + (iprm + 20) + "</strong>";
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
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
            start -= 20;
        }
        objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // Example with max 45: from start 20, 20+21=41 is not above 45, so start becomes 40. From
        // start 40, 61 is above 45, so start becomes 45-20=25.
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
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Example: max 45 gives remainder 5, so start is 40 (rows 41-45). Max 40 gives remainder
        // 0, so start is 20 (rows 21-40).
        int l_tmp = max % 20;
        if (l_tmp == 0)
        {
            l_tmp = max - 20;
        }
        else
        {
            l_tmp = max - l_tmp;
        }
        start = l_tmp;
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
        // Because this is an else-if, next and last stay enabled on a first page that is also the
        // last one. rcc disables them separately when max is 20 or less.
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
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int indx = -1;
        try
        {
            // Empty or non-numeric input leaves indx at -1, which falls through to the first page.
            indx = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        if (indx - 1 > -1)
        {
            // Converts a 1-based page number to an offset: page 3 gives 40. A result past max,
            // such as page 5 with max 45 giving 80, jumps to the last page instead.
            indx = 20 * (indx - 1);
            if (indx > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = indx;
            FillDBGrid(indx);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
            return;
        }
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        max = -1;
        rcc();
    }
    protected void grdListe_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object oprm1 = DataBinder.Eval(e.Row.DataItem, "giEvrakID");
            HtmlImage indImg = e.Row.Cells[0].FindControl("flGoster") as HtmlImage;
            if (oprm1 != null && indImg != null)
            {
                // Each data row's image opens the detail page, passing giEvrakID and a SHA of that
                // id, the session id and a fixed suffix. This is the same id-plus-hash link form
                // the other pages here check.
                indImg.Attributes.Add("onclick", "javascript:OpenPageGiEvrak('gidenevrak_detay.aspx?@=" + oprm1.ToString() + "&@@=" + ixfx.Str2SHA(oprm1.ToString() + uinf.sesID + "Gi_9@0x1") + "')");
            }
        }
    }
}
