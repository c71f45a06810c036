/*
 * Shows a paged list of shared documents, 20 per page, as HTML spans in dvRecList. The document
 * type, total count and current offset live in ViewState, so they survive postbacks. Page_Load
 * checks the user and page permission, fills the type drop-down and takes the current type from
 * it. rcc then counts the records, shows page one and sets the buttons. The navigation buttons
 * only move start, call FillDBGrid(start) and then objstatus. Both stored procedure names are
 * built by appending the type number.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;

public partial class evrak_paylasim_liste : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    private short prm
    {
        get { if (ViewState["prm"] == null) return -1; else return Convert.ToInt16(ViewState["prm"]); }
        set { ViewState["prm"] = value; }
    }

    /// <summary>
    /// Total record count from the count procedure. -1 means "not counted yet", which makes
    /// Page_Load call rcc.
    /// </summary>
    private int max
    {
        get { if (ViewState["max"] == null) return -1; else return Convert.ToInt32(ViewState["max"]); }
        set { ViewState["max"] = value; }
    }
    /// <summary>
    /// Zero-based offset of the first row shown; page moves change it in steps of 20.
    /// </summary>
    private int start
    {
        get { if (ViewState["start"] == null) return 0; else return Convert.ToInt32(ViewState["start"]); }
        set { ViewState["start"] = value; }
    }
    /// <summary>
    /// Selected document type; -1 means none. Its value becomes the suffix of both stored procedure
    /// names.
    /// </summary>
    private short eturu
    {
        get { if (ViewState["eturu"] == null) return -1; else return Convert.ToInt16(ViewState["eturu"]); }
        set { ViewState["eturu"] = value; } //0-Tüm evraklar, 1-Tüm Açık evraklar, 2-Gelen evrak, 3-Giden Evrak, 4-Müşteri talebi
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        pp2u = new nsUser.PgScrt().getPagePermissions("evrak_paylasim_liste.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Users without enter permission on this page are sent away before any data is read.
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            if (Request.QueryString.HasKeys() && Request.QueryString["@"] != null)
            {
                try
                {
                    eturu = Convert.ToInt16(Request.QueryString["@"]);
                }
                catch
                {
                    eturu = (short)-1;
                }
            }

            drpEvrakTuru.Items.Clear();
            using (nsAlnovia.gdba db = new nsAlnovia.gdba())
            {
                db.FillObj<System.Web.UI.WebControls.DropDownList>(ref drpEvrakTuru, "sEvrakPaylasDrp", "", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }

            // The drop-down's selected value after filling becomes the current type.
            eturu = Convert.ToInt16(drpEvrakTuru.SelectedValue);
        }

        if (max == -1)
        {
            rcc();
        }
    }

    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Falls back to 0 if the selected value is not numeric.
        eturu = 0;
        try
        {
            eturu = Convert.ToInt16(drpEvrakTuru.SelectedValue);
        }
        catch { }
        rcc();
    }

    /// <summary>
    /// Recounts the records for the current type, then shows the first page. Call this whenever the
    /// type changes.
    /// </summary>
    void rcc()
    {
        // No type selected: paging is disabled and a "no records found" message replaces the list.
        if (eturu == -1)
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
        max = -1;
        start = 0;
        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            db.NewParam("@usrid", uinf.UserID);
            // The procedure name carries the type; with eturu 2 it calls "rcEvrakPaylas2".
            nsAlnovia.ExType rt = db.ExcQuery("rcEvrakPaylas" + eturu, nsAlnovia.SQLReturnType._SqlInt, 1);
            max = rt.ReturnVal;
        }
        FillDBGrid(0);
        objstatus();
        // A count that fits on one page disables all navigation, including go-to-page, after
        // objstatus has enabled it.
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

    void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            DataTable dt = new DataTable();
            nsAlnovia.NewSqlParam[] p = new nsAlnovia.NewSqlParam[2];
            p[0] = new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID);
            p[1] = new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm);
            db.FillObj<System.Data.DataTable>(ref dt, "sEvrakPaylas" + eturu, "", false, p);
            if (dt != null && dt.Rows.Count > 0)
            {
                bool isf = false;
                foreach (DataRow dr in dt.Rows)
                {
                    String lf = String.Empty;
                    String ico = "";
                    String tstyle = String.Empty;
                    short srctip = Convert.ToInt16(dr[4]);
                    // Rows whose flag is false are shown bold, except for type 1.
                    if (eturu != 1 && !Convert.ToBoolean(dr[6]))
                        tstyle = "style=\"font-weight:bold;\"";

                    // The source kind picks the arrow icon and the detail page. Each page has its
                    // own hash suffix, so a link works only for its own page and session.
                    if (srctip == 0) //Gelen evrak
                    {
                        ico = "<img src=\"images/sag_ok.png\" />";
                        lf = "gelenevrak_detay.aspx?@=" + dr[5] + "&@@=" + fscls.ixfx.Str2SHA(dr[5] + uinf.sesID + "Ge@9_x01");
                    }
                    else if (srctip == 1) //Gelen evrak+cvp
                    {
                        ico = "<img src=\"images/sag_ok.png\" />";
                        lf = "gelenevrak_detay_a.aspx?@=" + dr[5] + "&@@=" + fscls.ixfx.Str2SHA(dr[5] + uinf.sesID + "Ge@9_x01_a");
                    }
                    else if (srctip == 2) //Giden evrak
                    {
                        ico = "<img src=\"images/sol_ok.png\" />";
                        lf = "gidenevrak_detay_a.aspx?@=" + dr[5] + "&@@=" + fscls.ixfx.Str2SHA(dr[5] + uinf.sesID + "Gi_9@0x1_a");
                    }
                    else if (srctip == 3) //Giden evrak + cvp
                    {
                        ico = "<img src=\"images/sol_ok.png\" />";
                        lf = "gidenevrak_detay.aspx?@=" + dr[5] + "&@@=" + fscls.ixfx.Str2SHA(dr[5] + uinf.sesID + "Gi_9@0x1");
                    }

                    // For types 2 and 4, rows whose flag is false get an extra "&@@@=1" on the
                    // link.
                    if (eturu == 2 || eturu == 4)
                    {
                        if (!Convert.ToBoolean(dr[6]))
                            lf = lf + "&@@@=1";
                    }

                    // isf alternates between the srowLeftMenu1 and srowLeftMenu2 classes so rows
                    // are striped.
                    if (!isf)
                    {
                        // Column values are HTML-encoded before they go into the markup. The link
                        // itself is placed inside a single-quoted onclick argument.
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span " + tstyle + " class=\"srowLeftMenu1\" onclick=\"rdit(this); GoIFrame(this,'" + lf + "');\">" +
                        ico + HttpUtility.HtmlEncode(Convert.ToString(dr[2])) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(Convert.ToString(dr[1])) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(Convert.ToString(dr[3])) + "</span>";
                        isf = true;
                    }
                    else
                    {
                        dvRecList.InnerHtml = dvRecList.InnerHtml + "<span " + tstyle + " class=\"srowLeftMenu2\" onclick=\"rdit(this); GoIFrame(this,'" + lf + "');\">" +
                        ico + HttpUtility.HtmlEncode(Convert.ToString(dr[2])) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(Convert.ToString(dr[1])) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(Convert.ToString(dr[3])) + "</span>";
                        isf = false;
                    }
                }
            }
            else
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
        // Shows the total and a fixed 20-row range; with iprm 40 it reads "[41 - 60]", even when
        // the last page is shorter.
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + Convert.ToString(iprm + 1) + "&nbsp;-&nbsp;" + Convert.ToString(iprm + 20) + "]";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Going back from an offset below 20 clamps to the first page.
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
        // Past the end, start becomes max - 20. With max 30 and start 20: 41 > 30, so start
        // becomes 10 (rows 11-30).
        if ((start + 20 + 1) > max)
        {
            start = max - 20;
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
        // Offset of the last page. With max 45: 45 % 20 = 5, so start is 40. With max 40 the
        // remainder is 0, so start is 20 (rows 21-40).
        int tmp = max % 20;
        if (tmp == 0)
            tmp = max - 20;
        else
            tmp = max - tmp;
        start = tmp;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// Enables every button, then disables first/prior at offset 0, or next/last when this page
    /// reaches max. Single-page lists are handled in rcc.
    /// </summary>
    void objstatus()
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
        int tstart = -1;
        try
        {
            tstart = Convert.ToInt32(txtGo.Text);
        }
        catch
        {
        }

        // The typed page number is 1-based. Page 3 gives offset 20 * 2 = 40; an offset past max
        // jumps to the last page.
        if ((tstart - 1) > -1)
        {
            tstart = 20 * (tstart - 1);
            if (tstart > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = tstart;
            FillDBGrid(tstart);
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
}
