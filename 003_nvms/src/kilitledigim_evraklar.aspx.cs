/*
 * Lists the documents the current user has locked, for one document type at a time, twenty rows
 * per page. First, prior, next, last and go-to-page buttons move through the pages. Paging state
 * lives in ViewState so it survives postbacks: max is the total count, start is the offset of the
 * current page, and eturu is the selected type. rcc counts the rows for the selected type and
 * shows the first page. FillDBGrid renders the rows of one page as clickable HTML spans. objstatus
 * then enables or disables the buttons from start and max. Each row opens a detail page through
 * the client function GoIFrame, using a link that carries a session-bound hash.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;


public partial class kilitledigim_evraklar :System.Web.UI.Page
{
    /// <summary>
    /// Read fresh on every request; its UserID and sesID feed every query and every row link.
    /// </summary>
    private nsUser.UserInf uinf;
    /// <summary>
    /// Permissions for two other page names; this page admits a user who may enter either of them.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;
    private nsTmpTbl.PagePermission2User pp2u2;
    /// <summary>
    /// Total number of locked documents of the selected type, from the last count; -1 means not
    /// counted yet or no type chosen, which makes Page_Load call rcc.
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
    /// Zero-based offset of the first row on the current page, always a multiple of 20 except after
    /// btnnext clamps it; 0 when unset.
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
    /// Selected document type; it picks the stored procedure suffix and the detail page of each
    /// row, and -1 means none.
    /// </summary>
    private short eturu
    {
        get
        {
            if (ViewState["eturu"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt16(ViewState["eturu"]);
            }
        }
        set
        {
            ViewState["eturu"] = value;
        }
    }
    private short prm
    {
        get
        {
            if (ViewState["prm"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt16(ViewState["prm"]);
            }
        }
        set
        {
            ViewState["prm"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        pp2u = new nsUser.PgScrt().getPagePermissions("kilitledigimevraklar_gelen.aspx",uinf.UserID,uinf.usrGropPermsId);
        pp2u2 = new nsUser.PgScrt().getPagePermissions("kilitledigimevraklar_giden.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Only a user lacking entry on both pages is redirected.
        if (!pp2u.idEnter && !pp2u2.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        
        if (!IsPostBack)
        {
            // Runs only on the first request; on postbacks the list and its selection come back
            // from view state.
            drpEvrakTuru.Items.Clear();
            using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
            {
                gdba.FillObj<DropDownList>(ref drpEvrakTuru, "sLockedDocumentsDrp", "", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }

            // An empty list leaves eturu at -1, so rcc shows the "choose a type" prompt instead of
            // querying.
            if (drpEvrakTuru.Items.Count > 0)
            {
                drpEvrakTuru.SelectedIndex = 0;
                eturu = Convert.ToInt16(drpEvrakTuru.SelectedValue);
            }
        }
        

        // Checked on every request, postbacks included, so a page whose count was never taken is
        // counted before any button handler runs.
        if (max == -1) //fill dbgrid
        {
            rcc();
        }
       
    }
    protected void drpEvrakTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        // An unparsable selected value leaves eturu at -1 rather than throwing.
        eturu = -1;
        try {eturu = Convert.ToInt16(drpEvrakTuru.SelectedValue);}
        catch { }
        rcc();
    }

    private void rcc()
    {
        // With no type, all paging is reset and a prompt replaces the list.
        if (eturu == -1)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            start = 0;
            max = -1;
            dvRecList.InnerHtml = "<b>Evrak türü seçiniz</b>";
            return;
        }

        // Reset before counting so a new type or a refresh always starts at the first page.
        max = -1;
        start = 0;
        using(nsAlnovia.gdba gdba = new nsAlnovia.gdba())
        {
            gdba.NewParam("@usrid",uinf.UserID,"");
            gdba.NewParam("@rc_type",eturu,"");
            // The return value of rcLockedDocuments is taken as the row count.
            nsAlnovia.ExType ext = gdba.ExcQuery("rcLockedDocuments",nsAlnovia.SQLReturnType.ReturnValue,1);
            max = ext.ReturnVal;
        }

        FillDBGrid(0);
        objstatus();

        // Must follow objstatus, which re-enables buttons; with 20 rows or fewer everything fits
        // on one page, so all navigation, go included, is turned off here.
        if (max <= 20) //DISABLED  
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
        using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
        {
            DataTable dt = new DataTable();
            // The procedure name is built from the type, e.g. eturu 2 calls sLockedDocuments2.
            string spname = "sLockedDocuments" + eturu.ToString();
            gdba.FillObj<DataTable>(ref dt, spname, "", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID), new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));

            if (dt != null && dt.Rows.Count > 0)
            {
                // toogle alternates the srowLeftMenu1 and srowLeftMenu2 classes so rows are
                // striped.
                bool toogle = false; string redrctpg;

                // The four branches differ only in target page and hash suffix. Column 1 is the
                // document id put in the link, column 2 a date, columns 3 and 4 HTML-encoded text,
                // and column 5 goes through _prepareGyer. Types 2 and 3 also add @@@=2.
                if (eturu == 0)
                {
                    foreach (DataRow dr  in dt.Rows)
                    {
                        // "@@" is Str2SHA of id + session id + a fixed suffix, so the link only
                        // validates within this session.
                        redrctpg = "gelenevrak_detay.aspx?@="+dr[1].ToString()+"&@@="+fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01");
                        if (toogle == false)
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + redrctpg +"');\">" + nsStcCls.StcCls.prepareDate(dr[2],"")  + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;" + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2], "") + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;"  + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = false;
                        }
                    }
                }
                else if (eturu == 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        redrctpg = "gelenevrak_detay_a.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01_a");
                        if (toogle == false)
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2],"")  + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;" + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2], "")+ "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;"  + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = false;
                        }
                    }
                }
                else if (eturu == 2)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        redrctpg = "gidenevrak_detay_a.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1_a")+"&@@@=2";
                        if (toogle == false)
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2], "") + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;" + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2], "") + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;"  + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = false;
                        }
                    }
                }
                else if (eturu == 3)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        redrctpg = "gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2";
                        if (toogle == false)
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2], "") + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;" + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + redrctpg + "');\">" + nsStcCls.StcCls.prepareDate(dr[2], "") + "&nbsp;"+ HttpUtility.HtmlEncode(dr[3].ToString()) +"&nbsp;&nbsp;&nbsp;"  + nsStcCls.StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            toogle = false;
                        }
                    }
                }
            }
            else
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }

        // Shows the total and a 1-based range not clamped to max; e.g. max 45, iprm 40 gives "45
        // [41 - 60]".
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1) + "&nbsp;-&nbsp;" + (iprm + 20) + "]";
    }
    
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);          
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Clamps to 0, e.g. start 10 goes to 0; objstatus must run after start is updated, since
        // it reads it.
        if (start - 20 < 0)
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
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // If the next page would begin past max, the last 20 rows are shown instead. E.g. max 45:
        // start 20 goes to 40, but start 40 (41 > 45 is false) moves to 60; from 60, 81 > 45
        // clamps to 25.
        if (start + 20 + 1 > max)
        {
            start = max -20; 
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
        // Finds the offset of the final page. Max 45 gives md 5, so start is 40 (rows 41-45); max
        // 40 gives md 0, so start is 20 (rows 21-40).
        int md = max % 20;
        if (md == 0)
        {
            md = max - 20;
        }
        else
        {
            md = max - md;
        }

        start = md;
        FillDBGrid(start); objstatus(); 
    }
    /// <summary>
    /// Enables everything, then disables per position; at start 0 it returns early, so next and
    /// last stay enabled here and rcc handles the single-page case.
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
            return;
        }
        // E.g. start 40, max 45: no further page, so next and last are disabled.
        if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        } 
    }
    /// <summary>
    /// txtGo holds a 1-based page number; page 3 becomes offset 40. An offset above max jumps to
    /// the last page, and text that is not a number or is below 1 goes to the first page. With max
    /// 40, page 3 gives offset 40, which is not above max, so an empty page is fetched.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int p = -1;
        try { p = Convert.ToInt32(txtGo.Text); }
        catch { }

        if (p - 1 > -1)
        {
            p = 20 * (p - 1); if (p > max)
            {
                // The event arguments are passed as null; the handlers called never read them.
                btnlast_Click(btnlast, null);
                return;
            }
            start = p;
            FillDBGrid(p); objstatus(); 
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
        
    }
    /// <summary>
    /// Recounts the current type and returns to the first page, picking up documents locked or
    /// unlocked since the last count.
    /// </summary>
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }
}
