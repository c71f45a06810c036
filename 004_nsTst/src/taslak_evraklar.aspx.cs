/*
 * Lists the current user's draft documents in pages of 20 rows and opens a chosen draft in the
 * editor through a hashed link. The list type, total count (max) and page offset (start) are kept
 * in ViewState. rcc counts the rows and loads the first page, FillDBGrid fetches one page at an
 * offset, and objstatus sets which navigation buttons are enabled. List type 3 uses gw2 and its
 * own procedures with @Okundu set; every other type uses gw1, filtered by @TaslakDrm.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class taslak_evrak : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    private short prm
    {
        set { this.ViewState["prm"] = value; }
        get { return this.ViewState["prm"] == null ? (short)-1 : Convert.ToInt16(this.ViewState["prm"]); }
    }
    /// <summary>
    /// Total row count from the count procedure; -1 means not counted yet, which makes Page_Load
    /// run rcc.
    /// </summary>
    private int max
    {
        set { this.ViewState["max"] = value; }
        get { return this.ViewState["max"] == null ? -1 : Convert.ToInt32(this.ViewState["max"]); }
    }
    /// <summary>
    /// Zero-based offset of the first row on the current page.
    /// </summary>
    private int start
    {
        set { this.ViewState["start"] = value; }
        get { return this.ViewState["start"] == null ? 0 : Convert.ToInt32(this.ViewState["start"]); }
    }
    private short Listetr
    {
        set { this.ViewState["Listetr"] = value; }
        get { return this.ViewState["Listetr"] == null ? (short)-1 : Convert.ToInt16(this.ViewState["Listetr"]); }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        this.pp2u = (new nsUser.PgScrt()).getPagePermissions("taslak_evrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!this.pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            Listetr = (short)0;
        }

        // max is only -1 before the first count, so the list is not reloaded on every postback.
        if (max == -1)
        {
            rcc();
        }
    }
    /// <summary>
    /// Resets paging, counts the rows for the current list type, shows the first page and then sets
    /// the buttons.
    /// </summary>
    private void rcc()
    {
        btnfirst.Enabled = false;
        btnprior.Enabled = false;
        btnnext.Enabled = false;
        btnlast.Enabled = false;
        start = 0;
        max = -1;
        
        gw1.DataSource = null;
        gw1.DataBind();
        nsAlnovia.gdba g = new nsAlnovia.gdba();
        max = -1;
        start = 0;
        g.ClearParams();
        nsAlnovia.ExType et;
        if (Listetr == 3)
        {
            g.NewParam("@usrID", uinf.UserID, "");
            g.NewParam("@Okundu", true, "");
            et = g.ExcQuery("rcTaslakEvrak2", nsAlnovia.SQLReturnType.True);
        }
        else
        {
            g.NewParam("@usrID", uinf.UserID, "");
            g.NewParam("@TaslakDrm", Listetr, "");
            et = g.ExcQuery("rcTaslakEvrak", nsAlnovia.SQLReturnType.True);
        }
        
        max = et.ReturnVal;
        g.Dispose();
        FillDBGrid(0);
        objstatus();

        // With 20 rows or fewer everything fits on one page, so all navigation is disabled,
        // overriding objstatus.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
        }
    }
    private void FillDBGrid(int iprm)
    {
        gw1.SelectedIndex = -1;

        using (nsAlnovia.gdba b = new nsAlnovia.gdba())
        {
            if (Listetr == 3)
            {
                b.FillObj(ref gw2,"sTaslakEvrak2", "", false,
                    new nsAlnovia.NewSqlParam("@usrID", System.Data.SqlDbType.Int, uinf.UserID),
                    new nsAlnovia.NewSqlParam("@Okundu", System.Data.SqlDbType.Bit, true),
                    new nsAlnovia.NewSqlParam("@srec", System.Data.SqlDbType.Int, iprm));
            }
            else
            {
            b.FillObj(ref gw1,"sTaslakEvrak", "", false
                ,new nsAlnovia.NewSqlParam("@usrID", System.Data.SqlDbType.Int,uinf.UserID),
                new nsAlnovia.NewSqlParam("@TaslakDrm", System.Data.SqlDbType.SmallInt,Listetr),
                new nsAlnovia.NewSqlParam("@srec", System.Data.SqlDbType.Int,iprm));
            }
        }
        
        // The range text assumes a full page; for example an offset of 40 shows "41 - 60" even
        // when fewer rows come back.
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>"
            + ", Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong>"
            + " - <strong>" + (iprm + 20).ToString() + "</strong>";
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        if (start - 20 < 0)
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
    /// <summary>
    /// Past the end, the offset is pulled back to the last 20 rows; for example with max 45 and
    /// start 40, 61 &gt; 45 gives start 25.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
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
        //Son sayfada listelenen kayıtları göstermek için kullanılıyor. Burada sorun yok
        int o = max % 20;
        if (o == 0)
        {
            o = max - 20;
        }
        else
        {
            o = max - (o);
        }

        start = o;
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
        // Only one pair is disabled: on the first page the next and last buttons stay enabled even
        // when there is just one page.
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
        int x=-1;
        try
        {
            // Input that does not parse leaves x at -1, which falls through to the first page.
            x = Convert.ToInt32(txtGo.Text);
        }
        catch
        {}
        if (x -1 > -1)
        {
            // Page numbers start at 1; page 3 becomes offset 40, and an offset beyond max jumps to
            // the last page.
            x = 20 * (x - 1);
            if (x > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = x;
            FillDBGrid(x);
            objstatus();
            return;
        }
        txtGo.Text = "";
        btnfirst_Click(btnfirst, null);
    }
    protected void drpListeTur_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            Listetr = Convert.ToInt16(drpListeTur.SelectedValue);
        }
        catch
        {
            Listetr = -1;
        }
        // Type 3 is shown in gw2 and all others in gw1; rcc then recounts from the first page.
        if (Listetr == 3)
        {
            gw1.Visible = false;
            gw2.Visible = true;        
        }
        else
        {
            gw1.Visible = true;
            gw2.Visible = false;        
        }
        rcc();
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
    protected void gw1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object vl1 = e.CommandArgument;
        if (vl1 != null && e.CommandName == "edt")
        {
            // The editor gets the draft id and a hash of that id with the session id and a fixed
            // suffix; gw2 builds the same link.
            Response.Redirect("taslak_evrak_yeni.aspx?@=" + vl1.ToString() + "&@@=" + fscls.ixfx.Str2SHA(vl1.ToString() + uinf.sesID + "t=E" + "*" + "8"));
        }
    }
    protected void gw2_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object vl1 = e.CommandArgument;
        if (vl1 != null && e.CommandName == "edt")
        {
            Response.Redirect("taslak_evrak_yeni.aspx?@=" + vl1.ToString() + "&@@=" + fscls.ixfx.Str2SHA(vl1.ToString() + uinf.sesID + "t=E" + "*" + "8"));
        }
    }
}
