/*
 * Forwards an incoming document to one or more users or branches. Page_Load accepts only a link
 * whose "@@@" SHA hash matches the document id, the forwarding record id and the session id. It
 * then loads the record through sGelenEvrak3x and, depending on ehvl, either locks the approver
 * list to a single person-to-person entry or fills it from sEvrakOnaycilar_havale. Values needed
 * on postback are kept in ViewState. btnkaydet_Click validates the receiver list, checks each
 * receiver with cgeHavaleUsr2, inserts one forwarding header with igeHavale and then inserts one
 * igeHavaleUsr row per receiver, linked to that header's id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

public class gelenevrak_havale_yap : System.Web.UI.Page
{
    /// <summary>
    /// Session user info, read again on every request in Page_Load; its UserID and sesID feed the
    /// hash check and the inserted records.
    /// </summary>
    nsUser.UserInf uinf;
    protected Button btnxfocus;
    protected ScriptManager ScriptManager1;
    protected HiddenField idRemove;
    protected HiddenField idRemovekonu;
    protected HiddenField idRemoveusr;
    /// <summary>
    /// Receiver ids as a ';'-separated list that matches the display names in txtusers entry for
    /// entry; a '+' prefix marks a branch rather than a user.
    /// </summary>
    protected HiddenField idtxtusers;
    protected HiddenField idRecipients;
    protected HiddenField idkonusu;
    protected HiddenField idRecordStatus;
    /// <summary>
    /// Set to "1" whenever btnkaydet_Click stops and shows a message in lblerrr.
    /// </summary>
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnkaydet;
    protected Label Label1;
    protected Label Label2;
    protected Label Label3;
    protected Label Label4;
    protected DropDownList drpOnayci;
    protected HtmlInputText txtusers;
    protected TextBox txthavaleaciklama;
    protected HtmlForm form1;

        #region -   V A R I A B L E S   -

    /// <summary>
    /// Document id from the "@" query key, kept in ViewState so btnkaydet_Click still has it on
    /// postback; reads 0 when never set.
    /// </summary>
    private int geEvrakID
    {
        get
        {
            if (ViewState["geEvrakID"] == null)
            { return 0; }
            return Convert.ToInt32(ViewState["geEvrakID"]);
        }
        set { ViewState["geEvrakID"] = value; }
    }

    /// <summary>
    /// Flag taken from column 6 of sGelenEvrak3x and 0 by default. A value above 0 selects the
    /// person-to-person mode, where no approver is picked and the current user is recorded as
    /// approver.
    /// </summary>
    private int ehvl
    {
        get
        {
            if (ViewState["ehvl"] == null)
            { return 0; }
            return Convert.ToInt32(ViewState["ehvl"]);
        }
        set { ViewState["ehvl"] = value; }
    }

    private int esbID
    {
        get
        {
            if (ViewState["esbID"] == null)
            { return -1; }
            return Convert.ToInt32(ViewState["esbID"]);
        }
        set { ViewState["esbID"] = value; }
    }
        #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Response.Redirect ends the request, so uinf is not null in the code below.
            Response.Redirect("ivldusr.aspx");
        }
        if (!IsPostBack)
        {
            string[] qstr = Request.QueryString.AllKeys;
            string prm1 = "";
            int prm2 = -1; /* havale kayıt id */
            // Exactly three query keys are expected ("@", "@@" and "@@@"); any other count sends
            // the user to the timeout page with code 6.
            if (qstr == null || qstr.Length != 3)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            try { geEvrakID = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            try { prm2 = Convert.ToInt32(Request.QueryString["@@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            try { prm1 = Request.QueryString["@@@"].ToString(); }
            catch { Response.Redirect("timeout.aspx?@=6"); }

            if (prm1 == "")
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            // The "@@@" value must equal the SHA of the document id, record id, session id and a
            // fixed suffix, joined as strings. A link built for another session or for other ids
            // is refused with code 5. For example, ids 120 and 7 hash "1207" followed by the
            // session id and the suffix.
            if (fscls.ixfx.Str2SHA(geEvrakID.ToString() + prm2.ToString() + uinf.sesID + "_eh0G") != prm1)
            {
                Response.Redirect("timeout.aspx?@=5");
            }

            try
            {
                // Reselects the approver saved in a cookie by the last successful save. A missing
                // cookie makes the lookup return null, and the resulting exception is swallowed.
                // This runs before the list is filled below.
                if (Request.Cookies["edys_havale_drpOnayci"].Value != null) { drpOnayci.SelectedValue = Request.Cookies["edys_havale_drpOnayci"].Value; }
            }
            catch { }

            object[] rows = new object[8];
            short errCode = 0;
            int geVklId = -1;
            int geBrmId = -1;
            using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
            {
                alnovia.NewParam("@geEvrakID", geEvrakID);
                alnovia.NewParam("@usrid", uinf.UserID);
                alnovia.NewParam("@hxid", prm2);

                // Reads eight columns of one record. A wrong row count, or -1 in rows[1], leaves
                // errCode at 8 and ends in a redirect with that code.
                alnovia.GetValues("sGelenEvrak3x", "CL1,CL2,CL3,CL4,CL5,CL6,CL7,CL8", ref rows, nsAlnovia.SQLObjectType.StoreProcedure);
                alnovia.ClearParams();
                if (rows != null && rows.Length == 8 && Convert.ToInt32(rows[1]) != -1)
                {
                    esbID = Convert.ToInt32(rows[0]);
                    Label1.Text = rows[1].ToString();
                    Label2.Text = rows[2].ToString();
                    Label3.Text = rows[3].ToString();
                    // "++" sequences in column 5 are shown as spaces.
                    Label4.Text = rows[4].ToString().Replace("++", " ");
                    ehvl = Convert.ToInt32(rows[5]);
                    geBrmId = Convert.ToInt32(rows[6]);
                    geVklId = Convert.ToInt32(rows[7]);
                    
                    // In person-to-person mode the picker opens in mode 7, restricted by the
                    // encoded geVklId when geBrmId is positive. The approver list gets only the
                    // value "-1;0" and is disabled, so btnkaydet_Click needs no approver choice.
                    if (ehvl > 0)
                    {
                        if (geBrmId > 0)
                        {
                            txtusers.Attributes["onclick"] = "sPicker(7,this,'" + nsStcCls.StcCls.e_vcx(geVklId.ToString()) + "');";
                        }
                        else
                        {
                            txtusers.Attributes.Add("onclick", "javascript:sPicker(7,this);");
                        }
                        drpOnayci.Items.Add(new ListItem("Kişiden Kişiye Havale", "-1;0"));
                        drpOnayci.Enabled = false;
                    }
                    else
                    {
                        // Otherwise the approvers for geVklId are loaded with "Kullanıcı seçiniz"
                        // passed as prompt text. The picker is tied to the branch in mode 6 only
                        // when geBrmId is positive.
                        alnovia.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true,
                            new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, geVklId));

                        if (geBrmId > 0)
                        {
                            txtusers.Attributes["onclick"] = "sPicker(6,this,'" + nsStcCls.StcCls.e_vcx(geBrmId.ToString()) + "');";
                        }
                    }
                }
                else
                {
                    errCode = 8;
                }
            }
            if (errCode > 0)
            {
                Response.Redirect("timeout.aspx?@=" + errCode.ToString());
            }

            // When an enabled list holds exactly two entries, the second one is preselected, so
            // the user need not pick it.
            if (drpOnayci.Items.Count == 2 && drpOnayci.Enabled == true)
            {
                drpOnayci.SelectedIndex = 1;
            }

        }
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        string errMsg = string.Empty;
        int t1 = -1;
        int t2 = 0;
        // The loops below stop at Length - 1, so the last split element is never used. For
        // example, "12;+5;" splits into "12", "+5" and "", which gives user 12 and branch 5.
        string[] rcvrs = idtxtusers.Value.Split(';');
        string[] rcvrsFull = txtusers.Value.Split(';');

        // getIDs2 fills t1 and t2 from the selected approver value; t1 starts at -1, and this
        // method treats -1 as no approver chosen.
        nsStcCls.StcCls.getIDs2(drpOnayci.SelectedValue, ref t1, ref t2, -1);

        if (rcvrs == null || rcvrsFull == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        // Ids and display names are paired by index, so both lists must have the same length;
        // rcvrsFull[i] is used to name a failing receiver.
        if (rcvrs.Length != rcvrsFull.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        // Fewer than two elements means no receiver was chosen.
        if (rcvrs.Length < 2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Havale yapılacak kullanıcı/şube seçiniz!";
            return;
        }


        // An approver is required only when ehvl is 0; in person-to-person mode the locked "-1;0"
        // entry is accepted.
        if (ehvl == 0 && t1 == -1)
        {
            errMsg += "Onaycı kullanıcı seçiniz. ";
        }

        if (errMsg != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = errMsg;
            return;
        }
        try
        {
            // Remembers the chosen approver for 90 days so the next Page_Load can reselect it;
            // cookie errors do not stop the save.
            HttpCookie tmpck = new HttpCookie("edys_havale_drpOnayci", drpOnayci.SelectedValue);
            tmpck.Expires = DateTime.Now.AddDays(90);
            Response.Cookies.Add(tmpck);
        }
        catch { }

        if (rcvrs.Length > 1)
        {
            nsAlnovia.ExType ext;
            nsAlnovia.gdba alnovia = new nsAlnovia.gdba();
            // This first pass only checks receivers, so a rejected one stops the save before any
            // forwarding record is inserted. A database error or -1 is a failed check, -2 means
            // the document's own registration branch, and a positive value means an active
            // forwarding already exists. Each case disposes the connection and shows the
            // receiver's HTML-encoded name.
            for (int i = 0; i < rcvrs.Length - 1; i++)
            {
                int tid = -1;
                bool isUser = false;
                if (rcvrs[i].Trim() != string.Empty)
                {
                    // A leading '+' marks a branch and the rest is the number, so "+5" gives tid 5
                    // with isUser false. Text that is not a number makes Convert.ToInt32 throw.
                    if (rcvrs[i][0] == '+')
                    {
                        isUser = false;
                        tid = Convert.ToInt32(rcvrs[i].Substring(1, rcvrs[i].Length - 1));
                    }
                    else
                    {
                        isUser = true;
                        tid = Convert.ToInt32(rcvrs[i]);
                    }

                    alnovia.ClearParams();
                    alnovia.NewParam("@geEvrakID", geEvrakID);
                    alnovia.NewParam("@havaleID", tid);
                    alnovia.NewParam("@HavaleUsr", isUser);

                    ext = alnovia.ExcQuery("cgeHavaleUsr2", nsAlnovia.SQLReturnType.Integer);

                    if (ext.NoError == false || ext.ReturnVal == -1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Havale kayıt kontrol başarısız!";
                        alnovia.Dispose();
                        return;
                    }

                    if (ext.ReturnVal == -2)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem durduruldu! Evrak kendi kayıt şubesine havale edilemez: " + HttpUtility.HtmlEncode(rcvrsFull[i]);
                        alnovia.Dispose();
                        return;
                    }

                    if (ext.ReturnVal > 0)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem durduruldu! Daha önce aktif evrak havale yapılmış: " + HttpUtility.HtmlEncode(rcvrsFull[i]);
                        alnovia.Dispose();
                        return;
                    }
                }
            }

            // With ehvl above 0 the header is stored under branch -1, with the current user as
            // approver and 0 for @vklusr. Otherwise it uses esbID, t1 and t2.
            alnovia.ClearParams();
            if (ehvl > 0)
            {
                alnovia.NewParam("@geEvrakID", geEvrakID);
                alnovia.NewParam("@BrmID", -1);
                alnovia.NewParam("@EkleyenUsrID", uinf.UserID);
                alnovia.NewParam("@OnayUsrID", uinf.UserID);
                alnovia.NewParam("@aciklama", txthavaleaciklama.Text);
                alnovia.NewParam("@vklusr", 0);
            }
            else
            {

                alnovia.NewParam("@geEvrakID", geEvrakID);
                alnovia.NewParam("@BrmID", esbID);
                alnovia.NewParam("@EkleyenUsrID", uinf.UserID);
                alnovia.NewParam("@OnayUsrID", t1);
                alnovia.NewParam("@aciklama", txthavaleaciklama.Text);
                alnovia.NewParam("@vklusr", t2);
            }

            // The returned header id stays in ext.ReturnVal and is sent as @gehid1 for every
            // receiver row below.
            ext = alnovia.ExcQuery("igeHavale", nsAlnovia.SQLReturnType.Integer);
            if (ext.NoError == false || ext.ReturnVal == -1)
            {
                alnovia.Dispose();
                formstatus.Value = "1";
                lblerrr.Text = "Havale kayıt işlemi başarısız!";
                return;

            }

            // The second pass inserts one igeHavaleUsr row per receiver. A failure does not stop
            // the loop: failed names are collected in errMsg and reported together, after the
            // header already exists.
            for (int i = 0; i < rcvrs.Length - 1; i++)
            {
                int tid = -1;
                bool isUser = false;
                string[] SmsAndMail = new string[3];
                object[] rows = new object[3];
                if (rcvrs[i].Trim() != string.Empty)
                {
                    // SmsEposta reads two flags from the receiver's display text. Only users with
                    // either flag set to "1" get name, phone and mail fetched with getUserGsm;
                    // rows[1] and rows[2] then go into @sndSms and @sndEml after checkObjStrArray
                    // with size 3.
                    SmsAndMail = nsStcCls.StcCls.SmsEposta(rcvrsFull[i].TrimStart(), "");

                    if (rcvrs[i][0] == '+')
                    {
                        isUser = false;
                        tid = Convert.ToInt32(rcvrs[i].Substring(1, rcvrs[i].Length - 1));
                    }
                    else
                    {
                        isUser = true;
                        tid = Convert.ToInt32(rcvrs[i]);
                        if (SmsAndMail[0] == "1" || SmsAndMail[1] == "1")
                        {
                            alnovia.ClearParams();
                            alnovia.NewParam("@urid", tid);
                            alnovia.GetValues("getUserGsm", "namesurname, gsm, mail", ref rows, nsAlnovia.SQLObjectType.StoreProcedure);
                        }
                    }
                    nsStcCls.StcCls.checkObjStrArray(ref rows, 3);

                    alnovia.ClearParams();
                    alnovia.NewParam("@gehid1", ext.ReturnVal);
                    alnovia.NewParam("@geEvrakID", geEvrakID);
                    alnovia.NewParam("@havaleID", tid);
                    alnovia.NewParam("@HavaleUsr", isUser);
                    alnovia.NewParam("@sndSms", (rows[1].ToString().Trim()));
                    alnovia.NewParam("@sndEml", (rows[2].ToString().Trim()));
                    // @otp is added as 2 only in person-to-person mode or when the current user is
                    // the chosen approver; otherwise the parameter is left out.
                    if (ehvl > 0 || uinf.UserID == t1) { alnovia.NewParam("@otp", 2); } 
                    alnovia.NewParam("@EkleyenUsrID", uinf.UserID);
                    nsAlnovia.ExType extUsr = alnovia.ExcQuery("igeHavaleUsr", nsAlnovia.SQLReturnType.NoReturn);
                    if (extUsr.NoError == false)
                    {
                        errMsg += HttpUtility.HtmlEncode(rcvrsFull[i]) + " ";
                    }
                }
            }
            alnovia.Dispose();
            if (errMsg != string.Empty)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Havale kayıt işlemi başarısız: " + errMsg;
                return;
            }
            // After a full success every input and the save button are disabled, so the same
            // forwarding cannot be submitted again from this page.
            drpOnayci.Enabled = false;
            txtusers.Disabled = true;
            txthavaleaciklama.Enabled = false;
            btnkaydet.Enabled = false;

            idRecordStatus.Value = "goMaster";
            return;
        }
        formstatus.Value = "1";
        lblerrr.Text = "Seçim yapınız!";
    }
}
