/*
 * Turns a temporary record, named by the "@" query value, into a new record and optionally routes
 * it to users or groups. On first load Page_Load checks the query string, including a hash tied to
 * the session, and fills the flag dialog from an HTML template. It then reads the record header
 * from stmpGiden2Gelen, fills the approver list and builds the attachment links. Values needed
 * after a postback are kept in ViewState-backed properties, because page fields are rebuilt on
 * each request. btnKaydet_Click writes the new record and its routing rows, and
 * btnEvrakDetay_Click points the preview frame at a signed link.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using File = System.IO.File;
using Path = System.IO.Path;
using System.IO;
using nsAlnovia;
using fscls;
using nsStcCls;
using System.Data;
using nsUser;

public partial class evrak_gelen2gelen : System.Web.UI.Page
{
    /// <summary>
    /// Set again from GetUsrInf on every request; both click handlers read the session id, user id
    /// and unit from it.
    /// </summary>
    UserInf uinf;

    /// <summary>
    /// Kept in ViewState and false until the first load stores o[4] in it.
    /// </summary>
    private bool tousr
    {
        get
        {
            if (ViewState["tousr"] == null)
                return false;
            return Convert.ToBoolean(ViewState["tousr"]);
        }
        set { ViewState["tousr"] = value; }
    }
    private int cikisbirim
    {
        get
        {
            if (ViewState["cikisbirim"] == null)
                return -1;
            return Convert.ToInt32(ViewState["cikisbirim"]);
        }
        set { ViewState["cikisbirim"] = value; }
    }
    /// <summary>
    /// Holds o[3] (giEvrak_ID) across postbacks; -1 before the first load sets it.
    /// </summary>
    private int giEvrakID
    {
        get
        {
            if (ViewState["giEvrakID"] == null)
                return -1;
            return Convert.ToInt32(ViewState["giEvrakID"]);
        }
        set { ViewState["giEvrakID"] = value; }
    }

    private int tmpID
    {
        get
        {
            if (ViewState["tmpID"] == null)
                return -1;
            return Convert.ToInt32(ViewState["tmpID"]);
        }
        set { ViewState["tmpID"] = value; }
    }

    /// <summary>
    /// Stored as 0 when the database returns null, so the preview hash and "@@@@@" parameter always
    /// get a number.
    /// </summary>
    private int gisbID
    {
        get
        {
            if (ViewState["gisbID"] == null)
                return -1;
            return Convert.ToInt32(ViewState["gisbID"]);
        }
        set { ViewState["gisbID"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without user info the request goes to ivldusr.aspx before any query checks run.
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            ///////////Gelen veri kontrolü
            string[] qk = Request.QueryString.AllKeys;
            // Exactly two keys are accepted, "@" and "@@"; any extra or missing key leads to code
            // 6.
            if (qk == null || qk.Length != 2)
                Response.Redirect("timeout.aspx?@=6");
            // A missing or non-numeric "@" throws and leads to code 7.
            try { tmpID = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); return; }

            string HashM = "";
            try { HashM = Request.QueryString["@@"].ToString(); }
            catch { Response.Redirect("timeout.aspx?@=6"); return; }




            if (HashM == "")
                Response.Redirect("timeout.aspx?@=6");

            string tmpStr = tmpID.ToString();
            // The hash covers the id, the session id and a fixed suffix, so a link with the same
            // id from another session does not match and leads to code 5.
            if (ixfx.Str2SHA(tmpStr + uinf.sesID + "*R1_x3") != HashM)
                Response.Redirect("timeout.aspx?@=5");

            // Sized for the ten columns requested below; o[0]..o[9] follow that column order.
            object[] o = new object[10];
            bool error = false;
            int defUsrID = 0;

            string Content = File.ReadAllText(Request.MapPath("htmlfl/") + "pinDialog.html");
            // Renames a placeholder in the template before the flag titles are filled in.
            Content = Content.Replace("%changeGxflagxx", "changeGxflagTMP");

            #region Flags
            using (gdba db3 = new gdba())
            {
                DataTable dt3 = new DataTable();
                db3.FillObj(ref dt3, "sgxEvrak_Flags_Title", "", false, new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));
                if (dt3 != null)
                {
                    foreach (DataRow dr3 in dt3.Rows)
                    {
                        // Each row replaces the placeholder "%title" plus column 0 with the text
                        // in column 1; for example a row (4, "X") turns "%title4" into "X".
                        Content = Content.Replace("%title" + dr3[0].ToString(), dr3[1].ToString());
                    }
                }
                dt3.Dispose();
                dynamicDiv1.Text = Content;
            }
            #endregion

            using (gdba dbase = new gdba())
            {
                #region sEvrakOnaycilar
                {
                    dbase.ClearParams();
                    dbase.NewParam("@tmpID", tmpID);

                    dbase.GetValues("stmpGiden2Gelen", "gEvrakNo, gEvrakTarihi, gEvrakKonusu, giEvrak_ID, tousr, tosbid, gisbID, vklusr, bilgiEdinme, esig", ref o, SQLObjectType.StoreddProc);

                    // Any result other than ten values marks an error, and the page then redirects
                    // with code 37.
                    if (o == null || o.Length != 10)
                        error = true;
                    if (!error)
                    {
                        // o[7] (vklusr) chooses whose approvers are listed: the current user when
                        // it is 0, otherwise that user id.
                        defUsrID = Convert.ToInt32(o[7]);
                        if (defUsrID == 0)
                        {
                            dbase.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                        }
                        else
                        {
                            dbase.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, defUsrID));
                        }
                    }
                }
                #endregion

                if (error) { Response.Redirect("timeout.aspx?@=37"); return; }

                #region DosyaEkleri
                DataTable dtDosyaEkleri = new DataTable();
                // Attachments are looked up by giEvrak_ID, not by tmpID.
                int gxID = Convert.ToInt32(o[3]);
                dbase.ClearParams();
                dbase.FillObj(ref dtDosyaEkleri, "sgiDosyaEkleri", "", false, new NewSqlParam("@gxID", SqlDbType.Int, gxID));
                dbase.Dispose();

                if (dtDosyaEkleri != null && dtDosyaEkleri.Rows.Count > 0)
                {
                    ge_dosya_ekleri.Text = "<b>Dosya Ekleri</b>:&nbsp;";
                    // {0} opens the file, {1} and {2} are HTML-encoded columns 2 and 1, and {3} is
                    // the same script with "ex=1&" added right after "ashx?" for the download
                    // icon.
                    string templateStr = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";
                    foreach (DataRow dr in dtDosyaEkleri.Rows)
                    {
                        string ed_script = StcCls.ppareFileScript(3, gxID, Convert.ToInt32(dr[0]), uinf.sesID);
                        ge_dosya_ekleri.Text += string.Format(templateStr, ed_script, HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()), ed_script.Replace("ashx?", "ashx?ex=1&"));
                    }
                    dtDosyaEkleri.Dispose();
                }
                else
                {
                    // With no attachment rows, the label is hidden instead of showing an empty
                    // heading.
                    ge_dosya_ekleri.Visible = false;
                }
                #endregion
            }
            if (error) { Response.Redirect("timeout.aspx?@=37"); return; }

            // The picker gets the vklusr id encoded by StcCls.e_vcx when one exists.
            if (defUsrID > 0)       
                txtusers.Attributes["onclick"] = "sPicker(6,this,'" + StcCls.e_vcx(defUsrID.ToString()) + "');";            
            else            
                txtusers.Attributes["onclick"] = "sPicker(6,this);";
            
            // Two items means the "Kullanıcı seçiniz" entry plus a single approver, so that
            // approver is selected.
            if (drpOnayci.Items.Count == 2)
                drpOnayci.SelectedIndex = 1;

            Label1.Text = o[0].ToString();//evrakno
            Label2.Text = Convert.ToDateTime(o[1]).ToString("dd.MM.yyyy");//evrak tarihi
            Label3.Text = o[2].ToString();//konu
            giEvrakID = Convert.ToInt32(o[3]);
            tousr = Convert.ToBoolean(o[4]);
            cikisbirim = Convert.ToInt32(o[5]);

            Label4.Text = "";
            // o[8] (bilgiEdinme) and o[9] (esig) both equal to 1 give the combined label;
            // otherwise whichever one is 1 picks its own label.
            if (Convert.ToInt16(o[8]) == 1 && Convert.ToInt16(o[9]) == 1)
                Label4.Text = " [Gizli ve e-İmzalı Evrak]";
            else if (Convert.ToInt16(o[9]) == 1)
                Label4.Text = " [e-İmzalı Evrak]";
            else if (Convert.ToInt16(o[8]) == 1)
                Label4.Text = " [Gizli Evrak]";

            if (o[6] == DBNull.Value)
                gisbID = 0;
            else
                gisbID = Convert.ToInt32(o[6]);

            // Calls the handler directly, with null EventArgs, so the preview opens without a
            // click.
            if (uinf.autoPreviewOn)
                this.btnEvrakDetay_Click(this.btnEvrakDetay, null);

        }
    }
    protected void btnKaydet_Click(object sender, EventArgs e)
    {
        // giID takes the new record id. onayusrid and svrid are filled from the selected approver
        // value.
        int giID = -1, onayusrid = -1, svrid = 0;

        // Entries in the two lists are paired by position. For example "5;+3;" splits into three
        // parts, the last one empty, and the loop below stops before that empty last part.
        string[] idlist = idtxtusers.Value.Split(';');
        string[] tklist = txtusers.Value.Split(';');
        StcCls.getIDs2(drpOnayci.SelectedValue, ref onayusrid, ref svrid, -1, false);
        // Single quotes in the routing note become spaces before it is stored.
        txthavaleaciklama.Text = txthavaleaciklama.Text.Replace('\'', ' ').Trim();

        if(idlist == null || tklist == null) { formstatus.Value = "1"; lblerrr.Text = "Beklenmeyen değer [Null]  "; return; }
        if (idlist.Length != tklist.Length) { formstatus.Value = "1"; lblerrr.Text = "Beklenmeyen değer [!=]  "; return; }
        // If any recipients are listed, an approver must be chosen.
        if (idlist.Length > 1 && onayusrid < 0) { formstatus.Value = "1"; lblerrr.Text = "Onaycı kullanıcı geçersiz. "; return; }

        gdba db = new gdba();
        db.ClearParams();
        db.NewParam("@tmpID", tmpID);
        db.NewParam("@usrID", uinf.UserID);
        db.NewParam("@userIP", Request.UserHostAddress);
        db.NewParam("@aciklama", txtaciklama.Text);
        db.NewParam("@Flag_ID", Convert.ToInt16(flagClickedParamTMP.Value));        
        // A return value of -1 or a failed call means failure, 0 means the record was already
        // processed, and a positive value is the new record id.
        ExType xt = db.ExcQuery("itmpGiden2Gelen2Giden", SQLReturnType.RetValue);
        if (!xt.NoError || xt.ReturnVal == -1)
            giID = -1;
        else
            giID = xt.ReturnVal;

        if (giID == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem başarısız! Hata oluştu";
            db.Dispose();
            return;
        }
        
        if (giID == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Seçtiğiniz evrak işlem görmüş. Tekrar işlem yapılamaz !";
            db.Dispose();
            return;
        }
        

        if (idlist.Length > 1)
        {
            // Also rejects 0, which the earlier check lets through.
            if (onayusrid < 1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Onaycı kullanıcı geçersiz. ";
                db.Dispose();
                return;
            }
            #region clear
            db.ClearParams();
            db.NewParam("@geEvrakID", giID);
            db.NewParam("@BrmID", cikisbirim);
            db.NewParam("@EkleyenUsrID", uinf.UserID);
            db.NewParam("@OnayUsrID", onayusrid);
            db.NewParam("@aciklama", txthavaleaciklama.Text);
            db.NewParam("@vklusr", svrid);

            // The id this returns stays in xt and is sent as @gehid1 for every recipient row,
            // because results from igeHavaleUsr are not stored in xt.
            xt = db.ExcQuery("igeHavale", SQLReturnType.RetValue);

            if (!xt.NoError || xt.ReturnVal == -1)
            {
                formstatus.Value = "1";
                db.Dispose();
                lblerrr.Text = "Havale kayıt işlemi başarısız!";
                return;
            }
            #endregion

            for (int i = 0; i < idlist.Length - 1; i++)
            {
                int usrid = -1;
                bool usrtp = false;

                string[] rslts = new string[3];
                object[] o = new object[3];
                if (idlist[i].Trim() != string.Empty)
                {
                    // SmsEposta reads the recipient text; "1" in its first or second slot causes
                    // the user's name, GSM and mail to be fetched below.
                    rslts = StcCls.SmsEposta(tklist[i].TrimStart(), "");

                    // A leading '+' marks a group id, so "+12" gives group 12 with usrtp false; a
                    // plain number is a user id.
                    if (idlist[i][0] == '+')
                    {
                        usrtp = false;
                        usrid = Convert.ToInt32(idlist[i].Substring(1));//grup_id
                    }
                    else
                    {
                        usrtp = true;
                        usrid = Convert.ToInt32(idlist[i]);//userid
                        if (rslts[0] == "1" || rslts[1] == "1")
                        {
                            db.ClearParams();
                            db.NewParam("@urid", usrid);
                            db.GetValues("getUserGsm",
                            "namesurname, gsm, mail", ref o, SQLObjectType.StoreddProc);
                        }
                    }

                    // For groups, and for users without the SMS or e-mail flag, o has not been
                    // filled by getUserGsm when it reaches this call, before o[1] and o[2] are
                    // read.
                    StcCls.checkObjStrArray(ref o, 3);

                    db.ClearParams();
                    db.NewParam("@gehid1", xt.ReturnVal);
                    db.NewParam("@geEvrakID", giID);
                    db.NewParam("@havaleID", usrid);
                    db.NewParam("@HavaleUsr", usrtp);
                    db.NewParam("@sndSms", o[1].ToString().Trim());
                    db.NewParam("@sndEml", o[2].ToString().Trim());
                    
                    // @otp is sent only when the current user is also the chosen approver.
                    if (uinf.UserID == onayusrid)
                        db.NewParam("@otp", 2);
                    db.NewParam("@EkleyenUsrID", uinf.UserID);

                    db.ExcQuery("igeHavaleUsr", SQLReturnType.OnlyCheck);
                }
            }
        }
        else
        {
            // With no recipients listed, csbyetkili is called with the user's own sb_ID.
            db.ClearParams();
            db.NewParam("@usrid", uinf.UserID);
            db.NewParam("@sb_ID", uinf.sb_ID);
            db.NewParam("@geEvrakID", giID);
            db.ExcQuery("csbyetkili", SQLReturnType.OnlyCheck);

        }
        db.Dispose();
       
        lblerrr.Text = "İşlem tamamlandı.";
        // formstatus is "1" on every failure path above and "2" only here.
        formstatus.Value = "2";
        drpOnayci.Enabled = false;
        txtusers.Disabled = true;
        txthavaleaciklama.Enabled = false;
        btnKaydet.Enabled = false;
        // The controls are disabled first, then the redirect ends the response.
        Response.Redirect("htmlfl/NoMessage2.htm");
    }

    protected void btnEvrakDetay_Click(object sender, EventArgs e)
    {
        // The preview gets the negated tmpID, for example "@=-15" for id 15. Its hash covers that
        // negative id, the session id, gisbID, a fixed suffix and fscls.ixfx.lnk, and gisbID is
        // also sent as "@@@@@".
        string sqs = "gelenevrak_onizle.aspx?@=" + (-tmpID) + "&@@=" + ixfx.Str2SHA((-tmpID).ToString() + uinf.sesID + Convert.ToString(gisbID) + "Ge=o7+" + fscls.ixfx.lnk);
        sqs += "&@@@@@=" + gisbID;

        frmonizle.Visible = true;
        frmonizle.Attributes["src"] = sqs;

    }
}
