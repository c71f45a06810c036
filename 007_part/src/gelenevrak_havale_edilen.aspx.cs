/*
 * Lists records 20 at a time, taken from one of two procedure pairs, with first, prior, next, last
 * and go-to-page navigation. Values that must survive postbacks live in ViewState: prm is the
 * filter, prm2 picks the gegi3 or gegi4 pair, max is the total count and start is the offset. rcc
 * asks the count procedure for a total and shows the first block, and every navigation handler
 * changes start before calling FillDBGrid and then objstatus. RowDataBound adds client-side links
 * whose URLs carry a record id together with a session-bound hash.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class gelenevrak_havale_edilen : System.Web.UI.Page
{
    private short prm
    {
        get
        {
            if (ViewState["prm"] == null) { return -1; }
            else { return Convert.ToInt16(ViewState["prm"]); }
        }
        set
        {
            ViewState["prm"] = value;
        }
    }
    /// <summary>
    /// A value of 0 uses the gegi3 procedures and any other value uses the gegi4 ones. It also
    /// decides the header text of column 6.
    /// </summary>
    private short prm2
    {
        get
        {
            if (ViewState["prm2"] == null) { return 0; }
            else { return Convert.ToInt16(ViewState["prm2"]); }
        }
        set { ViewState["prm2"] = value; }
    }
    private int sbid
    {
        get
        {
            if (ViewState["sbid"] == null) { return -1; }
            else { return Convert.ToInt32(ViewState["sbid"]); }
        }
        set
        {
            ViewState["sbid"] = value;
        }
    }
    /// <summary>
    /// This holds the total returned by the count procedure. A value of -1 means no count is stored
    /// yet, which makes Page_Load call rcc.
    /// </summary>
    private int max
    {
        get
        {
            if (ViewState["max"] == null) { return -1; }
            else { return Convert.ToInt32(ViewState["max"]); }
        }
        set { ViewState["max"] = value; }
    }
    /// <summary>
    /// This is the zero-based offset of the first record shown. The page size is fixed at 20
    /// throughout.
    /// </summary>
    private int start
    {
        get
        {
            if (ViewState["start"] == null) { return 0; }
            else { return Convert.ToInt32(ViewState["start"]); }
        }
        set { ViewState["start"] = value; }
    }

    nsUser.UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        if (!IsPostBack)
        {

            #region Querystring
            string[] qrki;
            qrki = Request.QueryString.AllKeys;
            // The query string must carry exactly one key, read under the name @. A single key
            // with another name yields null, which Convert.ToInt16 turns into 0. Any other key
            // count, or a value that cannot be parsed, falls back to 2.
            if (qrki != null)
            {
                if (qrki.Length == 1)
                {
                    try
                    {
                        prm = Convert.ToInt16(Request.QueryString["@"]);
                    }
                    catch
                    {
                        prm = 2;
                    }
                }
                else
                {
                    prm = 2;
                }
            }
            else
            {
                prm = 2;
            }

            #endregion
            drpDurum.SelectedValue = prm.ToString();

        }
        // This runs on each request until max is stored, so later postbacks reuse the count kept
        // in ViewState.
        if (max == -1) { rcc(); }
    }

    /// <summary>
    /// Recounts and restarts at the first page. It resets max and start, reads the count
    /// procedure's return value, fills rows from 0 and refreshes the buttons. When max is 20 or
    /// fewer, all five navigation buttons are turned off after objstatus has run, overriding it;
    /// for example, max 15 leaves a single page.
    /// </summary>
    private void rcc()
    {
        gw1.SelectedIndex = -1;

        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            this.max = -1;
            this.start = 0;
            g.NewParam("@urid", uinf.UserID);
            g.NewParam("@otp", prm);
            nsAlnovia.ExType e1;
            if (prm2 == 0)
            {
                e1 = g.ExcQuery("rcHavale_gegi3", nsAlnovia.SQLReturnType.ReturnVal);
            }
            else
            {
                e1 = g.ExcQuery("rcHavale_gegi4", nsAlnovia.SQLReturnType.ReturnVal);
            }
            this.max = e1.ReturnVal;
        }

        FillDBGrid(0);
        objstatus();

        if (max <= 20)
        {
            this.btnfirst.Enabled = false;
            this.btnprior.Enabled = false;
            this.btnnext.Enabled = false;
            this.btnlast.Enabled = false;
            this.btngo.Enabled = false;
        }
    }
    private void FillDBGrid(int iprm)
    {
        gw1.SelectedIndex = -1;
        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            nsAlnovia.NewSqlParam[] nsPrm;
            nsPrm = new nsAlnovia.NewSqlParam[3] {
                new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int	,uinf.UserID),
                new nsAlnovia.NewSqlParam("@otp", SqlDbType.SmallInt	,prm),
                new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int	,iprm) 
            };

            if (prm2 == 0)
            {
                g.FillObj<GridView>(ref gw1, "sHavale_gegi3", "", false, nsPrm);
            }
            else
            {
                g.FillObj<GridView>(ref gw1, "sHavale_gegi4", "", false, nsPrm);
            }
        }
        if (gw1.HeaderRow != null)
        {
            if (prm2 == 0)
            {
                gw1.HeaderRow.Cells[6].Text = "Onaycı Kullanıcı";
            }
            else
            {
                gw1.HeaderRow.Cells[6].Text = "Gönderen Kullanıcı";
            }
        }

        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 20).ToString() + "</strong>";
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        this.start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {

        // Steps back 20 and clamps at 0. For example, start 10 goes to 0 and start 40 goes to 20.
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
        // A further step that would pass max jumps to max-20 instead, so the last 20 records show.
        // For example, with max 45 and start 20, 41 is not above 45, so start becomes 40.
        if ((start + 20 + 1) > max)
        {
            start = max - 20; FillDBGrid(start);
        }
        else
        {
            start += 20; FillDBGrid(start);
        }
        objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Finds the start of the last block on a 20-record boundary. Max 45 leaves 45 % 20 = 5, so
        // start is 40; max 60 leaves 0, so start is also 40.
        int i = max % 20;

        if (i == 0)
        {
            i = max - 20;
        }
        else
        {
            i = max - i;
        }
        start = i;
        FillDBGrid(start);
        objstatus();
    }
    /// <summary>
    /// Clears the page box, enables every button, then disables first and prior on the first block,
    /// or else next and last once the block reaches max. The two checks are exclusive, so on a
    /// single page only first and prior are turned off here.
    /// </summary>
    private void objstatus()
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
        else if ((start + 20) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {

        // The page number in txtGo is 1-based, and text that does not parse keeps -1 and leads to
        // the first page. Page 3 gives offset 20 * 2 = 40. An offset beyond max shows the last
        // page instead.
        int i = -1;
        try
        {
            i = Convert.ToInt32(txtGo.Text);
        }
        catch
        {
        }
        if (i - 1 > -1)
        {
            i = 20 * (i - 1);
            if (i > max) { btnlast_Click(this.btnlast, null); return; }
            start = i;
            FillDBGrid(i);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(this.btnfirst, null);
        }
    }
    /// <summary>
    /// Both this handler and the refresh button rerun rcc, so the count and the first block are
    /// read again.
    /// </summary>
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
    /// <summary>
    /// A new filter value restarts from a fresh count. A value that cannot be parsed becomes 0.
    /// </summary>
    protected void drpDurum_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            prm = Convert.ToInt16(drpDurum.SelectedValue);
        }
        catch
        {
            prm = 0;
        }

        rcc();
    }
    /// <summary>
    /// For each data row, adds onclick handlers to the flOnay and flGoster images. Each URL pairs a
    /// record id with a hash built from that id, the session id and a fixed suffix, so the link is
    /// tied to the current session.
    /// </summary>
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object o2 = System.Web.UI.DataBinder.Eval(e.Row.DataItem, "geEvrakID");
            object o3 = System.Web.UI.DataBinder.Eval(e.Row.DataItem, "gehid1");

            HtmlImage f1 = e.Row.Cells[1].FindControl("flOnay") as HtmlImage;
            HtmlImage f2 = e.Row.Cells[0].FindControl("flGoster") as HtmlImage;
            if (o3 != null && f1 != null)
            {
                f1.Attributes.Add("onclick", "javascript:WHavaleDty('" + o3.ToString() + "&@@=" + fscls.ixfx.Str2SHA(o3.ToString() + uinf.sesID + "h_8*G") + "')");
            }
            if (o2 != null && f2 != null)
            {

                f2.Attributes.Add("onclick", "javascript:OpenPageGeEvrak('gelenevrak_detay.aspx?@=" + o2.ToString() + "&@@=" + fscls.ixfx.Str2SHA(o2.ToString() + uinf.sesID + "Ge@9_x01") + "')");

            }
        }
    }

    /// <summary>
    /// Changing the procedure pair reparses prm2, using 0 when parsing fails, and then recounts
    /// through rcc.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            prm2 = Convert.ToInt16(DropDownList1.SelectedValue);
        }
        catch
        {
            prm2 = 0;
        }

        rcc();

    }
}
