/*
 * Lists users in a paged grid of 20 rows and offers actions on the selected row. Page_Load checks
 * the user and the page permission, and it shows btnEkUnvan only with rights to
 * ek_unvan_atamalari.aspx. On first load it fills the branch and group lists, may preselect a
 * group from the query string, and calls rcc. rcc counts matches with "rcUsers2" into max and
 * loads the first page. The paging offset start and the total max live in ViewState. Each
 * navigation handler computes a new offset, calls FillDBGrid, then calls objstatus to enable or
 * disable buttons. Selecting a row shows the action buttons and builds their dialog scripts.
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
using fscls;
using nsAlnovia;
using nsUser;
using nsTmpTbl;

public partial class kullanicilar : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    private UserInf uinf;
    PagePermission2User pp2u;

    private string sqlCondom{get{if (this.ViewState["cnd"] == null) { return ""; } return this.ViewState["cnd"].ToString(); }set { ViewState["cnd"] = value; }}//sql cond for gridset
    private short prm
    {
        get { if (this.ViewState["prm"] == null) { return -1; } return Convert.ToInt16(this.ViewState["prm"]); }
        set { ViewState["prm"] = value; }
    }
    /// <summary>
    /// Total matching rows, set by rcc; -1 means not yet counted, which is what triggers rcc on the
    /// first request.
    /// </summary>
    private int max
    {
        get { if (this.ViewState["max"] == null) { return -1; } return Convert.ToInt32(this.ViewState["max"]); }
        set { ViewState["max"] = value; }
    }
    /// <summary>
    /// Zero-based offset of the first row shown, kept across postbacks; usually a multiple of 20,
    /// except after the clamp in btnnext_Click.
    /// </summary>
    private int start
    {
        get { if (this.ViewState["start"] == null) { return 0; } return Convert.ToInt32(this.ViewState["start"]); }
        set { ViewState["start"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");
        lblerrr.Text = "";

        pp2u = (new PgScrt().getPagePermissions("kullanicilar.aspx", uinf.UserID, uinf.usrGropPermsId));
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        //sayfa arıyüz elelment yetkileri...
        PagePermission2User pp2c = (new PgScrt().getPagePermissions("ek_unvan_atamalari.aspx", uinf.UserID, uinf.usrGropPermsId));
        // Visibility depends on the user's enter right for another page, not this one.
        btnEkUnvan.Visible = pp2c.idEnter;

        if (!IsPostBack)
        {
            using (gdba _gdba = new gdba())
            {
                _gdba.FillObj<DropDownList>(ref this.drpSube, "sSube", "---", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                _gdba.FillObj<DropDownList>(ref this.drpGroups, "sUserGroups8", "---", false);
            }
            // With more than one item the first real entry is preselected; exactly two items means
            // a single branch, so the list is also locked. With one item or none the list is
            // disabled.
            if (drpSube.Items.Count > 1)
            {
                drpSube.SelectedIndex = 1;
                if (drpSube.Items.Count == 2)
                    drpSube.Enabled = false;
            }
            else
                drpSube.Enabled = false;

            // A single query-string pair selects the group from its "@" value; an enabled branch
            // list goes back to index 0 so the group is not narrowed by branch.
            if (Request.QueryString.HasKeys())
                if (Request.QueryString.Count == 1)
                {
                    if (drpSube.Enabled)//merkez
                        drpSube.SelectedIndex = 0;
                    drpGroups.SelectedValue = Request.QueryString["@"].ToString();
                }
            //-------------------------------ReCompute-------------------------------
            if (max == -1)//Recompute
                rcc();
        }
    }
    /// <summary>
    /// Resets paging and counts the matches, then loads page one and the button states.
    /// </summary>
    private void rcc()//RecCount
    {
        gdba _gdba = new gdba();

        max = -1;//Recompute
        start = 0;

        _gdba.ClearParams();
        // The branch is sent when one is chosen, or when the list is visible but locked, in which
        // case its value is sent even if it is "-1".
        if (this.drpSube.SelectedValue != "-1")
            _gdba.NewParam("@sb_ID", Convert.ToInt32(this.drpSube.SelectedValue));
        else
            if (drpSube.Visible == true && drpSube.Enabled == false)
                _gdba.NewParam("@sb_ID", Convert.ToInt32(this.drpSube.SelectedValue));

        // Filters not set are left out here, while FillDBGrid always sends all five parameters
        // with -1 or empty defaults.
        if (this.TextBox1.Text != "")
            _gdba.NewParam("@usrInf", "%" + TextBox1.Text + "%");
        if (this.drpGroups.SelectedValue != "-1")
            _gdba.NewParam("@usrgrp", Convert.ToInt32(this.drpGroups.SelectedValue));
        _gdba.NewParam("@usrID", uinf.UserID);

        ExType _exc = _gdba.ExcQuery("rcUsers2", SQLReturnType.RecCount);
        // The count comes from ReturnVal; this gdba is disposed by hand because it is not in a
        // using block.
        max = _exc.ReturnVal;
        _gdba.Dispose();


        FillDBGrid(0);//Go FillDBGrid
        objstatus();//button look after recompute
        // This must run after objstatus, which re-enables next and last on the first page; with at
        // most 20 rows, all navigation including btngo is turned off.
        if (max <= 20)
        {
            btnfirst.Enabled = false; btnprior.Enabled = false;
            btnnext.Enabled = false; btnlast.Enabled = false;
            btngo.Enabled = false;
        }
    }
    private void FillDBGrid(int iprm)
    {
        gw1.SelectedIndex = -1;
        btnonoff.Visible = false;
        btnreset.Visible = false;
        btnEdit.Visible = false;
        btnAta.Visible = false;
        btnpp2.Visible = false;
        btnkonupp.Visible = false;
        gw1.SelectedIndex = -1;//Seçimi sıfırla.
        using (gdba _gdba = new gdba())
        {
            NewSqlParam[] _SqlPrm = new NewSqlParam[5];

            if (this.drpSube.SelectedValue != "-1")
                _SqlPrm[0] = new NewSqlParam("@sb_ID", SqlDbType.Int, Convert.ToInt32(this.drpSube.SelectedValue));
            else
                _SqlPrm[0] = new NewSqlParam("@sb_ID", SqlDbType.Int, -1);

            if (this.TextBox1.Text != "")
                _SqlPrm[1] = new NewSqlParam("@usrInf", SqlDbType.VarChar, "%" + TextBox1.Text + "%");
            else
                _SqlPrm[1] = new NewSqlParam("@usrInf", SqlDbType.VarChar, "");

            if (this.drpGroups.SelectedValue != "-1")
                _SqlPrm[2] = new NewSqlParam("@usrgrp", SqlDbType.Int, Convert.ToInt32(this.drpGroups.SelectedValue));
            else
                _SqlPrm[2] = new NewSqlParam("@usrgrp", SqlDbType.Int, -1);

            _SqlPrm[3] = new NewSqlParam("@usrID", SqlDbType.Int, uinf.UserID);
            _SqlPrm[4] = new NewSqlParam("@srec", SqlDbType.Int, iprm);
            _gdba.FillObj<GridView>(ref this.gw1, "sUsers2", "", false, _SqlPrm);
        }
        // The shown range always spans 20 rows: iprm 40 gives "41 - 60", even when max is 45.
        this.status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 20).ToString() + "</strong>";

    }
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        this.start = 0;
        this.FillDBGrid(0);
        objstatus();
    }
    /// <summary>
    /// An offset below zero clamps to the first page; from start 15, for example, it goes to 0.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        if ((this.start - 20) < 0)
        {
            this.start = 0;
            this.FillDBGrid(0);
        }
        else
        {
            this.FillDBGrid(this.start - 20);
            this.start -= 20;
        }
        objstatus();
    }
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // With max 45 and start 20, 41 is not above 45, so start becomes 40. From 40, 61 is above
        // 45, so start clamps to max - 20 = 25.
        if ((this.start + 20 + 1) > this.max)
        {
            this.start = this.max - 20;
            this.FillDBGrid(this.start);
        }
        else
        {
            this.start += 20;
            this.FillDBGrid(this.start);
        }
        objstatus();
    }
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        // Aligns to the last full block: max 45 gives remainder 5 and start 40, while max 40 gives
        // remainder 0 and start 20.
        int iprm = this.max % 20;
        if (iprm == 0)
            iprm = this.max - 20;
        else
            iprm = this.max - iprm;
        this.start = iprm;
        this.FillDBGrid(this.start);
        objstatus();
    }
    /// <summary>
    /// First and prior are disabled on offset 0, and the early return leaves next and last enabled
    /// there even for a short list; rcc covers that case.
    /// </summary>
    private void objstatus()
    {
        this.txtGo.Text = "";//go
        btnfirst.Enabled = true; btnprior.Enabled = true;
        btnnext.Enabled = true; btnlast.Enabled = true;

        if (this.start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            return;
        }
        // Any offset whose block of 20 reaches max counts as the last page.
        if ((this.start + 20) >= this.max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }
    /// <summary>
    /// txtGo holds a 1-based page number, and non-numeric text leaves igo at -1. Page 3 becomes
    /// offset 40; an offset at or past max jumps to the last page, and values below 1 go to the
    /// first page.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int igo = -1;
        try { igo = Convert.ToInt32(this.txtGo.Text); }
        catch
        { }
        if ((igo - 1) > -1)
        {
            igo = (20 * (igo - 1));
            if (igo >= this.max)
            {
                this.btnlast_Click(this.btnlast, null);
                return;
            }
            this.start = igo;
            FillDBGrid(igo);
            objstatus();
        }
        else
        {
            this.txtGo.Text = "";
            this.btnfirst_Click(this.btnfirst, null);
        }
    }
    //butonlar işlemleri ---------------------------------------------------------
    protected void btnonoff_Click(object sender, System.EventArgs e)
    {
        int iRecId = 0;
        // The action needs a selected row whose key parses as an int.
        if (gw1.SelectedIndex == -1 || gw1.SelectedValue == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt seçimi yapınız";
            return;
        }
        if (!int.TryParse(gw1.SelectedValue.ToString(), out iRecId))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tip dönüşüm hatası.";
            return;
        }

        ExType rt;

        gdba _gdba = new gdba();
        _gdba.NewParam("@urid", iRecId);
        _gdba.NewParam("@UsrID", uinf.UserID);
        _gdba.NewParam("@userIP", Request.UserHostAddress);

        // "dUsers" gets the target id, the acting user and the client address; by the messages
        // below, ReturnVal 0 means the account was closed and 1 means it was opened.
        rt = _gdba.ExcQuery("dUsers", SQLReturnType.RecCount);
        if (!rt.NoError)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem başarısız!";
            _gdba.Dispose();
            return;
        }
        if (rt.ReturnVal == 0)
        {
            formstatus.Value = "2";
            // The cell text is decoded and then encoded, so the name reaches the label encoded
            // exactly once.
            lblerrr.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(gw1.SelectedRow.Cells[1].Text)) + " isimli kullanıcının kaydı kapatıldı !";
        }
        else if (rt.ReturnVal == 1)
        {
            formstatus.Value = "2";
            lblerrr.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(gw1.SelectedRow.Cells[1].Text)) + " isimli kullanıcının kaydı açıldı!";
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer!";
        }
        // Reloading the current page also hides the row buttons and clears the selection.
        this.FillDBGrid(this.start);
    }
    private void ObjDis(bool objen)
    {
        btnAta.Enabled = objen;
        btnpp2.Visible = objen;
        btnClear.Enabled = objen;
        btnEdit.Enabled = objen;
        btnonoff.Enabled = objen;
        btnreset.Enabled = objen;
    }
    /// <summary>
    /// Re-enables navigation and txtGo and hides the row buttons; rcc may then disable navigation
    /// again if at most 20 rows match.
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        btnClear.Visible = false;

        btngo.Enabled = true;
        btnfirst.Enabled = true; btnprior.Enabled = true;
        btnnext.Enabled = true; btnlast.Enabled = true;
        txtGo.Enabled = true;
        btnonoff.Visible = false;
        btnreset.Visible = false;
        btnEdit.Visible = false;
        btnAta.Visible = false;
        btnpp2.Visible = false;
        btnkonupp.Visible = false;
        this.rcc();
    }
    protected void btnAta_Click(object sender, EventArgs e)
    {
        if (gw1.SelectedIndex == -1 || gw1.SelectedValue == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt seçimi yapınız";
            return;
        }
        int irt = 0;
        if (!int.TryParse(gw1.SelectedValue.ToString(), out irt))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tip dönüşüm hatası.";
            return;
        }
        // The "@@" value is computed by fscls.ixfx.Str2SHA from the id, uinf.sesID and a fixed
        // suffix that differs for each target page.
        Response.Redirect("kullanici2birim.aspx?@=" + irt.ToString() + "&@@=" + fscls.ixfx.Str2SHA(irt.ToString() + this.uinf.sesID + "u2U?"));
    }
    //butonlar işlemleri sonu---------------------------------------------------------
    //------------------------------------------------------------------
    protected void gw1_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // The two scripts are emptied before the key is parsed, so a parse failure leaves neither
        // of them pointing at a previous row.
        btnpp2.OnClientClick = "";
        btnreset.OnClientClick = "";

        btnonoff.Visible = true;
        btnreset.Visible = true;
        btnEdit.Visible = true;
        btnAta.Visible = true;
        btnpp2.Visible = true;
        btnkonupp.Visible = true;
        int irtt = 0;
        if (!int.TryParse(gw1.SelectedValue.ToString(), out irtt))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tip dönüşüm hatası.";
            return;
        }
        // Each script passes a title, a width, a height and a URL to privateDialog, then returns
        // false so the click causes no postback.
        btnpp2.OnClientClick = "privateDialog('Kullanıcı Yetkileri'"//başlık
                    + ",880, 565"//boyut
                    + ",'pp2user.aspx?@=" + irtt.ToString() + "&@@=" + fscls.ixfx.Str2SHA(irtt.ToString() + this.uinf.sesID + "p2P_?") + "'"//url
                    + ",''); return false;";

        btnreset.OnClientClick = "privateDialog('Parola Sıfırla'"//başlık
                    + ",440, 200"//boyut
                    + ",'kullanici_parola_sifirla.aspx?@=" + irtt.ToString() + "&@@=" + fscls.ixfx.Str2SHA(irtt.ToString() + this.uinf.sesID + "p_R1*") + "'"//url
                    + ",''); return false;";

        btnEdit.OnClientClick = "privateDialog('Kullanıcı Bilgilerini Düzelt'"//başlık
                    + ",810, 485"//boyut
                    + ",'kullanici_duzelt.aspx?@=" + irtt.ToString() + "&@@=" + fscls.ixfx.Str2SHA(irtt.ToString() + this.uinf.sesID + "2e*") + "'"//url
                    + ",''); return false;";

        // This dialog takes no record id, so its URL has no query string.
        btnPerms2.OnClientClick = "privateDialog('Toplu Yetki Atamaları'"//başlık
                    + ",500, 400"//boyut
                    + ",'kullanicilar_topluyetki.aspx'"//url
                    + ",''); return false;";

        btnkonupp.OnClientClick = "privateDialog('Kullanıcı Evrak Konu Yetkileri'"//başlık
                    + ",800, 565"//boyut
                    + ",'topicperms.aspx?@=" + irtt.ToString() + "&@@=" + fscls.ixfx.Str2SHA(irtt.ToString() + this.uinf.sesID + "T*9p?") + "'"//url
                    + ",''); return false;";

    }
    //------------------------------------------------------------------
    protected void drpSube_SelectedIndexChanged(object sender, EventArgs e)
    { rcc(); }
    /// <summary>
    /// Restores the default filters; the branch goes back to index 1 only when the list is enabled,
    /// then the list is counted again.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        this.TextBox1.Text = "";
        this.drpGroups.SelectedIndex = 0;
        if (drpSube.Enabled)
            this.drpSube.SelectedIndex = 1;
        this.rcc();
    }
    protected void drpGroups_SelectedIndexChanged(object sender, EventArgs e)
    { rcc(); }
    /// <summary>
    /// Clears the branch (when enabled) and the group to "-1", so only the name text in TextBox1
    /// filters the new count.
    /// </summary>
    protected void btFind_Click(object sender, EventArgs e)
    {
        if (drpSube.Enabled)
            drpSube.SelectedValue = "-1";
        drpGroups.SelectedValue = "-1";
        this.rcc();
    }
    protected void btnEkUnvan_Click(object sender, System.EventArgs e)
    { Response.Redirect("ek_unvan_atamalari.aspx"); }
}
