/*
 * Builds the list of newly arrived documents for a chosen processing center as HTML rows in
 * dvRecList, twenty per page, filtered by sending unit and by the drpFilx option. toxid (the
 * center), max (total rows) and start (row offset) are properties over ViewState that default to
 * -1, -1 and 0 when unset. rcc reads the center, counts matching rows, rebuilds the sender list
 * and shows the first page. The sender change handler only recounts for the chosen sender. Every
 * page display goes through FillDBGrid, and each navigation handler sets start and then calls
 * objstatus.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using fscls;
using nsAlnovia;
using nsStcCls;
using nsUser;
using nsTmpTbl;

public partial class gelenevrak_yeni_gelen2 : System.Web.UI.Page
{
    UserInf uinf;

    /// <summary>
    /// Holds -1 when unset, and rcc also stores -1 when the center value does not parse; queries
    /// run only for values above 0.
    /// </summary>
    int toxid
    {
        get
        {
            if (ViewState["toxid"] == null)
                return -1;

            return Convert.ToInt32(ViewState["toxid"]);
        }
        set
        {
            ViewState["toxid"] = value;
        }
    }
    /// <summary>
    /// -1 means no count exists yet, and Page_Load then runs rcc.
    /// </summary>
    int max
    {
        get
        {
            if (ViewState["max"] == null)
                return -1;

            return Convert.ToInt32(ViewState["max"]);
        }
        set
        {
            ViewState["max"] = value;
        }
    }
    int start
    {
        get
        {
            if (ViewState["start"] == null)
                return 0;

            return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        

        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            using (gdba edbs = new gdba())
                edbs.FillObj<DropDownList>(ref drpSubeSec6,
                    "ssbcnf_evrak_akis_kalem",
                    "Evrak İşleme Merkezi Seçiniz",
                    false,
                    new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

            // Index 0 is the "Evrak İşleme Merkezi Seçiniz" prompt, so index 1 picks the first
            // real center when one exists.
            if (drpSubeSec6.Items.Count > 1)
                drpSubeSec6.SelectedIndex = 1;

            if (max == -1)
                rcc();
        }
    }

    void rcc()
    {
        dvRecList.InnerHtml = "";
        // The sender list is cleared here, so nsbID below always stays -1 and the count covers all
        // senders, matching the "(tümü)" entry the list gets afterwards.
        drpGonderenler.Items.Clear();
        try
        {
            toxid = Convert.ToInt32(drpSubeSec6.SelectedValue);
        }
        catch
        {
            toxid = -1;
        }

        if (toxid > 0)
        {
            using (gdba edbs = new gdba())
            {
                max = -1;
                start = 0;
                // Filx 1 or 3 sets bilgiEdinme to 1, and any filx above 1 sets esig to 1 instead
                // of -1; e.g. 2 gives 0 and 1, and 3 gives 1 and 1. FillDBGrid and the sender
                // handler use the same mapping.
                short filx = Convert.ToInt16(drpFilx.SelectedValue);
                int nsbID = -1;
                if (drpGonderenler.Items.Count > 0)
                    nsbID = Convert.ToInt32(drpGonderenler.SelectedValue);

                edbs.NewParam("@toxid", toxid);
                edbs.NewParam("@sbID", nsbID);
                edbs.NewParam("@bilgiEdinme", filx == 1 || filx == 3 ? 1 : 0);
                edbs.NewParam("@esig", filx > 1 ? 1 : -1);
                ExType extp = edbs.ExcQuery("rcYenigelenler", SQLReturnType.Integer);

                max = extp.ReturnVal;

                edbs.ClearParams();
                // The sender list is rebuilt for the new center with "(tümü)" first, and
                // FillDBGrid then reads its selected value.
                edbs.FillObj<DropDownList>(ref drpGonderenler,
                    "stmpGiden2GelenGndBirim",
                    "(tümü)",
                    false,
                    new NewSqlParam("@toxid", SqlDbType.Int, toxid)
                    );
            }
            FillDBGrid(0);
            objstatus();
        }
        else
        {
            // With no valid center the list still gets "(tümü)" with value -1, so later reads of
            // SelectedValue still parse.
            drpGonderenler.Items.Add(new ListItem("(tümü)", "-1"));
            max = -1;
            start = 0;

            dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            status.Text = "&nbsp;";
        }

        // In the no-center branch max is -1, so this disables all paging controls as well. With a
        // valid center it overrides objstatus, which would leave go enabled.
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

    void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba edbs = new gdba())
        {
            DataTable dt = new DataTable();
            short filx = Convert.ToInt16(drpFilx.SelectedValue);
            edbs.FillObj<DataTable>(ref dt,
                "sYenigelenler",
                "",
                false,
                new NewSqlParam("@toxid", SqlDbType.Int, toxid),
                new NewSqlParam("@srec", SqlDbType.Int, iprm),
                new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(drpGonderenler.SelectedValue)),
                new NewSqlParam("@bilgiEdinme", SqlDbType.TinyInt, filx == 1 || filx == 3 ? 1 : 0),
                new NewSqlParam("@esig", SqlDbType.SmallInt, filx > 1 ? 1 : -1)
                );

            if (dt != null && dt.Rows.Count > 0)
            {
                string tclass = "1";
                int indx = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // Columns are read by position. Column 1 is the document id used in the link,
                    // column 3 is a date, and columns 2 and 4 are text that is HTML-encoded before
                    // insertion. The link carries a hash of the id, the session id and a fixed
                    // suffix.
                    string pmlxs = "evrak_gelen2gelen.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "*R1_x3");
                    string sqlitm = StcCls.prepareDate(dr[3]) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString());

                    // The flags in columns 5 and 6 pick the colour and tooltip: both set gives
                    // blue, only 6 gives green, only 5 gives red, and neither leaves the row
                    // plain.
                    if (Convert.ToInt16(dr[5]) == 1 && Convert.ToInt16(dr[6]) == 1)
                        sqlitm = "<span title=\"Gizli ve e-İmzalı Evrak\" style=\"color:blue;\">" + sqlitm + "</span>";
                    else if (Convert.ToInt16(dr[6]) == 1)
                        sqlitm = "<span title=\"e-İmzalı Evrak\" style=\"color:green;\">" + sqlitm + "</span>";
                    else if (Convert.ToInt16(dr[5]) == 1)
                        sqlitm = "<span title=\"Gizli Evrak\" style=\"color:red;\">" + sqlitm + "</span>";

                    // Each row is a span with a running id (gxRow0, gxRow1, …) and a class that
                    // alternates between srowLeftMenu1 and srowLeftMenu2. Clicking a row passes
                    // its link to GoIFrame_v2.
                    dvRecList.InnerHtml = dvRecList.InnerHtml + "<span id=\"gxRow" + indx + "\" class=\"srowLeftMenu" + tclass +
                        "\" onclick=\"GoIFrame_v2(this,'" + pmlxs + "');\">" + sqlitm + "</span>";

                    tclass = tclass == "1" ? "2" : "1";
                    indx++;
                }
            }
            else
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
        // For example, max 45 at offset 40 shows "45 [41 - 60]".
        status.Text = "&nbsp;" + max + "&nbsp;[" + (iprm + 1) + "&nbsp;-&nbsp;" + (iprm + 20) + "]";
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
            start = start - 20;
        }

        objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        if (start + 20 + 1 > max)
        {
            // Past the end the window becomes the last 20 rows, so start 20 with max 35 gives
            // start 15.
            start = max - 20;
            this.FillDBGrid(start);
        }
        else
        {
            start = start + 20;
            this.FillDBGrid(start);
        }

        objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // The last page starts at a multiple of 20. Max 45 leaves remainder 5, so start is 40; max
        // 40 leaves 0, so start is 20 and shows rows 21-40.
        int a = max % 20;
        if (a == 0)
            a = max - 20;
        else
            a = max - a;

        start = a;
        this.FillDBGrid(start);

        objstatus();
    }

    void objstatus()
    {
        txtGo.Text = "";

        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        // Go is re-enabled here, and both checks can apply at once, so a single page disables all
        // four arrows.
        btngo.Enabled = true;

        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }


    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int i = -1;

        try
        {
            i = Convert.ToInt32(txtGo.Text);
        }
        catch { }

        // Page n maps to offset 20*(n-1), so page 3 is offset 40. An offset above max defers to
        // btnlast_Click, and empty, unparseable or below-1 input goes to the first page.
        if (i - 1 > -1)
        {
            i = 20 * (i - 1);
            if (i > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            else
            {
                start = i;
                this.FillDBGrid(i);
            }

            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }

    /// <summary>
    /// Refresh and a center change both run rcc, which resets the sender filter to all and the
    /// offset to 0.
    /// </summary>
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        this.rcc();
    }
    protected void drpSubeSec6_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
    /// <summary>
    /// Recounts for the chosen sender and shows its first page without rebuilding the sender list.
    /// Go stays enabled here even for small results, since only objstatus sets the buttons.
    /// </summary>
    protected void drpGonderenler_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (gdba edbs = new gdba())
        {
            max = -1;
            start = 0;
            short filx = Convert.ToInt16(drpFilx.SelectedValue);

            edbs.NewParam("@toxid", toxid);
            edbs.NewParam("@sbID", Convert.ToInt32(drpGonderenler.SelectedValue));
            edbs.NewParam("@bilgiEdinme", filx == 1 || filx == 3 ? 1 : 0);
            edbs.NewParam("@esig", filx > 1 ? 1 : -1);
            ExType extp = edbs.ExcQuery("rcYenigelenler", SQLReturnType.Integer);

            max = extp.ReturnVal;
        }
        FillDBGrid(0);
        objstatus();
    }
}
