/*
 * Shows a paged list for one document after checking the page permissions of email_giden.aspx and
 * a session-bound hash on the query string. gxid, eturu, lstTp and the paging values max and start
 * live in ViewState, so every postback works on the same document and list type. rcc stores the
 * value returned by rcSmsEmail2Email plus the list type as max, then shows the first page.
 * FillDgGrid loads rows from sSmsEmail2Email with the same suffix at a row offset that the buttons
 * move in steps of ten. objstatus enables the navigation buttons to match start and max.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using nsTmpTbl;
using nsUser;
using fscls;
using nsAlnovia;

public partial class gxevrak2email2 : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;

    /// <summary>
    /// Defaults when ViewState has no value: -1 for gxid, max and eturu, 0 for start and 2 for
    /// lstTp; a max of -1 is what makes Page_Load call rcc.
    /// </summary>
    int mrid { get { return (ViewState["mrid"] == null ? -1 : Convert.ToInt32(ViewState["mrid"])); } set { ViewState["mrid"] = value; } }
    int gxid { get { return (ViewState["gxid"] == null ? -1 : Convert.ToInt32(ViewState["gxid"])); } set { ViewState["gxid"] = value; } }
    int max { get { return (ViewState["max"] == null ? -1 : Convert.ToInt32(ViewState["max"])); } set { ViewState["max"] = value; } }
    int start { get { return (ViewState["start"] == null ? 0 : Convert.ToInt32(ViewState["start"])); } set { ViewState["start"] = value; } }

    short eturu { get { return (ViewState["eturu"] == null ? (short)-1 : Convert.ToInt16(ViewState["eturu"])); } set { ViewState["eturu"] = value; } }

    short lstTp { get { return (ViewState["lstTp"] == null ? (short)2 : Convert.ToInt16(ViewState["lstTp"])); } set { ViewState["lstTp"] = value; } }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        pp2u = (new PgScrt()).getPagePermissions("email_giden.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }

        if (!IsPostBack)
        {
            string hex = "";
            // Exactly three query values are required: the document id, the type and the hash.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
            {
                Response.Redirect("timeout2.aspx?@=6");
            }
            try
            {
                gxid = Convert.ToInt32(Request.QueryString["@"].ToString());
                eturu = Convert.ToInt16(Request.QueryString["@@"].ToString());
                hex = Request.QueryString["@@@"].ToString();
            }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            // Each eturu value from 0 to 3 has its own fixed suffix in the hash, and btnBack_Click
            // builds the same four hashes, so both places must change together; any other type
            // redirects.
            if (eturu == 0)
            {
                if (ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";*gE=_?*") != hex)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 1)
            {
                if (ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!*gI=_?9") != hex)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 2)
            {
                if (ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";)@I+_?9") != hex)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 3)
            {
                if (ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!gI;_?9") != hex)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            drpListType.Visible = pp2u.idDetail;
        }

        // max stays -1 until rcc stores a value, so a request that still finds -1 in ViewState
        // fetches the total and the first page.
        if (max == -1) { rcc(); }
    }

    private void rcc()
    {
        max = -1;
        start = 0;
        using (gdba dba = new gdba())
        {
            dba.NewParam("@usrid", uinf.UserID);
            dba.NewParam("@rc_type", eturu);
            dba.NewParam("@gxEvrakID", gxid);
            // The list type picks the procedure: lstTp 3, for example, calls rcSmsEmail2Email3,
            // and FillDgGrid then uses sSmsEmail2Email3.
            ExType cse = dba.ExcQuery("rcSmsEmail2Email" + lstTp.ToString(), SQLReturnType.RETURN, 1);
            max = cse.ReturnVal;
        }

        FillDgGrid(0);
        objstatus();
        // With max at 10 or less, all navigation buttons are switched off after objstatus has run.
        if (max <= 10)
        {
            btnfirst.Enabled = btnprior.Enabled = btnnext.Enabled = btnlast.Enabled = btngo.Enabled = false;
        }
    }

    private void FillDgGrid(int iprm)
    {
        NewSqlParam[] prms = new NewSqlParam[4];
        prms[0] = new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID);
        prms[1] = new NewSqlParam("@rc_type", SqlDbType.SmallInt, eturu);
        prms[2] = new NewSqlParam("@gxEvrakID", SqlDbType.Int, gxid);
        prms[3] = new NewSqlParam("@iprm", SqlDbType.Int, iprm);

        using (gdba dba = new gdba())
        {
            dba.FillObj<GridView>(ref GridView1, "sSmsEmail2Email" + lstTp.ToString(), "", false, prms);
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
        if (start - 10 < 0)
        {
            start = 0;
            FillDgGrid(0);
        }
        else
        {
            FillDgGrid(start - 10);
            start = start - 10;
        }
        objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // Near the end the last ten rows are shown instead: with max 25 and start 20, 31 > 25, so
        // start becomes 15; with max 35 the same click moves start to 30.
        if (start + 10 + 1 > max)
        {
            start = (max - 10);
            FillDgGrid(start);
        }
        else
        {
            FillDgGrid(start + 10);
            start = start + 10;
        }
        objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Start of the last page: max 25 gives remainder 5 and start 20; max 30 gives remainder 0,
        // so start is 30 - 10 = 20.
        int smd = max % 10;
        if (smd == 0)
        {
            smd = max - 10;
        }
        else
        {
            smd = max - smd;
        }
        start = smd;
        FillDgGrid(start);
        objstatus();
    }
    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = btnprior.Enabled = btnnext.Enabled = btnlast.Enabled = btngo.Enabled = true;
        // The two checks are joined by else if, so when start is 0 only first and prior are
        // disabled here.
        if (start == 0)
        {
            btnfirst.Enabled = btnprior.Enabled = false;
        }
        else if (start + 10 >= max)
        {
            btnnext.Enabled = btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int iprm = -1;
        try
        {
            iprm = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        // Page numbers start at 1, so entering 3 gives offset 20; text that does not convert
        // leaves -1, and any value below 1 goes to the first page.
        if (iprm - 1 > -1)
        {
            iprm = 10 * (iprm - 1);
            // An offset beyond max jumps to the last page instead.
            if (iprm > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }

            FillDgGrid(iprm);
            start = iprm;
            objstatus();
            return;
        }
        txtGo.Text = "";
        btnfirst_Click(btnfirst, null);
    }

    protected void drpListType_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Only list types 2 and 3 are kept; any other number, or a value that does not
            // convert, falls back to 2, and rcc then reloads max and the first page for that type.
            lstTp = Convert.ToInt16(drpListType.SelectedValue);
            if (lstTp < 2 || lstTp > 3)
            {
                lstTp = 2;
            }
        }
        catch { lstTp = 2; }
        rcc();
    }
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Returns to gxevrak2email.aspx with the same three query values, rebuilding the hash with
        // the suffix that matches eturu.
        string url = "gxevrak2email.aspx?@={0}&@@={1}&@@@={2}";
        if (eturu == 0)
        {
            Response.Redirect(string.Format(url, gxid.ToString(), eturu.ToString(), ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";*gE=_?*")));
        }
        else if (eturu == 1)
        {
            Response.Redirect(string.Format(url, gxid.ToString(), eturu.ToString(), ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!*gI=_?9")));
        }
        else if (eturu == 2)
        {
            Response.Redirect(string.Format(url, gxid.ToString(), eturu.ToString(), ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";)@I+_?9")));
        }
        else if (eturu == 3)
        {
            Response.Redirect(string.Format(url, gxid.ToString(), eturu.ToString(), ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!gI;_?9")));
        }
    }
}
