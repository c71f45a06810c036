/*
 * Shows a paged list of records for a branch and group that the user picks, 20 rows per page,
 * after checking the user's login and page permissions. Page_Load fills the branch and group lists
 * and then goes through DropDownList2_SelectedIndexChanged into rcc, which counts the matching
 * rows and draws the first page with FillDBGrid. The paging buttons change the row offset and
 * redraw through FillDBGrid and objstatus. All paging state (group, filter text, count, offset) is
 * kept in ViewState, so it survives postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.Sql;
using System.Data.SqlClient;
using nsAlnovia;
using nsUser;
using nsTmpTbl;

public partial class sistemdisi_birimler : System.Web.UI.Page
{
    private short prm
    {
        get
        {
            if (this.ViewState["prm"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["prm"]);
        }
        set
        {
            ViewState["prm"] = value;
        }
    }
    /// <summary>
    /// Total matching row count from the last rcc run; -1 means no count is stored, and Page_Load
    /// then runs rcc again.
    /// </summary>
    private int max
    {
        get
        {
            if (this.ViewState["max"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["max"]);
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
            if (this.ViewState["start"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }
    private int grpID
    {
        get
        {
            if (this.ViewState["grpID"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["grpID"]);
        }
        set
        {
            ViewState["grpID"] = value;
        }
    }
    /// <summary>
    /// Filter text as cleaned and saved by rcc, so later page changes reuse the filter that was
    /// counted even if the textbox is edited.
    /// </summary>
    private String tBilgi
    {
        get
        {
            if (this.ViewState["tBilgi"] == null)
                return "";
            else
                return ViewState["tBilgi"].ToString();
        }
        set
        {
            ViewState["tBilgi"] = value;
        }
    }

    private UserInf uinf;
    private PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect with only a URL ends the request, so the permission lookup below never
        // runs without a user.
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        //
        // Sayfa İzinleri
        //
        PgScrt psp1 = new PgScrt();
        // Permissions are looked up by this page's file name; idEnter controls access and idIns
        // enables the new-record button.
        pp2u = psp1.getPagePermissions("sistemdisi_birimler.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            btnyeni.Enabled = pp2u.idIns;

            using (gdba gd = new gdba())
            {
                NewSqlParam[] prms = new NewSqlParam[2];
                prms[0] = new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID);
                prms[1] = new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false);
                gd.FillObj(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, prms);
                // With more than one entry, index 1 is picked automatically so the group list and
                // record list are filled without a manual choice.
                if (DropDownList1.Items.Count > 1)
                    DropDownList1.SelectedIndex = 1;

                gd.FillObj(ref DropDownList2, "ssDisiBirim4", "Grup Seçiniz", false, new NewSqlParam("@sb_ID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
            }
            if (DropDownList2.Items.Count > 1)
            {
                DropDownList2.SelectedIndex = 1;
                grpID = Convert.ToInt32(DropDownList2.SelectedValue);
            }

            // Called directly so first load goes through the same path as a user group change: set
            // grpID from the list, then count and draw.
            DropDownList2_SelectedIndexChanged(null, null);
        }

        // This runs on every request with no stored count, including first load when no group was
        // found, so the no-records state is redrawn each time.
        if (max == -1)
            rcc();
    }
    /// <summary>
    /// Counts the rows for grpID and the filter text, resets the offset to 0 and draws the first
    /// page. Without a group it clears the list and leaves max at -1.
    /// </summary>
    private void rcc()
    {
        if (grpID == -1)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            start = 0;
            max = -1;
            dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            return;
        }
        else
        {
            using (gdba gdb = new gdba())
            {
                // Apostrophes become spaces before the text is saved and sent as @bilgi.
                txtBilgi.Text = txtBilgi.Text.Replace('\'', ' ').Trim();
                tBilgi = txtBilgi.Text;

                max = -1;
                start = 0;
                gdb.ClearParams();
                gdb.NewParam("@grpID", grpID);
                gdb.NewParam("@bilgi", tBilgi);
                max = gdb.ExcQuery("rcsDisiBirimDetay", SQLReturnType.RecordCount, 1).ReturnVal;
            }
            FillDBGrid(0);
            objstatus();
            btngo.Enabled = true;
            // With 20 rows or fewer everything fits on one page, so all navigation, including
            // go-to-page, is disabled after objstatus has set the buttons.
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

    }
    /// <summary>
    /// Draws the 20-row page that starts at row offset iprm as alternating styled spans, each
    /// opening its record through GoIFrame.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba gdb = new gdba())
        {
            DataTable dt = new DataTable();
            NewSqlParam[] prmTmp = new NewSqlParam[3];
            prmTmp[0] = new NewSqlParam("@grpID", SqlDbType.Int, grpID);
            prmTmp[1] = new NewSqlParam("@bilgi", SqlDbType.VarChar, tBilgi);
            prmTmp[2] = new NewSqlParam("@srec", SqlDbType.Int, iprm);
            gdb.FillObj(ref dt, "ssDisiBirimDetay", "", false, prmTmp);
            if (dt != null && dt.Rows.Count > 0)
            {
                bool altRnkFlg = false;
                string gLink;
                foreach (DataRow dr in dt.Rows)
                {
                    // The link carries the row id and a Str2SHA hash of that id, the session ID
                    // and a fixed suffix, so the link only matches within this session.
                    gLink = "sistemdisi_yenibirim.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "g0x_Y?*1");

                    if (!altRnkFlg)
                    {
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + gLink + "');\">" + HttpUtility.HtmlEncode(dr[2].ToString()) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[4].ToString()) + "&nbsp;</span>";
                        altRnkFlg = true;
                    }
                    else
                    {
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + gLink + "');\">" + HttpUtility.HtmlEncode(dr[2].ToString()) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[3].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[4].ToString()) + "&nbsp;</span>";
                        altRnkFlg = false;
                    }
                }
            }
            else
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        } //using

        // Status shows the total and the range counted from iprm, e.g. iprm 20 gives "[21 - 40]".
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
        // If stepping back would go below 0, it goes to the first page instead; otherwise it draws
        // the earlier page and then moves the offset.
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
        // If a full step would pass the end, the offset becomes max - 20 so the last 20 rows are
        // shown; e.g. max 45, start 20: 41 ≤ 45, so start becomes 40.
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
        // Offset of the last full-step page: max 45 gives 45 - 5 = 40; max 40 gives 40 - 20 = 20.
        int rm = max % 20;
        if (rm == 0)
            rm = max - 20;
        else
            rm = max - rm;
        start = rm;
        FillDBGrid(start);
        objstatus();
    }
    /// <summary>
    /// Enables all navigation and then disables the buttons that lead off either end. At offset 0
    /// it returns before the end check, so next and last stay enabled there.
    /// </summary>
    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            return;
        }
        if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // Text that is not a number leaves -1, which falls through to the first page.
        int rlt = -1;
        try
        {
            rlt = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        if (rlt - 1 > -1)
        {
            // Page number to row offset: page 3 becomes 20 * 2 = 40. An offset past the count goes
            // to the last page.
            rlt = 20 * (rlt - 1);
            if (rlt > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = rlt;
            FillDBGrid(rlt);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }

    /// <summary>
    /// Reloads the groups for the new branch, then sets the group and recounts through the group
    /// handler.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (gdba gd = new gdba())
        {
            gd.FillObj(ref DropDownList2, "ssDisiBirim4", "Grup Seçiniz", false, new NewSqlParam("@sb_ID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }

        DropDownList2_SelectedIndexChanged(null, null);
    }
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A selected value that is not an integer leaves grpID at -1, which makes rcc show the
        // no-records state.
        grpID = -1;
        try
        {

            grpID = Convert.ToInt32(DropDownList2.SelectedValue);
        }
        catch
        {
            grpID = -1;
        }
        rcc();
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        // When the group list's selected value is "-1", groups are reloaded for the current branch
        // before the list is counted again.
        if (DropDownList2.SelectedValue == "-1")
        {
            DropDownList1_SelectedIndexChanged(null, null);
        }
        rcc();
    }
}
