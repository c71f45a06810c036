/*
 * Lists SMS records in a grid, twenty rows at a time, with the SMS sender service status shown
 * above it. Paging state lives in ViewState: max holds the total count, or -1 before it is
 * fetched, and start holds the offset of the first row. rcc counts the rows and shows page one,
 * FillDgGrid loads a page from an offset, and objstatus sets the buttons. The list-type dropdown
 * is turned into two bit parameters, sent to both the count procedure and the page procedure. A
 * grid row command named reNew resets the chosen record and reloads on success.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using nsUser;
using EdysServices;
using System.Data;
using nsAlnovia;
using nsTmpTbl;

public partial class servis_hareketleri_sms : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;
    /// <summary>
    /// Rows per page for all offset arithmetic.
    /// </summary>
    private const int numrecords = 20;
    /// <summary>
    /// Total row count from rcc, or -1 before it is fetched.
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
    /// Zero-based offset of the first row shown.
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

    protected void Page_Load(object sender, EventArgs e) {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect with one argument ends the request, so no code below runs without a
        // user.
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        
        pp2u = new PgScrt().getPagePermissions("servis_hareketleri_sms.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter))
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        lblerrr.Text = "";
        if (!IsPostBack)
        {
            get_Status();
            drpListeTuru.Focus();
        }
        // True on the first request, which loads the count and page one.
        if (max == -1)
        { rcc(); }
        
    }

    private void rcc() {
        max = -1;
        start = 0;
              
        using (gdba d = new gdba())
        {
            // List type maps to flags: "2" sends @recdisable false and @smsOk true, "0" sends
            // false and false, and any other value sends true and false.
            if (drpListeTuru.SelectedValue == "2") { d.NewParam("@recdisable", false, ""); d.NewParam("@smsOk", true, ""); }
            else { d.NewParam("@recdisable", (drpListeTuru.SelectedValue == "0" ? false : true), ""); d.NewParam("@smsOk", false, ""); }
            ExType ex = d.ExcQuery("rcSmsEmail2Sms", SQLReturnType.Scalar, 1);
            max = ex.ReturnVal;
        }
        FillDgGrid(0);
        objstatus();
        // At 20 rows or fewer all rows fit on one page, so every paging button is turned off.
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
    /// Uses the same flag mapping as rcc, so the page and the count cover the same rows; iprm is
    /// the row offset.
    /// </summary>
    private void FillDgGrid(int iprm) {
        get_Status();
        NewSqlParam[] param = null;
        using (gdba d = new gdba())
        {
            if (drpListeTuru.SelectedValue == "2") {
                param = new NewSqlParam[3]{
                new NewSqlParam("@recdisable", SqlDbType.Bit,false),
                new NewSqlParam("@smsOk", SqlDbType.Bit, true),
                new NewSqlParam("@iprm", SqlDbType.Int, iprm)};
            } else {
                param = new NewSqlParam[3]{
                new NewSqlParam("@recdisable", SqlDbType.Bit,(drpListeTuru.SelectedValue == "0" ? false : true)),
                new NewSqlParam("@smsOk", SqlDbType.Bit, false),
                new NewSqlParam("@iprm", SqlDbType.Int,iprm)};
            }
            d.FillObj<GridView>(ref GridView1, "sSmsEmail2Sms", "", false, param);
        }
    }

    private void get_Status()
    {
        EServices1 serv = new EServices1("", "");
        lblStatus.Text = serv.setCommand(ServiceName.sender2Sms, CommandName.getServiceStat).getStatusText();
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e) {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }

    protected void btnprior_Click(object sender, ImageClickEventArgs e) {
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

    protected void btnnext_Click(object sender, ImageClickEventArgs e) {
        // Past the end the page is pinned to max - numrecords: max 50 and start 30 give 51 > 50,
        // so start stays 30.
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

    protected void btnlast_Click(object sender, ImageClickEventArgs e) {
        // The last page starts at the largest multiple of numrecords below max: max 45 gives 40,
        // and max 40 gives 20.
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

    private void objstatus() { 
        txtGo.Text = ""; 
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        btngo.Enabled = true;
        if (start == 0) {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            return;
        }
        // Reached only when start is not 0; next and last are turned off once this page reaches
        // max.
        if (start + numrecords >= max) {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }

    protected void btngo_Click(object sender, ImageClickEventArgs e) {
        int st = -1;
        try
        {
            st = Convert.ToInt32(txtGo.Text);
        }
        catch { }
        // Unparsable or non-positive input goes to page one; page 3 becomes offset 40, and an
        // offset past max goes to the last page.
        if (st - 1 > -1)
        {
            st = numrecords * (st - 1);
            if (st > max) { btnlast_Click(btnlast, null); return; }
            FillDgGrid(st);
            start = st;
            objstatus();
        }
        else { txtGo.Text = ""; btnfirst_Click(btnfirst, null); }
    }

    protected void drpListeTuru_SelectedIndexChanged(object sender, System.EventArgs e) { rcc(); }
    protected void btnyenile_Click(object sender, EventArgs e) { rcc(); }

    protected void GridView1_RowCommand(Object sender, GridViewCommandEventArgs e) { 
        if (e.CommandName == "reNew")
        {
            string argmnt = e.CommandArgument.ToString();
            // The argument is expected as master id and record id separated by a comma; a split
            // into any other number of parts does nothing.
            string[] s = argmnt.Split(',');
            if (s != null && s.Length == 2)
            {
                using (gdba d = new gdba())
                {
                    d.NewParam("@master_id", Convert.ToInt32(s[0]), "");
                    d.NewParam("@recordID", Convert.ToInt32(s[1]), "");
                    ExType ex = d.ExcQuery("uSmsEmail2Sms", SQLReturnType.Scalar, 1);
                    // A failed call or -1 shows a failure message, 0 shows that a scheduled record
                    // cannot be reset, and any other value shows success and reloads through rcc;
                    // formstatus is 1 for both error cases and 2 for success.
                    if (!ex.NoError || ex.ReturnVal == -1)
                    {
                        formstatus.Value = "1"; lblerrr.Text = "İşlem gerçekleştirilemedi!";
                    }
                    else if (ex.ReturnVal == 0) { formstatus.Value = "1"; lblerrr.Text = "Programlanmış kayıt sıfırlanamaz !"; }
                    else { formstatus.Value = "2"; lblerrr.Text = "Seçtiğiniz kayıt sıfırlandı."; rcc(); }
                }
            }
        }
    }
}
