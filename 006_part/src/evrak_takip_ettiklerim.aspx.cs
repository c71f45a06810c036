/*
 * Lists the records the signed-in user follows, filtered by two dropdowns and shown twenty rows at
 * a time in a grid. rcc fetches the total count through a stored procedure, keeps it in ViewState
 * and shows the first page. The paging handlers move the start offset, call FillDBGrid to load
 * that window, then objstatus to set which navigation buttons are enabled. Selecting a row fetches
 * its ID and builds a client-side detail link; the finish and delete buttons run stored procedures
 * on the selected row and reload through rcc.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using nsAlnovia;
using fscls;
using nsStcCls;
using nsUser;
public partial class evrak_takip_ettiklerim : System.Web.UI.Page
{
    UserInf uinf;
    /// <summary>
    /// Kept in ViewState so it survives postbacks; reads -1 until a value has been stored.
    /// </summary>
    private short prm
    {
        get
        {
            if (ViewState["prm"] == null)
                return -1;
            return Convert.ToInt16(ViewState["prm"]);
        }
        set { ViewState["prm"] = value; }
    }
    /// <summary>
    /// Total record count from the last rcc call; -1 means no count has been fetched yet, which
    /// Page_Load uses as its cue to load.
    /// </summary>
    private int max
    {
        get
        {
            if (ViewState["max"] == null)
                return -1;
            return Convert.ToInt32(ViewState["max"]);
        }
        set { ViewState["max"] = value; }
    }
    /// <summary>
    /// Zero-based offset of the first row on the current page; 0 when nothing is stored.
    /// </summary>
    private int start
    {
        get
        {
            if (ViewState["start"] == null)
                return 0;
            return Convert.ToInt32(ViewState["start"]);
        }
        set { ViewState["start"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // On the first request only, a query string with exactly one key preselects the list type
        // from its "@" value, before rcc reads DropDownList2.
        if (!IsPostBack && Request.QueryString.HasKeys() && Request.QueryString.Count == 1)
        {
            string qs1 = Request.QueryString["@"].ToString();
            DropDownList2.SelectedValue = qs1;
        }

        // Because max persists in ViewState, the count and first page load once; later postbacks
        // reload only through handlers that call rcc.
        if (max == -1) rcc();
    }

    /// <summary>
    /// Clears the selection and hides the row action buttons, because any previous selection no
    /// longer matches the reloaded rows.
    /// </summary>
    void rcc()
    {
        gw1.SelectedIndex = -1;
        btnbitti.Visible = false;
        btnsil.Visible = false;
        btndetaylar.Visible = false;

        gdba db = new gdba();
        max = -1;
        start = 0;

        db.ClearParams();
        db.NewParam("@urid", uinf.UserID);
        // The first item maps @drm to false and any other item to true; FillDBGrid uses the same
        // mapping, so the count and the rows match.
        if (DropDownList1.SelectedIndex == 0)
            db.NewParam("@drm", false);
        else
            db.NewParam("@drm", true);

        db.NewParam("@listeturu", Convert.ToInt16(DropDownList2.SelectedValue));

        ExType xt = db.ExcQuery("rcTakipEttigimEvr", SQLReturnType.RetValue);
        max = xt.ReturnVal;
        db.Dispose();

        FillDBGrid(0);
        objstatus();

        // With 20 or fewer records everything fits on one page, so all navigation is disabled,
        // overriding what objstatus just set.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;
        }
    }
    void FillDBGrid(int iprm)
    {
        gw1.SelectedIndex = -1;
        using (gdba db = new gdba())
        {
            db.FillObj<GridView>(ref gw1, "sTakipEttigimEvr", "",false
                , new NewSqlParam("@drm", SqlDbType.Bit, DropDownList1.SelectedIndex == 0 ? false : true)
                , new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                , new NewSqlParam("@srec", SqlDbType.Int, iprm)
                , new NewSqlParam("@listeturu", SqlDbType.SmallInt, Convert.ToInt16(DropDownList2.SelectedValue)));
        }
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, "
        + "Kayıt aralığınız: <strong>" + (iprm + 1) + "</strong> - <strong>" + (iprm + 20) + "</strong>";
    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Clamps at zero, so start 10 goes to 0 rather than -10.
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
        // Past the end it shows the last full window instead: with max 45 and start 40, 61 > 45,
        // so start becomes 25; from start 20 it becomes 40.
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
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // For max 45, 45 % 20 = 5 and start becomes 40, rows 41-45; for max 60 the remainder is 0
        // and start becomes 40, rows 41-60.
        int newpos = max % 20;
        if (newpos == 0)
            newpos = max - 20;
        else
            newpos = max - newpos;

        start = newpos;
        FillDBGrid(start);

        objstatus();
    }
    /// <summary>
    /// Enables all buttons, then disables first/prior at offset 0, or otherwise next/last once the
    /// window reaches max.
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
        else
        {
            if (start + 20 >= max)
            {
                btnnext.Enabled = false;
                btnlast.Enabled = false;
            }
        }

    }
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        // Non-numeric input leaves -1, which falls through to the first page.
        int isec = -1;
        try { isec = Convert.ToInt32(txtGo.Text); }
        catch { }

        // Page numbers are one-based: page 3 gives offset 40; an offset beyond max goes to the
        // last page, and zero or less goes to the first.
        if (isec - 1 > -1)
        {
            isec = 20 * (isec - 1);
            if (isec > max)
            {
                this.btnlast_Click(this.btnlast, null);
                return;
            }
            else
            {
                start = isec;
                this.FillDBGrid(isec);
                this.objstatus();
            }

        }
        else
        {
            txtGo.Text = "";
            this.btnfirst_Click(this.btnfirst, null);
        }
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        rcc();
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
    protected void gw1_SelectedIndexChanged(object sender, EventArgs e)
    {
        object seli = gw1.SelectedValue;
        if (seli == null)
            return;

        int rid = -1;
        // The grid's selected key must be an integer; anything else leaves the buttons hidden.
        if (!int.TryParse(seli.ToString(), out rid))
            return;

        object[] o = new object[1];
        using (gdba db = new gdba())
        {
            db.NewParam("@rid", rid);
            db.GetValues("sTakipEttigimEvr2", "geEvrakID", ref o, SQLObjectType.StoreddProc);
        }
        // Exactly one value is expected; otherwise formstatus is flagged and the message is shown
        // in lblerrr.
        if (o == null || o.Length != 1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Veriler okunamadı!";
            return;
        }

        btnbitti.Visible = true;
        btnsil.Visible = true;
        btndetaylar.Visible = true;

        // Opens the detail page on the client with the ID and the value ixfx.Str2SHA returns for
        // the ID, session ID and fixed suffix; return false stops the postback.
        btndetaylar.OnClientClick = "javascript:WEvrakDetay('gelenevrak_detay.aspx?@=" + o[0].ToString() + "&@@="
            + ixfx.Str2SHA(o[0].ToString() + uinf.sesID + "Ge@9_x01") + "'); return false;";


    }
    /// <summary>
    /// Checks that a row is selected and its key is an integer, runs uTakipEttigimEvr, then reloads
    /// the count and first page.
    /// </summary>
    protected void btnbitti_Click(object sender, EventArgs e)
    {
        if (gw1.SelectedIndex == -1 || gw1.SelectedValue == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt seçimi yapınız";
            return;
        }
        int rid = 0;
        if (!int.TryParse(gw1.SelectedValue.ToString(), out rid))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tip dönüşüm hatası.";
            return;
        }

        bool noerr = false;
        using (gdba db = new gdba())
        {
            db.NewParam("@rid", Convert.ToInt32(rid));

            noerr = db.ExcQuery("uTakipEttigimEvr", SQLReturnType.OnlyCheck).NoError;
        }
        if (!noerr)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem başarısız. Hata oluştu!";
            return;
        }

        formstatus.Value = "1";
        lblerrr.Text = "İşlem tamamlandı";
        this.rcc();
    }
    /// <summary>
    /// Same checks as btnbitti but runs dTakipEttigimEvr; on success it reloads without a message.
    /// </summary>
    protected void btnsil_Click(object sender, EventArgs e)
    {
        if (gw1.SelectedIndex == -1 || gw1.SelectedValue == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt seçimi yapınız";
            return;
        }
        int rid = 0;
        if (!int.TryParse(gw1.SelectedValue.ToString(), out rid))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tip dönüşüm hatası.";
            return;
        }

        bool noerr = false;
        using (gdba db = new gdba())
        {
            db.NewParam("@rid", Convert.ToInt32(rid));

            noerr = db.ExcQuery("dTakipEttigimEvr", SQLReturnType.OnlyCheck).NoError;
        }
        if (!noerr)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem başarısız. Hata oluştu!";
            return;
        }
        rcc();
    }
    /// <summary>
    /// A filter change alters the count, so the whole list is recomputed from the first page.
    /// </summary>
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {
        rcc();
    }
}
