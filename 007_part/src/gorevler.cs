/*
 * Lists the user's tasks twenty at a time in GridView1, with filters for title, two dates,
 * priority, status and a shared-tasks checkbox. On first load the single query value "@" picks a
 * preset from 1 to 7 that pre-fills those controls. preparequery turns the controls into a
 * condition string, which both the count call in rcc and each page fill in FillDgGrid send to the
 * database. The total, the current offset and the preset live in ViewState, so paging handlers
 * only move start and refill, while objstatus keeps the paging buttons in step. Choosing a row
 * opens the detail page with a session-bound hash.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class gorevler : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected TextBox TextBox1;
    protected TextBox TextBox3;
    protected TextBox TextBox4;
    protected DropDownList drpOncelik;
    protected DropDownList drpIslemDrm;
    protected CheckBox chk1x;
    private nsUser.UserInf uinf;
    protected Button btn1x;
    protected Button btn2x;
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnTumu;
    protected Button btnOzel;
    protected Label lblInfo;
    protected HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new System.Web.HttpApplication ApplicationInstance
    {
        get
        { return this.Context.ApplicationInstance; }
    }

    protected GridView GridView1;
    protected Literal status;
    /// <summary>
    /// Total matching rows from the last count; -1 means no count has been taken, which makes
    /// Page_Load call rcc.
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
    /// Zero-based offset of the first shown row, a multiple of 20 except after the clamp in
    /// btnnext_Click.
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
    private int prm
    {
        get
        {
            if (ViewState["prm"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["prm"]);
        }
        set
        {
            ViewState["prm"] = value;
        }
    }

    protected TextBox txtGo;
    protected ImageButton btngo;
    protected ImageButton btnfirst;
    protected ImageButton btnprior;
    protected ImageButton btnnext;
    protected ImageButton btnlast;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        if (!IsPostBack)
        {
            if (Request.QueryString.AllKeys.Length != 1)
                Response.Redirect("timeout.aspx?@=6");
            try
            {
                // A missing key or a value that is not a number within Int16 range throws and
                // redirects.
                prm = Convert.ToInt16(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            using (nsAlnovia.gdba fl = new nsAlnovia.gdba())
            {
                fl.FillObj(ref drpOncelik, "sislemOnceligi", "-----", false);
                fl.FillObj(ref drpIslemDrm, "sislemDurumu", "-----", false);
            }
            if (prm == 1)
            {
                lblInfo.Text = "<b>Tüm görevler listelendi</b>";
            }
            else if (prm == 2)
            {
                lblInfo.Text = "<b>Bugün yapılacak görevler listelendi</b>";
                // Presets 2 and 3 fill the reminder-date box, which preparequery turns into an
                // equality on uyaritarihi.
                TextBox3.Text = DateTime.Now.Date.ToString("dd.MM.yyyy");
            }
            else if (prm == 3)
            {
                lblInfo.Text = "<b>Yarın yapılacak görevler listelendi</b>";
                TextBox3.Text = DateTime.Now.Date.AddDays(1).ToString("dd.MM.yyyy");
            }
            else if (prm == 4)
            {
                // Preset 4 hides the checkbox, dropping its shared filter, and makes preparequery
                // match paylas_u_rid instead of u_rid.
                chk1x.Checked = false; chk1x.Visible = false;
            }
            else if (prm == 5)
            {
                // The added values -2 and -3 are not status ids; preparequery maps both to
                // durum_id below 5.
                drpIslemDrm.Items.Add(new ListItem("Tamamlanmamış Görevler...", "-2"));
                lblInfo.Text = "<b>Paylaştırdığım, tamamlanmamış görevler</b>";
                drpIslemDrm.SelectedValue = "-2";
                chk1x.Checked = true;
            }
            else if (prm == 6)
            {
                drpIslemDrm.Items.Add(new ListItem("Tamamlanmamış Görevler...", "-3"));
                lblInfo.Text = "<b>Paylaştırılmış, tamamlanmamış görevler</b>";
                drpIslemDrm.SelectedValue = "-3";
                chk1x.Checked = true;
            }
            else if (prm == 7)
            {
                lblInfo.Text = "<b>Paylaştırılmış, tamamlanmış görevler</b>";
                drpIslemDrm.SelectedValue = "6";
                chk1x.Checked = true;
            }
            else { lblInfo.Text = ""; }
        }

        if (max == -1)
            rcc();
    }

    private void rcc()
    {
        // Resets the offset before recounting, so a new search always starts at the first page.
        max = -1; start = 0;
        using (nsAlnovia.gdba mq = new nsAlnovia.gdba())
        {
            mq.NewParam("@SCondom", this.preparequery(), "");
            nsAlnovia.ExType exx = mq.ExcQuery("rcgorevler", nsAlnovia.SQLReturnType.UserDefined, 1);
            max = exx.ReturnVal;
        }
        FillDgGrid(0);
        objstatus();
        // Runs after objstatus because objstatus leaves next and last enabled at start 0; with 20
        // rows or fewer every paging button ends up off.
        if (max <= 20)
        {
            btnfirst.Enabled = false; btnprior.Enabled = false; btnnext.Enabled = false; btnlast.Enabled = false; btngo.Enabled = false;
        }
    }

    private string preparequery()
    {
        string mwhere = string.Empty;
        // Single quotes become spaces before the text goes inside the quoted LIKE pattern, and the
        // cleaned text is written back to the box.
        TextBox1.Text = TextBox1.Text.Replace('\'', ' ').Trim();
        // Preset 6 uses the sharer column only while its -3 status stays selected; picking another
        // status falls back to u_rid.
        if (prm == 4 || (prm == 6 && drpIslemDrm.SelectedValue == "-3"))
        {
            mwhere += "(dbo.gorevler.paylas_u_rid = " + uinf.UserID.ToString() + ") ";
        }
        else
        {
            mwhere += "(dbo.gorevler.u_rid = " + uinf.UserID.ToString() + ") ";
        }

        if (TextBox1.Text != "")
            mwhere += "AND (dbo.gorevler.gorevbaslik LIKE '%" + TextBox1.Text + "%') ";

        if (TextBox3.Text != "")
        {
            try
            {
                // Parsed with the current culture and written as yyyy-MM-dd; text that does not
                // parse clears the box and adds no condition.
                mwhere += "AND (dbo.gorevler.uyaritarihi = '" + Convert.ToDateTime(TextBox3.Text).ToString("yyyy-MM-dd") + "') ";
            }
            catch { TextBox3.Text = ""; }
        }

        if (TextBox4.Text != "")
        {
            try
            {
                mwhere += "AND (dbo.gorevler.baslama_trh = '" + Convert.ToDateTime(TextBox4.Text).ToString("yyyy-MM-dd") + "') ";
            }
            catch { TextBox4.Text = ""; }
        }

        if (drpOncelik.SelectedValue != "-1")
        {
            try
            {
                // A value that is not a number resets the list to "-1" and adds no condition.
                mwhere += "AND (dbo.gorevler.oncelik_id = " + Convert.ToInt32(drpOncelik.SelectedValue).ToString() + ") ";
            }
            catch { drpOncelik.SelectedValue = "-1"; }
        }

        if (drpIslemDrm.SelectedValue != "-1")
        {
            try
            {
                if (drpIslemDrm.SelectedValue == "-2" || drpIslemDrm.SelectedValue == "-3")
                {
                    mwhere += "AND (dbo.gorevler.durum_id < 5) ";
                }
                else
                {
                    mwhere += "AND (dbo.gorevler.durum_id = " + Convert.ToInt32(drpIslemDrm.SelectedValue).ToString() + ") ";
                }
            }
            catch { drpIslemDrm.SelectedValue = "-1"; }
        }

        if (chk1x.Visible && chk1x.Checked)
            mwhere += "AND (dbo.gorevler.paylas_u_rid <> -1) ";

        return mwhere;
    }
    /// <summary>
    /// Fetches the page starting at offset iprm, rebuilding the condition from the current control
    /// values on every call.
    /// </summary>
    private void FillDgGrid(int iprm)
    {
        using (nsAlnovia.gdba sq = new nsAlnovia.gdba())
        {
            nsAlnovia.NewSqlParam[] dp={
            new nsAlnovia.NewSqlParam("@SCondom", System.Data.SqlDbType.NVarChar, this.preparequery()),
            new nsAlnovia.NewSqlParam("@srec", System.Data.SqlDbType.Int, iprm)};
            sq.FillObj(ref GridView1, "sgorevler", "", false, dp);
        }
        // The range text always spans 20 rows, so with max 45 and iprm 40 it reads 41 - 60.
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
        if (start - 20 < 0)
        {
            start = 0;
            FillDgGrid(0);
        }
        else
        {
            FillDgGrid(start - 20);
            start -= 20;
        }
        objstatus();

    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // Clamps to the last 20 rows: with max 35 and start 20, 41 exceeds 35, so start becomes 15
        // and rows 16 to 35 show.
        if (start + 20 + 1 > max)
        {
            start = max - 20;
            FillDgGrid(start);
        }
        else
        {
            start += 20;
            FillDgGrid(start);
        }
        objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Offset of the final page: max 45 leaves rem 5 and start 40; max 40 leaves rem 0 and
        // start 20.
        int rem = max % 20;
        if (rem == 0)
            rem = max - 20;
        else
            rem = max - rem;
        start = rem;
        FillDgGrid(start);
        objstatus();
    }
    private void objstatus()
    {
        this.txtGo.Text = "";
        btnfirst.Enabled = true; btnprior.Enabled = true; btnnext.Enabled = true; btnlast.Enabled = true; btngo.Enabled = true;
        // Because of the else-if, only one pair is turned off.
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
        int t = -1;
        try { t = Convert.ToInt32(txtGo.Text); }
        catch { }

        if (t - 1 > -1)
        {
            // Converts the 1-based page number to an offset, so page 3 becomes 40; an offset
            // beyond max jumps to the last page instead.
            t = 20 * (t - 1);
            if (t > max)
            {
                this.btnlast_Click(this.btnlast, null);
                return;
            }
            start = t;
            FillDgGrid(t);
            objstatus();
        }
        else
        {
            // Non-numeric input or a page number below 1 falls back to the first page.
            this.txtGo.Text = "";
            this.btnfirst_Click(this.btnfirst, null);
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            object tmpi = e.CommandArgument;
            if (tmpi != null)
            {
                // The command argument is the task key; the hash ties it to the current session id
                // and a fixed suffix before the redirect.
                string ssha = fscls.ixfx.Str2SHA(tmpi.ToString() + this.uinf.sesID + "*g?=1");
                Response.Redirect("gorevdetay.aspx?@=" + tmpi.ToString() + "&@@=" + ssha);
            }
        }
    }
    protected void btnTumu_Click(object sender, EventArgs e)
    {
        // Clears text and list filters but leaves the checkbox as it is, then recounts.
        TextBox1.Text = ""; TextBox3.Text = ""; TextBox4.Text = "";
        drpIslemDrm.SelectedValue = "-1"; drpOncelik.SelectedValue = "-1";
        lblInfo.Text = "";
        this.rcc();
    }
    protected void btnOzel_Click(object sender, EventArgs e)
    {
        // Recounts with whatever filters are currently entered.
        this.rcc();
    }
}
