/*
 * Shows a scanned incoming-document record in a form so the user can register it as an incoming
 * document, route it to users or units, or switch it between cancelled and active. Page_Load
 * checks the user and page permissions and verifies a hash in the query string. It then fills the
 * drop-downs and form fields from stored procedures and keeps the record id, the target document
 * id and the status in view state for the postback handlers. btnkaydet_Click validates the form,
 * checks for a duplicate, inserts the document and then either writes one routing row per
 * recipient or calls csbyetkili. btniptal_Click moves the status between 0 and 2 through
 * uScan2GelenEvrak. drpBirim_SelectedIndexChanged rebuilds the picker scripts and the approver
 * list for the chosen unit, and Page_Load also calls it directly.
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
using nsUser;
using System.Data.SqlClient;
using nsStcCls;
using fscls;
public partial class gelenevrak_scan2havale : System.Web.UI.Page
{
    /// <summary>
    /// Filled at the start of every Page_Load. ASP.NET runs Load before postback event handlers, so
    /// the click handlers can rely on it.
    /// </summary>
    nsUser.UserInf uinf;
    /// <summary>
    /// Permissions are read for gelenevrak.aspx, not for this page. Both the enter flag and the
    /// insert flag are required.
    /// </summary>
    nsTmpTbl.PagePermission2User pp2u;
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    #region .variables

    /// <summary>
    /// Id of the incoming document this scan becomes, read from column 17 of sScan2GelenEvrak. It
    /// is kept in view state so the save postback uses the same id, and it reads -1 when the page
    /// was never loaded.
    /// </summary>
    int geEvrakID
    {
        get
        {
            if (ViewState["geEvrakID"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["geEvrakID"]);
        }
        set { ViewState["geEvrakID"] = value; }
    }

    /// <summary>
    /// Scanned record id taken from the "@" query key. It reads -1 when unset.
    /// </summary>
    int Scan2GelenId
    {
        get
        {
            if (ViewState["Scan2GelenId"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["Scan2GelenId"]);
        }
        set { ViewState["Scan2GelenId"] = value; }
    }

    /// <summary>
    /// Record status. 0 allows saving and cancelling. 1 blocks both handlers. 2 means cancelled:
    /// saving is disabled and the cancel button restores the record. It reads 2 when view state
    /// holds no value.
    /// </summary>
    Int16 ChkRec
    {
        
        get
        {
            if (ViewState["ChkRec"] == null)
                return 2;
            else
                return Convert.ToInt16(ViewState["ChkRec"]);
        }
        set { ViewState["ChkRec"] = value; }
    }

    /// <summary>
    /// Reads as an empty string when unset. The save handler splits it on '.'.
    /// </summary>
    String faxFileList
    {
        get
        {
            if (ViewState["faxFileList"] == null)
                return "";
            else
                return Convert.ToString(ViewState["faxFileList"]);
        }
        set { ViewState["faxFileList"] = value; }
    }

    #endregion

    protected void Page_Load(object sender, System.EventArgs e)
    {
            // Response.Redirect(string) ends the response, so uinf is non-null for the rest of the
            // page.
            if ((uinf = GetUserInf.GetUsrInf()) == null) Response.Redirect("ivldusr.aspx");
            pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);

            if (!pp2u.idEnter || !pp2u.idIns) { Response.Redirect("timeout.aspx?@=4"); }

            if (!IsPostBack)
            {
                String[] qKeys = Request.QueryString.AllKeys;
                String sSecPack = String.Empty;
                object[] oFormInf = new object[20];
                // The query string must carry exactly two keys ("@" and "@@"). Any other count
                // redirects.
                if ((qKeys == null) || (qKeys.Length != 2)) { Response.Redirect("timeout.aspx?@=6"); }
                try
                {
                    // A missing or non-numeric "@" redirects instead of loading.
                    Scan2GelenId = Convert.ToInt32(Request.QueryString["@"].ToString());
                }
                catch (Exception) { Response.Redirect("timeout.aspx?@=7"); }
                try
                {
                    sSecPack = Request.QueryString["@@"].ToString();
                }
                catch (Exception) { Response.Redirect("timeout.aspx?@=6"); }
                if (sSecPack == "") Response.Redirect("timeout.aspx?@=6");

                Int32 _recInt = Scan2GelenId;
                // ixfx.Str2SHA is computed from the record id, the session id and a fixed suffix,
                // and the result must equal "@@". A link built for one record or session therefore
                // fails for another.
                if (ixfx.Str2SHA(_recInt.ToString() + uinf.sesID + "Gs2E_90x") != sSecPack) Response.Redirect("timeout.aspx?@=5");

                using (gdba gdb = new gdba())
                {
                    ExType eT = new ExType();
                    // sEvrakCikisKalemi receives the user id and the bit 1. The first entry of
                    // each list is a placeholder with the given text.
                    NewSqlParam[] p = new NewSqlParam[2] { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@lstvkl", SqlDbType.Bit, 1) };
                    gdb.FillObj(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, p);
                    gdb.FillObj(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));


                    gdb.FillObj(ref drpLanguages, "sdocumentLanguages", "", false);

                    // Parameters are cleared so values added for earlier calls do not reach the
                    // next procedure.
                    gdb.ClearParams();
                    gdb.NewParam("@recID", Scan2GelenId, "");
                    // The column list fixes the indices of oFormInf: 2 barcode, 3 number, 4 date,
                    // 5 subject, 6 subject id, 7 reference, 8 and 9 source text and id, 12
                    // attachments, 13 note, 14 access number, 15 arrival type, 16 document type,
                    // 17 target id, 18 status, 19 extended subject. Columns 0, 1, 10 and 11 are
                    // not put in the form.
                    gdb.GetValues("sScan2GelenEvrak", "DispFileName,OrjFileName,Barcode,gEvrakNo,gEvrakTarihi,gEvrakKonusu,konuID,gEvrakIlgi,gYer,gYerID,giYer,giYerID,ekler,aciklama,sd_erisim_no, gSekli, evrakturu,GelenEvrakId,ChkRec,gEvrakKonusu_Ex", ref oFormInf, SQLObjectType.SP);
                    gdb.ClearParams();
                    object[] objUsrSets = new object[2];
                    gdb.NewParam("@urid", uinf.UserID, "");
                    // Loads the user's default arrival type and document type first. Non-null
                    // values from the record at indices 15 and 16 override them below.
                    gdb.GetValues("sUserSettings_gee", "gee_gesek, gee_etur", ref objUsrSets, SQLObjectType.SP);

                    if ((objUsrSets != null) && (objUsrSets.Length == 2))
                    {
                        if (objUsrSets[0] != DBNull.Value) { txtgelissekli.SelectedValue = objUsrSets[0].ToString(); }
                        if (objUsrSets[1] != DBNull.Value) { txtturu.SelectedValue = objUsrSets[1].ToString(); }
                    }
                }

                // Exactly 20 values are expected, one per column requested above. Anything else
                // redirects.
                if ((oFormInf != null) && (oFormInf.Length == 20))
                {
                    txtkonusu_ex.Text = oFormInf[19].ToString();
                    txtPiBarx.Value = oFormInf[2].ToString();
                    txtevrakno.Text = oFormInf[3].ToString();
                    // Shown as dd.MM.yyyy. The save handler parses this text back with
                    // DateTime.TryParse.
                    txttarih.Text = Convert.ToDateTime(oFormInf[4]).ToString("dd.MM.yyyy");
                    txtkonusu.Value = oFormInf[5].ToString();
                    idkonusu.Value = oFormInf[6].ToString();
                    txtilgi.Text = oFormInf[7].ToString();
                    txtRecipients.Value = oFormInf[8].ToString();
                    idRecipients.Value = oFormInf[9].ToString();
                    txtekler.Text = oFormInf[12].ToString();
                    txtaciklama.Text = oFormInf[13].ToString();
                    txtKayiterisimno.Text = oFormInf[14].ToString();
                    if (oFormInf[15] != DBNull.Value) { txtgelissekli.SelectedValue = oFormInf[15].ToString(); }
                    if (oFormInf[16] != DBNull.Value) { txtturu.SelectedValue = oFormInf[16].ToString(); }
                    geEvrakID = Convert.ToInt32(oFormInf[17].ToString());
                    ChkRec = Convert.ToInt16(oFormInf[18].ToString());
                    // The status decides the buttons: 0 relabels cancel, 1 disables both, 2
                    // disables save and relabels cancel as the restore action. Any other value
                    // redirects.
                    if (ChkRec == 0)
                    {
                        btniptal.Text = "Kayıt İptal";
                        btniptal.Width = 80;
                    }
                    else if (ChkRec == 1)
                    {
                        btnkaydet.Enabled = false;
                        btniptal.Enabled = false;
                    }
                    else if (ChkRec == 2)
                    {
                        btnkaydet.Enabled = false;
                        btniptal.Text = "İptal'den Dönüştür";
                        btniptal.Width = 120;
                    }
                    else Response.Redirect("timeout.aspx?@=8");
                    // Preview link to prepareFile.ashx with mode 5, the scan id twice, and a hash
                    // over those values plus the session id. Returning false in OnClientClick
                    // stops the postback.
                    String sDocpath = "prepareFile.ashx?@=5&@@=" + Scan2GelenId.ToString() + "&@@@=" + Scan2GelenId.ToString() + "&@@@@=" + ixfx.Str2SHA("5|" + Scan2GelenId.ToString() + "|" + Scan2GelenId.ToString() + "|" + uinf.sesID + "fl#*dl1g_" + fscls.ixfx.lnk);
                    btnOnizle.OnClientClick = "OpenPageGeEvrak('" + sDocpath + "'); return false;";
                }
                else Response.Redirect("timeout.aspx?@=8");


                // Index 1 is the first real entry after the placeholder. The approver is
                // preselected only when exactly one real option exists.
                if (drpBirim.Items.Count > 1) drpBirim.SelectedIndex = 1;
                if (drpOnayci.Items.Count == 2) drpOnayci.SelectedIndex = 1;

                // Called with nulls because the handler ignores sender and e. It sets the picker
                // scripts and reloads drpOnayci for the preselected unit, repeating the
                // single-option selection.
                drpBirim_SelectedIndexChanged(null, null);
                txtusers.Focus();              
           }
    }
    /// <summary>
    /// Validates, checks for duplicates, inserts the document, writes routing rows, then redirects
    /// to the result page. Each failure sets formstatus to "1", shows a message and returns.
    /// </summary>
    protected void btnkaydet_Click(object sender, System.EventArgs e)
    {
        // Start time for the elapsed span sent as tt1 in the final redirect.
        DateTime _start = System.DateTime.Now;
        if (ChkRec == 1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Aktif kayıt işlemden geçmiş.";
            return;
        }
        String sErr = String.Empty;
        DateTime dt;
        int alan_ID = -1;
        int onayuserid = -1,
            cikisuserbrm = -1,
            vrklbrm = 0,
            konuID = -1;
        string[] HavaleArray = null;
        string[] HavaleKmt = null;
        string[] cFaxItems = faxFileList.Split('.');

        // IndexOf is a substring test, so the selected type matches when its text appears anywhere
        // in the config value. A match forces drpbilgiEdinme to "1".
        if (StcCls.getWebConfigValue("ge_etur_oto_kilitle").IndexOf(txtturu.SelectedValue) >= 0) drpbilgiEdinme.SelectedValue = "1";

        #region .String Validation
        // Single quotes become spaces before trimming, e.g. " O'Neil " becomes "O Neil".
        txtRecipients.Value = txtRecipients.Value.Replace('\'', ' ').Trim();
        txtsbno.Text = txtsbno.Text.Replace('\'', ' ').Trim();
        txtevrakno.Text = txtevrakno.Text.Replace('\'', ' ').Trim();
        txttarih.Text = txttarih.Text.Replace('\'', ' ').Trim();
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtkonusu_ex.Text = txtkonusu_ex.Text.Replace('\'', ' ').Trim();
        txtilgi.Text = txtilgi.Text.Replace('\'', ' ').Trim();
        txtekler.Text = txtekler.Text.Replace('\'', ' ').Trim();
        txtaciklama.Text = txtaciklama.Text.Replace('\'', ' ').Trim();
        txthavaleaciklama.Text = txthavaleaciklama.Text.Replace('\'', ' ').Trim();
        txtPiBarx.Value = txtPiBarx.Value.Replace('\'', ' ').Trim();
        txtKayiterisimno.Text = txtKayiterisimno.Text.Replace('\'', ' ').Trim();
        if (txtkonusu_ex.Text == "") txtkonusu_ex.Text = txtkonusu.Value;
        #endregion
        // getIDs2 fills two ints from each drop-down value: the approver gives onayuserid and
        // vrklbrm, the unit gives alan_ID and cikisuserbrm. Placeholders hold values such as
        // "-1;0".
        StcCls.getIDs2(drpOnayci.SelectedValue, ref onayuserid, ref vrklbrm, -1, false);
        StcCls.getIDs2(drpBirim.SelectedValue, ref alan_ID, ref cikisuserbrm, -1, false);
        string sHavaleEdileceklerId = "";
        string sHavaleEdilecekler = "";
        // Ids and display texts are parallel ';'-separated lists, matched by index. For example
        // "5;+12;" splits into three items whose last is empty, which is why the loop below stops
        // at Length - 1.
        HavaleArray = (sHavaleEdileceklerId = idtxtusers.Value).Split(';');
        HavaleKmt = (sHavaleEdilecekler = txtusers.Value).Split(';');

        #region .ValidationPhase2
        if ((HavaleArray == null) || (HavaleKmt == null))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        else if (HavaleArray.Length != HavaleKmt.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }

        if ((cFaxItems == null) || (cFaxItems.Length == 0)) { formstatus.Value = "1"; lblerrr.Text = "Fax dosya eki bulunamadı ! "; return; }

        // Errors are collected as HTML lines and shown together, so the user sees every problem in
        // one round trip.
        if (int.TryParse(idkonusu.Value, out konuID) == false) sErr += "Dosya Planı geçersiz<br>";
        if (konuID < 1) sErr += "Dosya Planı belirtilmemiş<br>";
        if (StcCls.chkEvrakKayitDosyaPlaniOK(idkonusu.Value) != true) sErr += "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz.<br>";
        // The access number is optional, but when it is given it needs at least 10 characters.
        if ((txtKayiterisimno.Text != "") && (txtKayiterisimno.Text.Length < 10)) sErr += "Kayıt erişim numarası en az 10 haneli değer içermeli<br>";
        if (onayuserid < 1) sErr += "Onaycı kullanıcı geçersiz<br>";

        if ((alan_ID == -1) || (cikisuserbrm == -1)) { sErr += "Çıkış birimi seçiniz<br>"; }
        // The date must parse and must not be later than today. dt is reused as the date parameter
        // of both procedures.
        if (DateTime.TryParse(txttarih.Text, out dt) == false) sErr += "Evrak tarihi geçersiz<br>";
        else if (Convert.ToDateTime(txttarih.Text) > DateTime.Today.Date) sErr += "Evrak tarihi, sistem tarihinden büyük olamaz<br>";

        if (txtRecipients.Value == string.Empty) sErr += "*Evrak'ın geldiği yer<br>";
        // The document number may be empty only for document type "4".
        if ((txtturu.SelectedValue != "4") && (txtevrakno.Text == string.Empty)) sErr += "*Evrak No<br>";
        if (txttarih.Text == string.Empty) sErr += "*Evrak Tarihi<br>";
        if (txtkonusu.Value == string.Empty) sErr += "*Evrak Dosya Planı<br>";

        if (sErr != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = sErr;
            return;
        }
        #endregion

        using (gdba gdb = new gdba())
        {
            // A non-numeric or empty source id becomes 0 for @gYerID.
            int _recInt = 0;
            if (idRecipients.Value != "")
            {
                try
                {
                    _recInt = Convert.ToInt32(idRecipients.Value);
                }
                catch (Exception) { _recInt = 0; }
            }
            else _recInt = 0;

            gdb.NewParam("@SVAL", txtRecipients.Value, "");
            // getTreeValFrmTxt returns up to 200 characters. When it succeeds with a value, that
            // value replaces the source text before the duplicate check and the insert.
            ExType excT = gdb.ExcQuery("getTreeValFrmTxt", SQLReturnType.RETURN_VALUE_VARCHAR, 200);
            if (excT.NoError && excT.ReturnVal2 != null) txtRecipients.Value = excT.ReturnVal2.ToString();
            gdb.ClearParams();

            gdb.NewParam("@gyer", txtRecipients.Value, "");
            gdb.NewParam("@konusu", txtkonusu.Value, "");
            gdb.NewParam("@evrakno", txtevrakno.Text, "");
            gdb.NewParam("@gtarih", dt, "");
            gdb.NewParam("@kalemId", alan_ID, "");
            // Duplicate check on source, subject, number, date and unit. Only a return value of 0
            // lets the save continue: -1 or an error means the check failed, and a positive value
            // means the record already exists.
            excT = gdb.ExcQuery("cGelenEvrak", SQLReturnType.After, 1);
            if ((excT.NoError == false) || (excT.ReturnVal == -1)) { formstatus.Value = "1"; lblerrr.Text = "Gelen evrak kayıt kontrol başarısız!"; gdb.Dispose(); return; }
            else if (excT.ReturnVal > 0) { formstatus.Value = "1"; lblerrr.Text = "Gelen evrak kaydı tanımlı!"; gdb.Dispose(); return; }

            // Insert of the incoming document. @guvenlikKdGecerlilik is added only when checkDate2
            // accepts the text, and the Convert.ToInt16 calls throw on non-numeric selections.
            gdb.ClearParams();
            gdb.NewParam("@geEvrakID", geEvrakID, "");
            gdb.NewParam("@sube_ID", alan_ID, "");
            gdb.NewParam("@gEvrakNo", txtevrakno.Text, "");
            gdb.NewParam("@sbno", txtsbno.Text, "");
            gdb.NewParam("@gEvrakTarihi", dt, "");
            gdb.NewParam("@gYer", txtRecipients.Value, "");
            gdb.NewParam("@gYerID", _recInt, "");
            gdb.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue), "");
            gdb.NewParam("@gEvrakKonusu", txtkonusu.Value, "");
            gdb.NewParam("@konuID", konuID, "");
            gdb.NewParam("@gEvrakIlgi", txtilgi.Text, "");
            gdb.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue), "");
            gdb.NewParam("@ekler", txtekler.Text, "");
            gdb.NewParam("@aciklama", txtaciklama.Text, "");
            gdb.NewParam("@pibar", txtPiBarx.Value, "");
            gdb.NewParam("@usr_id", uinf.UserID, "");
            gdb.NewParam("@onayUsr2", vrklbrm, "");
            gdb.NewParam("@cikisBrm2", cikisuserbrm, "");
            gdb.NewParam("@sd_erisim_no", txtKayiterisimno.Text, "");
            gdb.NewParam("@userIP", Request.UserHostAddress, "");
            gdb.NewParam("@Scan2GelenEvrakId", Scan2GelenId, "");
            gdb.NewParam("@kurumsal", chkKurumsal.Checked, "");
            gdb.NewParam("@doclangId", Convert.ToInt16(drpLanguages.SelectedValue), "");
            gdb.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue), "");
            if(StcCls.checkDate2(txtguvenlikKdGecerlilik.Text))
                gdb.NewParam("@guvenlikKdGecerlilik", Convert.ToDateTime(txtguvenlikKdGecerlilik.Text), "");
            gdb.NewParam("@arsivFormati", Convert.ToInt16(drparsivFormati.SelectedValue), "");
            gdb.NewParam("@tekifHaklariKanunu", chktekifHaklariKanunu.Checked, "");
            gdb.NewParam("@gEvrakKonusu_Ex",txtkonusu_ex.Text, "");
            excT = gdb.ExcQuery("iGelenEvrak", SQLReturnType.After, 1);
            // Return codes -1 to -4 each stop the save with their own message. Any other value
            // continues to routing.
            if ((excT.NoError == false) || (excT.ReturnVal == -1))
            {
                formstatus.Value = "1"; gdb.Dispose();
                lblerrr.Text = "Gelen Evrak Kaydı Yapılamadı! (e:ig)";
                return;
            }
            else if (excT.ReturnVal == -2)
            {
                formstatus.Value = "1"; gdb.Dispose();
                lblerrr.Text = "Vekalet yaptığınız kullanıcı adına yeni gelen evrak oluşturma yetkiniz yok!";
                return;
            }
            else if (excT.ReturnVal == -3)
            {
                formstatus.Value = "1"; gdb.Dispose();
                lblerrr.Text = "Dönüştürmek istediğiniz gelen evrak kaydının durumu uygun değil.";
                return;
            }
            else if (excT.ReturnVal == -4)
            {
                formstatus.Value = "1"; gdb.Dispose();
                lblerrr.Text = "Seçtiğiniz konu tanımsız !"; 
                return;
            }

            {
                // More than one split item means at least one recipient. Otherwise csbyetkili is
                // called with the user's sb_ID.
                if (HavaleArray.Length > 1)
                {
                    gdb.ClearParams();
                    gdb.NewParam("@geEvrakID", geEvrakID, "");
                    gdb.NewParam("@BrmID", alan_ID, "");
                    gdb.NewParam("@EkleyenUsrID", uinf.UserID, "");
                    gdb.NewParam("@OnayUsrID", onayuserid, "");
                    gdb.NewParam("@aciklama", txthavaleaciklama.Text, "");
                    gdb.NewParam("@vklusr", vrklbrm, "");
                    // The return value of igeHavale is later passed as @gehid1 to every recipient
                    // row.
                    excT = gdb.ExcQuery("igeHavale", SQLReturnType.After, 1);

                    if ((excT.NoError == false) || (excT.ReturnVal == -1))
                    {
                        formstatus.Value = "1";
                        gdb.Dispose();
                        lblerrr.Text = "Havale kayıt işlemi başarısız!";
                        return;
                    }
                    #region .HavaleEsas

                    for (int i = 0; i < (HavaleArray.Length - 1); i++)
                    {
                        int uId = -1;
                        bool isUserFlag = false;
                        string sndSMS = string.Empty;
                        string sndEml = string.Empty;
                        string[] sndSMSEml = new string[3] { "", "", "" };
                        object[] uMSEInf = new object[3] { "", "", "" };
                        // Empty ids are skipped, so stray separators create no rows.
                        if (HavaleArray[i].Trim() != string.Empty)
                        {
                            // SmsEposta reads the recipient text. A "1" at index 0 or 1 requests
                            // SMS or e-mail.
                            sndSMSEml = StcCls.SmsEposta(HavaleKmt[i].TrimStart(), "");
                            // A '+' prefix gives a non-user id with isUserFlag false, e.g. "+12"
                            // becomes 12. A plain id such as "5" is a user and may have its name,
                            // GSM and mail looked up.
                            if (HavaleArray[i][0] == '+')
                            {
                                uId = Convert.ToInt32(HavaleArray[i].Substring(1));
                                isUserFlag = false;
                            }
                            else
                            {
                                uId = Convert.ToInt32(HavaleArray[i]);
                                isUserFlag = true;
                                if ((sndSMSEml[0] == "1") || (sndSMSEml[1] == "1"))
                                {
                                    gdb.ClearParams();
                                    gdb.NewParam("@urid", uId);
                                    gdb.GetValues("getUserGsm", "namesurname, gsm, mail", ref uMSEInf, SQLObjectType.SP);
                                }
                            }
                            // Called with length 3 before indices 1 and 2 are read. Non-user
                            // entries keep the empty strings set above.
                            StcCls.checkObjStrArray(ref uMSEInf, 3);
                            gdb.ClearParams();
                            gdb.NewParam("@gehid1", excT.ReturnVal, "");
                            gdb.NewParam("@geEvrakID", geEvrakID, "");
                            gdb.NewParam("@havaleID", uId);
                            gdb.NewParam("@HavaleUsr", isUserFlag);
                            gdb.NewParam("@sndSms",uMSEInf[1].ToString().Trim());
                            gdb.NewParam("@sndEml",uMSEInf[2].ToString().Trim());
                            // @otp 2 is sent only when the current user is also the chosen
                            // approver.
                            if (uinf.UserID == onayuserid) gdb.NewParam("@otp", 2);
                            gdb.NewParam("@EkleyenUsrID", uinf.UserID, "");
                            // The result is not inspected, so the loop moves on to the next
                            // recipient either way.
                            gdb.ExcQuery("igeHavaleUsr");
               
                        }
                    }
                    #endregion
                }
                else
                {
                    gdb.ClearParams();
                    gdb.NewParam("@usrid", uinf.UserID, "");
                    gdb.NewParam("@sb_ID", uinf.sb_ID, "");
                    gdb.NewParam("@geEvrakID", geEvrakID, "");
                    gdb.NewParam("@onyUsrId", onayuserid, "");
                    gdb.NewParam("@vklusr", vrklbrm, "");
                    gdb.ExcQuery("csbyetkili");
                }


            }
        }


        // The elapsed time span is appended to the redirect as tt1.
        DateTime _end = DateTime.Now;
        TimeSpan _ts = (_end - _start);

        // The result page gets the document id, a hash over that id, the session id and a suffix,
        // and the fixed value 3 for "@@@".
        Response.Redirect("gelenevrak_son.aspx?@=" + geEvrakID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(geEvrakID.ToString() + uinf.sesID + "ge0*") + "&@@@=3&tt1=" + _ts.ToString());

    }
    /// <summary>
    /// Recomputes the unit pair, rewrites the onclick pickers and reloads the approvers. It runs on
    /// unit change and once from Page_Load.
    /// </summary>
    protected void drpBirim_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        int alan_ID = 0,
            cikisuserbrm = 0;

        StcCls.getIDs2(drpBirim.SelectedValue, ref alan_ID, ref cikisuserbrm, -1, false);
        // Template for the source picker: {0} is the encoded user-unit id and {1} the encoded unit
        // id, both passed through e_vcx.
        string s = "sPicker(3,this,'{0}',null,null,'{1}')";
        // A positive user-unit id scopes both pickers to it. Otherwise the user picker is opened
        // without a scope.
        if (cikisuserbrm > 0)
        {
            txtRecipients.Attributes["onclick"] = String.Format(s, nsStcCls.StcCls.e_vcx(cikisuserbrm.ToString()), nsStcCls.StcCls.e_vcx(alan_ID.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this,'" + nsStcCls.StcCls.e_vcx(cikisuserbrm.ToString()) + "');";
        }
        else
        {
            txtRecipients.Attributes["onclick"] = String.Format(s, "", nsStcCls.StcCls.e_vcx(alan_ID.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this);";
        }

        // Approvers load for cikisuserbrm when it is positive, else for the current user. Without
        // a unit only the "-1;0" placeholder remains, which fails the approver check on save.
        if (alan_ID > 0)
        {
            using (gdba gdb = new gdba())
            {
                if (cikisuserbrm > 0)
                {
                    gdb.FillObj(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, cikisuserbrm));
                }
                else
                    gdb.FillObj(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            }

            if (drpOnayci.Items.Count == 2) drpOnayci.SelectedIndex = 1;
        }
        else
        {
            drpOnayci.Items.Clear();
            drpOnayci.Items.Add(new ListItem("Kullanıcı seçiniz", "-1;0"));
        }
    }
    /// <summary>
    /// Toggles the scanned record between active (0) and cancelled (2) through uScan2GelenEvrak.
    /// Status 1 is refused.
    /// </summary>
    protected void btniptal_Click(object sender, EventArgs e)
    {
        if (ChkRec == 1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Aktif kayıt işlemden geçmiş.";
            return;
        }

        // Status 0 sends @drm 1. On success save is disabled, the button becomes the restore
        // action and ChkRec becomes 2.
        if (ChkRec == 0)
        {
            using (gdba gdb = new gdba())
            {
                gdb.NewParam("@recID", Scan2GelenId, "");
                gdb.NewParam("@usr_id", uinf.UserID, "");
                gdb.NewParam("@drm", 1, "");
                gdb.NewParam("@userIP", Request.UserHostAddress, "");
                ExType eT = gdb.ExcQuery("uScan2GelenEvrak", SQLReturnType.After, 1);

                // -1 or an error is a failure and 0 means no record. Any other value counts as
                // success.
                if ((eT.NoError == false) || (eT.ReturnVal == -1))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt iptal işlemi başarısız.";                    
                }
                else if (eT.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı.";                    
                }
                else
                {
                    btnkaydet.Enabled = false;
                    btniptal.Text = "İptal'den Dönüştür";
                    btniptal.Width = 120;
                    // Stored in view state so the next click takes the restore branch.
                    ChkRec = 2;
                    // idStatus is set to "1" only after a successful cancel.
                    idStatus.Value = "1";
                }
            }
        }
        else if (ChkRec == 2)
        {
            // Status 2 sends @drm 2. -2 means the record's barcode is in active use. Success
            // re-enables save and resets ChkRec to 0.
            using (gdba gdb = new gdba())
            {
                gdb.NewParam("@recID", Scan2GelenId, "");
                gdb.NewParam("@usr_id", uinf.UserID, "");
                gdb.NewParam("@drm", 2, "");
                gdb.NewParam("@userIP", Request.UserHostAddress, "");
                ExType eT = gdb.ExcQuery("uScan2GelenEvrak", SQLReturnType.After, 1);

                if ((eT.NoError == false) || (eT.ReturnVal == -1))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt dönüşüm işlemi başarısız.";
                }
                else if (eT.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı.";
                }
                else if (eT.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Geriye döndürmeye çalıştığınız kayıt'ın barkod numarası aktif kullanımda.";
                }
                else
                {
                    btnkaydet.Enabled = true;
                    btniptal.Text = "Kayıt İptal";
                    btniptal.Width = 80;
                    ChkRec = 0;
                }
            }
        }
    }
}
