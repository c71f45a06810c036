/*
 * Lists the records waiting for approval by the logged-in user as HTML spans in dvRecList, twenty
 * rows per page. Page_Load checks the user, reads the list type from the query string on first
 * load, and calls rcc only while max is still -1. rcc counts the records with a scalar stored
 * procedure, resets paging, draws the first page and sets the buttons. The first, prior, next,
 * last and go handlers move start in steps of 20, then call FillDBGrid with that offset and
 * objstatus. max, start and otp are kept in ViewState so they survive postbacks, and changing the
 * list type or either refresh button runs rcc again.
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
using System.Data.SqlClient;
using nsAlnovia;
using fscls;

using System.ServiceModel.Syndication;

using nsUser;
public partial class evrak_onaybekleyenler : System.Web.UI.Page
{
    UserInf uinf;
    private short prm { get { return (this.ViewState["prm"] == null) ? (short)-1 : Convert.ToInt16(ViewState["prm"]); } set { this.ViewState["prm"] = value; } }
    /// <summary>
    /// max is -1 until rcc stores a count. Page_Load uses that to fetch the count only once.
    /// </summary>
    private int max { get { return (this.ViewState["max"] == null) ? -1 : Convert.ToInt32(ViewState["max"]); } set { this.ViewState["max"] = value; } }
    /// <summary>
    /// start is the zero-based row offset of the page being shown.
    /// </summary>
    private int start { get { return (this.ViewState["start"] == null) ? 0 : Convert.ToInt32(ViewState["start"]); } set { this.ViewState["start"] = value; } }
    private short otp { get { return (this.ViewState["otp"] == null) ? (short)1 : Convert.ToInt16( ViewState["otp"]); } set { this.ViewState["otp"] = value; } }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect(url) ends the request, so the uinf dereferences below are not reached
        // for a missing user.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        if (uinf.UserType == 6) { Response.Redirect("timeout.aspx?@=4"); }
        if (uinf.UserType == 5)
        {
            if (uinf.vrsbrm == -1) { Response.Redirect("timeout.aspx?@=29"); } 
        }
        if (!IsPostBack)
        {
            // "@" is read only when the query string has exactly one key. A missing or non-numeric
            // "@" throws, and otp falls back to 1.
            string[] whrqy = Request.QueryString.AllKeys;
            if (whrqy != null && whrqy.Length == 1) { 
            try{this.otp=Convert.ToInt16(Request.QueryString["@"].ToString());}
            catch { this.otp=1; }
            }
            this.onay_tipi.SelectedValue=this.otp.ToString();
        }
        
         
        // This runs on postbacks too, but after the first load max is already in ViewState, so the
        // button handlers work with the stored count.
        if (max == -1) { rcc(); }
        
    }
    
    private void rcc()
    {
        using (gdba dba = new gdba())
        {
            // Resetting start here means every refresh or type change returns to the first page.
            max = -1; start = 0;ExType exx;
            if (otp == 1)
            {
                dba.NewParam("@usrid", uinf.UserID);
                exx = dba.ExcQuery("rcOnayBekleyenler2", SQLReturnType.INTSCALAR, 1);

            }
            else
            {
                dba.NewParam("@otp", otp);
                dba.NewParam("@usrid", uinf.UserID);
                dba.NewParam("@sbID", -1);
                exx = dba.ExcQuery("rcOnayBekleyenler1", SQLReturnType.INTSCALAR, 1);
            }
            // The scalar result becomes the total that all paging arithmetic uses.
            max = exx.ReturnVal;

        }
        
        // objstatus sees start 0 and disables only first and prior. The check below overrides that
        // when there is a single page.
        FillDBGrid(0);
        objstatus();
        // With 20 or fewer records, for example max 15, one page holds everything, so all
        // navigation and go buttons are disabled.
        if (max <= 20)
        {
            this.btnfirst.Enabled = false;
            this.btnprior.Enabled = false;
            this.btnnext.Enabled = false;
            this.btnlast.Enabled = false;
            this.btngo.Enabled = false;
            if (max == 0)
            {
                this.dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }
        
    }
    private void FillDBGrid(int iprm)
    {
        this.dvRecList.InnerHtml = "";
        using (gdba dba = new gdba())
        {
            DataTable dt = new DataTable();
            if (otp == 1)
            {
                dba.FillObj<DataTable>(ref dt, "sOnayBekleyenler2", "", false,
                    new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                    new NewSqlParam("@srec", SqlDbType.Int, iprm)
                    );
                if (dt != null && dt.Rows.Count > 0)
                {
                    bool blackStyle = false; string fxLink;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The @@ value is Str2SHA over the row id, uinf.sesID and a constant, so
                        // the link changes with the session.
                        fxLink="gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1");
                        if (!blackStyle)
                        {
                            // Each span's click passes the detail link to GoIFrame; the row text
                            // is appended to the existing InnerHtml.
                            this.dvRecList.InnerHtml = this.dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + fxLink + "');\">" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[5].ToString()) + ((dr[6].ToString() != "") ? ("<br /><label class=\"onayAciklama\">" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</label>") : (""))  + "</span>";
                            blackStyle = true;
                        }
                        else 
                        {
                            this.dvRecList.InnerHtml = this.dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + fxLink + "');\">" + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[5].ToString()) + ((dr[6].ToString() != "") ? ("<br /><label class=\"onayAciklama\">" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</label>") : (""))  + "</span>";
                            blackStyle = false;
                        }
                    }
                }
                else { this.dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>"; }
            
            }
            else 
            {
                dba.FillObj<DataTable>(ref dt, "sOnayBekleyenler1", "", false,
                    new NewSqlParam("@otp", SqlDbType.TinyInt, otp),
                    new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID),
                    new NewSqlParam("@sbID", SqlDbType.Int, -1),
                    new NewSqlParam("@srec", SqlDbType.Int, iprm)
                    );
                if (dt != null && dt.Rows.Count > 0)
                {
                    bool blackStyle = false; string fxLink; string onay1;
                    foreach (DataRow dr in dt.Rows)
                    {
                        fxLink = "gidenevrak_detay.aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Gi_9@0x1");
                        // onay1 is an icon calling fxChkx with the id and a second hash. That hash
                        // uses a different constant from the detail link.
                        onay1="<img alt=\"\" style=\"cursor:pointer\" src=\"images/e.png\" onclick=\"fxChkx('" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "eO?1_*v+") + "');\" />&nbsp;";
                        if (!blackStyle)
                        {
                            // When dr[7] is greater than zero, "* " is put before dr[5]. Only this
                            // list type shows the icon and the marker.
                            this.dvRecList.InnerHtml = this.dvRecList.InnerHtml + "<span class=\"srowLeftMenu1\" onclick=\"GoIFrame(this,'" + fxLink + "');\">" + onay1 + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />" + (Convert.ToInt32(dr[7]) > 0 ? "* " : "") + HttpUtility.HtmlEncode(dr[5].ToString()) + ((dr[6].ToString() != "") ? ("<br /><label class=\"onayAciklama\">" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</label>") : ("")) + "</span>";
                            blackStyle = true;
                        }
                        else
                        {
                            this.dvRecList.InnerHtml = this.dvRecList.InnerHtml + "<span class=\"srowLeftMenu2\" onclick=\"GoIFrame(this,'" + fxLink + "');\">" + onay1 + HttpUtility.HtmlEncode(dr[3].ToString()) + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[2].ToString()) + "<br />" + HttpUtility.HtmlEncode(dr[4].ToString()) + "<br />" + (Convert.ToInt32(dr[7]) > 0 ? "* " : "") + HttpUtility.HtmlEncode(dr[5].ToString()) + ((dr[6].ToString() != "") ? ("<br /><label class=\"onayAciklama\">" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</label>") : ("")) + "</span>";
                            blackStyle = false;
                        }
                    }
                }
                else { this.dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>"; }
            
            }
        
        }
        // The range is computed from iprm alone. For example, offset 20 with max 95 shows "95 [21
        // - 40]".
        this.status.Text = "&nbsp;" + max + "&nbsp;[" + (iprm + 1) + "&nbsp;-&nbsp;" + (iprm + 20) + "]";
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
        if (start - 20 < 0)
        {
            start = 0;
            FillDBGrid(0);
        }
        else
        {
            // The page is drawn before start changes, so objstatus below sees the new offset.
            FillDBGrid(start - 20);
            start = start - 20;
        }
        objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // When the next page would pass max, start becomes max - 20. For example, max 45 and start
        // 40 gives 61 > 45, so start becomes 25 and rows 26–45 are shown.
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
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // This gives the offset of the final page. Max 45 gives remainder 5 and offset 40; max 60
        // gives remainder 0 and offset 40.
        int mm = max % 20;
        if (mm == 0)
        {
            mm = max - 20;
        }
        else
        {
            mm = max - mm;
        }
        start = mm;
        FillDBGrid(start);
        objstatus();
    }
    /// <summary>
    /// All buttons are enabled first. At start 0 only first and prior are disabled and the end is
    /// not checked. Otherwise next and last are disabled once start + 20 reaches max.
    /// </summary>
    private void objstatus()
    {
        this.txtGo.Text = "";
        this.btnfirst.Enabled = true;
        this.btnprior.Enabled = true;
        this.btnnext.Enabled = true;
        this.btnlast.Enabled = true;
        this.btngo.Enabled = true;
        if (start == 0)
        {
            this.btnfirst.Enabled = false;
            this.btnprior.Enabled = false;
            return;
        }
        else
        {

            if ((start + 20) >= max)
            {
                this.btnnext.Enabled = false;
                this.btnlast.Enabled = false;
            }
        }
    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // Non-numeric input leaves iprm at -1, which falls through to the first page.
        int iprm = -1;
        try
        {
            iprm = Convert.ToInt32(this.txtGo.Text);
        }
        catch { }
        if ((iprm - 1) > -1)
        {
            // Page n maps to offset 20*(n-1); for example, page 3 gives 40. An offset beyond max
            // goes to the last-page handler, which does not read its null event args.
            iprm = 20 * (iprm - 1);
            if (iprm > max) { btnlast_Click(this.btnlast, null); return; }
            start = iprm;
            FillDBGrid(iprm);
            objstatus();
        }
        else { this.txtGo.Text = ""; btnfirst_Click(this.btnfirst, null); }
    }
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }
    protected void onay_tipi_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A value that cannot be parsed falls back to 1. rcc then recounts and starts from the
        // first page.
        try { this.otp=Convert.ToInt16(this.onay_tipi.SelectedValue);} catch { this.otp = 1; }
        rcc();
    }
    protected void btnRefresn2_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }
}
