/*
 * Lists incoming documents that were forwarded to the user or to one of the user's units, 20 rows
 * at a time. The single "@" query value (0–4) fixes the mode for the page's lifetime: it sets
 * HavaleUsr, hvlTipi and whether the "…gegi2" procedures (modes 0 and 2) or the "…gegi1" ones are
 * used. The owner id (xID), mode, total count (max) and page offset (start) all live in ViewState.
 * rcc recounts and shows the first page, FillDBGrid loads a page at a given offset, and objstatus
 * then enables the navigation buttons. Rows are passed one by one or all together to ugeHavaleUsr,
 * and the list is recounted afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using nsAlnovia;
using nsDocs;
using fscls;
using nsUser;

public partial class gelenevrak_havale_yeni : System.Web.UI.Page
{
    private UserInf uinf;
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnYenile;
    protected Button btnAllOf;
    protected Button lnkHavaleGelenler;
    protected Label lblInfo;
    protected Label lblbirim;
    protected Label lblbirim_dot;
    protected DropDownList drpBirim;
    protected DropDownList drpGeldigiYer;
    protected GridView gw1;
    protected Literal status;
    protected TextBox txtGo;
    protected ImageButton btngo;
    protected ImageButton btnfirst;
    protected ImageButton btnprior;
    protected ImageButton btnnext;
    protected ImageButton btnlast;
    protected HtmlForm form1;
    /// <summary>
    /// Owner the list is read for: the user's own id in modes 0, 1, 2 and 4, the chosen unit's id
    /// in mode 3, -1 when no unit is available.
    /// </summary>
    private int xID
    {
        set { ViewState["xID"] = value; }
        get {
            if (ViewState["xID"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["xID"]);
        }
    }
    /// <summary>
    /// Mode 0 gives 3, mode 1 gives -1, modes 2 and 3 give 1, mode 4 gives 0.
    /// </summary>
    private short hvlTipi
    {
        set { ViewState["hvlTipi"] = value; }
        get {
            if (ViewState["hvlTipi"] == null)
                return 0;
            else
                return Convert.ToInt16(ViewState["hvlTipi"]);
        }
    }
    private bool HavaleUsr
    {
        set { ViewState["HavaleUsr"] = value; }
        get {
            if (ViewState["HavaleUsr"] == null)
                return false;
            else
                return Convert.ToBoolean(ViewState["HavaleUsr"]);
        }
    }
    /// <summary>
    /// Total matching rows from the count procedure; -1 means not yet counted, which makes
    /// Page_Load call rcc.
    /// </summary>
    private int max
    {
        set { ViewState["max"] = value; }
        get {
            if (ViewState["max"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["max"]);
        }
    }
    /// <summary>
    /// Zero-based offset of the first row on the current page.
    /// </summary>
    private int start
    {
        set { ViewState["start"] = value; }
        get {
            if (ViewState["start"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["start"]);
        }
    }
    private short prmt
    {
        set { ViewState["prmt"] = value; }
        get {
            if (ViewState["prmt"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["prmt"]);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            string[] str = Request.QueryString.AllKeys;
            // Exactly one query key is accepted; anything else, or a value that does not parse,
            // leaves prmt at -1 and leads to the redirect below.
            if (str != null && str.Length == 1)
            {
                try
                {
                    prmt = Convert.ToInt16(Request.QueryString["@"]);
                }
                catch
                {
                    prmt = -1;
                }
            }
            else
                prmt = -1;

            if (prmt < 0 || prmt > 4)
                Response.Redirect("timeout.aspx?@=25");

            if (prmt == 0 || prmt == 1 || prmt == 4)
                HavaleUsr = true;
            else if (prmt == 2 || prmt == 3)
                HavaleUsr = false;

            if (prmt == 0)
            {
                hvlTipi = 3;
                lblInfo.Text = "Kişisel Havale (Vekil adına)";
            }
            else if (prmt == 1)
            {
                hvlTipi = -1;
                lblInfo.Text = "Kişisel Havale";
            }
            else if (prmt == 2)
            {
                hvlTipi = 1;
                lblInfo.Text = "Kurumsal Havale (Vekil adına)";
            }
            else if (prmt == 4)
            {
                hvlTipi = 0;
                lblInfo.Text = "Kurumsal Havale (*)";
            }
            else if (prmt == 3)
            {
                hvlTipi = 1;
                lblInfo.Text = "Kurumsal Havale";
            }
            else
                lblInfo.Text = "*";

            // In the modes without a unit choice the dropdown is hidden but still gets one item
            // holding the user id, so drpBirim.SelectedValue read in gw1_RowDataBound has a value.
            if (prmt == 0 || prmt == 1 || prmt == 2 || prmt == 4)
            {
                drpBirim.Visible = false;
                lblbirim.Visible = false;
                lblbirim_dot.Visible = false;
                xID = uinf.UserID;
                drpBirim.Items.Add(new ListItem("---", xID.ToString()));
            }
            else
            {
                drpBirim.Visible = true;
                lblbirim.Visible = true;
                lblbirim_dot.Visible = true;

                using (gdba dba = new gdba())
                {
                    NewSqlParam[] nprm = { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID) };
                    // The following code treats item 0 as the prompt passed here, so index 1 is
                    // the first real unit.
                    dba.FillObj<DropDownList>(ref drpBirim, "ssbcnf_evrak_akis_kalem", "Birim Seçiniz", false, nprm);
                }
                
                // With a prompt and two units (3 items) the first unit is preselected and becomes
                // xID; with only the prompt, xID is -1.
                if (drpBirim.Items.Count > 1)
                {
                    drpBirim.SelectedIndex = 1;
                    xID = Convert.ToInt32(drpBirim.SelectedValue);
                }
                else if (drpBirim.Items.Count == 1)
                {
                    drpBirim.SelectedIndex = 0;
                    xID = -1;
                }
                else
                    xID = -1;
            }
            // Filled before rcc runs, because rcc reads drpGeldigiYer.SelectedValue.
            havaleGelenBirimleriGetir();
        }

        if (max == -1)
            rcc();
    }
    private void havaleGelenBirimleriGetir()
    {
        drpGeldigiYer.Items.Clear();
        using (gdba dba = new gdba())
        {
            NewSqlParam[] nprm = {new NewSqlParam("@xID",SqlDbType.Int, xID),
                                 new NewSqlParam("@HavaleUsr",SqlDbType.Bit, HavaleUsr),
                                 new NewSqlParam("@hvlTipi",SqlDbType.SmallInt, hvlTipi),
                                 new NewSqlParam("@Havale_gex",SqlDbType.SmallInt, (prmt==0 || prmt==2) ? 2 : 1 ),
                                 };

            dba.FillObj<DropDownList>(ref drpGeldigiYer, "sgeHavaleBrm", "Tümü", false, nprm);
        }
    }
    protected void lnkHavaleGelenler_Click(object sender, EventArgs e)
    {
        // Passes the current mode on so the next page opens in the same mode.
        Response.Redirect("gelenevrak_havale_gelen.aspx?@=" + prmt.ToString());
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
    /// <summary>
    /// Resets selection and paging, gets the row count from the count procedure's return value,
    /// then shows offset 0.
    /// </summary>
    private void rcc()
    {
        gw1.SelectedIndex = -1;
        max = -1;
        start = 0;
        using (gdba dba = new gdba())
        {
            dba.NewParam("@xID", xID);
            dba.NewParam("@HavaleUsr", HavaleUsr);
            dba.NewParam("@hvlTipi", hvlTipi);
            dba.NewParam("@hvlBrmID", Convert.ToInt32(drpGeldigiYer.SelectedValue));

            ExType et;
            if (prmt == 0 || prmt == 2)
                et = dba.ExcQuery("rcHavale_gegi2", SQLReturnType.ReturnVal);
            else
                et = dba.ExcQuery("rcHavale_gegi1", SQLReturnType.ReturnVal);
            max = et.ReturnVal;
        }
        FillDBGrid(0);

        // At start 0 objstatus leaves next/last enabled; the block below turns every navigation
        // button off when one page holds all rows.
        objstatus();
        // Marking all at once is offered only when there is more than one row.
        btnAllOf.Visible = max > 1 ? true : false;

        if (max <= 20)
        {//20 kayıttan az ise hareket tuşları çalışmayacak !
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
        }
    }
    private void FillDBGrid(int iprm)
    {
        gw1.SelectedIndex = -1;
        using (gdba dba = new gdba())
        {
            NewSqlParam[] nprm = { new NewSqlParam("@xID",SqlDbType.Int,xID),
                                   new NewSqlParam("@HavaleUsr",SqlDbType.Bit,HavaleUsr),
                                   new NewSqlParam("@hvlTipi",SqlDbType.SmallInt,hvlTipi),
                                   new NewSqlParam("@hvlBrmID",SqlDbType.Int,Convert.ToInt32(drpGeldigiYer.SelectedValue)),
                                   new NewSqlParam("@srec",SqlDbType.Int,iprm) 
                                 };
            if (prmt == 0 || prmt == 2)
                dba.FillObj<GridView>(ref gw1, "sHavale_gegi2", "", false, nprm);
            else
                dba.FillObj<GridView>(ref gw1, "sHavale_gegi1", "", false, nprm);
        }

        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 20).ToString() + "</strong>";
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Stepping back from offset 10 would give -10, so it stops at 0; from 40 it goes to 20.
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
        // If a full step would pass max, the page is pinned to the last 20 rows (start = max -
        // 20); e.g. max 50, start 20 gives 41 > 50 false, so start becomes 40.
        if (start + 20 + 1 > max)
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
        // Offset of the last page: max 45 gives 45 % 20 = 5, so start = 40; max 40 gives remainder
        // 0, so start = 20.
        int ix = max % 20;
        if (ix == 0)
            ix = max - 20;
        else
            ix = max - ix;
        start = ix;
        FillDBGrid(start);
        objstatus();
    }
    /// <summary>
    /// Enables every navigation button, then disables the ones that cannot move from the current
    /// offset.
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
        // Last page reached, e.g. start 40 with max 45.
        if (start + 20 >= max)
        {//son 20 kayıt
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // txtGo holds a 1-based page number; text that does not parse stays -1 and falls to the
        // first page.
        int ishft = -1;
        try
        {
            ishft = Convert.ToInt32(txtGo.Text);
        }
        catch
        {

        }
        if (ishft - 1 > -1)
        {
            // Page 3 gives offset 40; an offset past max jumps to the last page instead.
            ishft = 20 * (ishft - 1);
            if (ishft > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = ishft;
            FillDBGrid(ishft);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The prompt item's value may not convert, in which case xID becomes -1.
            xID = Convert.ToInt32(drpBirim.SelectedValue);
        }
        catch
        {
            xID = -1;
        }
        // The source filter depends on xID, so it is rebuilt before the list is recounted.
        havaleGelenBirimleriGetir();
        rcc();
    }
    /// <summary>
    /// Fetches every matching id via the "x" variant of the list procedure and sends each to
    /// ugeHavaleUsr, counting failures; the filter and list are reloaded whether or not some rows
    /// failed.
    /// </summary>
    protected void btnAllOf_Click(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {
            DataTable dt = new DataTable();
            NewSqlParam[] nprm = { new NewSqlParam("@xID",SqlDbType.Int,xID),
                                   new NewSqlParam("@HavaleUsr",SqlDbType.Bit,HavaleUsr),
                                   new NewSqlParam("@hvlTipi",SqlDbType.SmallInt,hvlTipi),
                                   new NewSqlParam("@hvlBrmID",SqlDbType.Int,Convert.ToInt32(drpGeldigiYer.SelectedValue)) };
            if (prmt == 0 || prmt == 2)
                dba.FillObj<DataTable>(ref dt, "sHavale_gegi2x", "", false, nprm);
            else
                dba.FillObj<DataTable>(ref dt, "sHavale_gegi1x", "", false, nprm);
            if (dt != null && dt.Rows.Count > 0)
            {
                int iisrr = 0;//Başarısız işlem sayısı
                foreach (DataRow dr in dt.Rows)
                {
                    // The same dba is reused for each row, so the previous row's parameters are
                    // removed first.
                    dba.ClearParams();
                    // The first column of each returned row is used as the record id.
                    dba.NewParam("@gehid2",Convert.ToInt32(dr[0]));
                    dba.NewParam("@havaleID",xID);
                    dba.NewParam("@HavaleUsr",HavaleUsr);
                    dba.NewParam("@OUsrID",uinf.UserID);
                    dba.NewParam("@prmt",prmt);
                    dba.NewParam("@userIP",Request.UserHostAddress);
                    
                    if (!dba.ExcQuery("ugeHavaleUsr", SQLReturnType.ReturnExObj, 1).NoError)
                        iisrr++;
                }

                if (iisrr > 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Bazı kayıtlar (" + iisrr.ToString() + " Kayıt) görüldü olarak işaretlenemedi! Hata oluştu!";
                    havaleGelenBirimleriGetir();
                    rcc();
                }
                else
                {
                    havaleGelenBirimleriGetir();
                    rcc();
                }
            }
            else
                lblerrr.Text = "Veriler getirilemedi !";
        }
    }
    /// <summary>
    /// Builds client-side onclick handlers for the preview, description and send-back images; each
    /// link carries a hash of its values, the session id and a fixed string.
    /// </summary>
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            int itId = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "geEvrakID"));
            int ish1 = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "gehid2"));
            System.Object oha1 = DataBinder.Eval(e.Row.DataItem, "aciklama");

            HtmlImage LinkButton1 = e.Row.Cells[1].FindControl("lnkPreview") as HtmlImage;
            HtmlImage LinkButton2 = e.Row.Cells[2].FindControl("lnkSend2Back") as HtmlImage;
            HtmlImage LinkInfo = e.Row.Cells[3].FindControl("flaciklama") as HtmlImage;

            if (LinkButton1 != null)
                LinkButton1.Attributes.Add("onclick", "javascript:OpenPageGeEvrak('gelenevrak_onizle.aspx?@=" + itId.ToString() + "&@@=" + ixfx.Str2SHA(itId.ToString() + uinf.sesID + "Ge=o7+" + fscls.ixfx.lnk) + "')");

            // The description icon is hidden when aciklama is null or empty; otherwise the text is
            // escaped for a single-quoted JavaScript string.
            if (oha1 == DBNull.Value || oha1.ToString() == "")
                LinkInfo.Visible = false;
            else
                LinkInfo.Attributes.Add("onclick", "javascript:showTitle('" + HttpUtility.JavaScriptStringEncode(oha1.ToString()) + "');");

            if (LinkButton2 != null)
            {
                if (HavaleUsr)
                {
                    // In user modes the id is sent negated with -1 as the second value, e.g.
                    // gehid2 57 becomes "@=-57&@@=-1"; otherwise the id is sent as is with the
                    // selected unit id.
                    LinkButton2.Attributes.Add("onclick", "javascript:OpenPageX('gelenevrak_havale_iptal.aspx?@=" + (ish1 * -1).ToString() + "&@@=-1&@@@=" + ixfx.Str2SHA("-1" + (ish1 * -1).ToString() + uinf.sesID + "Gx*s2B?") + "','gelenevrak_havale_iptal',170,480)");
                }
                else
                    LinkButton2.Attributes.Add("onclick", "javascript:OpenPageX('gelenevrak_havale_iptal.aspx?@=" + ish1.ToString() + "&@@=" + drpBirim.SelectedValue + "&@@@=" + ixfx.Str2SHA(drpBirim.SelectedValue + ish1.ToString() + uinf.sesID + "Gx*s2B?") + "','gelenevrak_havale_iptal',170,480)");
            }
        }
    }
    /// <summary>
    /// The "sec" command passes the row's id to ugeHavaleUsr; on success the list is recounted, and
    /// on failure the error is shown and the list is left as it is.
    /// </summary>
    protected void grdListe_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
            if (e.CommandArgument != null)
            {
                bool result = false;
                using (gdba dba = new gdba())
                {
                    dba.NewParam("@gehid2", Convert.ToInt32(e.CommandArgument));
                    dba.NewParam("@havaleID", xID);
                    dba.NewParam("@HavaleUsr", HavaleUsr);
                    dba.NewParam("@OUsrID", uinf.UserID);
                    dba.NewParam("@prmt", prmt);
                    dba.NewParam("@userIP", Request.UserHostAddress);
                    result = dba.ExcQuery("ugeHavaleUsr", SQLReturnType.ReturnExObj, 1).NoError;
                }

                if (!result)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt görüldü olarak işaretlenemedi! Hata oluştu!";
                }
                else
                    rcc();
            }
    }
    /// <summary>
    /// A new source filter changes the row count, so the list is recounted and paging restarts at
    /// offset 0.
    /// </summary>
    protected void drpGeldigiYer_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
}
