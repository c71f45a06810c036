/*
 * Lists the documents that a stored procedure returns for the chosen unit and document type,
 * twenty per page, as clickable HTML rows, and can also produce a grid report. Page_Load checks
 * the user and the page permission, fills the unit and type dropdowns on the first request, and
 * calls rcc whenever no record count is held. rcc stores the count in max, draws the first page
 * through FillDBGrid and sets the paging buttons through objstatus. The paging handlers move start
 * and redraw. Paging state lives in ViewState so it survives postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;

using nsUser;
using nsStcCls;
using nsAlnovia;
using fscls;

public partial class TasfiyeDisiEvraklar : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Set on every request by Page_Load; its user id, unit id and session id feed the queries and
    /// the row links.
    /// </summary>
    nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    private short prm
    {
        get {if (ViewState["prm"] == null){return -1;} return Convert.ToInt16(ViewState["prm"]);}
        set {ViewState["prm"] = value;}
    }

    /// <summary>
    /// Total record count from rcc. A value of -1 means no count is held, so the next Page_Load
    /// calls rcc again.
    /// </summary>
    private int max
    {
        get { if (ViewState["max"] == null) { return -1; } return Convert.ToInt32(ViewState["max"]);}
        set {ViewState["max"] = value;}
    }

    /// <summary>
    /// Zero-based offset of the first row on the current page; it reads as 0 when unset.
    /// </summary>
    private int start
    {
        get {if (ViewState["start"] == null){return 0;} return Convert.ToInt32(ViewState["start"]);}
        set {ViewState["start"] = value;}
    }

    /// <summary>
    /// Selected document type. A value of -1 means unset or unparsable, and rcc then shows a prompt
    /// instead of querying; FillDBGrid only draws rows for types 0 and 3.
    /// </summary>
    private Int16 eturu
    {
        get {if (ViewState["eturu"] == null) {return -1;} return Convert.ToInt16(ViewState["eturu"]);}
        set {ViewState["eturu"] = value;}
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so the uinf uses below are not reached for
        // a missing user.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // Permissions are looked up by this page's file name, the user id and the group permission
        // id; without idEnter the user is redirected.
        pp2u = new PgScrt().getPagePermissions("skullandigim_evraklar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            drpEvrakTuru.Items.Clear();
            using (gdba dba = new gdba())
            {
                dba.FillObj<DropDownList>(ref drpGroup, "sEvrakCikisKalemi", "Birim seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                // The unit is preselected and the type list filled only when the unit list has
                // more than one item.
                if(drpGroup.Items.Count > 1)
                {
                    drpGroup.SelectedValue = uinf.subekalemID.ToString();
                    dba.FillObj<DropDownList>(ref drpEvrakTuru, "sTasfiyeDisiEvraklarDrp", "", false, new NewSqlParam("@kalemId", SqlDbType.Int, uinf.subekalemID));
                }
            }

            // With no document types there is nothing to list, so the request is redirected.
            if (drpEvrakTuru.Items.Count == 0)
            {
                Response.Redirect("timeout.aspx?@=16");
            }
            drpEvrakTuru.SelectedIndex = 0;
            this.eturu = Convert.ToInt16(this.drpEvrakTuru.SelectedValue);
        }

        // This is true on the first request, and also after a request where rcc ran without a
        // type.
        if (max == -1)
        {
            rcc();
        }
    }

    protected void drpEvrakTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Reset first so that a value that fails to convert leaves -1 and makes rcc show the
        // prompt.
        this.eturu = -1;
        try { this.eturu = Convert.ToInt16(this.drpEvrakTuru.SelectedValue); }
        catch { }
        rcc();
    }

    /// <summary>
    /// Recounts the records for the current type and unit, always returns to the first page, and
    /// then sets the button states.
    /// </summary>
    private void rcc()
    {
        if(this.eturu == -1)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;

            start = 0;
            max = -1;
            dvRecList.InnerHtml = "<b>Evrak türü seçiniz.</b>";
            return;
        }

        // Reset before the query so that a failing count leaves -1, and the next Page_Load
        // retries.
        max = -1;
        start = 0;
        using (gdba dba = new gdba())
        {
            //short rc_type, int? kalemId
            dba.NewParam("@rc_type", this.eturu, "");
            dba.NewParam("@kalemId",Convert.ToInt32(drpGroup.SelectedValue), "");
            ExType ext = dba.ExcQuery("rcTasfiyeDisiEvraklar", SQLReturnType.RecordCount, 1);
            max = ext.ReturnVal;
        }
        FillDBGrid(0);

        this.objstatus();
        // Twenty or fewer records fit on one page, so every button is switched off, including
        // those that objstatus has just enabled.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;

            if (max == 0)
            {dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";}
        }
    }

    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba dba = new gdba())
        {
            DataTable dt = new DataTable();
            NewSqlParam[] sales = new NewSqlParam[3] { new NewSqlParam("@rc_type", SqlDbType.SmallInt, this.eturu), new NewSqlParam("@kalemId", SqlDbType.Int, Convert.ToInt32(drpGroup.SelectedValue)), new NewSqlParam("@srec", SqlDbType.Int, iprm) };
            dba.FillObj<DataTable>(ref dt, "sTasfiyeDisiEvraklar", "", false, sales);
            if (dt != null && dt.Rows.Count > 0)
            {
                bool rowstatus = false;
                string srw;
                // Type 0 links to the incoming detail page, and type 3 links to the outgoing
                // detail page with @@@=2. Any other type leaves the list empty but still updates
                // the status text.
                if (eturu == 0)
                {
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        if (!rowstatus)
                        {//@_x01 gelen evrak, @@_x01 gelen evrak kayıt defteri
                            srw = "gelenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01");
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,\'" + srw + "\');\">" + StcCls.prepareDate(dr[2], "") + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            rowstatus = true;
                        }
                        else
                        {
                            srw = "gelenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01");
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,\'" + srw + "\');\">" + StcCls.prepareDate(dr[2], "") + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            rowstatus = false;
                        }
                    }
                }
                else if (eturu == 3)
                {
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        if (!rowstatus)
                        {
                            srw = "gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2";
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,\'" + srw + "\');\">" + StcCls.prepareDate(dr[2], "") + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            rowstatus = true;
                        }
                        else
                        {
                            srw = "gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2";
                            dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,\'" + srw + "\');\">" + StcCls.prepareDate(dr[2], "") + "&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(dr[5].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</span>";
                            rowstatus = false;
                        }
                    }
                }
            }
            else
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }

        // Shows the total and the page range; for example, iprm 40 gives "[41 - 60]".
        this.status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);

        this.objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Going back from an offset below 20 clamps to the first page instead of going negative.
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

        this.objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // When a further step of twenty would pass max, the offset becomes max - 20 so that the
        // page ends at the last row. With max 45 and start 20, 41 > 45 is false, so start becomes
        // 40.
        if (start + 21 > max)
        {
            start = max - 20;
            FillDBGrid(start);
        }
        else
        {
            start = start + 20;
            FillDBGrid(start);
        }
        this.objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Finds the offset of the last page from the remainder. Max 45 gives a remainder of 5, so
        // start is 40. Max 40 gives a remainder of 0, so start is 20.
        int yan = max % 20;
        if (yan == 0)
        {
            yan = max - 20;
        }
        else
        {
            yan = max - yan;
        }
        start = yan;
        FillDBGrid(start);

        this.objstatus();
    }
    /// <summary>
    /// Enables every button, then disables what the offset rules out. The early return at start 0
    /// leaves next and last enabled; rcc disables them when there is only one page.
    /// </summary>
    private void objstatus()
    {
        this.txtGo.Text = "";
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

        // For example, start 40 with max 45 means no later page exists.
        if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }

    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // The page number is one-based. Non-numeric input, or input below 1, leaves a value that
        // sends the user to the first page.
        int sayfa = -1;
        try { sayfa = Convert.ToInt32(txtGo.Text); }
        catch { }
        if (sayfa-1 > -1)
        {
            // Page 3 becomes offset 40; an offset above max falls through to the last page.
            sayfa = 20 * (sayfa-1);
            if (sayfa > max)
            {
                // Null event arguments are passed here because the called handlers never read
                // them.
                btnlast_Click(btnlast, null);
                return;
            }
            else
            {
                start = sayfa;
                FillDBGrid(sayfa);
            }
            this.objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }

    /// <summary>
    /// A refresh recounts and returns to the first page.
    /// </summary>
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }
    /// <summary>
    /// A change of unit changes both the count and the rows, so rcc runs again.
    /// </summary>
    protected void drpGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }

    protected void btnReport1_Click(object sender, ImageClickEventArgs e)
    {
        // Any sender whose ID is not btnReport1 gets a landscape report.
        bool landscape = (((sender as ImageButton).ID == "btnReport1") ? false : true);
        NewSqlParam[] spp1 = new NewSqlParam[2] { new NewSqlParam("@rc_type", SqlDbType.SmallInt, this.eturu), new NewSqlParam("@kalemId", SqlDbType.Int, Convert.ToInt32(drpGroup.SelectedValue)) };
        string srep;
        // Type 0 gets the incoming title, and every other type gets the outgoing title.
        if (eturu == 0) { srep = "Tasfiye Dışı Bırıkılmış Gelen Evraklar"; }
        else { srep = "Tasfiye Dışı Bırıkılmış Giden Evraklar"; }

         ppDynamicReport grep = new ppDynamicReport();
         // The report is written straight to Response, with four column headings over the rows
         // from sTasfiyeDisiEvraklar2.
         grep.prepareGridRep("sTasfiyeDisiEvraklar2", "", new string[] { "Kayıt Tarihi", "Açıklama", "Evrak Konusu", "Evrak İlgi" }, Response, landscape, srep, "", spp1);
    }
}
