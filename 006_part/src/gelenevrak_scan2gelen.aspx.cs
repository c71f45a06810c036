/*
 * Lists records from sScan2GelenEvrak1 in pages of 20, each rendered as a clickable HTML row that
 * opens gelenevrak_scan2havale.aspx with a hashed check key. Access needs both the enter and
 * search permissions of gelenevrak.aspx. IdxType (0 or 1) comes from the query string. rcListeTuru
 * (0 to 2) comes from the query string or the drop-down. Both are sent to the count and page
 * procedures. rcc counts the rows into max and shows the first page; the paging handlers move
 * start, then call FillDBGrid and objstatus in that order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsTmpTbl;
using nsStcCls;
using nsAlnovia;
using nsUser;
using fscls;

public partial class gelenevrak_scan2gelen : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;

    private short IdxType
    {
        get
        {
            return ViewState["IdxType"] == null ? (short)0 : Convert.ToInt16(ViewState["IdxType"]);
        }
        set { ViewState["IdxType"] = value; }
    }

    /// <summary>
    /// Total row count from rcc; -1 means not counted yet, which makes Page_Load call rcc.
    /// </summary>
    private int max
    {
        get
        {
            return ViewState["max"] == null ? -1 : Convert.ToInt32(ViewState["max"]);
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
            return ViewState["start"] == null ? 0 : Convert.ToInt32(ViewState["start"]);

        }
        set
        {
            ViewState["start"] = value;
        }
    }
    /// <summary>
    /// List kind, kept between 0 and 2; values outside that range fall back to 0.
    /// </summary>
    private short rcListeTuru
    {
        get
        {
            return ViewState["rcListeTuru"] == null ? (short)0 : Convert.ToInt16(ViewState["rcListeTuru"]);
        }
        set { ViewState["rcListeTuru"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // Permissions are read for the gelenevrak.aspx page. Missing either enter or search rights
        // redirects.
        pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (pp2u.idEnter == false || pp2u.idSearch == false)
            Response.Redirect("timeout.aspx?@=4");

        if (IsPostBack == false)
        {
            rcListeTuru = 0;
            short gkod = -1;
            // Only exactly two keys are read; otherwise the defaults of 0 stay.
            if (Request.QueryString.AllKeys.Length == 2)
            {
                try
                {
                    gkod = Convert.ToInt16(Request.QueryString["@"].ToString());
                    IdxType = Convert.ToInt16(Request.QueryString["@@"].ToString());
                    if (IdxType < 0 || IdxType > 1)
                        Response.Redirect("timeout.aspx?@=7");
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // An out-of-range list kind quietly becomes 0, while a bad IdxType redirects.
                if (gkod >= 0 && gkod <= 2)
                {
                    drpBirim.SelectedIndex = 0;
                    rcListeTuru = gkod;
                }
                else
                {
                    drpBirim.SelectedIndex = 0;
                    rcListeTuru = 0;
                }
            }
        }
        // This runs after the query values are stored, so the first count uses them.
        if (max == -1)
            rcc();
    }

    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcListeTuru = 0;
        try
        {
            rcListeTuru = Convert.ToInt16(drpBirim.SelectedValue);
            if (rcListeTuru < 0 || rcListeTuru > 2)
            {
                drpBirim.SelectedIndex = 0;
                rcListeTuru = 0;
            }
        }
        catch
        {
            drpBirim.SelectedIndex = 0;
            rcListeTuru = 0;
        }
        rcc();
    }

    /// <summary>
    /// Resets max and start, then takes the total count from the procedure's return value and draws
    /// the first page. With 20 rows or fewer it then disables every paging button, which overrides
    /// objstatus. For example, max 15 gives a single page, and max 0 also shows the no-records
    /// text.
    /// </summary>
    void rcc()
    {
        sfx.Value = "";
        using (gdba gda = new gdba())
        {
            max = -1;
            start = 0;
            gda.ClearParams();
            gda.NewParam("@ChkRec", rcListeTuru);
            gda.NewParam("@IdxType", IdxType);
            gda.NewParam("@userId", uinf.UserID);
            ExType rslt = gda.ExcQuery("rcScan2GelenEvrak1", SQLReturnType.RETURN_VALUE_INT);
            max = rslt.ReturnVal;
        }
        FillDBGrid(0);
        objstatus();
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
            if (max == 0)
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
    }

    /// <summary>
    /// Replaces the list with the rows starting at offset iprm, alternating the two row classes.
    /// Column 1 is the link id, and its check key is hashed with the session id and a fixed text.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba gda = new gdba())
        {
            DataTable dtbl = new DataTable();
            NewSqlParam[] prmtrs = {new NewSqlParam("@ChkRec",SqlDbType.SmallInt,rcListeTuru),
                                    new NewSqlParam("@IdxType",SqlDbType.SmallInt,IdxType),
                                    new NewSqlParam("@userId",SqlDbType.Int,uinf.UserID),
                                    new NewSqlParam("@srec",SqlDbType.Int,iprm)
                                   };
            gda.FillObj<DataTable>(ref dtbl, "sScan2GelenEvrak1", "", false, prmtrs);
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                bool iEven = false;
                foreach (DataRow drow in dtbl.Rows)
                {
                    if (IdxType == 0)
                    {
                        string linker = "gelenevrak_scan2havale.aspx?@=" + drow[1].ToString() + "&@@=" + ixfx.Str2SHA(drow[1].ToString() + uinf.sesID + "Gs2E_90x");
                        if (iEven == false)
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + linker + "');\">&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(drow[2], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[3].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[4].ToString())
                                + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[5].ToString()) + "</span>";
                            iEven = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + linker + "');\">&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(drow[2], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[3].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[4].ToString())
                                + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[5].ToString()) + "</span>";
                            iEven = false;
                        }
                    }
                    else
                    {
                        string linker = "gelenevrak_scan2havale.aspx?@=" + drow[1].ToString() + "&@@=" + ixfx.Str2SHA(drow[1].ToString() + uinf.sesID + "Gs2E_90x");
                        string yk = "";
                        // In this branch yk closes the span. The extra line with columns 7 and 8
                        // is added only when at least one of them is non-empty.
                        if (drow[7].ToString() + drow[8].ToString() != "")
                            yk = "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[7].ToString()) + "&nbsp;>>>&nbsp;" + HttpUtility.HtmlEncode(drow[8].ToString()) + "</span>";
                        else yk = "</span>";

                        if (iEven == false)
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + linker + "');\">&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(drow[2], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[3].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[4].ToString())
                                + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[6].ToString()) + yk ;
                            iEven = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + linker + "');\">&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(drow[2], "") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[3].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[4].ToString())
                                + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drow[6].ToString()) + yk;
                            iEven = false;
                        }

                    }
                }
            }
            else
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
        // Shows the total and a range of 20. For iprm 40 and max 45 this reads "45 [41 - 60]",
        // because the upper bound is not cut to max.
        status.Text = "&nbsp;" + max + "&nbsp;[" + Convert.ToString(iprm + 1) + "&nbsp;-&nbsp;" + Convert.ToString(iprm + 20) + "]";
    }
    protected void btnfirst_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }

    protected void btnprior_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // Going back from an offset under 20 clamps to the first page.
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
    protected void btnnext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // When the next page would start past the last row, start becomes max - 20. Otherwise it
        // moves by 20; with max 45 and start 20 it goes to 40.
        if ((start + 20 + 1) > max)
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
    protected void btnlast_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // The last page starts at the highest multiple of 20 below max. Max 45 gives 45 % 20 = 5
        // and start 40; max 60 gives remainder 0 and start 40.
        int mdl = max % 20;
        if (mdl == 0)
            mdl = max - 20;
        else mdl = max - mdl;

        start = mdl;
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

        // Only one branch applies, so on the first page next and last stay enabled. rcc disables
        // them separately when max is 20 or less.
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

    /// <summary>
    /// Takes a 1-based page number. Page 3 gives offset 40. Text that is not a number leaves i at
    /// -1 and shows the first page. An offset above max shows the last page.
    /// </summary>
    protected void btngo_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        int i = -1;
        try
        {
            i = Convert.ToInt32(txtGo.Text);
        }
        catch
        { }
        if ((i - 1) > -1)
        {
            i = 20 * (i - 1);
            if (i > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = i;
            FillDBGrid(i);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }

    /// <summary>
    /// Both refresh handlers recount from scratch, which also resets start to 0.
    /// </summary>
    protected void btnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        rcc();
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
}
