/*
 * Lists outgoing document records twenty at a time in dvRecList, and a query-string switch moves
 * the page to archive variants. _tblx holds "" or "_a", and that suffix is appended to every query
 * name, to the permission page name and to the detail link. On first load, Page_Load fills the
 * flag dialog, the year list and the unit list, then calls rcc. rcc stores the record count in max
 * and renders the first page through FillDBGrid. The paging handlers change start, call FillDBGrid
 * with it, then call objstatus to re-enable the buttons that still apply; all of this state lives
 * in ViewState properties so it survives postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class gidenevrak : System.Web.UI.Page
{
  
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Holds "" for current records or "_a" for archive records; only a query "@" of 2 sets it.
    /// </summary>
    string _tblx
    {
        get
        {
            if (ViewState["tblx"] == null) return "";
            return ViewState["tblx"].ToString();
        }
        set
        {
            ViewState["tblx"] = value;
        }
    }

    int _sKonuID
    {
        get
        {
            if (ViewState["sKonuID"] == null) return -1;
            return Convert.ToInt32(ViewState["sKonuID"]);
        }
        set
        {
            ViewState["sKonuID"] = value;
        }
    }

    Int16 prm
    {
        get
        {
            if (ViewState["prm"] == null) return -1;
            return Convert.ToInt16(ViewState["prm"]);
        }
        set
        {
            ViewState["prm"] = value;
        }
    }

    /// <summary>
    /// Total record count from the last rcc call; -1 means no count is stored yet, which makes
    /// Page_Load call rcc on the next request.
    /// </summary>
    int max
    {
        get
        {
            if (ViewState["max"] == null) return -1;
            return Convert.ToInt32(ViewState["max"]);
        }
        set
        {
            ViewState["max"] = value;
        }
    }

    /// <summary>
    /// Zero-based offset of the first row on the current page, passed to FillDBGrid.
    /// </summary>
    int start
    {
        get
        {
            if (ViewState["start"] == null) return 0;
            return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }

    int sbID
    {
        get
        {
            if (ViewState["sbID"] == null) return -1;
            return Convert.ToInt32(ViewState["sbID"]);
        }
        set
        {
            ViewState["sbID"] = value;
        }
    }

    int yil
    {
        get
        {
            if (ViewState["yil"] == null) return -1;
            return Convert.ToInt32(ViewState["yil"]);
        }
        set
        {
            ViewState["yil"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        // A non-numeric "@" is swallowed by the empty catch, leaving _tblx as it was.
        if (Request.QueryString.HasKeys())
        {
            try
            {
                Int16 idxfx = Convert.ToInt16(Request.QueryString["@"].ToString());
                if (idxfx == 2)
                {
                    _tblx = "_a";
                }

            }
            catch { }
        }
        if (_tblx == "")
        {
            btnRefresh2.ToolTip = "Giden Evrakları Yeniden Yükle";
            pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        }
        else
        {
            btnRefresh2.ToolTip = "Arşiv Giden Evrakları Yeniden Yükle";
            pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        }
        if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");

        // A type 5 user needs a vrsbrm value other than -1 to use the page; otherwise the page
        // redirects with code 29.
        if (uinf.UserType == 5 && uinf.vrsbrm == -1)
        {
            Response.Redirect("timeout.aspx?@=29");
        }
        if (!IsPostBack)
        {
            if (_tblx == "")
                txtkonusu.Attributes.Add("onclick", "sPicker(2,this,'',1);");
            else 
                txtkonusu.Attributes.Add("onclick", "sPicker(10,this,'',1);");
            
            txtkonusu.Attributes.Add("readonly", "readonly");

            // The pin dialog HTML is read from htmlfl/pinDialog.html and its placeholders are
            // filled before it is written into dynamicDiv1.
            string sdialog = System.IO.File.ReadAllText(Request.MapPath("htmlfl/") + "pinDialog.html");
            sdialog = sdialog.Replace("%changeGxflagxx", "changeGxflag");

            using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
            {
                DataTable dt = new DataTable();
                gd.FillObj<DataTable>(ref dt, "sgxEvrak_Flags_Title",
                    "",
                    false,
                    new nsAlnovia.NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));

                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column 0 names the placeholder and column 1 supplies the text, so a row
                        // (3, "A") turns "%title3" into "A".
                        sdialog = sdialog.Replace("%title" + dr[0].ToString(), dr[1].ToString());
                    }
                }
                dt.Dispose();
                dynamicDiv1.Text = sdialog;

                gd.ClearParams();
                DataTable dtyil = new DataTable();
                if (_tblx == "")
                    gd.FillObj<DataTable>(ref dtyil, "sGidenEvrakYil");
                else
                    gd.FillObj<DataTable>(ref dtyil, "sGidenEvrakYil_a");

                // If no year rows come back, the current year becomes the only choice, so yil
                // still gets a value.
                if (dtyil != null && dtyil.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtyil.Rows)
                    {
                        drpYil.Items.Add(new ListItem(dr[0].ToString(), dr[0].ToString()));
                    }
                    dtyil.Dispose();
                }
                else
                {
                    drpYil.Items.Add(new ListItem(DateTime.Today.Year.ToString(), DateTime.Today.Year.ToString()));
                }

                if (uinf.UserType == 5)
                {
                    DataTable dtx = new DataTable();
                    gd.FillObj<DataTable>(ref dtx, "sUsers2Dep3", "", false, 
                        new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                    drpBirim.Items.Clear();
                    drpBirim.Items.Add(new ListItem("Birim seçiniz", "-1"));

                    // Every entry takes the user's own id as its value rather than a column of the
                    // row, so whichever entry is chosen sends the user id as @sbID.
                    foreach (DataRow dr in dtx.Rows)
                    {
                        drpBirim.Items.Add(new ListItem(dr[1].ToString(), uinf.UserID.ToString()));
                    }

                    if (drpBirim.Items.Count > 1)
                    {
                        // Index 1 is the first real entry after the placeholder.
                        drpBirim.SelectedIndex = 1;
                    }
                }
                else
                {
                    gd.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false,
                        new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                    drpBirim.SelectedValue = uinf.subekalemID.ToString();
                }

            }

            // The placeholder value "-1" and an unparsable value both leave sbID at -1, which rcc
            // shows as no records.
            sbID = -1;
            try
            {
                sbID = Convert.ToInt32(drpBirim.SelectedValue);
            }
            catch { }

            try
            {
                yil = Convert.ToInt32(drpYil.SelectedValue);
            }
            catch
            {
                // Falls back to the current year when the year list value is not a number.
                yil = DateTime.Today.Year;
            }

            // This entry is added after sbID is read, so it sits last. Its value "0" makes
            // drpBirim_SelectedIndexChanged send the user's id, and makes rcc and FillDBGrid pick
            // the "3" query variants.
            drpBirim.Items.Add(new ListItem("* Vekil Konumunda Kayıt Ettiğim Evraklar", "0"));
        }

        // rcc runs on first load and on every later request while no count is stored, for example
        // while sbID is -1.
        if (max == -1) rcc();
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        sbID = -1;
        try
        {
            sbID = Convert.ToInt32(drpBirim.SelectedValue);
            // For the "0" entry the user's own id is sent as the unit, while the query choice
            // still keys on the selected value "0".
            if (sbID == 0)
            {
                sbID = uinf.UserID;
            }
        }
        catch { }

        rcc();
    }

    /// <summary>
    /// Recounts the records for the current unit, year, subject and pin filters, then shows page
    /// one. The count call and FillDBGrid pick among the same three query names in the same order,
    /// so the count and the listed rows come from matching variants.
    /// </summary>
    private void rcc()
    {
        // When no unit is chosen, paging is reset and the empty message is shown without querying.
        if (sbID == -1)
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
        try
        {
            _sKonuID = Convert.ToInt32(idkonusu.Value);
        }
        catch
        {
            _sKonuID = 0;
        }

        using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
        {
            gd.NewParam("@sbID", sbID);
            gd.NewParam("@yil", yil);
            gd.NewParam("@konuID", _sKonuID);
            gd.NewParam("@usrid", uinf.UserID);
            gd.NewParam("@list_only", uinf.list_only);
            gd.NewParam("@sPinID", nsStcCls.StcCls.Str2Int16(sPinID.Value, 0));

            nsAlnovia.ExType ext;
            // The "0" entry is tested first, so it takes precedence even for type 5 users.
            if (drpBirim.SelectedValue == "0")
            {
                ext = gd.ExcQuery("rcGidenEvrak3" + _tblx, nsAlnovia.SQLReturnType.int32);
            }
            else if (uinf.UserType == 5)
            {
                ext = gd.ExcQuery("rcGidenEvrak2" + _tblx, nsAlnovia.SQLReturnType.int32);
            }
            else
            {
                ext = gd.ExcQuery("rcGidenEvrak" + _tblx, nsAlnovia.SQLReturnType.int32);
            }
            // The returned value becomes the total that every paging calculation below relies on.
            max = ext.ReturnVal;
        }

        FillDBGrid(0);
        objstatus();

        // A single page needs no paging; the "go to page" button is switched off here and
        // turned back on by objstatus.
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
        using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
        {

            DataTable dt = new DataTable();

            nsAlnovia.NewSqlParam[] gdPrm = new nsAlnovia.NewSqlParam[]{
                    new nsAlnovia.NewSqlParam("@sbID",SqlDbType.Int,sbID),
                    new nsAlnovia.NewSqlParam("@yil",SqlDbType.Int,yil),
                    new nsAlnovia.NewSqlParam("@srec",SqlDbType.Int,iprm),
                    new nsAlnovia.NewSqlParam("@konuID",SqlDbType.Int,_sKonuID),
                    new nsAlnovia.NewSqlParam("@usrid",SqlDbType.Int,uinf.UserID),
                    new nsAlnovia.NewSqlParam("@list_only",SqlDbType.Bit,uinf.list_only),
                    new nsAlnovia.NewSqlParam("@sPinID",SqlDbType.SmallInt,nsStcCls.StcCls.Str2Int16(sPinID.Value, 0)),                    
                };

            if (drpBirim.SelectedValue == "0")
            {
                gd.FillObj<DataTable>(ref dt, "sGidenEvrak3" + _tblx, "", false, gdPrm);
            }
            else if (uinf.UserType == 5)
            {
                gd.FillObj<DataTable>(ref dt, "sGidenEvrak2" + _tblx, "", false, gdPrm);
            }
            else
            {
                gd.FillObj<DataTable>(ref dt, "sGidenEvrak" + _tblx, "", false, gdPrm);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // selectedrow alternates between "1" and "2" to pick the row CSS class, and irow
                // numbers the fimg and gxRow element ids from 0.
                string selectedrow = "1";
                int irow = 0;


                // This code, "3" for current records and "2" for archive records, is passed to
                // EncryptGxEvrakID together with the record id.
                string syil = "3";
                if (_tblx == "")
                {
                    syil = "3";
                }
                else
                {
                    syil = "2";
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Detail link for the record id in column 1. "@@" is the Str2SHA result of the
                    // id, the session id, a fixed string and _tblx, which ties the link to this
                    // session and mode.
                    string _s = "gidenevrak_detay" + _tblx + ".aspx?@=" + dr[1].ToString()
                        + "&@@=" +
                        fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1" + _tblx)
                        + "&@@@=2";
                    // Column 6 picks the pin image and column 2 gives the date; column 5 goes
                    // through _prepareGyer and column 4 is HTML-encoded.
                    dvRecList.InnerHtml += "<div><span class=\"srowLeftMenuPin\">" +
                        "<img id=\"fimg" + irow.ToString() + "\" onclick=\"showflagChangerDlg(this,'"
                        + nsStcCls.StcCls.EncryptGxEvrakID(dr[1].ToString(), syil,uinf.sesID) + "');\" src=\"images/pin"
                        + dr[6].ToString() + ".png\" />" +
                        "</span><span id=\"gxRow" + irow.ToString() + "\" class=\"srowLeftMenu" +
                        selectedrow + "\" onclick=\"GoIFrame_v2(this,'" + _s + "');\">" +
                        nsStcCls.StcCls.prepareDate(dr[2]) + "&nbsp;&nbsp;&nbsp;" +
                        nsStcCls.StcCls._prepareGyer(dr[5].ToString()) +
                        "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[4].ToString()) +
                        "</span></div>";
                    selectedrow = selectedrow == "1" ? "2" : "1";
                    irow+=1;
                }
            }
            else
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }


            // Shows the total and the row range iprm+1 to iprm+20, so offset 40 gives "[41 - 60]".
            status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" +
                (iprm + 1).ToString() + "&nbsp;-&nbsp;" +
                (iprm + 20).ToString() + "]";
        }


    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }

    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Steps back 20 rows without going below 0: start 25 becomes 5, and start 10 becomes 0.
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
        objstatus();
    }

    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // If a full step would pass the last record, the page is pinned to the last 20 rows. With
        // max 45 and start 40, 61 > 45, so start becomes 25; from start 20, 41 ≤ 45, so start
        // becomes 40.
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
        // The last page starts at the largest multiple of 20 below max. For max 45, 45 % 20 = 5
        // gives start 40; for max 40 the remainder is 0, giving start 20, so that page is full.
        int i = max % 20;
        if (i == 0)
        {
            i = max - 20;
        }
        else
        {
            i = max - i;
        }
        start = i;

        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// Turns every paging button on, then turns them off at the edges. Because of the else-if, a
    /// single page (start 0 and max ≤ 20) only loses first and prior here, and rcc switches off the
    /// rest.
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
        }
        else if ((start + 20) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int ipgval = -1;
        try
        {
            ipgval = Convert.ToInt32(txtGo.Text);
        }
        catch
        {
        }
        // Page n maps to offset 20*(n-1), so page 3 starts at 40. An offset past max falls back to
        // the last page, and a missing or non-positive number goes to the first page.
        if ((ipgval - 1) > -1)
        {
            ipgval = (20 * (ipgval - 1));

            if (ipgval > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = ipgval;
            FillDBGrid(ipgval);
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
    protected void drpYil_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            yil = Convert.ToInt32(drpYil.SelectedValue);
            // Any year that is not four digits is replaced by the current year before recounting.
            if(yil.ToString().Length != 4)
            {
                yil = DateTime.Today.Year;
            }
        }
        catch { yil = DateTime.Today.Year; }
        rcc();
    }
}
