/*
 * Lists the current user's pending transfer ("havale") records in pages of 20, written as HTML
 * spans into dvRecList. Clicking a span calls the client function GoIFrame with a hashed link to
 * evrak_havale_onayla2.aspx. rcc gets the total from "rcgeHavale", resets the page to the start
 * and shows the first page. FillDBGrid loads 20 rows from "sgeHavale" starting at a row offset.
 * The navigation handlers change the ViewState offset "start", call FillDBGrid and then call
 * objstatus to switch the buttons. max and start live in ViewState, so paging survives postbacks
 * without counting again.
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
using nsAlnovia;
using nsUser;
using fscls;
using System.Web.Profile;
using TSplitter;

public partial class evrak_havale_onayla : System.Web.UI.Page
{
    private UserInf uinf;

    private short prm
    {
        get { if (ViewState["prm"] == null) { return -1; } else { return Convert.ToInt16(ViewState["prm"]); } }
        set { ViewState["prm"] = value; }
    }
    /// <summary>
    /// The total record count; it stays -1 until rcc has counted, and Page_Load treats -1 as "not
    /// counted yet".
    /// </summary>
    private int max
    {
        get { if (ViewState["max"] == null) { return -1; } else { return Convert.ToInt32(ViewState["max"]); } }
        set { ViewState["max"] = value; }
    }
    private int start
    {
        get { if (ViewState["start"] == null) { return 0; } else { return Convert.ToInt32(ViewState["start"]); } }
        set { ViewState["start"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // A postback finds max already in ViewState and skips the recount; the refresh buttons
        // call rcc explicitly.
        if (max == -1)
        {
            rcc();
        }
    }

    private void rcc()
    {
        gdba cgdba = new gdba();
        max = -1;
        start = 0;

        cgdba.ClearParams();
        cgdba.NewParam("@otp", 1, "");
        cgdba.NewParam("@usrid", uinf.UserID, "");

        ExType csqlex = cgdba.ExcQuery("rcgeHavale", SQLReturnType.Scalar);

        max = csqlex.ReturnVal;
        cgdba.Dispose();
        FillDBGrid(0);
        objstatus();

        // This must run after objstatus, which enables every button; with 20 records or fewer,
        // only one page exists.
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

        using (gdba cgdba = new gdba())
        {
            DataTable dt = new DataTable();
            NewSqlParam[] ps = { new NewSqlParam("@otp", SqlDbType.SmallInt, 1),
                                 new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                                 new NewSqlParam("@srec", SqlDbType.Int, iprm)};
            cgdba.FillObj(ref dt, "sgeHavale", "", false, ps);

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                // The xfl flag alternates between srowLeftMenu1 and srowLeftMenu2 so that rows
                // stripe.
                bool xfl = false;
                string ifrm_src = "", ext = "";

                foreach (DataRow dr in dt.Rows)
                {
                    // Column 4 is the record key; its link hash combines the key, the session id
                    // and a suffix.
                    ifrm_src = "evrak_havale_onayla2.aspx?@=" + dr[4].ToString() + "&@@=" + ixfx.Str2SHA(dr[4].ToString() + uinf.sesID + "_t1M9");
                    // A value of "0" in column 8 gives no prefix; any other value prefixes
                    // "(v)&nbsp;".
                    ext = (dr[8].ToString() == "0" ? "" : "(v)&nbsp;");

                    if (!xfl)
                    {
                        // The link is JavaScript-string-encoded and then attribute-encoded,
                        // because it sits inside a JS string inside the onclick attribute; the
                        // data columns are HTML-encoded.
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(ifrm_src)) + "');\">" + ext + HttpUtility.HtmlEncode(dr[2].ToString())
                                            + " - " + HttpUtility.HtmlEncode(dr[3].ToString()) + "<br />&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[5].ToString()) + " / " + HttpUtility.HtmlEncode(dr[6].ToString()) + "<br />&nbsp;&nbsp;&nbsp;"
                                            + HttpUtility.HtmlEncode(dr[7].ToString()) + "</span>";
                        xfl = true;
                    }
                    else
                    {
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(ifrm_src)) + "');\">" + ext + HttpUtility.HtmlEncode(dr[2].ToString())
                                            + " - " + HttpUtility.HtmlEncode(dr[3].ToString()) + "<br />&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[5].ToString()) + " / " + HttpUtility.HtmlEncode(dr[6].ToString()) + "<br />&nbsp;&nbsp;&nbsp;"
                                            + HttpUtility.HtmlEncode(dr[7].ToString()) + "</span>";
                        xfl = false;
                    }
                }
            }
            else
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }
        // The range end is always iprm+20. For example, max 45 at offset 40 shows "45 [41 - 60]".
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(start);
        objstatus();
    }

    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Clamps to the first page; for example, offset 10 goes to 0 instead of -10.
        if ((start - (int)20) < 0)
        {
            start = 0;
            FillDBGrid(start);
        }
        else
        {
            FillDBGrid(start - (int)20);
            start = start - (int)20;
        }
        objstatus();
    }

    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // Otherwise the page advances by 20. For example, max 45 at offset 20 gives 41 ≤ 45, so
        // the offset becomes 40.
        if ((start + (int)20 + (int)1) > max)
        {
            start = max - (int)20;
            FillDBGrid(start);
        }
        else
        {
            start = start + (int)20;
            FillDBGrid(start);
        }
        objstatus();
    }

    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // The last page starts at the highest multiple of 20 below max. For example, max 45 gives
        // 45%20=5 and offset 40; max 40 gives remainder 0 and offset 20.
        int mtd = (int)(max % (int)20);

        if (mtd == 0)
        {
            mtd = max - (int)20;
        }
        else
        {
            mtd = max - mtd;
        }

        start = mtd;
        FillDBGrid(start);
        objstatus();
    }

    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true; btnprior.Enabled = true; btnnext.Enabled = true; btnlast.Enabled = true; btngo.Enabled = true;

        // When the offset is 0, next and last stay enabled whatever max is; rcc disables them
        // itself for small totals.
        if (start == 0)
        {
            btnfirst.Enabled = false; btnprior.Enabled = false;
        }
        else
        {
            if ((start + (int)20) >= max)
            {
                btnnext.Enabled = false; btnlast.Enabled = false;
            }
        }
    }

    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // This local variable hides the ViewState property prm; a non-numeric entry leaves it at
        // -1.
        int prm = -1;

        try
        {
            prm = Convert.ToInt32(txtGo.Text);
        }
        catch { }

        // Page numbers start at 1, so page 3 gives offset 40. An offset at or past max jumps to
        // the last page, and 0, negative or invalid input returns to the first page.
        if ((prm - (int)1) > -1)
        {
            prm = (int)20 * (prm - (int)1);
            if (prm >= max)
            {
                // The event arguments are null; btnlast_Click does not read them.
                btnlast_Click(btnlast, null);
            }
            else
            {
                start = prm;
                FillDBGrid(prm);
                objstatus();
            }
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }

    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        // This recounts and returns to the first page, picking up records added or removed since
        // the last count.
        rcc();
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
}
