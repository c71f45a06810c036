/*
 * Shows the current user's sent messages twenty at a time, with first, previous, next and last
 * buttons, and shows the details of whichever row the user selects. The total count and the
 * current offset are kept in ViewState properties, so they survive postbacks. rcc loads the count
 * through "rcusrmsg" and shows the first page; it runs when no count is stored yet and on refresh.
 * FillDBGrid binds one page from a given offset and writes the status text, and objstatus turns
 * the paging buttons on or off based on start and max. Selecting a row loads the message text, its
 * date and a type-dependent link to the related document, then lists the message's recipients.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class msg_giden : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private short prm
    {
        get
        {
            if (ViewState["prm"] == null) return -1;
            return Convert.ToInt16(ViewState["prm"]);
        }
        set
        {
            ViewState["prm"] = value;
        }
    }
    /// <summary>
    /// Total message count; -1 means not loaded yet, which makes Page_Load call rcc.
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

    private int sbID
    {
        get
        {
            if (ViewState["sbID"] == null) return -1;
            return Convert.ToInt32(ViewState["sbID"]);
        }
        set
        {
            ViewState["sbID"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        if (!IsPostBack)
        {
            lblerr.Text = "[Giden Mesajlar] İçeriğini görmek istediğiniz mesaj'ı seçiniz.";
        }

        // Runs on the first request, and on later postbacks only until a count has been stored;
        // after that, postbacks keep the current page.
        if (max == -1) rcc();
    }

    private void rcc()
    {
        nsAlnovia.gdba dba = new nsAlnovia.gdba();

        // Paging is reset before counting, so a refresh always starts from the first page.
        max = -1;
        start = 0;

        dba.ClearParams();
        dba.NewParam("@IDx", uinf.UserID);
        // The same true @msggi flag is passed to the page query in FillDBGrid, so the count and
        // the rows come from the same set of messages.
        dba.NewParam("@msggi", true);
        nsAlnovia.ExType ext = dba.ExcQuery("rcusrmsg", nsAlnovia.SQLReturnType.Value);
        max = ext.ReturnVal;
        dba.Dispose();

        FillDBGrid(0);
        objstatus();
        // With 20 or fewer messages everything fits on one page, so all four buttons are disabled,
        // overriding objstatus; for example max 15 leaves them all off, and max 0 also shows the
        // no-records text.
        if (max <= 20)
        {
            this.btnfirst.Enabled = false;
            this.btnprior.Enabled = false;
            this.btnnext.Enabled = false;
            this.btnlast.Enabled = false;
            if (max == 0) lblerr.Text = "Kayıt bulunamadı.";
        }
    }

    private void FillDBGrid(int iprm)
    {
        // Clearing the selection keeps a row index chosen on the previous page from staying
        // selected on the new one.
        gw1.SelectedIndex = -1;
        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            nsAlnovia.NewSqlParam[] p;
            p = new nsAlnovia.NewSqlParam[]{ 
                    new nsAlnovia.NewSqlParam("@IDx", System.Data.SqlDbType.Int, uinf.UserID),
                    new nsAlnovia.NewSqlParam("@msggi", System.Data.SqlDbType.Bit, true), 
                    new nsAlnovia.NewSqlParam("@srec", System.Data.SqlDbType.Int, iprm)};
            dba.FillObj<GridView>(ref this.gw1, "susrmsg", "", false, p);
        }
        // Shows the total, then iprm+1 and iprm+20 as the row range; for example iprm 40 with max
        // 45 shows "45 / 41 - 60", because the upper number is not limited to max.
        status.Text = "&nbsp;<strong>" + max.ToString() + " </strong> / <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" +
            (iprm + 20).ToString() + "</strong>";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // An offset below 20 is clamped to 0; for example start 40 moves to 20, and start 15 moves
        // to 0.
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
        // When another full step would run past the last record, start becomes max minus 20 so the
        // page ends at the last row: start 20 with max 45 gives 41 > 45 false, so start becomes
        // 40; start 40 with max 45 gives 61 > 45, so start becomes 25.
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
        // The last page starts at the largest multiple of 20 below max: max 45 gives remainder 5
        // and start 40, and max 60 gives remainder 0 and start 40, so a full final page is shown
        // rather than an empty page at 60.
        int iz = max % 20;
        if (iz == 0) { iz = max - 20; } else { iz = max - iz; }
        start = iz;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// All buttons are enabled first, then the backward pair is disabled at offset 0 and the
    /// forward pair once the page reaches max; at offset 0 it returns before the forward check, and
    /// rcc disables the forward pair on its own when max is 20 or less.
    /// </summary>
    private void objstatus()
    {
        this.btnfirst.Enabled = true;
        this.btnprior.Enabled = true;
        this.btnnext.Enabled = true;
        this.btnlast.Enabled = true;

        if (start == 0)
        {
            btnfirst.Enabled = false; btnprior.Enabled = false;
            return;
        }

        if (start + 20 >= max)
        {
            btnnext.Enabled = false; btnlast.Enabled = false;
        }
    }

    protected void btnYenile_Click(object sender, EventArgs e)
    {
        rcc();
    }

    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Makes the whole row clickable: a click posts back the grid's Select command for that
            // row index, which raises gw1_SelectedIndexChanged.
            e.Row.Attributes.Add("onclick", ClientScript.GetPostBackEventReference(gw1, "Select$" + e.Row.RowIndex.ToString()));
            e.Row.Attributes["onmouseover"] = "this.style.cursor='hand';this.style.textDecoration='underline';";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';";
        }
    }
    protected void gw1_SelectedIndexChanged(object sender, EventArgs e)
    {
        int msgID = -1;
        int msgTp = 0;
        int rCrID = 0;
        // If the selected value is missing or not an integer, the exception is swallowed and msgID
        // stays -1, which is then reported as an invalid choice.
        try { msgID = Convert.ToInt32(gw1.SelectedValue); }
        catch { }
        if (msgID == -1) { lblerr.Text = "Geçersiz seçim !"; return; }

        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            object[] obj1 = new object[5];
            dba.NewParam("@msgID",msgID);
            dba.NewParam("@usrID",uinf.UserID);
            // The columns detay, eklemeTarihi, cmd_tp, cmd_rcid and cmd_rcid2 fill obj1 indexes 0
            // to 4 in that order, and the code below reads them by index.
            dba.GetValues("susrmsg3", "detay,eklemeTarihi,cmd_tp,cmd_rcid,cmd_rcid2", ref obj1);
            if (obj1 == null || obj1.Length != 5) { lblerr.Text = "Veriler okunamadı!"; return; }

            Label1x.Text = obj1[1].ToString();
            // The message text is HTML-encoded because a Literal writes its text into the page as
            // is by default.
            Literal2x.Text = HttpUtility.HtmlEncode(obj1[0].ToString());

            msgTp = Convert.ToInt32(obj1[2]);
            // A null related ID becomes 0, and then the whole link block below is skipped.
            rCrID = obj1[3] == DBNull.Value ? 0 : Convert.ToInt32(obj1[3]);
            // Each message type builds a link that opens a detail page through the client-side
            // ppForm function, passing the record ID and a value from fscls.ixfx.Str2SHA over the
            // ID, uinf.sesID and a fixed string; types 2, 3, 5, 8 and 9 use the giden page with
            // one string, and types 4, 7, 10, 11 and 12 use the gelen page with another. Any other
            // type leaves Literal3x.Text unchanged.
            if(rCrID != 0)
            {
                if (msgTp == 2)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>İptal edilmiş giden evrak detayı için <b><a href=\"#\" onclick=\"ppForm('gidenevrak_detay.aspx?@=" + 
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Gi_9@0x1") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 3)
                {
                    // Types 3 and 5 add @@@=2 to the detail link, while types 2, 8 and 9 do not.
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Hata/Eksik sebebi ile geriye gönderilmiş giden evrak detayı için <b><a href=\"#\" onclick=\"ppForm('gidenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 4)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>İptal edilmiş havale evrak detayı için <b><a href=\"#\" onclick=\"ppForm('gelenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Ge@9_x01") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 5)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Onaylanmış giden evrak detayı için <b><a href=\"#\" onclick=\"ppForm('gidenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 7)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Gelen Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gelenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Ge@9_x01") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 10)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Onayı Verilmiş Gelen Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gelenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Ge@9_x01") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 8)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Giden Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gidenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Gi_9@0x1") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 9)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Onay Verilmiş Giden Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gidenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Gi_9@0x1") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 11)
                {
                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Yeni Gelen Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gelenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Ge@9_x01") + "')\">tıklayınız</a></b></i>";
                }
                else if (msgTp == 12)
                {
                    // Type 12 adds @@@=2 and the second related ID as @HID only when cmd_rcid2 is
                    // not null.
                    if (obj1[4] == DBNull.Value)
                        Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Gelen Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gelenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Ge@9_x01") + "')\">tıklayınız</a></b></i>";
                    else
                        Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Gelen Evrak kayıt detayı için <b><a href=\"#\" onclick=\"ppForm('gelenevrak_detay.aspx?@=" +
                                        rCrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rCrID.ToString() + uinf.sesID + "Ge@9_x01") + "&@@@=2&@HID=" + obj1[4].ToString() + "')\">tıklayınız</a></b></i>";
                }
            }

            // Drops the parameters added with NewParam for the message query before the same dba
            // runs the recipient query.
            dba.ClearParams();

            DataTable dd = new DataTable();
            dba.FillObj<DataTable>(ref dd, "smsg2usr", "", false, new nsAlnovia.NewSqlParam("@msgID", System.Data.SqlDbType.Int, msgID));
            Literal1x.Text = "";
            if (dd != null && dd.Rows.Count > 0)
            {
                foreach (DataRow dtr in dd.Rows)
                {
                    // Column 1 is read as a flag, and names where it is false are shown in
                    // italics; every name is encoded and followed by " ; ".
                    if (Convert.ToBoolean(dtr[1])) Literal1x.Text += HttpUtility.HtmlEncode(dtr[0].ToString()) + " ; ";
                    else Literal1x.Text += "<i>" + HttpUtility.HtmlEncode(dtr[0].ToString()) + "</i> ; ";
                }
            }
            else Literal1x.Text = "<kayıt bulunamadı>";
        }
    }
}
