/*
 * Lists the current user's fax inbox records 20 at a time in one of three list types (0 to 2),
 * chosen by the "@" query value or by drpBirim. Page_Load checks the user and page permissions and
 * sets the list type on first load. Whenever max is still -1 it calls rcc, which counts the
 * records, stores the total in max and renders the first page. The paging handlers move start in
 * steps of 20, then call FillDBGrid and objstatus. ViewState keeps prm, max, start and
 * faxListeTuru across postbacks. The action links read a dot-separated ID list from srcx and then
 * call rcc again or redirect.
 */
using System;
using System.Data;
using System.Web;

using fscls;
using nsTmpTbl;
using nsAlnovia;
using nsUser;
using nsStcCls;

public partial class GelenFax : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;
    /// <summary>
    /// Holds the list type parsed from the query string; it reads as -1 until Page_Load sets it.
    /// </summary>
    private Int16 prm
    {
        set { ViewState["prm"] = value; }
        get
        {
            if (ViewState["prm"] == null) return -1;
            else return Convert.ToInt16(ViewState["prm"]);
        }
    }
    /// <summary>
    /// Total record count from rcc. -1 means no count is stored yet, so Page_Load will run rcc on
    /// that request.
    /// </summary>
    private int max
    {
        set { ViewState["max"] = value; }
        get
        {
            if (ViewState["max"] == null) return -1;
            else return Convert.ToInt32(ViewState["max"]);
        }
    }
    private int start
    {
        set { ViewState["start"] = value; }
        get
        {
            if (ViewState["start"] == null) return 0;
            else return Convert.ToInt32(ViewState["start"]);
        }
    }
    private Int16 faxListeTuru
    {
        get
        {
            if (ViewState["faxListeTuru"] == null) return 0;
            else return Convert.ToInt16(ViewState["faxListeTuru"]);
        }
        set
        {
            ViewState["faxListeTuru"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        PgScrt pUtl = new PgScrt();
        // Permissions are looked up under this page's name; the user needs both enter and search
        // rights or is redirected.
        pp2u = pUtl.getPagePermissions("GelenFax.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (pp2u.idEnter == false
            || pp2u.idSearch == false)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            faxListeTuru = 0;
            // The list type is parsed only when the query string has exactly one key. Otherwise
            // faxListeTuru stays 0 and the dropdown keeps its default selection.
            if (Request.QueryString.AllKeys.Length == 1)
            {
                try
                {
                    prm = Convert.ToInt16(Request.QueryString["@"].ToString());
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // An integer outside 0 to 2, for example 5, does not redirect; it falls back to
                // the first dropdown item and list type 0.
                if (prm >= 0 && prm <= 2)
                {
                    drpBirim.SelectedValue = prm.ToString();
                    faxListeTuru = prm;
                }
                else
                {
                    drpBirim.SelectedIndex = 0;
                    faxListeTuru = 0;
                }
            }
            objVsbl();
        }
        // On a postback that already has a count in ViewState, rcc is skipped so the current page
        // and offset are kept.
        if (max == -1)
        {
            rcc();
        }
    }
    /// <summary>
    /// Shows Send and Cancel only for list type 0 and Undo only for list type 2; list type 1 gets
    /// no action links.
    /// </summary>
    private void objVsbl()
    {
        if (faxListeTuru == 0)
        {
            lnkSend.Visible = true; lnkCancel.Visible = true; lnkUndo.Visible = false;
        }
        else if (faxListeTuru == 2)
        {
            lnkSend.Visible = false; lnkCancel.Visible = false; lnkUndo.Visible = true;
        }
        else
        {
            lnkSend.Visible = false; lnkCancel.Visible = false; lnkUndo.Visible = false;
        }
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        faxListeTuru = 0;
        // A dropdown value that is out of range or not numeric resets both the dropdown and the
        // list type to 0, so rcc never gets a type outside 0 to 2.
        try
        {
            faxListeTuru = Convert.ToInt16(drpBirim.SelectedValue);
            if (faxListeTuru < 0 || faxListeTuru > 2)
            {
                drpBirim.SelectedIndex = 0;
                faxListeTuru = 0;
            }
        }
        catch
        {
            drpBirim.SelectedIndex = 0;
            faxListeTuru = 0;
        }
        objVsbl();
        rcc();
    }
    /// <summary>
    /// Clears the selected-ID field, gets the count from rcFaxInbox into max, resets start to 0 and
    /// renders page one.
    /// </summary>
    private void rcc()
    {
        srcx.Value = "";
        using (gdba tmp = new gdba())
        {
            max = -1; start = 0;
            tmp.ClearParams();
            tmp.NewParam("@ChkFax", faxListeTuru);
            tmp.NewParam("@FaxUsrId", uinf.UserID);
            ExType res = tmp.ExcQuery("rcFaxInbox", SQLReturnType.RETURN_VALUE_INT);
            max = res.ReturnVal;
        }
        FillDBGrid(0);
        // objstatus runs before the small-count check on purpose: with start 0 it leaves next and
        // last enabled, and the block below turns them off when there are 20 records or fewer.
        objstatus();
        btngo.Enabled = true;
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
    /// Renders up to one page of rows starting at offset iprm as HTML spans in dvRecList. Rows
    /// alternate between two CSS classes by flipping isThem, and each span opens its image viewer
    /// URL through GoIFrame.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba tmp = new gdba())
        {
            DataTable dt = new DataTable();
            tmp.FillObj<DataTable>(ref dt, "sFaxInbox", "", false,
                new NewSqlParam("@ChkFax", SqlDbType.SmallInt, faxListeTuru),
                new NewSqlParam("@FaxUsrId", SqlDbType.Int, uinf.UserID),
                new NewSqlParam("@srec", SqlDbType.Int, iprm));
            if (dt != null && dt.Rows.Count > 0)
            {
                bool isThem = false;
                // This branch uses the dropdown value, not faxListeTuru. In list "1" each row gets
                // an icon link instead of a checkbox.
                if (drpBirim.SelectedValue == "1")
                {
                    string htmlForm1 = "<a href=\"{0}\"><img src=\"icons/{1}\" /></a>";
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The viewer link carries the record ID in dr[1] plus an ixfx.Str2SHA hash
                        // of that ID, the session ID and a fixed string.
                        String url = "ImgViewer2.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gf@K_x01");
                        String evrForm = "";
                        tmp.ClearParams();
                        tmp.NewParam("@recID", Convert.ToInt32(dr[1].ToString()));
                        tmp.NewParam("@usrid", uinf.UserID);
                        // sgeEvrIDFrmFax returns a linked record ID, or -1 when there is none. On
                        // an error or -1 the icon links to "#"; otherwise it links to the detail
                        // page with its own hashed parameter.
                        ExType ch = tmp.ExcQuery("sgeEvrIDFrmFax", SQLReturnType.RETURN_VALUE_INT);
                        if (!ch.NoError || ch.ReturnVal == -1)
                        {
                            evrForm = String.Format(htmlForm1, "#", "gelen2.png");
                        }
                        else
                        {
                            evrForm = String.Format(htmlForm1, "gelenevrak_detay.aspx?@=" + ch.ReturnVal.ToString() + "&@@=" + ixfx.Str2SHA(ch.ReturnVal.ToString() + uinf.sesID + "Ge@9_x01"), "gelen1.png");

                        }
                        if (!isThem)
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + url + "');\">" + evrForm + "&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(dr[3]) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "</span>";
                            isThem = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + url + "');\">" + evrForm + "&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(dr[3]) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "</span>";
                            isThem = false;
                        }
                    }
                }
                else
                {
                    // Each checkbox passes its ID followed by a dot to rcChk. Ticking records 12
                    // and 15 can therefore build "12.15." in srcx, which the action handlers then
                    // split.
                    string htmlForm2 = "<input id=\"rx{0}\" type=\"checkbox\" onclick=\"rcChk('{1}');\"  />";

                    foreach (DataRow dr in dt.Rows)
                    {
                        String url = "ImgViewer2.aspx?@=" + dr[1].ToString() + "&@@=" + ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gf@K_x01");
                        if (!isThem)
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + url + "');\">" + String.Format(htmlForm2, dr[1].ToString(), dr[1].ToString() + ".") + "&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(dr[3]) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "</span>";
                            isThem = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + url + "');\">" + String.Format(htmlForm2, dr[1].ToString(), dr[1].ToString() + ".") + "&nbsp;&nbsp;&nbsp;" + StcCls.prepareDate(dr[3]) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "</span>";
                            isThem = false;
                        }
                    }
                }
            }
            else
            {
                // An empty page also disables next and last, so the user cannot page further past
                // the end.
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
                btnnext.Enabled = false;
                btnlast.Enabled = false;
            }
        }
        // The range always shows iprm+1 to iprm+20, whatever max is. With max 55 at offset 40 it
        // reads "55 [41 - 60]".
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }
    protected void btnfirst_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // The offset never goes below 0. For example, at start 10 the previous button goes to
        // offset 0.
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
    protected void btnnext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // If a full step would pass the end, the page is pinned to the last 20 rows. With max 55
        // and start 40, 61 > 55, so start becomes 35. With max 100 and start 60, start becomes 80.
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
        // Finds the offset of the last page. max 55 gives a remainder of 15, so start is 40. max
        // 60 gives a remainder of 0, so start is 60 - 20 = 40.
        int imod = max % 20;

        if (imod == 0)
            imod = max - 20;
        else
            imod = max - imod;

        start = imod;
        FillDBGrid(start);
        objstatus();
    }
    /// <summary>
    /// Clears the page box and enables all four nav buttons, then turns off first/prior at offset 0
    /// or next/last when this page reaches max. The two cases are exclusive.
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
        }
        else if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        int page = -1;
        try
        {
            // Text that is not a number leaves page at -1, which falls into the first-page branch
            // below.
            page = Convert.ToInt32(txtGo.Text);
        }
        catch { }

        if (page - 1 > -1)
        {
            // The 1-based page number becomes a row offset: page 3 gives 40. An offset at or past
            // max, for example 40 with max 35, goes to the last page.
            page = 20 * (page - 1);
            if (page >= max)
            {
                btnlast_Click(btnlast, null);
                return;
            }

            start = page;
            FillDBGrid(page);
            objstatus();
        }
        else
        {
            // Page numbers of 0 or less, and text that is not a number, go to the first page.
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void btnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        rcc();
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
    protected void lnkCancel_Click(object sender, EventArgs e)
    {
        // Acts only in list "0" when IDs have been selected. The trailing dot is removed so Split
        // returns no empty last item; for example "12.15." gives 12 and 15.
        if (drpBirim.SelectedValue == "0" && srcx.Value.Trim() != "")
        {
            String evrValue = srcx.Value.Trim();
            if (evrValue.EndsWith("."))
                evrValue = evrValue.Substring(0, evrValue.Length - 1);
            
            var evrlerxNo = evrValue.Split(new char[] { '.' });
            if (evrlerxNo != null && evrlerxNo.Length > 0)
            {
                using (gdba tmp = new gdba())
                {
                    foreach (var item in evrlerxNo)
                    {
                        int dEvrNox = -1;
                        // Items that are not integers are skipped. Each valid ID runs
                        // dFaxInbox2User with the current user ID and client IP.
                        if (int.TryParse(item, out dEvrNox))
                        {
                            tmp.ClearParams();
                            tmp.NewParam("@recID", Convert.ToInt32(dEvrNox));
                            tmp.NewParam("@FaxUsrId", uinf.UserID);
                            tmp.NewParam("@userIP", Request.UserHostAddress);
                            tmp.ExcQuery("dFaxInbox2User");
                        }
                    }
                }
                // rcc reloads the count, clears the selection and returns to the first page, so
                // the processed records leave the view.
                rcc();
            }
        }
    }
    protected void lnkUndo_Click(object sender, EventArgs e)
    {
        // Same flow as Cancel, but it acts only in list "2" and calls dFaxInbox2UserUnd for each
        // ID.
        if (drpBirim.SelectedValue == "2" && srcx.Value.Trim() != "")
        {
            String evrValue = srcx.Value.Trim();
            if (evrValue.EndsWith("."))
                evrValue = evrValue.Substring(0, evrValue.Length - 1);

            var evrlerxNo = evrValue.Split(new char[] { '.' });
            if (evrlerxNo != null && evrlerxNo.Length > 0)
            {
                using (gdba tmp = new gdba())
                {
                    foreach (var item in evrlerxNo)
                    {
                        int dEvrNox = -1;
                        if (int.TryParse(item, out dEvrNox))
                        {
                            tmp.ClearParams();
                            tmp.NewParam("@recID", Convert.ToInt32(dEvrNox));
                            tmp.NewParam("@FaxUsrId", uinf.UserID);
                            tmp.NewParam("@userIP", Request.UserHostAddress);
                            tmp.ExcQuery("dFaxInbox2UserUnd");
                        }
                    }
                }
                rcc();
            }
        }
    }
    protected void lnkSend_Click(object sender, EventArgs e)
    {
        if (drpBirim.SelectedValue == "0" && srcx.Value.Trim() != "")
        {
            String evrValue = srcx.Value.Trim();
            if (evrValue.EndsWith("."))
                evrValue = evrValue.Substring(0, evrValue.Length - 1);

            var evrlerxNo = evrValue.Split(new char[] { '.' });
            if (evrlerxNo != null && evrlerxNo.Length > 0)
            {
                // Passes the whole dot-separated ID list, not yet parsed, to the transfer page
                // along with an ixfx.Str2SHA hash of the list, the session ID and a fixed string.
                String url1 = "GelenFax2Havale.aspx?@=" + evrValue + "&@@=" + ixfx.Str2SHA(evrValue + uinf.sesID + "f2Ge_@1x1");
                Response.Redirect(url1);
            }
        }
    }
}
