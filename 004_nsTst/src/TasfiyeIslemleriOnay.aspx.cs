/*
 * Lets a user pick a program listed by sTasfiyePlanlariProgramOnay and send a decision, with a
 * note, to a chosen approver. On first load, prepareDrowDownList fills the program and approver
 * lists. It then calls drpTasfiyeler_SelectedIndexChanged directly, which fills GridView1, reads
 * the program's sbId, tasfiyeID and rc_type, and renders a per-type document count table with
 * report links. btnOkay_Click validates the note and the approver, stores the decision through
 * iTasfiyePlanlariProgramOnay, and reloads the page state through prepareDrowDownList.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using nsTmpTbl;
using nsUser;
using nsGnrl;
using nsAlnovia;
using nsStcCls;

public class TasfiyeIslemleriOnay : System.Web.UI.Page
{
    private UserInf uinf;
    private PagePermission2User pp2u;

    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected HtmlGenericControl divToolbarMessage;
    protected Button btnOkay;
    protected Button btnCancel;
    protected DropDownList drpTasfiyeler;
    protected Button btnReport1;
    protected Button btnReport2;
    protected TextBox TextBox1;
    protected DropDownList drpOnaycilar;
    protected GridView GridView1;
    protected Literal Literal1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect(url) ends the request, so the code below only runs with a non-null
        // uinf.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        // Permissions are read for TasfiyePlanlari.aspx, not for this page. Entering here needs
        // idEnter, idReport and idEdt all true; missing any one redirects with code 4.
        pp2u = new PgScrt().getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (pp2u.idEnter == false || pp2u.idReport == false || pp2u.idEdt == false)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        // Reset on every request, so an error message from btnOkay_Click shows only on the
        // postback that produced it.
        lblerrr.Text = "&nbsp;";
        // The lists are filled only on the first request, so a postback does not reset the user's
        // current selections.
        if (!IsPostBack)
        {
            prepareDrowDownList();
        }
    }

    private void prepareDrowDownList()
    {
        // Clearing the note here means a successful submit in btnOkay_Click also empties it.
        TextBox1.Text = "";
        using(gdba gw =new gdba()){
            gw.FillObj(ref drpTasfiyeler, "sTasfiyePlanlariProgramOnay","",false,new NewSqlParam("@usrid",SqlDbType.Int,uinf.UserID));
            gw.FillObj(ref drpOnaycilar, "sEvrakOnaycilar", "Onaycı Kullanıcı Seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
        }
        // With at least one program, the first one's detail is loaded by calling the change
        // handler directly, which ignores sender and e. With none, every control that needs a
        // program is disabled and the grid and summary are emptied.
        if (drpTasfiyeler.Items.Count > 0)
        {
            drpTasfiyeler_SelectedIndexChanged(null, null);
        }
        else
        {
            btnOkay.Enabled = false;
            btnCancel.Enabled = false;
            drpTasfiyeler.Enabled = false;
            btnReport1.Visible = false;
            btnReport2.Visible = false;
            Literal1.Text = "";
            GridView1.DataSource = null;
            GridView1.DataBind();
        }
    }
    /// <summary>
    /// Loads the grid for the selected program, then uses the program's sbId, tasfiyeID and rc_type
    /// to fetch per-type document counts (columns evtr, ercx). The 3/1/1 defaults are overwritten
    /// before any use, because a missing result redirects away.
    /// </summary>
    protected void drpTasfiyeler_SelectedIndexChanged(object sender, EventArgs e)
    {
        Literal1.Text = "&nbsp;";
        DataTable dt = new DataTable();
        short RcType = 3;
        int sbID = 1;
        int tsid = 1;

            // The report buttons stay hidden unless counts are found below, so an empty or failed
            // lookup offers no report links.
            btnReport1.Visible = false;
            btnReport2.Visible = false;
            using (gdba gw = new gdba())
            {
                gw.FillObj(ref GridView1, "sTasfiyePlanlariProgramOnay2", "", false, new NewSqlParam("@ProgramId", SqlDbType.Int, Convert.ToInt32(drpTasfiyeler.SelectedValue)));
                object[] obj = new object[3];
                gw.NewParam("@programId", Convert.ToInt32(drpTasfiyeler.SelectedValue));
                gw.GetValues("sTasfiyePlanlariProgram5", "sbId,tasfiyeID,rc_type", ref obj, SQLObjectType.tFunc);
                // Exactly three values are required; anything else redirects with code 17.
                if ((obj == null) || (obj.Length != 3))
                {
                    Response.Redirect("timeout.aspx?@=17");
                }
                sbID = Convert.ToInt32(obj[0]);
                tsid = Convert.ToInt32(obj[1]);
                RcType = Convert.ToInt16(obj[2]);
                gw.FillObj(ref dt, "sTasfiyeList1", "evtr,ercx", false
                    , new NewSqlParam("@tasfiyeID", SqlDbType.Int, tsid)
                    , new NewSqlParam("@sbId", SqlDbType.Int, sbID)
                    , new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID)
                    , new NewSqlParam("@userIP", SqlDbType.VarChar, Request.UserHostAddress)
                    , new NewSqlParam("@rc_type", SqlDbType.SmallInt, RcType)
                    );
            }
        // A null table and an empty one get different messages, and both leave the report buttons
        // hidden.
        if (dt == null)
        {
            Literal1.Text = "Hata:" + "Değer bekleniyordu";
            return;
        }
        if (dt.Rows.Count == 0)
        {
            Literal1.Text = "Kayıt bulunamadı.";
            return;
        }
        else
        {
            btnReport1.Visible = true;
            btnReport2.Visible = true;
            // The query string carries rc_type as @, tasfiyeID as @@ and sbId as @@@. It carries
            // as @@@@ the Str2SHA token of those three values concatenated in that order with
            // uinf.sesID and a fixed suffix; for example, RcType 3, tsid 12 and sbID 4 feed "3124"
            // followed by sesID and the suffix.
            string _q = "@=" + RcType.ToString() + "&@@=" + tsid.ToString() + "&@@@=" + sbID.ToString() + "&@@@@="
                + fscls.ixfx.Str2SHA(RcType.ToString() + tsid.ToString() + sbID.ToString() + uinf.sesID + "?+i*H1=0x");
            btnReport1.OnClientClick = "OpenPageX('TasfiyeIslemleriRapor.aspx?r=xls&" + _q + "','tasfiyePdf',150,150); visibleToolbar();";
            btnReport2.OnClientClick = "OpenPageX('TasfiyeIslemleriRapor.aspx?r=pdf&" + _q + "','tasfiyeXls',150,150); visibleToolbar();";
            string ssx = @"<div style=""font-size:14pt;font-weight:bolder;"">Evrak Türleri ve Bağıntılı Kayıt Sayıları:<br /></div>"
                + @"<table cellpadding=""2""><tr><th class=""prvt0"">Evrak Türü</th><th class=""prvt0"">Evrak Sayısı</th></tr>";
            // Running total of column 1: rows (A, 3) and (B, 5) give two table rows and a total
            // row of 8.
            int sss = 0;
            foreach (DataRow dr in dt.Rows)
            {
                ssx += string.Format(@"<tr><td class=""prvt1"">{0}</td><td class=""prvt1"">{1}</td></tr>",
                    dr[0].ToString(), dr[1].ToString());
                sss += Convert.ToInt32(dr[1]);
            }
            ssx += @"<tr><td class=""prvt2"">Toplam Evrak Sayısı</td><td class=""prvt2"">" + sss.ToString() + "</td></tr></table>";
            Literal1.Text = ssx;
        }
    }


    protected void btnOkay_Click(object sender, EventArgs e)
    {
        string errM = "";
        bool sw = (((Button)sender).ID == "btnOkay" ? true : false);
        this.TextBox1.Text = TextBox1.Text.Trim();
        int usrId2 = -1, xx1 = -1;
        // usrId2 keeps -1 unless getIDs2 sets it, and -1 is treated below as no approver chosen.
        nsStcCls.StcCls.getIDs2(drpOnaycilar.SelectedValue, ref usrId2, ref xx1, -1);

        // Length is checked after trimming, so a note with 9 real characters padded with spaces is
        // rejected.
        if (this.TextBox1.Text.Length < 10)
        {
            errM += "*En az 10 karakterli açıklama giriniz.<br>";
        }

        if (usrId2 == -1)
        {
            errM += "*Onaycı kullanıcı seçiniz.<br>";
        }

        if (errM != "")
        {
            formstatus.Value = "2";
            lblerrr.Text = errM;
            return;
        }

        using (gdba gw = new gdba())
        {
            gw.NewParam("@programId", Convert.ToInt32(drpTasfiyeler.SelectedValue));
            gw.NewParam("@usrid", uinf.UserID);
            gw.NewParam("@usrid2", usrId2);
            gw.NewParam("@userIP", Request.UserHostAddress);
            gw.NewParam("@recordExplain", TextBox1.Text);
            gw.NewParam("@recOk", sw);
            // After the insert, prepareDrowDownList reloads both lists, clears the note and
            // redraws the first program's detail.
            gw.ExcQuery("iTasfiyePlanlariProgramOnay", default(nsAlnovia.SQLReturnType), 1);
        }

        this.prepareDrowDownList();
    }
}
