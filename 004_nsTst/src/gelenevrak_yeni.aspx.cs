/*
 * Handles a page for registering a new incoming document record. On every request Page_Load loads
 * the user and checks page rights. On the first request it fills the dropdowns and reserves an
 * upload group id, kept in ViewState as FileGrpID. It may also prefill the form and copy
 * attachments from a related record named in a hash-checked query string, and it builds the upload
 * and scanner links for that group. btnkaydet_Click validates the form, checks for a duplicate,
 * obtains a reference number, inserts the record, binds the group's files to it, writes per-user
 * entries or a single default entry, then redirects to the result page.
 * drpBirim_SelectedIndexChanged rewires the client-side pickers and reloads approvers for the
 * chosen unit.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using nsUser;
using nsAlnovia;
using nsStcCls;
using nsTmpTbl;
using fscls;

public partial class gelenevrak_yeni : System.Web.UI.Page
{
    
    /// <summary>
    /// Both are set again in Page_Load on every request, postbacks included; neither is kept in
    /// ViewState.
    /// </summary>
    UserInf uinf;
    PagePermission2User pp2u;

    /// <summary>
    /// Id of the related record from the query string, kept in ViewState so the save postback still
    /// sees it; -1 means none. btnkaydet_Click sends relation parameters only when this and
    /// RelatedType are both above -1.
    /// </summary>
    int RelatedGxId
    {
        get
        {
            if (ViewState["cpGxId"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["cpGxId"]);
        }
        set
        {
            ViewState["cpGxId"] = value;
        }
    }

    int RelatedGroup
    {
        get
        {
            if (ViewState["rgroup"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["rgroup"]);
        }
        set
        {
            ViewState["rgroup"] = value;
        }
    }

    short RelatedType
    {
        get
        {
            if (ViewState["rc_type"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["rc_type"]);
        }
        set
        {
            ViewState["rc_type"] = value;
        }
    }

    /// <summary>
    /// Upload group id reserved on first load, 0 when absent. Copied attachments and the upload
    /// links use this group, and itmp2real on save passes it together with the new record's
    /// reference.
    /// </summary>
    int FileGrpID
    {
        get
        {
            if (ViewState["grpID"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["grpID"]);
        }
        set
        {
            ViewState["grpID"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect ends the request, so uinf is never dereferenced below when it is null.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        // Rights are looked up for gelenevrak.aspx rather than this page, and both enter and
        // insert rights are required.
        pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns)
        {
            //sayfa girilmek istenmiyor!
            Response.Redirect("timeout.aspx?@=4");
        }

        // Runs only on the first request; control values then survive postbacks through ViewState.
        if (!IsPostBack)
        {
            gdba cnn = new gdba();
            ExType et = new ExType();
            object[] okVal = new object[2];

            cnn.NewParam("@urid", uinf.UserID);
            // Stored defaults for the two dropdowns; each is applied only when its column is not
            // DBNull.
            cnn.GetValues("sUserSettings_gee", "gee_gesek, gee_etur", ref okVal);
            if (okVal != null && okVal.Length == 2)
            {
                if (okVal[0] != DBNull.Value)
                    txtgelissekli.SelectedValue = okVal[0].ToString();
                if (okVal[1] != DBNull.Value)
                    txtturu.SelectedValue = okVal[1].ToString();
            }
            cnn.ClearParams();

            NewSqlParam[] qargs = { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),new NewSqlParam("@lstvkl", SqlDbType.Bit, true) };
            cnn.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, qargs);
            cnn.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            cnn.FillObj<DropDownList>(ref drpLanguages, "sdocumentLanguages", "", false);

            // Index 0 is the placeholder text given to FillObj, so index 1 is the first real
            // entry. The approver is preselected only when exactly one real entry exists.
            if (drpBirim.Items.Count > 1)
                drpBirim.SelectedIndex = 1;
            if (drpOnayci.Items.Count == 2)
                drpOnayci.SelectedIndex = 1;

            // Called directly with null arguments to set the picker handlers for the preselected
            // unit; there the approver list filled above is either cleared or refilled.
            drpBirim_SelectedIndexChanged(null, null);
            cnn.ClearParams();

            // et is not reassigned in the related-record branch below, so et.ReturnVal still
            // equals FileGrpID when the links are built at the end.
            et = cnn.ExcQuery("getRef_gxGrupID", SQLReturnType.RETURN_VALUE_INT);
            FileGrpID = et.ReturnVal;

            // A failed call or a -1 result stops the page.
            if (!et.NoError || et.ReturnVal == -1)
                Response.Redirect("timeout.aspx?@=18");

            if (Request.QueryString.HasKeys())
            {
                String urlHash = String.Empty;

                if (Request.QueryString["pt"] != null && Request.QueryString["pt"].ToString() == "1")
                {
                    // Exactly four keys are expected: pt, @, @@ and @@@.
                    if (Request.QueryString.Count == 4)
                    {
                        String reTid = "";
                        String[] reTidArr = null;

                        // A non-numeric @ makes Convert.ToInt32 throw, which leads to the
                        // redirect.
                        try
                        {
                            RelatedGxId = Convert.ToInt32(Request.QueryString["@"]);
                            reTid = Request.QueryString["@@"];
                            urlHash = Request.QueryString["@@@"];
                        }
                        catch
                        {
                            Response.Redirect("timeout.aspx?@=7");
                        }

                        // The hash covers the id, the current session id, the still-encoded token
                        // and a constant suffix, so a link only verifies in the session it was
                        // built for. Any change to @ or @@ redirects.
                        if(ixfx.Str2SHA(RelatedGxId.ToString() + uinf.sesID + reTid + "6Z-p0") != urlHash)
                            Response.Redirect("timeout.aspx?@=5");

                        // The token decodes to five '|'-separated fields. [0] is the related type,
                        // [2] equal to "1" copies every attachment, and [3] lists selected
                        // attachment ids; other fields are not read here.
                        reTid = ixfx.Base64StringToStr(reTid);
                        reTidArr = reTid.Split('|');
                        if (reTidArr == null || reTidArr.Length != 5)
                            Response.Redirect("timeout.aspx?@=7");

                        RelatedType = Convert.ToInt16(reTidArr[0]);
                        // Columns are read by position, so indexes below must follow this list's
                        // order; for example, 9 is grp_id and 10 is gEvrakKonusu_Ex.
                        object[] gxObjects = new object[11];
                        cnn.ClearParams();
                        cnn.NewParam("@gxId", RelatedGxId);
                        cnn.NewParam("@rc_type", RelatedType);
                        cnn.GetValues("sgxEvrakBilgi3x", "evrakno,evraktarihi,gEvrakKonusu, konuID, gEvrakIlgi, gSekli,evrakturu, ekler, aciklama, grp_id, gEvrakKonusu_Ex", ref gxObjects);
                        if (gxObjects == null || gxObjects.Length != 11)
                        {
                            cnn.Dispose();
                            Response.Redirect("timeout.aspx?@=18");
                        }
                        else
                        {
                            txtkonusu_ex.Text = gxObjects[10].ToString();
                            txtkonusu.Value = gxObjects[2].ToString();
                            idkonusu.Value = gxObjects[3].ToString();
                            txtilgi.Text = gxObjects[4].ToString();
                            txtgelissekli.SelectedValue = gxObjects[5].ToString();
                            txtturu.SelectedValue = gxObjects[6].ToString();
                            txtekler.Text = gxObjects[7].ToString();
                            txtaciklama.Text = gxObjects[8].ToString();
                            RelatedGroup = Convert.ToInt32(gxObjects[9]);

                            DataTable ekler = new DataTable();
                            NewSqlParam[] qarg = { new NewSqlParam("@gxId", SqlDbType.Int, RelatedGxId), new NewSqlParam("@rc_type", SqlDbType.TinyInt, RelatedType) };
                            // Column 0 of each returned row is used as the attachment id.
                            cnn.FillObj<DataTable>(ref ekler, "sgx2gx3", "", false, qarg);

                            if (ekler != null && ekler.Rows.Count > 0)
                            {
                                // Each igx2gx3 call adds one attachment of the related record to
                                // the reserved group FileGrpID, which is used again by itmp2real
                                // on save.
                                if (reTidArr[2] == "1")
                                {
                                    foreach (DataRow dr in ekler.Rows)
                                    {
                                        cnn.ClearParams();
                                        cnn.NewParam("@gxId", RelatedGxId);
                                        cnn.NewParam("@rc_type", RelatedType);
                                        cnn.NewParam("@grpID", FileGrpID);
                                        cnn.NewParam("@ekID", Convert.ToInt32(dr[0]));

                                        cnn.ExcQuery("igx2gx3");
                                    }
                                }
                                else if (reTidArr[3] != "")
                                {
                                    // Every id in field [3], the last included, must be followed
                                    // by ';'. For "5;12;" the searched text is ";5;12;" and both 5
                                    // and 12 match; for "5;12", 12 does not match.
                                    foreach (DataRow dr in ekler.Rows)
                                    {
                                        // Matches an attachment when its id followed by ';'
                                        // appears in the list. The list is prefixed with ';' and
                                        // the id is searched between separators, so an id of 2
                                        // does not match inside "12;".
                                        if ((";" + reTidArr[3]).IndexOf(";" + dr[0].ToString() + ";") > -1)
                                        {
                                            cnn.ClearParams();
                                            cnn.NewParam("@gxId", RelatedGxId);
                                            cnn.NewParam("@rc_type", RelatedType);
                                            cnn.NewParam("@grpID", FileGrpID);
                                            cnn.NewParam("@ekID", Convert.ToInt32(dr[0]));

                                            cnn.ExcQuery("igx2gx3");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached on every path that does not redirect; the failed GetValues branch disposes
            // before its own redirect.
            cnn.Dispose();

            // Each link carries the group id and a hash of it with the session id and a different
            // constant per link.
            tmpFile.Attributes["src"] = "multifileTmp.aspx?@=" + et.ReturnVal + "&@@=" + ixfx.Str2SHA(et.ReturnVal + uinf.sesID + "1F?x") + "&@@@=1";
            btnekle.OnClientClick = "javascript:OPageWJx2('multifileUpload.aspx?@=" + et.ReturnVal + "&@@=" + ixfx.Str2SHA(et.ReturnVal + uinf.sesID + "mF2*") + "&@@@=1'); return false;";
            btnekle2.OnClientClick = "javascript:openScannerDialog('scanner_applet.aspx?@=" + et.ReturnVal + "&@@=" + ixfx.Str2SHA(et.ReturnVal + uinf.sesID + "+6;Z#p0") + "'); return false;";
            txtusers.Focus();
        }
    }

    protected void btnVazgec_Click(object sender, EventArgs e)
    {
        Response.Redirect("mmenu.aspx");
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // The elapsed time from here is appended to the final redirect as tt1.
        DateTime dstart = DateTime.Now;

        String err = String.Empty;
        DateTime gEvrTarih;

        int birimID = -1;
        int okId = -1;

        int birimUsr = -1;
        int okuUsr = 0;


        int konuID = -1;


        // Substring match against a config string. If the setting is "3,5" and the selected type
        // is "5", drpbilgiEdinme is forced to "1".
        if (StcCls.getWebConfigValue("ge_etur_oto_kilitle").IndexOf(txtturu.SelectedValue) >= 0)
        {
            drpbilgiEdinme.SelectedValue = "1";
        }

        //----input validations...
        txtRecipients.Value = txtRecipients.Value.Replace('\'', ' ').Trim();
        // Apostrophes become spaces and whitespace is trimmed. The cleaned values are written back
        // into the controls, so a re-shown form displays them.
        txtsbno.Text = txtsbno.Text.Replace('\'', ' ').Trim();
        txtevrakno.Text = txtevrakno.Text.Replace('\'', ' ').Trim();
        txttarih.Text = txttarih.Text.Replace('\'', ' ').Trim();
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtilgi.Text = txtilgi.Text.Replace('\'', ' ').Trim();
        txtekler.Text = txtekler.Text.Replace('\'', ' ').Trim();
        txtaciklama.Text = txtaciklama.Text.Replace('\'', ' ').Trim();
        txthavaleaciklama.Text = txthavaleaciklama.Text.Replace('\'', ' ').Trim();
        txtPiBarx.Value = txtPiBarx.Value.Replace('\'', ' ').Trim();
        txtKayiterisimno.Text = txtKayiterisimno.Text.Replace('\'', ' ').Trim();
        txtkonusu_ex.Text = txtkonusu_ex.Text.Replace('\'', ' ').Trim();

        // An empty extended subject takes the cleaned subject text.
        if (txtkonusu_ex.Text == "")
            txtkonusu_ex.Text = txtkonusu.Value;
        //----

        StcCls.getIDs2(drpOnayci.SelectedValue, ref okId, ref okuUsr, -1, false);
        // getIDs2 fills each id pair from the selected value. The pairs start at -1, except okuUsr
        // at 0, and are checked against those starting values below.
        StcCls.getIDs2(drpBirim.SelectedValue, ref birimID, ref birimUsr, -1, false);

        //belirlenmek istenen havale kullanıcıları...
        String br_tlp = idtxtusers.Value;
        // idtxtusers holds ids and txtusers the display names, both ';'-separated, with index i of
        // one belonging to index i of the other.
        String[] havaleKullanıcıları = br_tlp.Split(';');
        br_tlp = txtusers.Value;
        String[] havaleKullanıcılarına = br_tlp.Split(';');
        if (havaleKullanıcıları == null || havaleKullanıcılarına == null)
        {
            formstatus.Value = "1";
            this.lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        else
        {
            // The save loop reads both arrays by the same index, so their counts must match.
            if (havaleKullanıcıları.Length != havaleKullanıcılarına.Length)
            {
                formstatus.Value = "1";
                this.lblerrr.Text = "Beklenmeyen değer [!=]  ";
                return;
            }
        }

        // TryParse sets konuID to 0 on failure, so an unparsable value also adds the next message.
        if (!int.TryParse(idkonusu.Value, out konuID))
            err += "Dosya Planı geçersiz<br>";
        if (konuID < 1)
            err += "Dosya Planı belirtilmemiş<br>";

        if(!StcCls.chkEvrakKayitDosyaPlaniOK(idkonusu.Value))
            err += "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz.<br>";

        // Optional, but a non-empty value needs at least 10 characters.
        if (txtKayiterisimno.Text != "" && txtKayiterisimno.Text.Length < 10)
            err += "Kayıt erişim numarası en az 10 haneli değer içermeli<br>";

        if (okId < 1)
            err += "Onaycı kullanıcı geçersiz<br>";
        if (birimID == -1 || birimUsr == -1)
            err += "Çıkış birimi seçiniz<br>";

        // On failure TryParse leaves gEvrTarih at its default, but that path adds an error and
        // returns before the value is used.
        if (!DateTime.TryParse(this.txttarih.Text, out gEvrTarih))
            err += "Evrak tarihi geçersiz<br>";
        else
        {
            DateTime Tday = Convert.ToDateTime(txttarih.Text);
            // Dates after today are rejected.
            if (Tday > DateTime.Today.Date)
                err += "Evrak tarihi, sistem tarihinden büyük olamaz<br>";
        }

        if (txtRecipients.Value == String.Empty)
            err += "*Evrak'ın geldiği yer<br>";
        // The document number is required for every type except "4".
        if (txtturu.SelectedValue != "4" && this.txtevrakno.Text == String.Empty)
            err += "*Evrak No<br>";
        if (this.txttarih.Text == String.Empty)
            err += "*Evrak Tarihi<br>";
        if (txtkonusu.Value == String.Empty)
            err += "*Evrak Dosya Planı<br>";

        // All messages are collected and shown together. formstatus is set to "1" on this and
        // every other failure path.
        if (err != String.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = err;
            return;
        }
        //----

        gdba cnn = new gdba();
        ExType et;
        int gref = -1;
        int gYerId = 0;

        // idRecipients is optional; empty or non-numeric content leaves gYerId at 0.
        try
        {
            if (idRecipients.Value.Trim() != "")
                gYerId = Convert.ToInt32(idRecipients.Value);
        }
        catch
        {
            gYerId = 0;
        }

        cnn.NewParam("@SVAL", txtRecipients.Value);
        // When a non-null string comes back, it replaces the typed source text used by both the
        // duplicate check and the insert.
        et = cnn.ExcQuery("getTreeValFrmTxt", SQLReturnType.String, 200);
        if (et.NoError && et.ReturnVal2 != null)
        {
            txtRecipients.Value = et.ReturnVal2.ToString();
        }
        cnn.ClearParams();
        cnn.NewParam("@gyer", this.txtRecipients.Value);
        cnn.NewParam("@konusu", txtkonusu.Value);
        cnn.NewParam("@evrakno", txtevrakno.Text);
        cnn.NewParam("@gtarih", gEvrTarih);
        cnn.NewParam("@kalemId", birimID);
        // Duplicate check over source, subject, number, date and unit. An error or -1 aborts, any
        // positive value means a match exists, and only 0 continues.
        et = cnn.ExcQuery("cGelenEvrak", SQLReturnType.RETURN_VALUE_INT);
        if (!et.NoError || et.ReturnVal == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Gelen evrak kayıt kontrol başarısız!";
            cnn.Dispose();
            return;
        }
        else
        {
            if (et.ReturnVal > 0)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Gelen evrak kaydı tanımlı!";
                cnn.Dispose();
                return;
            }
            else
            {
                cnn.ClearParams();
                // Parameters were cleared just before this call, so the list built next starts
                // empty.
                et = cnn.ExcQuery("getRef_GelenEvrak", SQLReturnType.RETURN_VALUE_INT);
                if (!et.NoError || et.ReturnVal == -1)
                {
                    cnn.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Gelen Evrak Referans Numarası alınamadı! (e:gref)";
                    return;
                }
                else
                {
                    gref = et.ReturnVal;

                    cnn.NewParam("@geEvrakID", gref);
                    cnn.NewParam("@sube_ID", birimID);
                    cnn.NewParam("@gEvrakNo", txtevrakno.Text);

                    cnn.NewParam("@sbno", txtsbno.Text);

                    cnn.NewParam("@gEvrakTarihi", gEvrTarih);
                    cnn.NewParam("@gYer", txtRecipients.Value);
                    cnn.NewParam("@gYerID", gYerId);
                    cnn.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue));
                    cnn.NewParam("@gEvrakKonusu", this.txtkonusu.Value);
                    cnn.NewParam("@konuID", konuID);
                    cnn.NewParam("@gEvrakIlgi", this.txtilgi.Text);
                    cnn.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue));
                    cnn.NewParam("@ekler", this.txtekler.Text);
                    cnn.NewParam("@aciklama", this.txtaciklama.Text);
                    cnn.NewParam("@pibar", txtPiBarx.Value);
                    cnn.NewParam("@usr_id", uinf.UserID);
                    cnn.NewParam("@onayUsr2", okuUsr);
                    cnn.NewParam("@cikisBrm2", birimUsr);
                    cnn.NewParam("@sd_erisim_no", txtKayiterisimno.Text);
                    cnn.NewParam("@userIP", Request.UserHostAddress);

                    // Relation parameters are sent only when the page was opened through a
                    // verified related-record link.
                    if (RelatedGxId > -1 && RelatedType > -1)
                    {
                        cnn.NewParam("@relatedRecordID", RelatedGxId);
                        if (RelatedType == 0)
                            cnn.NewParam("@relationType", 1);
                        else if (RelatedType == 3)//ln
                            cnn.NewParam("@relationType", 4);

                        cnn.NewParam("@relatedGroupId", RelatedGroup);
                    }

                    cnn.NewParam("@kurumsal", chkKurumsal.Checked);
                    cnn.NewParam("@doclangId", Convert.ToInt16(drpLanguages.SelectedValue));
                    cnn.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue));
                    // The validity date is sent only when checkDate2 accepts the text; otherwise
                    // the parameter is left out.
                    if (StcCls.checkDate2(txtguvenlikKdGecerlilik.Text))
                    {
                        cnn.NewParam("@guvenlikKdGecerlilik", Convert.ToDateTime(txtguvenlikKdGecerlilik.Text));
                    }

                    cnn.NewParam("@arsivFormati", Convert.ToInt16(drparsivFormati.SelectedValue));
                    cnn.NewParam("@tekifHaklariKanunu", chktekifHaklariKanunu.Checked);
                    cnn.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text);

                    // An error or -1 aborts with a general message, -2 and -4 have their own
                    // messages, and any other value continues.
                    et = cnn.ExcQuery("iGelenEvrak", SQLReturnType.RETURN_VALUE_INT);
                    if (!et.NoError || et.ReturnVal == -1)
                    {
                        formstatus.Value = "1";
                        cnn.Dispose();
                        lblerrr.Text = "Gelen Evrak Kaydı Yapılamadı! (e:ig)";
                        return;
                    }
                    else
                    {
                        if (et.ReturnVal == -2)
                        {
                            formstatus.Value = "1";
                            cnn.Dispose();
                            lblerrr.Text = "Vekalet yaptığınız kullanıcı adına yeni gelen evrak oluşturma yetkiniz yok!";
                            return;
                        }
                        else if (et.ReturnVal == -4)
                        {
                            formstatus.Value = "1";
                            cnn.Dispose();
                            lblerrr.Text = "Seçtiğiniz konu tanımsız !";
                            return;
                        }

                        // The record already exists from here on. Later failures show an error and
                        // return, and this method does not remove the inserted record.
                        cnn.ClearParams();
                        // Uses the group reserved on first load, so files uploaded or copied into
                        // it are passed along with gref.
                        cnn.NewParam("@svtp", 2);
                        cnn.NewParam("@grupID", FileGrpID);
                        cnn.NewParam("@gxEvrakID", gref);
                        cnn.NewParam("@usrID", uinf.UserID);
                        cnn.NewParam("@userIP", Request.UserHostAddress);

                        et = cnn.ExcQuery("itmp2real");
                        if (!et.NoError)
                        {
                            formstatus.Value = "1";
                            cnn.Dispose();
                            lblerrr.Text = "Evrak dosya kaydı başarısız! (e:gxf)";
                            return;
                        }

                        // Splitting an empty field gives one empty element, so Length > 1 means at
                        // least one ';' was present; otherwise the else branch runs.
                        if (havaleKullanıcıları.Length > 1)
                        {
                            cnn.ClearParams();
                            cnn.NewParam("@geEvrakID", gref);
                            cnn.NewParam("@BrmID", birimID);
                            cnn.NewParam("@EkleyenUsrID", uinf.UserID);
                            cnn.NewParam("@OnayUsrID", okId);
                            cnn.NewParam("@aciklama", txthavaleaciklama.Text);
                            cnn.NewParam("@vklusr", okuUsr);
                            // The returned value is reused as @gehid1. et is not reassigned inside
                            // the loop, so every user row gets the same value.
                            et = cnn.ExcQuery("igeHavale", SQLReturnType.RETURN_VALUE_INT);
                            if (!et.NoError || et.ReturnVal == -1)
                            {
                                formstatus.Value = "1";
                                cnn.Dispose();
                                lblerrr.Text = "Havale kayıt işlemi başarısız!";
                                return;
                            }

                            // Stops before the last element, the empty piece after the trailing
                            // ';'. For "12;+7;" the loop handles "12" and "+7", and blank entries
                            // are skipped.
                            for (int i = 0; i < havaleKullanıcıları.Length - 1; i++)
                            {
                                int havaleID = -1;
                                bool havaleUsr = false;
                                String[] bildirim = new String[3];
                                object[] usrObjects = new object[3];

                                if (havaleKullanıcıları[i].Trim() != String.Empty)
                                {
                                    // Computed from the display name; element 0 or 1 equal to "1"
                                    // triggers fetching the user's contact data below.
                                    bildirim = StcCls.SmsEposta(havaleKullanıcılarına[i].TrimStart(), "");
                                    // A leading '+' gives an entry with HavaleUsr false, whose id
                                    // is the number after it. Other entries are parsed whole with
                                    // HavaleUsr true.
                                    if (havaleKullanıcıları[i][0] == '+')
                                    {
                                        havaleUsr = false;
                                        havaleID = Convert.ToInt32(havaleKullanıcıları[i].Substring(1));
                                    }
                                    else
                                    {
                                        havaleUsr = true;
                                        havaleID = Convert.ToInt32(havaleKullanıcıları[i]);
                                        if (bildirim[0] == "1" || bildirim[1] == "1")
                                        {
                                            cnn.ClearParams();
                                            cnn.NewParam("@urid", havaleID);
                                            cnn.GetValues("getUserGsm", "namesurname, gsm, mail", ref usrObjects);
                                        }
                                    }

                                    // usrObjects still holds nulls when contact data was not
                                    // fetched; checkObjStrArray is applied before elements 1 and 2
                                    // are read.
                                    StcCls.checkObjStrArray(ref usrObjects, 3);
                                    cnn.ClearParams();
                                    cnn.NewParam("@gehid1", et.ReturnVal);
                                    cnn.NewParam("@geEvrakID", gref);
                                    cnn.NewParam("@havaleID", havaleID);
                                    cnn.NewParam("@HavaleUsr", havaleUsr);
                                    cnn.NewParam("@sndSms", usrObjects[1].ToString().Trim());
                                    cnn.NewParam("@sndEml", usrObjects[2].ToString().Trim());
                                    // @otp is added only when the current user is also the
                                    // selected approver.
                                    if (uinf.UserID == okId)
                                        cnn.NewParam("@otp", 2);
                                    cnn.NewParam("@EkleyenUsrID", uinf.UserID);
                                    cnn.ExcQuery("igeHavaleUsr");
                                }
                            }
                        }
                        else
                        {
                            // Without listed users, a single csbyetkili call is made with the
                            // current user, their sb_ID, the record and the approver.
                            cnn.ClearParams();
                            cnn.NewParam("@usrid", uinf.UserID);
                            cnn.NewParam("@sb_ID", uinf.sb_ID);
                            cnn.NewParam("@geEvrakID", gref);
                            cnn.NewParam("@onyUsrId", okId);
                            cnn.NewParam("@vklusr", okuUsr);
                            cnn.ExcQuery("csbyetkili");
                        }
                    }
                }
            }
        }
        cnn.Dispose();

        DateTime dend = DateTime.Now;

        TimeSpan tl = dend - dstart;
        // The result page receives gref, a session-bound hash of it and the elapsed time since
        // dstart.
        Response.Redirect("gelenevrak_son.aspx?@=" + gref + "&@@=" + ixfx.Str2SHA(gref + uinf.sesID + "ge0*") + "&@@@=1&tt1=" + tl);
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Runs as the unit dropdown's change handler and also directly from Page_Load with null
        // arguments.
        int okk = 0, okm = 0;
        StcCls.getIDs2(drpBirim.SelectedValue, ref okk, ref okm, -1, false);
        // A -1 becomes 0, which makes the picker receive 0 and skips the approver reload below.
        if (okk == -1) okk = 0;

        const String tcx = "sPicker(3,this,'{0}',null,null,'{1}')";
        // okm > 0 scopes both pickers by that id. Otherwise the recipients picker gets an empty
        // first argument and the user picker none.
        if (okm > 0)
        {
            // Ids pass through StcCls.e_vcx before being placed in the script text.
            txtRecipients.Attributes["onclick"] = String.Format(tcx, StcCls.e_vcx(okm.ToString()), StcCls.e_vcx(okk.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this,'" + StcCls.e_vcx(okm.ToString()) + "');";

        }
        else
        {
            txtRecipients.Attributes["onclick"] = String.Format(tcx, "", StcCls.e_vcx(okk.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this);";
        }

        if (okk > 0)
        {
            using (gdba cnn = new gdba())
            {
                // Approvers are loaded for okm when present, otherwise for the current user.
                if (okm > 0)
                    cnn.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, okm));
                else
                    cnn.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            }
            // Auto-selects only when the list has the placeholder plus exactly one entry.
            if (drpOnayci.Items.Count == 2)
                drpOnayci.SelectedIndex = 1;
        }
        else
        {
            // Without a unit id the list keeps only the placeholder, whose value is "-1;0".
            drpOnayci.Items.Clear();
            drpOnayci.Items.Add(new ListItem("Kullanıcı seçiniz", "-1;0"));

        }
    }
}
