/*
 * Shows mail rows for a chosen mail configuration and folder in a grid, twenty rows at a time,
 * with the email service status above it. Paging state lives in ViewState: max holds the total row
 * count, or -1 when it has not been fetched, and start holds the offset of the first row shown.
 * rcc fetches the count, rebuilds the filter dialog script and shows page one. FillDgGrid loads
 * one page from an offset, and objstatus then enables the paging buttons to match start and max.
 * The folder value -2 switches to a separate grid and separate procedures.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using nsUser;
using EdysServices;
using System.Data;
using nsAlnovia;
using nsTmpTbl;
using fscls;

public partial class servis_hareketleri_email2 : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;
    /// <summary>
    /// Client script for the filter button; rcc fills in the title, width, height and URL with
    /// arguments, and leaves the last argument empty.
    /// </summary>
    private string _pgpr = @"privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
    /// <summary>
    /// Rows per page, used in all offset arithmetic of the paging handlers.
    /// </summary>
    private const int numrecords = 20;

    /// <summary>
    /// Total row count from the last rcc call; -1 means not yet fetched, which makes Page_Load call
    /// rcc.
    /// </summary>
    private int max {
        get
        {
            if (ViewState["max"] == null) { return -1; }
            return Convert.ToInt32(ViewState["max"]);
        }
        set
        {
            ViewState["max"] = value;
        }
    }

    /// <summary>
    /// Zero-based offset of the first row on the current page, kept across postbacks.
    /// </summary>
    private int start
    {
        get
        {
            if (ViewState["start"] == null) { return 0; }
            return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }

    private short _ListeTuru
    {
        get
        {
            if (ViewState["ListeTuru"] == null) { return 0; }
            return Convert.ToInt16(ViewState["ListeTuru"]);
        }
        set
        {
            ViewState["ListeTuru"] = value;
        }
    }

    private Int32 _Epostalar
    {
        get
        {
            if (ViewState["Epostalar"] == null) { return 0; }
            return Convert.ToInt32(ViewState["Epostalar"]);
        }
        set
        {
            ViewState["Epostalar"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect with one argument ends the request, so the code below runs only with a
        // known user.
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        pp2u = new PgScrt().getPagePermissions("servis_hareketleri_gelen_eml.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Without idEnter on the returned permissions the user is sent to the timeout page.
        if (!(pp2u.idEnter))
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        lblerrr.Text = "";
        if (!IsPostBack)
        {
            get_Status();
           
            using (gdba d = new gdba())
            {
                d.FillObj<DropDownList>(ref drpListeTuru, "sInboxrlProcess");
                d.FillObj<DropDownList>(ref drpEpostalar, "SmsEmailCnf2List");
            }
            // If either list is empty, every filter and refresh control is disabled and both
            // ViewState values become -1 before rcc runs.
            if (drpListeTuru.Items.Count == 0 || drpEpostalar.Items.Count == 0)
            {
                btnyenile.Enabled = false;
                btnFiltre.Enabled = false;
                drpEpostalar.Enabled = false;
                drpListeTuru.Enabled = false;
                _Epostalar = -1;
                _ListeTuru = -1;
            }
            else {
                // Folder 0 is the default; the mail list keeps whatever item FillObj left
                // selected.
                drpListeTuru.SelectedValue = "0";
                _ListeTuru = Convert.ToInt16(drpListeTuru.SelectedValue);
                _Epostalar = Convert.ToInt32(drpEpostalar.SelectedValue);
                drpListeTuru.Focus();
            }
        }
        // max is -1 on the first request, and also whenever the stored count itself came back as
        // -1, so the count and page one are loaded here.
        if (max == -1)
        { rcc(); }

    }

    private void rcc()
    {
        max = -1;
        start = 0;

        // The dialog URL carries the configuration id plus a SHA value over that id, the session
        // id and a fixed string.
        string args = "Eml_Filter_edit.aspx?@=" + _Epostalar.ToString() + "&@@=" + ixfx.Str2SHA(_Epostalar.ToString() + uinf.sesID + "+W?1*0x");
        btnFiltre.OnClientClick = string.Format(_pgpr, "E-Posta Filtre", 750, 570, args,"");

        // In the -2 view the count comes from its own procedure and GridView2 is shown instead of
        // GridView1.
        if (_ListeTuru == -2)
        {
            GridView2.Visible = true; GridView1.Visible = false;
            using (gdba d = new gdba())
            {
                d.NewParam("@MailConfigID", _Epostalar, "");
                ExType ex = d.ExcQuery("rcInboxMailDeleted", SQLReturnType.Scalar, 1);
                // The scalar result becomes the total row count used by all paging math.
                max = ex.ReturnVal;
            }
        }
        else
        {
            GridView2.Visible = false; GridView1.Visible = true;
            using (gdba d = new gdba())
            {
                d.NewParam("@MailConfigID", _Epostalar, "");
                d.NewParam("@Folderx", _ListeTuru, "");
                ExType ex = d.ExcQuery("rcInboxMail", SQLReturnType.Scalar, 1);
                max = ex.ReturnVal;
            }
        }
        FillDgGrid(0);
        objstatus();
        // With 20 rows or fewer everything fits on one page, so the buttons objstatus just enabled
        // are turned off again.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
        }
    }

    /// <summary>
    /// Loads one page starting at row offset iprm into whichever grid the folder value selects,
    /// refreshing the status label first; callers update start themselves.
    /// </summary>
    private void FillDgGrid(int iprm)
    {
        get_Status();
        NewSqlParam[] param = null;
        if (_ListeTuru == -2)
        {
            using (gdba d = new gdba())
            {
                param = null;
                param = new NewSqlParam[2]{
                new NewSqlParam("@MailConfigID", SqlDbType.Int,_Epostalar),                
                new NewSqlParam("@srec", SqlDbType.Int,iprm)
                };
                d.FillObj<GridView>(ref GridView2, "sInboxMailDeleted", "", false, param);
            }
        }
        else
        {
            using (gdba d = new gdba())
            {
                param = null;
                param = new NewSqlParam[3]{
                new NewSqlParam("@MailConfigID", SqlDbType.Int,_Epostalar),
                new NewSqlParam("@Folderx", SqlDbType.SmallInt,_ListeTuru),
                new NewSqlParam("@srec", SqlDbType.Int,iprm)
                };
                d.FillObj<GridView>(ref GridView1, "sInboxMail", "", false, param);
            }
        }
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }

    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Stepping back past the first row clamps to offset 0, e.g. start 10 gives 0 rather than
        // -10.
        if (start - numrecords < 0)
        {
            start = 0;
            FillDgGrid(0);
        }
        else
        {
            FillDgGrid(start - numrecords);
            start = start - numrecords;
        }
        objstatus();
    }

    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // When the next page would pass the end, start is pinned to max - numrecords, e.g. max 50
        // and start 30: 51 > 50, so start stays 30.
        if (start + numrecords + 1 > max)
        {
            start = max - numrecords;
            FillDgGrid(start);
        }
        else
        {
            FillDgGrid(start + numrecords);
            start = start + numrecords;
        }
        objstatus();
    }

    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // The last page starts at the largest multiple of numrecords below max: max 45 gives
        // remainder 5 and start 40; max 40 gives remainder 0 and start 20, so the page is not
        // empty.
        int remain = max % numrecords;
        if (remain == 0)
        {
            remain = max - numrecords;
        }
        else
        {
            remain = max - remain;
        }
        start = remain;
        FillDgGrid(start);
        objstatus();
    }

    /// <summary>
    /// Enables every paging button, then turns off first and prior on page one, or next and last
    /// once start + numrecords reaches max; the early return means only one pair is ever turned
    /// off.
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
        if (start + numrecords >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }

    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // Text that fails to parse stays -1 and, like 0 or a negative number, leads back to the
        // first page.
        int st = -1;
        try
        {
            st = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        if (st - 1 > -1)
        {
            // Page numbers are one-based: page 3 becomes offset 40, and an offset past max jumps
            // to the last page instead.
            st = numrecords * (st - 1);
            if (st > max) { btnlast_Click(btnlast, null); return; }
            FillDgGrid(st);
            start = st;
            objstatus();
        }
        else { txtGo.Text = ""; btnfirst_Click(btnfirst, null); }
    }

    private void get_Status()
    {
        EServices1 serv = new EServices1("", "");
        lblStatus.Text = serv.setCommand(ServiceName.emailService, CommandName.getServiceStat).getStatusText();
    }
    protected void btnyenile_Click(object sender, System.EventArgs e) { rcc(); }

    protected void drpListeTuru_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Unparsable values fall back to folder 0; changing either list recounts and returns to
        // page one.
        try { _ListeTuru = Convert.ToInt16(drpListeTuru.SelectedValue); }
        catch { _ListeTuru = 0; }
        rcc();
    }

    protected void drpEpostalar_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // An unparsable value falls back to configuration 1.
        try { _Epostalar = Convert.ToInt32(drpEpostalar.SelectedValue); }
        catch { _Epostalar = 1; }
        rcc();
    }
}
