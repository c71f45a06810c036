/*
 * Lists incoming forwarded documents for the signed-in user, 20 at a time, as clickable HTML rows
 * that open a detail page in a frame. Page_Load fills drpBirim and stores the chosen value in
 * havaleID: -1 and 0 pick queries keyed by the user's ID, and any other value is passed on as the
 * key itself. rcc counts the records into max, resets start and draws the first page through
 * FillDBGrid and objstatus. The pager handlers move start in steps of 20 and redraw. havaleID, max
 * and start are kept in ViewState so they survive postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;
using nsUser;
using fscls;
using nsStcCls;


public partial class gelenevrak_havale_gelen : System.Web.UI.Page
{
    /// <summary>
    /// Current user's info, reloaded on every request; supplies UserID for the queries and the
    /// session id mixed into each row link's hash.
    /// </summary>
    private UserInf uinf;

    #region My Private Properties

            /// <summary>
            /// Selected drpBirim value; -1 when unset, which selects the ge1 procedures.
            /// </summary>
            private int havaleID
            {
                get
                {
                    if (ViewState["havaleID"] == null) return -1;
                    return Convert.ToInt32(ViewState["havaleID"]);
                }
                set
                {
                    ViewState["havaleID"] = value;
                }
            }
            /// <summary>
            /// Total record count set by rcc; -1 means not loaded yet, and Page_Load calls rcc
            /// whenever it sees -1.
            /// </summary>
            private int max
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
            private int start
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
            #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (null == uinf) Response.Redirect("ivldusr.aspx");

        // Only on the first request: fill the drop-down and pick the initial entry from the query
        // string.
        if (!IsPostBack)
        {
            short srv;

            using(gdba dba=new gdba())
            {
            NewSqlParam[] prmarr = { 
                          new NewSqlParam("@urid",SqlDbType.Int,uinf.UserID),
                          new NewSqlParam("@utp",SqlDbType.Int,uinf.UserType),
                          new NewSqlParam("@aki",SqlDbType.Int,uinf.anakalemID)
                        };
            dba.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi2", "Kişisel Havale Gelmiş Evraklarım", false, prmarr);
            }

            // The appended item's value "0" makes rcc and FillDBGrid use the ge3 procedures.
            drpBirim.Items.Add(new ListItem("* Vekil Konumunda Havale Gelmiş Evraklarım", "0"));
            {
                if (Request.QueryString.HasKeys())
                {
                    srv = -2;
                    // Non-numeric "@" leaves srv at -2 and falls through to "-1"; if "@" is absent
                    // but other keys exist, Convert.ToInt16 of null gives 0, which selects "0".
                    // For example, "@=3" selects the user's subekalemID entry.
                    try { srv = Convert.ToInt16(Request.QueryString["@"]); }
                    catch { srv = -2; }
                    if (srv == 0 || srv == 2) drpBirim.SelectedValue = "0";
                    else if (srv == 1 || srv == 4) drpBirim.SelectedValue = "-1";
                    else if (srv == 3) drpBirim.SelectedValue = uinf.subekalemID.ToString();
                    else drpBirim.SelectedValue = "-1";
                }
                else drpBirim.SelectedValue = "-1";
                havaleID = Convert.ToInt32(drpBirim.SelectedValue);

            }
        }
        
        // On postbacks max already sits in ViewState, so the count is not repeated.
        if (max == -1) rcc();
    }
    /// <summary>
    /// Recounts and redraws from the first page; called on first load, on refresh and on a
    /// drop-down change.
    /// </summary>
    private void rcc()
    {
        max = -1;
        start = 0;
        using (gdba dba = new gdba())
        {
            ExType extx;
            extx=null;
            // Same three-way branch as FillDBGrid (-1 → ge1 with UserID, 0 → ge3 with UserID,
            // otherwise ge2 with havaleID); the two must stay in step or the count and the rows
            // come from different sources.
            if (havaleID == -1)
            {
                dba.NewParam("@havaleID", uinf.UserID);
                extx = dba.ExcQuery("rcHavale_ge1", SQLReturnType.Iconversion);
            }
            else if (havaleID == 0)
            {
                dba.NewParam("@havaleID", uinf.UserID);
                extx = dba.ExcQuery("rcHavale_ge3", SQLReturnType.Iconversion);
            }
            else
            {
                dba.NewParam("@havaleID", havaleID);
                extx = dba.ExcQuery("rcHavale_ge2", SQLReturnType.Iconversion);
            }
            // The procedure's return value becomes the total used by every pager calculation.
            max = extx.ReturnVal;

        }
        FillDBGrid(0);
        objstatus();
        // With one page or less, all pager buttons are disabled here, because objstatus keeps next
        // and last enabled whenever start is 0.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
            if (max == 0) dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
    }

    /// <summary>
    /// Rebuilds dvRecList as HTML spans for the 20-row page starting at row offset iprm.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "";
        using (gdba dba = new gdba())
        {

            DataTable dt = new DataTable();
            if (havaleID == -1)
            {
                NewSqlParam[] prmarr ={new NewSqlParam("@havaleID",SqlDbType.Int,uinf.UserID),
                                     new NewSqlParam("@srec",SqlDbType.Int,iprm)
                                   };
                dba.FillObj<DataTable>(ref dt, "sHavale_ge1", "", false, prmarr);
            }
            else if(havaleID==0)
            {
                NewSqlParam[] prmarr ={new NewSqlParam("@havaleID",SqlDbType.Int,uinf.UserID),
                                     new NewSqlParam("@srec",SqlDbType.Int,iprm)
                                   };
                dba.FillObj<DataTable>(ref dt, "sHavale_ge3", "", false, prmarr);
            }
            else
            {
                NewSqlParam[] prmarr ={ new NewSqlParam("@havaleID",SqlDbType.Int,havaleID)
                                       ,new NewSqlParam("@srec",SqlDbType.Int,iprm)
                                   };
                dba.FillObj<DataTable>(ref dt, "sHavale_ge2", "", false, prmarr);
            }



            if (null != dt && dt.Rows.Count > 0)
        {
            // bl flips on each row so rows alternate between the srowLeftMenu1 and srowLeftMenu2
            // classes.
            bool bl = false;
            string lrl;
            foreach (DataRow drx in dt.Rows)
            {
                lrl = String.Empty;
                // In the proxy list a positive column 8 becomes the detail id in place of column
                // 2. The @@ hash covers that id, column 1, the session id and a fixed suffix, and
                // column 1 is also sent as hx.
                if (havaleID == 0 && Convert.ToInt32(drx[8]) > 0)
                {
                    lrl = "gelenevrak_detay.aspx?@=" + drx[8].ToString() + "&@@=" + ixfx.Str2SHA(drx[8].ToString() + drx[1].ToString() + uinf.sesID + "Ge@9_x01")+"&hx="+drx[1].ToString();
                }
                else lrl = "gelenevrak_detay.aspx?@=" + drx[2].ToString() + "&@@=" + ixfx.Str2SHA(drx[2].ToString() + drx[1].ToString() + uinf.sesID + "Ge@9_x01")+"&hx="+drx[1].ToString();
                // JavaScript-encode first, then attribute-encode, because lrl sits in a JS string
                // inside an onclick attribute and the browser decodes the attribute before running
                // the script.
                lrl = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(lrl));
                if (!bl)
                {
                    // Column 6 goes into the tooltip, then column 9 as a full date, 4, 5 in
                    // brackets, 3 and 7 in italics; every value is HTML-encoded.
                    dvRecList.InnerHtml += "<span class=\"srowLeftMenu1\" title=\"Havalenin Gönderi Tarihi: " + HttpUtility.HtmlAttributeEncode(StcCls.prepareDate(drx[6],"")) + "\" onclick=\"GoIFrame(this,'" + lrl + "');\">" + HttpUtility.HtmlEncode(StcCls.prepareDateFull(drx[9])) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drx[4].ToString()) + "&nbsp;&nbsp;[" + HttpUtility.HtmlEncode(drx[5].ToString()) + "]<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drx[3].ToString()) + "<br /><label style=\"font-style:italic; color:#666666;\">" + HttpUtility.HtmlEncode(drx[7].ToString()) + "</label></span>";
                    bl = true;
                }
                else
                {
                    dvRecList.InnerHtml += "<span class=\"srowLeftMenu2\" title=\"Havalenin Gönderi Tarihi: " + HttpUtility.HtmlAttributeEncode(StcCls.prepareDate(drx[6],"")) + "\" onclick=\"GoIFrame(this,'" +lrl + "');\">" + HttpUtility.HtmlEncode(StcCls.prepareDateFull(drx[9])) + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drx[4].ToString()) + "&nbsp;&nbsp;[" + HttpUtility.HtmlEncode(drx[5].ToString()) + "]<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(drx[3].ToString()) + "<br /><label style=\"font-style:italic; color:#666666;\">" + HttpUtility.HtmlEncode(drx[7].ToString()) + "</label></span>";
                    bl = false;
                }
            }
        }
        else dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
        }
        // The range always spans 20 rows; for example, iprm 40 shows "[41 - 60]" even when max is
        // 45.
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    /// <summary>
    /// For example, start 10 goes back to 0, and start 40 goes back to 20.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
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
    /// <summary>
    /// When the next step would pass max, the last 20 rows are shown instead; for example, max 45
    /// and start 20 give 40, but start 40 gives 25, showing rows 26–45.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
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
    /// <summary>
    /// The offset is the last multiple of 20 below max; for example, max 45 gives 40, and max 40
    /// gives 20.
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int x = max % 20;
        if (x == 0) x = max - 20;
        else x = max - x;
        start = x;
        FillDBGrid(start);
        objstatus();
    }
    /// <summary>
    /// Enables all pager buttons, then disables first and prior at offset 0, or next and last when
    /// the page reaches max; also clears the go box.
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
    /// txtGo holds a 1-based page number; for example, 3 becomes offset 40. An offset at or past
    /// max jumps to the last page, and text below 1 or not a number returns to the first page.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int ix = -1;
        try { ix = Convert.ToInt32(txtGo.Text); }
        catch { }
        if ((ix - 1) > -1)
        {
            ix = 20 * (ix - 1);
            if (ix >= max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = ix;
            FillDBGrid(ix);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        rcc();
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        // An unparsable value falls back to -1, the user-ID list.
        try { havaleID = Convert.ToInt32(drpBirim.SelectedValue); }
        catch { havaleID = -1; }
        rcc();
    }
}
