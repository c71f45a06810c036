/*
 * Shows the current user's newly arrived documents twenty at a time as clickable HTML rows, with
 * first, previous, next, last and go-to-page buttons. The total count is fetched into max and the
 * current offset kept in start, both in ViewState along with prmt, which is read from the query
 * string on first load. rcc recounts and shows the first page. Each paging handler sets start,
 * calls FillDBGrid with that offset, and then calls objstatus to enable or disable the buttons.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class gelenevrak_yeni_gelen : System.Web.UI.Page
{
    /// <summary>
    /// Total record count set by rcc; -1 means not loaded yet and makes Page_Load call rcc.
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
    /// Zero-based offset of the first record on screen.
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
    
    /// <summary>
    /// Value of the "@" query key, passed to both procedures; it defaults to 1 when unset.
    /// </summary>
    private short prmt
    {
        get
        {
            if (ViewState["prmt"] == null)
                return 1;
            else return Convert.ToInt16(ViewState["prmt"]);
        }
        set
        {
            ViewState["prmt"] = value;
        }
    }

    private nsUser.UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        if (!IsPostBack)
        { //Form ilk kez acildiginda
            if (!Request.QueryString.HasKeys())
            { 
                Response.Redirect("timeout.aspx?@=25");
                return;
            }

            if (Request.QueryString["@"] == null)
            { 
                Response.Redirect("timeout.aspx?@=17");
                return;
            }
            else
            {
                try
                {
                    // A value that will not convert becomes -1 and is rejected below; a literal -1
                    // in the query string is rejected the same way.
                    prmt = Convert.ToInt16(Request.QueryString["@"]);
                }
                catch { prmt = -1; }

                if (prmt == -1)
                {
                    Response.Redirect("timeout.aspx?@=7");
                    return;
                }
            }
        }
        // Runs on first load and on any postback where max is still -1.
        if (max==-1) rcc(); 
    }

    /// <summary>
    /// Gelen evraklari cekip formu dolduruyor
    /// </summary>
    private void rcc()
    {
        dvRecList.InnerHtml = "";
        
        using (nsAlnovia.gdba Adp = new nsAlnovia.gdba())
        {
            // Reset so that a refresh starts over on the first page.
            max = -1; start = 0;

            Adp.NewParam("@toxid", uinf.UserID, "");
            Adp.NewParam("@prmt", prmt, "");
            // The procedure gives the record count as its return value.
            nsAlnovia.ExType rex = Adp.ExcQuery("rcYenigelenler2", nsAlnovia.SQLReturnType.ExQueryVal, (short)1);
            max = rex.ReturnVal;
        }
        FillDBGrid(0);
        // objstatus enables all buttons first, so the block below must come after it to turn them
        // off again when there are 20 or fewer records.
        objstatus();

        if (max <= 20)
        {
            btnfirst.Enabled = false; btnprior.Enabled = false;
            btnnext.Enabled = false; btnlast.Enabled = false;
            btngo.Enabled = false;

            if (max == 0) dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
    }

    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (nsAlnovia.gdba Adp = new nsAlnovia.gdba())
        {
            System.Data.DataTable idt = new System.Data.DataTable();
            Adp.FillObj(ref idt, "sYenigelenler2", "", false,
                new nsAlnovia.NewSqlParam("@toxid", SqlDbType.Int, uinf.UserID),
                new nsAlnovia.NewSqlParam("@prmt", SqlDbType.SmallInt, prmt),
                new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));
            // In each row, column 1 is the document id, column 3 the date, and columns 2 and 4 are
            // text that is HTML-encoded before it is added.
            if (idt != null && idt.Rows.Count > 0)
            {
                bool cls = false;
                string adrss;
                foreach (DataRow row in idt.Rows)
                {
                    // The link carries the id and a hash of the id, session id and a constant.
                    adrss = "evrak_gelen2gelen.aspx?@=" + row[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(row[1].ToString() + uinf.sesID + "*R1_x3");

                    // cls flips on each row, so the rows alternate between the two CSS classes.
                    if (cls == false)
                    {
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + adrss + "');\">" +
                            nsStcCls.StcCls.prepareDate(row[3], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(row[2].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(row[4].ToString()) + "</span>";
                        cls = true;
                    }
                    else
                    {
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + adrss + "');\">" +
                            nsStcCls.StcCls.prepareDate(row[3], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(row[2].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(row[4].ToString()) + "</span>";
                        cls = false;
                    }
                }
            }
            else
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
        
        // Shows the total and the range; for example, max 45 and iprm 20 give "45 [21 - 40]". The
        // upper end is iprm + 20 whatever max is.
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
        // From start 10 this goes to 0 rather than to -10.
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
        // Moving past the end clamps to the last 20 records; with max 45 and start 40, 61 > 45, so
        // start becomes 25 and records 26 to 45 are shown.
        if ((start + 20 + 1) > max)
        {
            start = (max - 20);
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
        // The last-page offset is the largest multiple of 20 below max: max 45 gives 40, and max
        // 40 gives 20.
        int iprm = max % 20;
        if (iprm == 0)
            iprm = max - 20;
        else
            iprm = max - iprm;

        start = iprm;
        FillDBGrid(start);
        objstatus();
    }

    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true; btnprior.Enabled = true;
        btnnext.Enabled = true; btnlast.Enabled = true; btngo.Enabled = true;
        // On the first page, next and last stay enabled here; rcc turns them off when max is 20 or
        // less.
        if (start == 0)
        {
            btnfirst.Enabled = false; btnprior.Enabled = false;
            return;
        }

        // Next and last are turned off once the page reaches the end, for example start 40 with
        // max 45.
        if ((start + 20) >= max)
        {
            btnnext.Enabled = false; btnlast.Enabled = false;
        }
    }

    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int i = -1;
        try
        {
            // Non-numeric input leaves i at -1.
            i = Convert.ToInt32(txtGo.Text);
        }
        catch { }

        // The box takes a 1-based page number, so page 3 gives offset 40. An offset above max goes
        // to the last page, and zero, negative or invalid input goes to the first.
        if ((i - 1) > -1)
        {
            i = 20 * (i - 1);
            if (i > max) { btnlast_Click(btnlast, null); return; }
            start = i;
            FillDBGrid(i);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null); return;
        }
    }

    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        // Recounts the records and returns to the first page.
        rcc();
    }
}
