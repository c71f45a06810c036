/*
 * Lets a user pick a unit, a liquidation plan, a document type and an action, shows how many
 * documents match, and then schedules the plan through a stored procedure. Page_Load fills the
 * unit and action lists and, through drpBirim_SelectedIndexChanged, the plan list.
 * btnTasfiye_Click validates the choices, renders a per-type count table, stores the expected
 * answer of an arithmetic check in ViewState and builds the report links. btnReport1_Click reveals
 * the confirmation inputs and loads approvers. btnTasfiye2_Click checks the description, approver
 * and arithmetic answer, calls iTasfiyePlanlariProgram and maps its return codes to messages;
 * formstatus is set to "1" for errors and "2" for outcomes.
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
using fscls;
using System.Data.SqlClient;
using nsUser;
using nsStcCls;
using nsTmpTbl;

public partial class TasfiyeIslemleri : System.Web.UI.Page
{
    private UserInf uinf;
    private PagePermission2User pp2u;

    /// <summary>
    /// Expected answer of the arithmetic check, kept in ViewState so it survives the postbacks
    /// between btnTasfiye_Click, which sets it, and btnTasfiye2_Click, which compares against it;
    /// -1 until it is first set.
    /// </summary>
    private int rdnsnc
    {
        get
        { return (ViewState["rdnsnc"] == null ? -1 : Convert.ToInt32(ViewState["rdnsnc"])); }
        set { ViewState["rdnsnc"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        pp2u = new PgScrt().getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Permissions are read for TasfiyePlanlari.aspx, and all five flags must be set; one
        // missing flag is enough to redirect.
        if (!(pp2u.idEnter && pp2u.idReport && pp2u.idDel && pp2u.idEdt && pp2u.idIns)) { Response.Redirect("timeout.aspx?@=4"); return; }

        // Reset on every request, so a message shows only for the postback that produced it.
        this.lblerrr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            using (gdba gdb=new gdba())
            {
                gdb.FillObj<DropDownList>(ref this.drpBirim, "sEvrakCikisKalemi3", "Birim seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                gdb.FillObj<DropDownList>(ref this.drpAksiyon, "sTasfiyeAksiyonlar", "Aksiyon seçiniz");
                // Setting SelectedValue in code does not raise SelectedIndexChanged, so the
                // handler is called directly to fill the plan list for the user's own unit on
                // first load.
                if (this.drpBirim.Items.Count > 1)
                {
                    this.drpBirim.SelectedValue = uinf.sb_ID.ToString();
                    this.drpBirim_SelectedIndexChanged(this.drpBirim, null);
                }
            }
            this.MultiView1.ActiveViewIndex = 0;
        }
    }

    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The selected unit value is passed as an int; the "-1" value that the other checks treat
        // as no selection would be sent as -1.
        using (gdba gdb = new gdba())
            gdb.FillObj<DropDownList>(ref this.drpTasfiyeler, "sTasfiyePlanlari3", "Tasfiye Planı Seçiniz", false, new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(this.drpBirim.SelectedValue)));
    }

    protected void btnTasfiye_Click(object sender, EventArgs e)
    {
        // An empty list or the "-1" item both count as no plan chosen; the same rule applies to
        // the action list below.
        if (this.drpTasfiyeler.Items.Count == 0 || this.drpTasfiyeler.SelectedValue == "-1")
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Tasfiye planı seçiniz !";
            return;
        }
        if (this.drpAksiyon.Items.Count == 0 || this.drpAksiyon.SelectedValue == "-1")
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Aksiyon seçiniz !";
            return;
        }

        this.Literal1.Text = "&nbsp;";

        DataTable dtblx = new DataTable();
        using (gdba gdb = new gdba())
        {
            // Only the first two columns of each returned row are used below: the document type
            // name and its document count.
            gdb.FillObj<DataTable>(ref dtblx, "sTasfiyeList1", "evtr,ercx",false,new NewSqlParam[5]
            {
                new NewSqlParam("@tasfiyeID",SqlDbType.Int,Convert.ToInt32(this.drpTasfiyeler.SelectedValue)),
                new NewSqlParam("@sbId",SqlDbType.Int,Convert.ToInt32(this.drpBirim.SelectedValue)),
                new NewSqlParam("@usrid",SqlDbType.Int,uinf.UserID),
                new NewSqlParam("@userIP",SqlDbType.VarChar,this.Request.UserHostAddress),
                new NewSqlParam("@rc_type",SqlDbType.SmallInt,Convert.ToInt32(this.drpEturu.SelectedValue))
            });
        }
        // A null table means the query failed (formstatus "1"), while an empty table means nothing
        // matched (formstatus "2").
        if (dtblx == null) { this.formstatus.Value = "1"; this.lblerrr.Text = "Ön bilgiler alınamadı !"; return; }
        if (dtblx.Rows.Count == 0) { this.formstatus.Value = "2"; this.lblerrr.Text = "Kriterlere uyan kayıt bulunamadı !"; return; }

        string ldta = "<div style=\"font-size:14pt;font-weight:bolder;\">Aşağıdaki tablo, belirlemiş olduğunuz kriterlere uyan kayıtların<br />evrak türü ve bağlı evrak sayılarını içermektedir.<br />Raporla komutlarını kullanarak, listeyi detaylı olarak görebilirsiniz.<br /><br /></div>";
        ldta += "<table cellpadding=\"2\"><tr><th class=\"prvt0\">Evrak Türü</th><th class=\"prvt0\">Evrak Sayısı</th></tr>";
        int trcc = 0;
        foreach (DataRow rowx in dtblx.Rows)
        {
            ldta += string.Format("<tr><td class=\"prvt1\">{0}</td><td class=\"prvt1\">{1}</td></tr>", HttpUtility.HtmlEncode(rowx[0].ToString()), HttpUtility.HtmlEncode(rowx[1].ToString()));
            // Column 1 must convert to an int, so a DBNull count would throw here; for rows (A, 3)
            // and (B, 5) the total row shows 8.
            trcc += Convert.ToInt32(rowx[1]);
        }
        ldta += "<tr><td class=\"prvt2\">Toplam Evrak Sayısı</td><td class=\"prvt2\">" + trcc.ToString() + "</td></tr></table>";
        this.Literal1.Text = ldta;
        // Next(999) returns 0 to 998, so the product ranges from 0 to 996004; with 12 and 34 the
        // label reads "12 * 34 ?" and TextBox1 must later contain "408".
        Random rnd = new Random();
        int rnd1 = rnd.Next(999);
        int rnd2 = rnd.Next(999);

        this.rdnsnc = rnd1 * rnd2;

        // Echoes the current selections as encoded text for the confirmation view.
        this.Label1.Text = HttpUtility.HtmlEncode(this.drpBirim.SelectedItem.Text);
        this.Label2.Text = HttpUtility.HtmlEncode(this.drpTasfiyeler.SelectedItem.Text);
        this.Label3.Text = HttpUtility.HtmlEncode(this.drpEturu.SelectedItem.Text);
        this.Label4.Text = HttpUtility.HtmlEncode(this.drpAksiyon.SelectedItem.Text);

        this.txtAciklama.Text = "";
        this.TextBox1.Text = ""; 

        this.lblCheck.Text = rnd1.ToString() + " * " + rnd2.ToString() + "&nbsp;?&nbsp;";

        this.MultiView1.ActiveViewIndex = 1;
        btnTasfiye.Visible = false;
        btnReport1.Visible = true;
        btnReport2.Visible = true;
        btnTasfiye2.Visible = false;
        btnBack.Visible = true;

        // The confirmation inputs stay hidden until btnReport1_Click shows them, so the final
        // submit needs a report click first.
        this.Label5.Visible = false;
        this.Label6.Visible = false;
        this.Label7.Visible = false;
        this.Label8.Visible = false;
        this.Label9.Visible = false;
        this.Label10.Visible = false;
        this.DropDownList1.Visible = false;
        this.txtAciklama.Visible = false;
        this.lblCheck.Visible = false;
        this.TextBox1.Visible = false;
        this.drpOnaycilar.Visible = false;        

        // Builds "@=type&@@=plan&@@@=unit&@@@@=hash", where the hash is the SHA of the three
        // values, the session id and a constant suffix, binding the link to those values and this
        // session.
        string[] uagent = new string[8]{ "@=", drpEturu.SelectedValue, "&@@=", drpTasfiyeler.SelectedValue, "&@@@=", drpBirim.SelectedValue, 
                "&@@@@=", fscls.ixfx.Str2SHA(drpEturu.SelectedValue + drpTasfiyeler.SelectedValue + drpBirim.SelectedValue + uinf.sesID + "?+i*H1=0x") };
        string query_str = string.Join("", uagent);
        // Both buttons open the same report page with the same query; r=xls and r=pdf select the
        // format.
        this.btnReport1.OnClientClick = "OpenPageX('TasfiyeIslemleriRapor.aspx?r=xls&" + query_str + "','tasfiyePdf',150,150); visibleToolbar();";
        this.btnReport2.OnClientClick = "OpenPageX('TasfiyeIslemleriRapor.aspx?r=pdf&" + query_str + "','tasfiyeXls',150,150); visibleToolbar();";
    }
    protected void btnBack_Click(object sender, EventArgs e)
    {
        this.MultiView1.ActiveViewIndex = 0;
        btnTasfiye.Visible = true;
        btnReport1.Visible = false;
        btnReport2.Visible = false;
        btnTasfiye2.Visible = false;
        btnBack.Visible = false;
    }
    /// <summary>
    /// Runs after the client-side report window is opened; it reveals the description, delay,
    /// arithmetic and approver inputs and fills the approver list.
    /// </summary>
    protected void btnReport1_Click(object sender, EventArgs e)
    {
        btnTasfiye2.Visible = true;
        this.Label5.Visible = true;
        this.Label6.Visible = true;
        this.Label7.Visible = true;
        this.Label8.Visible = true;
        this.Label9.Visible = true;
        this.Label10.Visible = true;
        this.DropDownList1.Visible = true;
        this.txtAciklama.Visible = true;
        this.lblCheck.Visible = true;
        this.TextBox1.Visible = true;
        this.drpOnaycilar.Visible = true;
        using (gdba gdb = new gdba())
            gdb.FillObj<DropDownList>(ref this.drpOnaycilar, "sEvrakOnaycilar", "Onaycı Kullanıcı Seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
        this.txtAciklama.Focus();
    }
    protected void btnTasfiye2_Click(object sender, EventArgs e)
    {
        this.txtAciklama.Text = this.txtAciklama.Text.Trim();
        // The description is trimmed first, so leading or trailing spaces do not count toward the
        // 10-character minimum enforced here.
        if (txtAciklama.Text.Length < 10) { this.formstatus.Value = "1"; this.lblerrr.Text = "En az 15 karakterli açıklama giriniz !"; txtAciklama.Focus(); return; }
        if (this.drpOnaycilar.SelectedValue == "-1") { this.formstatus.Value = "1"; this.lblerrr.Text = "Onaycı kullanıcı seçiniz..."; txtAciklama.Focus(); return; }
        // Compared as text against rdnsnc, so "408" passes but " 408" fails.
        if (this.TextBox1.Text != this.rdnsnc.ToString()) { this.formstatus.Value = "1"; this.lblerrr.Text = "Sayısal doğrulamayı kontrol ediniz !"; this.TextBox1.Focus(); return; }
        int onayer = -1; int onayerRH = -1;
        // Fills onayer and onayerRH from the approver's selected value; only onayer is sent to the
        // procedure and compared below.
        nsStcCls.StcCls.getIDs2(this.drpOnaycilar.SelectedValue, ref onayer, ref onayerRH, -1, false);

        ExType rst = new ExType();
        using (gdba gdb = new gdba())
        {
            string rprtFilename = "";
            // Type "0" selects the incoming-document file name, any other value the outgoing one;
            // unit 5 and user 12 give "5_12_TasfiyeGelenEvrakListe_" followed by a 12-digit
            // timestamp and ".html".
            if (drpEturu.SelectedValue == "0")
            {
                rprtFilename = drpBirim.SelectedValue + "_" + uinf.UserID.ToString() + "_TasfiyeGelenEvrakListe_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".html";
            }
            else
            {
                rprtFilename = drpBirim.SelectedValue + "_" + uinf.UserID.ToString() + "_TasfiyeGidenEvrakListe_" + DateTime.Now.ToString("ddMMyyHHmmss") + ".html";
            }
            
            // Parameters are collected on the gdba instance and consumed by the ExcQuery call at
            // the end of this block.
            gdb.NewParam("@tasfiyeID", Convert.ToInt32(drpTasfiyeler.SelectedValue));
            gdb.NewParam("@sbId", Convert.ToInt32(this.drpBirim.SelectedValue));
            gdb.NewParam("@usrid", uinf.UserID);
            gdb.NewParam("@userIP", Request.UserHostAddress);
            gdb.NewParam("@rc_type", Convert.ToInt16(drpEturu.SelectedValue));

            gdb.NewParam("@actionId", Convert.ToInt16(drpAksiyon.SelectedValue));
            gdb.NewParam("@recordExplain", txtAciklama.Text);
            gdb.NewParam("@afterXMinutes", Convert.ToInt16(DropDownList1.SelectedValue));
            gdb.NewParam("@ReportFileName", rprtFilename);
            gdb.NewParam("@onayciId", onayer);

            rst = gdb.ExcQuery("iTasfiyePlanlariProgram", SQLReturnType.Procedure, 1);
        }
        // A failed call or -1 gives a generic error, -2 to -6 get specific messages, and any other
        // return value is treated as success.
        if (!rst.NoError || rst.ReturnVal == -1) { this.formstatus.Value = "1"; this.lblerrr.Text = "Hata oluştu !"; return; }
        if (rst.ReturnVal == -6) { this.formstatus.Value = "1"; this.lblerrr.Text = "Aktif Tasfiye için belirtilen evrak türünde tamamlanmamış işlem var !"; return; }
        if (rst.ReturnVal == -2) { this.formstatus.Value = "1"; this.lblerrr.Text = "Seçilen tasfiye planı geçersiz !"; return; }
        if (rst.ReturnVal == -3) { this.formstatus.Value = "1"; this.lblerrr.Text = "Aksiyon bulunamadı !"; return; }
        if (rst.ReturnVal == -4) { this.formstatus.Value = "1"; this.lblerrr.Text = "Kullanıcı bulunamadı !"; return; }
        if (rst.ReturnVal == -5) { this.formstatus.Value = "1"; this.lblerrr.Text = "Kayit tipi geçersiz !"; return; }

        this.formstatus.Value = "2";
        // When the chosen approver is the current user, the plan is reported as scheduled;
        // otherwise it is reported as sent for approval.
        if (onayer == uinf.UserID)
        {
            this.lblerrr.Text = "Tasfiye servisi, seçimlerinize göre yapılmak üzere programlandı. Servis hareketlerinden sonuçları takip edebilirsiniz.";
        }
        else
        {
            this.lblerrr.Text = "Tasfiye seçimleriniz, üst kullanıcıya onay için gönderildi. Servis hareketlerinden sonuçları takip edebilirsiniz";
        }

        // Hides the submit and report buttons after success, so another submission requires going
        // back through btnBack and starting over.
        this.btnTasfiye2.Visible = false;
        btnReport1.Visible = false;
        btnReport2.Visible = false;
    }
}
