/*
 * Shows a paged list of document records and lets the user cancel one document by its reference
 * number with a reason. Page_Load checks the session user and this page's entry right. On first
 * load it fills the cancel form's type choice from the user's rights on the incoming and outgoing
 * document pages, and it fills the unit list. rcc counts the records for the current type and unit
 * into max and shows the first page. FillDBGrid renders one page of 20 rows as HTML, and the
 * navigation handlers move start and call objstatus to set the buttons. Filter and paging state
 * live in ViewState, so they survive postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.Odbc;


public partial class evrak_iptal : System.Web.UI.Page
{
    #region Genel Tanimlamalar Kismi

    /// <summary>
    /// Session user; Page_Load redirects away when it is null, so every handler below can read its
    /// fields.
    /// </summary>
    nsUser.UserInf uinf;
    // ek butonlari yetkilendirme
    nsTmpTbl.PagePermission2User pp2u;

    #endregion

    #region ViewStateler
    /// <summary>
    /// sbID
    /// </summary>
    private int sbID
    {
        // Selected unit id; -1 until a unit parses. rcc and FillDBGrid send it as @kalemID, but
        // only for users whose type is not 5.
        get
        {
            if (ViewState["sbID"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["sbID"]);
            }
        }
        set
        {
            ViewState["sbID"] = value;
        }
    }
    /// <summary>
    /// prm
    /// </summary>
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
    /// <summary>
    /// max
    /// </summary>
    private int max
    {
        // Total record count set by rcc; -1 means not counted yet, which makes Page_Load call rcc.
        // The paging handlers clamp start against it.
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
    /// start
    /// </summary>
    private int start
    {
        // Zero-based offset of the first row on the current page. It is a multiple of 20, except
        // after btnnext clamps it to max - 20.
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
    /// ltID
    /// </summary>
    private short ltID
    {
        // Document type filter sent as @evrakTuru; it defaults to 1, and -1 makes rcc show the
        // empty message without querying.
        get
        {
            if (ViewState["ltID"] == null)
            {
                return 1;
            }
            else
            {
                return Convert.ToInt16(ViewState["ltID"]);
            }
        }
        set
        {
            ViewState["ltID"] = value;
        }
    }
    #endregion

    #region Page_Load

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect with one argument ends the request, so execution never reaches
        // uinf.UserID with a null user.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        pp2u = new nsUser.PgScrt().getPagePermissions("evrak_iptal.aspx", uinf.UserID, uinf.usrGropPermsId);

        // Only the entry right of this page is checked here; without it the user goes to the
        // timeout page.
        if (pp2u.idEnter == false)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        
        if (!IsPostBack)
        {
            drpEvrakTuru1.Items.Clear();
            drpEvrakTuru1.Items.Add(new ListItem("Evrak Türü Seçiniz", "-1"));

            // pp2u is reused for the incoming and outgoing pages. A type is offered only with
            // edit, insert and delete rights there, and after this block the field holds the
            // outgoing page's rights.
            pp2u = new nsUser.PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (pp2u.idEdt == true && pp2u.idIns == true && pp2u.idDel == true)
            {
                drpEvrakTuru1.Items.Add(new ListItem("Gelen Evrak", "2"));
            }

            pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (pp2u.idEdt == true && pp2u.idIns == true && pp2u.idDel == true)
            {
                drpEvrakTuru1.Items.Add(new ListItem("Giden Evrak", "1"));
            }

            // Only the placeholder item left means no type qualified, so the cancel button is
            // hidden.
            if (drpEvrakTuru1.Items.Count == 1)
            {
                btnIptal.Visible = false;
            }

            ltID = 1;

            using (
            nsAlnovia.gdba DB = new nsAlnovia.gdba())
            {
                // Type 5 users get units from sUsers2Dep3, with text from column 1 and each value
                // set to their own user id; the first real unit is preselected. Other users get
                // the list bound by FillObj, preselected to their subekalemID.
                if (uinf.UserType == 5)
                {
                    DataTable dts = new DataTable();
                    DB.FillObj(ref dts, "sUsers2Dep3", "", false,
                              new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                              );
                    drpBirim.Items.Clear();
                    drpBirim.Items.Add(new ListItem("Birim seçiniz", "-1"));
                    foreach (DataRow dtr in dts.Rows)
                    {
                        drpBirim.Items.Add(new ListItem(dtr[1].ToString(), uinf.UserID.ToString()));
                    }
                    if (drpBirim.Items.Count > 1)
                    {
                        drpBirim.SelectedIndex = 1;
                    }
                }
                else
                {
                    DB.FillObj(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false,
                        new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                        );
                    drpBirim.SelectedValue = uinf.subekalemID.ToString();
                }
            }

            // If the selected value does not parse, sbID stays -1.
            sbID = -1;
            try
            {
                sbID = Convert.ToInt32(drpBirim.SelectedValue);
            }
            catch { }
        }

        // Runs on the first request and on any later request while max is still -1, for example
        // after rcc took its empty branch.
        if (max == -1)
        {
            rcc();
        }
    }
    #endregion

    #region Custom Functions

    /// <summary>
    /// rcc
    /// </summary>
    private void rcc()
    {
        // An ltID of -1 shows the empty message and disables paging without calling the database.
        if (ltID == -1)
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

        // max and start are reset before counting, so a recount always restarts at the first page.
        max = -1;
        start = 0;

        using (
        nsAlnovia.gdba DB = new nsAlnovia.gdba())
        {
                DB.NewParam("@usr_id", uinf.UserID, "");
                DB.NewParam("@evrakTuru", ltID, "");
                // @kalemID is added only for users whose type is not 5, matching the two branches
                // in FillDBGrid.
                if (uinf.UserType != 5)
                {
                    DB.NewParam("@kalemID", (object)sbID, "");
                }
                nsAlnovia.ExType Ex = DB.ExcQuery("rciptalEvrak", nsAlnovia.SQLReturnType.Value, 1);
                // The scalar returned by rciptalEvrak is the total row count used for paging.
                max = ((int)(Ex.ReturnVal));
        }

        FillDBGrid(0);
        objstatus();
        // objstatus leaves next and last enabled when start is 0, so for 20 rows or fewer this
        // block disables all navigation afterwards. With max 0 it also replaces the list with the
        // empty message.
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
    /// <summary>
    /// FillDBGrid
    /// </summary>
    /// <param name="iprm"></param>
    private void FillDBGrid(int iprm)
    {
        // iprm is the zero-based row offset sent as @srec, and the procedure returns the rows of
        // that page.
        dvRecList.InnerHtml = "";

        using (
        nsAlnovia.gdba DB = new nsAlnovia.gdba())
        {

            DataTable dt = new System.Data.DataTable();
            if (uinf.UserType != 5)
            {
                DB.FillObj(ref dt, "siptalEvrak"
                    , ""
                    , false
                    , new nsAlnovia.NewSqlParam("@usr_id", SqlDbType.Int, uinf.UserID)
                    , new nsAlnovia.NewSqlParam("@evrakTuru", SqlDbType.SmallInt, ltID)
                    , new nsAlnovia.NewSqlParam("@kalemID", SqlDbType.Int, sbID)
                    , new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));
            }
            else
            {
                DB.FillObj(ref dt, "siptalEvrak"
                    , ""
                    , false
                    , new nsAlnovia.NewSqlParam("@usr_id", SqlDbType.Int, uinf.UserID)
                    , new nsAlnovia.NewSqlParam("@evrakTuru", SqlDbType.SmallInt, ltID)
                    , new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                bool stb = false;
                foreach (DataRow dr in dt.Rows)
                {
                    string imH = string.Empty;
                    // Column 2 is the document type: 2 or 3 links to the incoming detail page, 1
                    // to the outgoing one, and anything else leaves the link empty. Each link
                    // carries the id from column 1 and a Str2SHA hash of that id, the session id
                    // and a fixed per-page string.
                    if (dr[2].ToString() == "2" || dr[2].ToString() == "3")
                    {
                        imH = "gelenevrak_detay.aspx?@="+dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01");
                    }
                    else if (dr[2].ToString() == "1")
                    {
                        imH = "gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1");
                    }

                    // stb alternates the CSS class between srowLeftMenu1 and srowLeftMenu2 row by
                    // row. Text columns 3, 6 and 4 are HTML-encoded, and column 5 is formatted as
                    // a date.
                    if (stb == false)
                    {
                        dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + imH + "');\">"
                                             + HttpUtility.HtmlEncode(dr[3].ToString())
                                             + "<br />&nbsp;&nbsp;" + nsStcCls.StcCls.prepareDateFull(dr[5])
                                             + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[6].ToString())
                                             + "&nbsp;&nbsp;<i>" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</i></span>";
                        stb = true;
                    }
                    else
                    {
                        dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + imH + "');\">"
                                             + HttpUtility.HtmlEncode(dr[3].ToString())
                                             + "<br />&nbsp;&nbsp;" + nsStcCls.StcCls.prepareDateFull(dr[5])
                                             + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[6].ToString())
                                             + "&nbsp;&nbsp;<i>" + HttpUtility.HtmlEncode(dr[4].ToString()) + "</i></span>";
                        stb = false;
                    }
                }
            }
            else
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }
        // The range shown is always offset+1 to offset+20, even on a shorter last page; with max
        // 45 and iprm 40 it reads 45 [41 - 60].
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }
    
    #endregion
    #region Button Click Kismi
    /// <summary>
    /// btnfirst_Click
    /// </summary>
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    /// <summary>
    /// btnprior_Click
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Going back past zero clamps to the first page, so start 10 goes to 0; otherwise the
        // offset drops by 20.
        if (start - 20 < 0)
        {
            start = 0;
            FillDBGrid(0);
        }
        else
        {
            FillDBGrid(start - 20);
            start = (start - 20);
        }
        objstatus();
    }
    /// <summary>
    /// btnnext_Click
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // When another step would pass max, the offset becomes max - 20 so the last 20 rows show.
        // With max 45 and start 40, 61 > 45 gives start 25; with start 20 it moves to 40.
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
    /// <summary>
    /// btnlast_Click
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Offset of the last page: max 45 gives remainder 5 and start 40, while max 40 gives
        // remainder 0 and start 20, the last full page.
        int irem = max % 20;
        if (irem == 0)
        {
            irem = max - 20;
        }
        else
        {
            irem = max - irem;
        }
        start = irem;
        FillDBGrid(start);
        objstatus();
    }
    
    /// <summary>
    /// Enables every paging button, then disables first and prior on the first page. Only when not
    /// on the first page does it disable next and last, once no rows lie past start + 20.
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
        else if (start + 20 >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    /// <summary>
    /// btngo_Click
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // txtGo holds a one-based page number. Unparsable text leaves -1 and, like 0, sends the
        // user to the first page.
        int pg = -1;
        try
        {
            pg = Convert.ToInt32(txtGo.Text);
        }
        catch
        {
        }
        if (pg - 1 > -1)
        {
            // Page 3 becomes offset 40; an offset at or past max jumps to the last page instead.
            pg = 20 * (pg - 1);
            if (pg >= max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = pg;
            FillDBGrid(pg);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    /// <summary>
    /// btnRefresh_Click
    /// </summary>
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }
    #endregion



    #region grp evr türü a c

    /// <summary>
    /// drpEvrturu is the list filter, separate from drpEvrakTuru1 in the cancel form; an unparsable
    /// value keeps type 1, and the list is recounted from the first page.
    /// </summary>
    protected void drpEvrturu_SelectedIndexChanged(object sender, EventArgs e)
    {
        ltID = 1;
        try
        {
            ltID = Convert.ToInt16(drpEvrturu.SelectedValue);
        }
        catch { }

        rcc();
    }

    #endregion

    #region birim

    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        sbID = -1;
        try
        {
            sbID = Convert.ToInt32(drpBirim.SelectedValue);

            // A unit value of 0 is replaced with the user's own id, the same value type 5 users
            // get in drpBirim.
            if (sbID == 0)
            {
                sbID = uinf.UserID;
            }
        }
        catch { }


        rcc();
    }

    #endregion

    #region Tamam

    protected void btnTamam_Click(object sender, EventArgs e)
    {
        string retval = "";

        // Every validation message is collected first so the user sees all problems at once;
        // formstatus is set to 1 whenever an error text is shown.
        if (drpEvrakTuru1.SelectedValue == "-1")
        {
            retval += "Evrak türü seçiniz.<br>";
        }
        if (!nsStcCls.StcCls.checkInt(txtGxID.Text))
        {
            retval += "Evrak Referans Numarası sayısal değer olmalıdır.<br>";
        }

        if (txtAciklama.Text == "")
        {
            retval += "İptal açıklaması giriniz";
        }


        if (retval != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = retval;
            return;
        }




        nsAlnovia.ExType Ex = new nsAlnovia.ExType();
        using (
        nsAlnovia.gdba DB = new nsAlnovia.gdba())
        {
            // txtGxID has passed checkInt above, so the conversion follows validation;
            // @siraKontrol is always sent as false.
            DB.NewParam("@ggEvrakID", Convert.ToInt32(txtGxID.Text), "");
            DB.NewParam("@evrakTuru", Convert.ToInt16(drpEvrakTuru1.SelectedValue), "");
            DB.NewParam("@usr_id", uinf.UserID, "");
            DB.NewParam("@aciklama", txtAciklama.Text, "");
            DB.NewParam("@userIP", Request.UserHostAddress, "");
            DB.NewParam("@siraKontrol", false, "");

            Ex = DB.ExcQuery("iiptalEvrak", nsAlnovia.SQLReturnType.Value, 1);
        }
        // The list is recounted before the result is examined, so it refreshes whether or not the
        // cancellation succeeded.
        rcc();

        // Result codes: an error or -1 is a general failure, 5 means no right on the document, 2
        // already cancelled, 1 state does not allow it, and 3 not found. Any other value shows no
        // message.
        if (Ex.NoError == false || Ex.ReturnVal == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem başarısız !";
            return;
        }
        if (Ex.ReturnVal == 5)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz seçtiğiniz evrak için yetersiz !";
            return;
        }
        if (Ex.ReturnVal == 2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Evrak önceden iptal edilmiş !";
            return;
        }
        if (Ex.ReturnVal == 1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Evrak iptal edilemedi. Durum uygun değil !";
            return;
        }
        if (Ex.ReturnVal == 3)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Evrak bulunamadı !";
            return;
        }

    }

    #endregion
}
