/*
 * Lists the institution's active announcements twenty at a time, with paging done in the database:
 * one query returns the total and another returns a page from a row offset. The total (max) and
 * the current offset (start) live in ViewState so they survive postbacks. Page_Load restores them
 * and runs rcc only when no total is stored yet. Each navigation handler computes an offset, binds
 * that page and saves the offset, then calls objstatus to enable or disable the paging buttons.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsAlnovia;
using fscls;

public partial class duyurular_tum : System.Web.UI.Page
{
    /// <summary>
    /// Used only by rcc, where it is created on demand and disposed after the count; FillDgGrid
    /// opens its own local instance.
    /// </summary>
    gdba edbs;
    UserInf uinf;
    int max;
    int start;

    protected void Page_Load(object sender, EventArgs e)
    {

        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        lblerr.Text = "&nbsp;";

        if (ViewState["start"] != null)
            start = Convert.ToInt32(ViewState["start"]);
        else
            start = 0;

        if (ViewState["max"] != null)
            max = Convert.ToInt32(ViewState["max"]);
        else
        {
            rcc();
        }
    }

    void rcc()
    {
        if (edbs == null)
            edbs = new gdba();

        max = -1;
        edbs.ClearParams();
        edbs.NewParam("@kurum_ID", uinf.KurumID);
        edbs.NewParam("@AllDuyuru", false);
        // The count procedure's return value is taken as the total number of announcements.
        ExType extp = edbs.ExcQuery("rcduyurular", SQLReturnType.Integer);
        max = extp.ReturnVal;
        edbs.Dispose();

        ViewState["max"] = max;

        FillDgGrid(0);
        objstatus();

        // objstatus has already run, and its else-if leaves next and last enabled at offset 0. So
        // with 20 or fewer records this block disables every paging control, go included.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;

            if (max == 0)
                lblerr.Text = "Kayıt bulunamadı.";
        }
    }

    void FillDgGrid(int iprm)
    {
        using (gdba edbs = new gdba())
        {
            edbs.FillObj<GridView>(ref GridView1,
                "sduyurular2",
                "",
                false,
                new NewSqlParam("@kurum_ID", SqlDbType.Int, uinf.KurumID),
                new NewSqlParam("@iptal", SqlDbType.Bit, false),
                new NewSqlParam("@iprm", SqlDbType.Int, iprm)
                );
        }
        // The range is always offset+1 to offset+20; offset 20 shows "21 - 40".
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1) + "</strong> - <strong>" + (iprm + 20) + "</strong>";
    }

    protected void btnfirst_Click(object sender, EventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        ViewState["start"] = 0;
        objstatus();
    }
    protected void btnprior_Click(object sender, EventArgs e)
    {
        // Stepping back from an offset below 20 lands on the first page rather than a negative
        // offset.
        if (start - 20 < 0)
        {
            start = 0;
            FillDgGrid(0);
            ViewState["start"] = 0;
        }
        else
        {
            FillDgGrid(start - 20);
            start = start - 20;
            ViewState["start"] = start;
        }

        objstatus();
    }
    protected void btnnext_Click(object sender, EventArgs e)
    {
        // If a full step would pass the total, the window becomes the last 20 rows, starting at
        // max - 20; start 20 with max 35 gives start 15, showing rows 16-35.
        if (start + 20 + 1 > max)
        {
            start = max - 20;
            this.FillDgGrid(start);
            ViewState["start"] = start;
        }
        else
        {
            this.FillDgGrid(start + 20);
            start = start + 20;
            ViewState["start"] = start;
        }

        objstatus();
    }
    protected void btnlast_Click(object sender, EventArgs e)
    {
        // The last window is the final 20 rows, not a multiple of 20: max 45 gives start 25.
        start = max - 20;
        this.FillDgGrid(start);
        ViewState["start"] = start;

        objstatus();
    }

    void objstatus()
    {
        txtGo.Text = "";

        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;

        // Only one branch can apply, so at offset 0 only first and prior are disabled.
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
        int i = -1;

        try
        {
            i = Convert.ToInt32(txtGo.Text);
        }
        catch { }

        // Page n maps to offset 20*(n-1), so page 3 is offset 40. An offset above max goes to the
        // last window, and empty, non-numeric or below-1 input falls back to the first page.
        if (i - 1 > -1)
        {
            i = 20 * (i - 1);
            if (i > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            else
            {
                this.FillDgGrid(i);
                start = i;
                ViewState["start"] = i;
            }
            this.objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void GridView1_RowCommand(Object sender, GridViewCommandEventArgs e)
    {
        // The redirect carries the announcement id and a hash of the id, the session id and a
        // fixed suffix, so the hash value depends on the current session.
        if (e.CommandName == "sec" && e.CommandArgument != null)
            Response.Redirect("duyurudetaygoster.aspx?@=" + e.CommandArgument.ToString() + "&@@=" + ixfx.Str2SHA(e.CommandArgument.ToString() + uinf.sesID + "+n?c*"));
    }
}
