/*
 * Lets the signed-in user approve a batch of records in one step. On first load the page reads a
 * comma-separated list of integer IDs from the "@" query parameter and checks it with cgi2onay. It
 * then fills the record grid and the approver list, and keeps the ID list, a session-bound hash of
 * it, tmp_usr_id2 and kalemID in ViewState. btnTamam_Click runs on postback and needs that
 * ViewState to be present. It re-checks the hash, resolves the chosen approver and, when needed,
 * reserves reference numbers first. It then sends each ID through igi2onay2, generates files where
 * the return value calls for it, and finally redirects to the signing page or to a static page.
 * drpOnayci_SelectedIndexChanged decides whether the digital-signature checkbox is shown, and
 * btnTamam_Click reads that checkbox.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using nsUser;
using nsStcCls;
using nsTmpTbl;
using nsAlnovia;
public partial class evrak_onayla_giden_toplu : System.Web.UI.Page
{
    /// <summary>
    /// Set at the start of every Page_Load; the click and selection handlers run later in the same
    /// request, so they can use it.
    /// </summary>
    UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect(url) ends the response, so nothing below runs without a user.
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        // Label text is kept across postbacks, so it is blanked each request to keep an old error
        // from showing again.
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            string idList = "";
            if (Request.QueryString.HasKeys())
            {
                try
                {
                    // A missing "@" key makes ToString throw; the catch turns that into an empty
                    // list, which leads to the code 6 redirect.
                    idList = Request.QueryString["@"].ToString().Trim();
                }
                catch { idList = ""; }
                if (idList != "")
                {
                    // Only one trailing comma is removed: "12,15," becomes "12,15" and splits into
                    // two IDs; "12,,15" keeps an empty entry that fails the check below.
                    if (idList.EndsWith(",")) idList = idList.Substring(0, idList.Length - 1);
                    string[] rID = idList.Split(',');
                    if (rID == null || rID.Length == 0)
                    {
                        Response.Redirect("timeout2.aspx?@=6");
                        return;
                    }
                    else
                    {
                        bool err_0 = false;
                        // Each entry must convert to Int32, otherwise the page redirects with code
                        // 7 (for example "12,a"). The raw string, not the parsed numbers, is sent
                        // on to the database.
                        foreach (string s in rID)
                        {
                            try
                            {
                                System.Convert.ToInt32(s);
                            }
                            catch
                            {
                                err_0 = true;
                                break;
                            }
                        }
                        if (err_0)
                        {
                            Response.Redirect("timeout2.aspx?@=7");
                            return;
                        }
                    }
                    int stObjRet = 0;
                    object[] objs = new object[2];
                    using (gdba DBA = new gdba())
                    {
                                // @prmtlen passes the ID count alongside the list, so the
                                // procedure receives both the list and the count it was split
                                // into.
                                DBA.NewParam("@usrid", uinf.UserID);
                                DBA.NewParam("@prmt", idList);
                                DBA.NewParam("@prmtlen", rID.Length);
                                DBA.GetValues("cgi2onay", "PRMT1, PRMT2", ref objs, SQLObjectType.Table);
                                // The procedure must return exactly PRMT1 and PRMT2; any other
                                // shape sets stObjRet to -1, which redirects with code 8.
                                if (objs != null && objs.Length == 2)
                                {
                                    // A negative PRMT1 is an error code, mapped to a redirect
                                    // further down; otherwise PRMT1 becomes tmp_usr_id2 and PRMT2
                                    // becomes kalemID.
                                    if (System.Convert.ToInt32(objs[0]) < 0)
                                        stObjRet = System.Convert.ToInt32(objs[0]);
                                    else
                                    {
                                        DBA.ClearParams();
                                        NewSqlParam[] ptmp = new NewSqlParam[] { new NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID), 
                                        new NewSqlParam("@prmt", System.Data.SqlDbType.VarChar, idList) };
                                        // The grid rows are what btnTamam_Click later requires to
                                        // be non-empty before it does anything.
                                        DBA.FillObj<GridView>(ref GridView1, "scgi2onay", "", false, ptmp);

                                        tmp_usr_id2 = System.Convert.ToInt32(objs[0]);
                                        kalemID = System.Convert.ToInt32(objs[1]);

                                        DBA.ClearParams();
                                        // The approver list is looked up for tmp_usr_id2 when it
                                        // is positive, and for the current user otherwise.
                                        DBA.FillObj<DropDownList>(ref drpOnayci,
                                            "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new NewSqlParam[] { 
                                        new NewSqlParam("@urid", System.Data.SqlDbType.Int, (tmp_usr_id2 > 0 ? tmp_usr_id2 : uinf.UserID) ),
                                        new NewSqlParam("@useUser2A", System.Data.SqlDbType.Bit, true)
                                        });

                                        // Index 0 holds the prompt text passed above, so index 1
                                        // is the first approver returned; with no approvers the
                                        // prompt stays selected.
                                        if (drpOnayci.Items.Count > 1) drpOnayci.SelectedIndex = 1;
                                    }
                                }
                                else
                                    stObjRet = -1;
                    }
                    
                    if (stObjRet >= 0)
                    {
                        // Written only on success, so a failed load leaves the ViewState defaults
                        // ("" and -1).
                        this.idList = idList;
                        // The hash ties the list to this session and user; btnTamam_Click
                        // recomputes it and rejects the postback if the stored list no longer
                        // matches.
                        this.idListHash = fscls.ixfx.Str2SHA(idList + uinf.sesID + uinf.UserID.ToString());
                     
                        chkOk.Text = "Aşağıdaki " + rID.Length.ToString() + " Evrak kaydını toplu olarak onaylıyorum.";

                        // Calling the handler directly sets the signature checkbox for the
                        // approver preselected above. Without signing there is nothing for a
                        // selection change to update, so AutoPostBack is turned off.
                        if (StcCls.getWebConfigValue("SignatureOn") == "1" && uinf.UsrESigOn)
                        {
                            drpOnayci_SelectedIndexChanged(drpOnayci, null);
                        }
                        else
                            drpOnayci.AutoPostBack = false;
                    }
                    else if (stObjRet == -1)
                    {                        
                        // Each negative result from cgi2onay maps to its own code on
                        // timeout2.aspx; any other negative value falls through without a
                        // redirect.
                        Response.Redirect("timeout2.aspx?@=8");
                    }
                    else if (stObjRet == -2)
                    {
                        Response.Redirect("timeout2.aspx?@=6");
                    }
                    else if (stObjRet == -3)
                    {
                        Response.Redirect("timeout2.aspx?@=42");
                    }
                    else if (stObjRet == -4)
                    {
                        Response.Redirect("timeout2.aspx?@=43");
                    }

                    // Reached only when stObjRet is not -1 to -4, since those branches end the
                    // response; -1 is also the kalemID getter's default when nothing was stored.
                    if (kalemID == -1)
                    {
                        Response.Redirect("timeout.aspx?@=8");
                        return;
                    }
                }
                else
                {
                    Response.Redirect("timeout2.aspx?@=6");
                    return;
                }
            }           
            else
                Response.Redirect("timeout2.aspx?@=6");            
        }
    }
    /// <summary>
    /// The list of approved IDs must survive the postback to btnTamam_Click, so it is kept in
    /// ViewState; it reads as "" when absent.
    /// </summary>
    private string idList
    {
        get
        {
            if (this.ViewState["idList"] == null)
                return "";
            return this.ViewState["idList"].ToString();
        }
        set
        {
            this.ViewState["idList"] = value;
        }
    }
    /// <summary>
    /// Compared in btnTamam_Click against a freshly computed hash; an absent value reads as "" and
    /// so cannot match.
    /// </summary>
    private string idListHash
    {
        get
        {
            if (this.ViewState["idListHash"] == null)
                return "";
            return this.ViewState["idListHash"].ToString();
        }
        set
        {
            this.ViewState["idListHash"] = value;
        }
    }
    /// <summary>
    /// Defaults to -1 when unset. btnTamam_Click treats 0 as the case that may need new reference
    /// numbers, and compares this value with the approver's group part.
    /// </summary>
    private int tmp_usr_id2
    {
        get
        {
            if (this.ViewState["tmp_usr_id2"] == null)
                return -1;
            return Convert.ToInt32(this.ViewState["tmp_usr_id2"]);
        }
        set
        {
            this.ViewState["tmp_usr_id2"] = value;
        }
    }
    private int kalemID
    {
        get
        {
            if (this.ViewState["kalemID"] == null)
                return -1;
            return Convert.ToInt32(this.ViewState["kalemID"]);
        }
        set
        {
            this.ViewState["kalemID"] = value;
        }
    }
    /// <summary>
    /// Runs the approval. It stops at the first failing guard and leaves a message in lblerrr, with
    /// formstatus set to "1".
    /// </summary>
    protected void btnTamam_Click(object sender, EventArgs e)
    {
        if (this.GridView1.Rows == null || this.GridView1.Rows.Count == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Listede kayıt yok !";
            return;
        }
        if (!chkOk.Checked)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Onay kutusu onaysız !";
            return;
        }
        // A mismatch also hides the button, so the same postback data cannot be resubmitted from
        // this page.
        if (idListHash != fscls.ixfx.Str2SHA(this.idList + uinf.sesID + uinf.UserID.ToString()))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Veri doğrulama başarısız !";
            btnTamam.Visible = false;
            return;
        }
        bool ESignOn = false;
        string htext = "";
        string htext_en = "";
        string esigndGiID = "";
        // otp is never reassigned in this method, so each later test of otp == 2 holds.
        short otp = 2;

        int onayUsrID = -1;
        int onayUserGrpID = 0;

        int blgUsrID = -1;

        int users2AID = 0;

        // The approver value has the form "user" or "user;group". For example "57;3" gives
        // onayUsrID 57 and onayUserGrpID 3, while "57" leaves the group at 0. With more than two
        // parts the group is not parsed and stays 0.
        string uidGrp = drpOnayci.SelectedValue;
        string[] uidGrps = uidGrp.Split(';');

        // Signing applies only if the checkbox was made visible by drpOnayci_SelectedIndexChanged,
        // is ticked, and the user has signing enabled; the signature texts are loaded only then,
        // so htext stays "" otherwise.
        if (chkDigitalSignature.Visible && chkDigitalSignature.Checked && uinf.UsrESigOn)
        {
            ESignOn = true;
            htext = StcCls.getWebConfigValue("digitext");
            htext_en = StcCls.getWebConfigValue("digitext_no_param");
        }

        if (uidGrps == null || uidGrps.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Onaycı kullanıcı bilgisi geçersiz! Değer bekleniyordu.";
            return;
        }
        else if (!int.TryParse(uidGrps[0], out onayUsrID))
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlemi onaylayacak kullanıcı bilgisi geçersiz!";
            return;
        }
        else if (uidGrps.Length == 2 && !int.TryParse(uidGrps[1], out onayUserGrpID))
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlemi onaylayacak kullanıcı bilgisi geçersiz!";
            return;
        }
        
        // Values of -100 or less do not name a user. For example -105 is kept in users2AID (sent
        // later as @Users2A_ID) and the current user becomes the approver.
        if (onayUsrID <= -100)
        {
            users2AID = onayUsrID;
            onayUsrID = uinf.UserID;
        }

        if (onayUsrID == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçersiz kullanıcı";
            return;
        }

        bool q_newRef = false;
        nsAlnovia.ExType et = new nsAlnovia.ExType();
        using (gdba DBA = new gdba())
        {
            string tmperr = "";

            string[] stGIDs = idList.Split(',');

            int[] giRefs = new int[stGIDs.Length];

            DBA.ClearParams();
            // New reference numbers are considered only when tmp_usr_id2 is 0. cnewrcID returns a
            // count, and a count of 0 requires a valid main or branch kalem ID for the user type
            // before q_newRef is set.
            if (tmp_usr_id2 == 0)
            {
                DBA.NewParam("@UserID", uinf.UserID);
                DBA.NewParam("@KalemID", kalemID);

                int gKesintiKayitSayisi = DBA.ExcQuery("cnewrcID", SQLReturnType.DataSet, 1).ReturnVal;

                DBA.ClearParams();
                if (gKesintiKayitSayisi == 0 && otp == 2)
                {
                    if (uinf.UserType == 1)
                    {
                        if (uinf.anakalemID == -1)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Ana kalem ID geçersiz!";
                            return;
                        }
                    }
                    else
                    {
                        if (uinf.subekalemID == -1)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Aktif kullanıcının kalem üyeliği bulunamadı!";
                            return;
                        }
                    }

                    q_newRef = true;
                }
            }

            DBA.ClearParams();
            if (q_newRef)
            {
                // One reference is reserved per ID before any record is touched, so a failure here
                // stops the batch with nothing approved. When q_newRef is false, giRefs stays all
                // zeros, so every "newref > 0" branch below is skipped.
                for (int ix = 0; ix < stGIDs.Length; ix++)
                {
                    et = DBA.ExcQuery("getRef_GidenEvrak", SQLReturnType.DataSet, 1);
                    if (!et.NoError || et.ReturnVal == -1)
                    {
                        // Any non-empty tmperr counts as an error; the text "True" only serves as
                        // a marker here.
                        tmperr = true.ToString();
                        break;
                    }
                    else
                        giRefs[ix] = et.ReturnVal;
                }

                if (tmperr != "")
                {
                    DBA.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Giden Evrak Referans Numarası alınamadı! (e:gxref)";
                    return;
                }
            }
            // IDs are processed in list order, and the first failure breaks out. IDs handled
            // before it have already been sent to the database and stay that way.
            for (int ix = 0; ix < stGIDs.Length; ix++)
            {
                object[] objs;

                objs = new object[5];
                int id = System.Convert.ToInt32(stGIDs[ix]);
                string subeVL2 = "";
                int grpID = -1;
                int newref = giRefs[ix];
                int anaEkID = -1;
                string fMD5OnayArr = "";
              
                DBA.ClearParams();
                DBA.NewParam("@giEvrakID", id);
                // Of the five columns, index 1 (sube_vl), index 2 (creator user, used later as
                // @blgusrID) and index 3 (grp_id) are read.
                DBA.GetValues("sGidenEvrakBlg2", "sube_ID, sube_vl, ekleyenKullaniciID, grp_id, usr_id2", ref objs, SQLObjectType.Table);
                if (objs != null && objs.Length == 5)
                {
                    subeVL2 = objs[1].ToString();
                    grpID = System.Convert.ToInt32(objs[3]);
                    blgUsrID = System.Convert.ToInt32(objs[2]);

                    DBA.ClearParams();
                    DBA.NewParam("@giEvrakID", id);
                    DBA.NewParam("@usr_id", uinf.UserID);
                    DBA.NewParam("@to_usr_id", onayUsrID);
                    DBA.NewParam("@usr_id2", onayUserGrpID);
                    DBA.NewParam("@onayUsr2", tmp_usr_id2);
                    DBA.NewParam("@aciklama", onay_aciklama.Text);
                    DBA.NewParam("@otp", otp);
                    DBA.NewParam("@motp", 1);
                    DBA.NewParam("@sube_ID", kalemID);
                    DBA.NewParam("@sube_vl", subeVL2);
                    DBA.NewParam("@newrcID", newref);

                    // Chooses the same kalem ID that the reference-number check above validated
                    // for this user type.
                    if (uinf.UserType == 1)
                    {
                        DBA.NewParam("@subekalemID", uinf.anakalemID);
                    }
                    else
                    {
                        DBA.NewParam("@subekalemID", uinf.subekalemID);
                    }
                    DBA.NewParam("@grp_id", grpID);
                    DBA.NewParam("@userIP", HttpContext.Current.Request.UserHostName);
					
                    // Sent only when the approver value was -100 or less.
                    if (users2AID != 0)
                    {
                        DBA.NewParam("@Users2A_ID", users2AID);
                    }

                    // The return value picks the path: an error or -1 means failure; -2 and -3 are
                    // failures with more specific messages; 2 finalizes at once; 1 may generate
                    // the document files. Any other value leaves the ID with no further step.
                    et = DBA.ExcQuery("igi2onay2", SQLReturnType.DataSet, 1);
                    if (!et.NoError || et.ReturnVal == -1)
                    {
                        tmperr = (ix + 1).ToString() + "'nci Evrak, dosya oluşturma aşamasına geçirilemedi, Hata oluştu.";
                        break;
                    }
                    else
                    {
                        if (et.ReturnVal == -2)
                        {
                            tmperr = (ix + 1).ToString() + "'nci Evrak, dosya oluşturma aşamasına geçirilemedi, Hata oluştu. Evrak numarası alınamadı";
                            break;
                        }
                        else if (et.ReturnVal == -3)
                        {
                            tmperr = (ix + 1).ToString() + "'nci Evrak, dosya oluşturma aşamasına geçirilemedi, Hata oluştu. Üst yazı dosyasına ulaşılamadı";
                            break;
                        }
                        else if (et.ReturnVal == 2)
                        {
                            // For return value 2 with signing, the main HTML text is read from
                            // getAnaDosyaHtm's varchar return and handed to addAText2PdfFile. The
                            // ID is then added to the list passed to the signing page.
                            if (ESignOn)
                            {
                                DBA.ClearParams();
                                DBA.NewParam("@rid", id);
                                DBA.NewParam("@isGieID", true);
                                et = DBA.ExcQuery("getAnaDosyaHtm", SQLReturnType.RETURN_VALUE_VARCHAR, 70);
                                createGiEvrak1 stGiEvrak = new createGiEvrak1();
                                stGiEvrak.addAText2PdfFile(et.ReturnVal2.ToString());
                                esigndGiID = esigndGiID + id.ToString() + ",";
                            }

                            DBA.ClearParams();
                            DBA.NewParam("@giEvrakID", id);
                            DBA.NewParam("@giEvrakID2", id);
                            DBA.NewParam("@usr_id", uinf.UserID);
                            if (ESignOn) DBA.NewParam("@esig", true);
                            // The same ID is passed as both @giEvrakID and @giEvrakID2, because
                            // there is no separate reference record on this path.
                            DBA.ExcQuery("igi2onay2x", SQLReturnType.DataSet, 1);
                        }
                        else if (et.ReturnVal == 1)
                        {
                            // Files are built only when tmp_usr_id2 equals the group part and the
                            // approver is the current user. For example, tmp_usr_id2 0 with value
                            // "57" from user 57 gives 0 - 0 = 0 and passes.
                            if ((tmp_usr_id2 - onayUserGrpID) == 0 && otp == 2 && onayUsrID == uinf.UserID)
                            {
                                DataTable dt;
                                DataTable dt2;
                                object[] objs2;

                                DataTable dtAPrf;

                                dt = new DataTable();
                                dt2 = new DataTable();
                                objs2 = new object[30];

                                dtAPrf = new DataTable();

                                DBA.ClearParams();
                                DBA.NewParam("@giID1", id);
                                DBA.NewParam("@giID2", newref);
                                DBA.NewParam("@blgusrID", blgUsrID);
                                // objs2 indices follow this column list: 0 dagitim through 29
                                // ekBilgi2. The "1" columns (13, 17, 24, 25) describe this ID, and
                                // the "2" columns (14, 18, 21, 23, 26, 27) describe the newref
                                // record.
                                DBA.GetValues("getEBlg", "dagitim, bilgi, tsayfasonu, namesurname, title, phone, mail, tonynamesurname1, tonytitle1, tonynamesurname2, tonytitle2, tgevrakyazi, tgEvrakKonusu, tgEvrakTarihi1, tgEvrakTarihi2, tgEvrakIlgi, tekler, tgieKonu1, tgieKonu2, tgituru, tgieSayix, tgiAnayazihtm2, tonay1tarih, tsayfasonu2, subeid1, evrakno1, subeid2, evrakno2, ekBilgi, ekBilgi2", ref objs2, SQLObjectType.Table);

                                // Each row gives a paraf entry: column 0 name, column 1 title,
                                // column 2 date.
                                DBA.FillObj<DataTable>(ref dtAPrf, "sgi2usr2onay2x", "", false, new NewSqlParam[] { 
                                new NewSqlParam("@giEvrakID", System.Data.SqlDbType.Int, id) });

                                // dt lists the destinations of this ID, and dt2 those of the
                                // newref record. All three results are fetched before any of them
                                // is validated below.
                                DBA.FillObj<DataTable>(ref dt, "sGiden2Sube4", "", false, new NewSqlParam[] { 
                                new NewSqlParam("@giID", System.Data.SqlDbType.Int, id) });

                                if (newref > 0)
                                {
                                    DBA.FillObj<DataTable>(ref dt2, "sGiden2Sube4", "", false, new NewSqlParam[] { 
                                new NewSqlParam("@giID", System.Data.SqlDbType.Int, newref) });
                                }
                                if (dt == null)
                                {
                                    tmperr = (ix + 1).ToString() + "'nci Evrak: Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                                    break;
                                }
                                else if (dt.Rows.Count == 0)
                                {
                                    tmperr = (ix + 1).ToString() + "'nci Evrak: Aktif evrak için gönderilen yer bulunamadı!";
                                    break;
                                }
                                else if (objs2 == null || objs2.Length != (29 + 1))
                                {
                                    tmperr = (ix + 1).ToString() + "'nci Evrak: Geçersiz değer döndü. Evrak bilgileri bekleniyordu!";
                                    break;
                                }
                                else if (newref > 0)
                                {
                                    if (dt2 == null)
                                    {
                                        tmperr = (ix + 1).ToString() + "'nci Evrak: Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                                        break;
                                    }
                                    else if (dt2.Rows.Count == 0)
                                    {
                                        tmperr = (ix + 1).ToString() + "'nci Evrak: Aktif evrak için gönderilen yer bulunamadı!";
                                        break;
                                    }
                                }

                                ParafBlg[] aPrf = null;

                                createGiEvrak1 stGiEvrak = new createGiEvrak1();
                                string tmpFMD5 = string.Empty;
                                // The placeholder page text is kept when there are several
                                // destinations; only a single destination row supplies its own
                                // column 1 and column 3 values.
                                string stPgNox = ". . . . .";
                                string subeX = "";
                                int AnaGEkID = -1;
                                long fileSz = -1;
                                string serialBarcodeTxt = string.Empty;
                                string serialBarcode64 = string.Empty;

                                DBA.ClearParams();
                                stGiEvrak.giEvrAnaYaziDsy = objs2[11].ToString();
                                stGiEvrak.blgnmsrname = objs2[3].ToString();
                                stGiEvrak.blgtitle = objs2[4].ToString();
                                stGiEvrak.blgphone = objs2[5].ToString();
                                stGiEvrak.blgmail = objs2[6].ToString();

                                stGiEvrak.ekler = objs2[16].ToString();
                                stGiEvrak.dagitim = objs2[0].ToString();
                                stGiEvrak.bilgi = objs2[1].ToString();

                                stGiEvrak.gEvrakIlgi = objs2[15].ToString();
                                stGiEvrak.gEvrakKonusu = objs2[12].ToString();
                                stGiEvrak.gituru = objs2[19].ToString();
                                stGiEvrak.onynamesurname1 = objs2[7].ToString();
                                stGiEvrak.onynamesurname2 = objs2[9].ToString();
                                stGiEvrak.onytitle1 = objs2[8].ToString();
                                stGiEvrak.onytitle2 = objs2[10].ToString();
                                stGiEvrak.onyekbilgi1 = objs2[28].ToString();
                                stGiEvrak.onyekbilgi2 = objs2[29].ToString();
                                if (objs2[22] != System.DBNull.Value)
                                    stGiEvrak.onay1tarih = System.Convert.ToDateTime(objs2[22]).ToString("dd.MM.yyyy").ToString();
                                else
                                    stGiEvrak.onay1tarih = "";

                                // The barcode is built from the two-digit year of column 13 and
                                // columns 24 and 25.
                                StcCls.getBarcodeForGidenEvrak(System.Convert.ToDateTime(objs2[13]).ToString("yy"), objs2[24].ToString(), objs2[25].ToString(), ref serialBarcodeTxt, ref serialBarcode64);
                                stGiEvrak.strbarValue = serialBarcodeTxt;
                                stGiEvrak.strbarImg64 = serialBarcode64;

                                // loadxFiles must succeed before any createHtmlFiles call; on
                                // failure the batch stops at this ID.
                                if (!stGiEvrak.loadxFiles())
                                {
                                    tmperr = (ix + 1).ToString() + "'nci Evrak: Evrak temel dosyaları yüklenemedi! ( Başlık/Evrak İçerik dosyası)";
                                    break;
                                }
                                if (dtAPrf != null && dtAPrf.Rows.Count > 0)
                                {
                                    aPrf = new ParafBlg[dtAPrf.Rows.Count];
                                    for (int px = 0; px < dtAPrf.Rows.Count; px++)
                                    {
                                        aPrf[px] = new ParafBlg();
                                        aPrf[px].adisoyadi = dtAPrf.Rows[px][0].ToString();
                                        aPrf[px].unvani = dtAPrf.Rows[px][1].ToString();
                                        aPrf[px].tarih = System.Convert.ToDateTime(dtAPrf.Rows[px][2]).ToString("dd.MM.yyyy").ToString();
                                    }
                                }
                                stGiEvrak.htmlParaf = aPrf;

                                DBA.ClearParams();
                                // Reserves the file ID for the approval copy. The file name is
                                // that ID, plus the SHA1 of the ID with a fixed suffix, plus
                                // ".ix"; for ID 812 it is "812" + hash + ".ix". A -1 result is
                                // screened out later, because the copy parameters are sent only
                                // for values above -1.
                                et = DBA.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.DataSet, 1);
                                anaEkID = et.ReturnVal;
                                fMD5OnayArr = anaEkID.ToString() + fscls.ixfx.Str2SHA1(anaEkID.ToString() + "<FILE_NAME_SALT>") + ".ix";

                                if (dt.Rows.Count == 1)
                                {
                                    stPgNox = dt.Rows[0][1].ToString();
                                    subeX = dt.Rows[0][3].ToString();
                                }

                                // The call with true builds the approval copy named fMD5OnayArr
                                // and uses the text without parameters; its size result is not
                                // kept.
                                stGiEvrak.createHtmlFiles(true, objs2[11].ToString(), stPgNox, subeX, System.Convert.ToDateTime(objs2[13]), objs2[17].ToString(), true, objs2[2].ToString(), fMD5OnayArr, htext_en, null);

                                bool zrt_err = false;

                                // For each destination row, a new file ID is reserved and a file
                                // is written with the signature text (only when signing). Its
                                // name, ID and size are then stored against the row ID in column 0
                                // through uGiden2Sube.
                                foreach (DataRow dr in dt.Rows)
                                {

                                    DBA.ClearParams();
                                    et = DBA.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.DataSet, 1);
                                    if (!et.NoError || et.ReturnVal == -1)
                                    {
                                        tmperr = (ix + 1).ToString() + "'nci Evrak: Dosya Referans Numarası alınamadı!";
                                        zrt_err = true;
                                        break;
                                    }
                                    AnaGEkID = et.ReturnVal;
                                    tmpFMD5 = AnaGEkID.ToString() + fscls.ixfx.Str2SHA1(AnaGEkID.ToString() + "<FILE_NAME_SALT>") + ".ix";
                                    fileSz = stGiEvrak.createHtmlFiles(false, tmpFMD5, dr[1].ToString(), dr[3].ToString(), System.Convert.ToDateTime(objs2[13]), objs2[17].ToString(), false, objs2[2].ToString(), "", ESignOn ? htext : "", null);

                                    DBA.ClearParams();
                                    DBA.NewParam("@gisbID", System.Convert.ToInt32(dr[0]));
                                    DBA.NewParam("@edosyaAdiMD5", tmpFMD5);
                                    DBA.NewParam("@edosyaID", AnaGEkID);
                                    DBA.NewParam("@edosyaSz", fileSz);
                                    DBA.ExcQuery("uGiden2Sube", SQLReturnType.TransactionOrNone, 1);
                                }

                                // The break inside the foreach only leaves that loop, so zrt_err
                                // carries the failure out to stop the per-ID loop as well.
                                if (zrt_err)
                                    break;

                                // With a reference record, its own barcode (columns 26 and 27),
                                // date, subject and page-end text are used. Its main file ID comes
                                // from column 21, and its file name and size are stored through
                                // ugiDosyaEkleri.
                                if (newref > 0)
                                {
                                    StcCls.getBarcodeForGidenEvrak(System.Convert.ToDateTime(objs2[13]).ToString("yy"), objs2[26].ToString(), objs2[27].ToString(), ref serialBarcodeTxt, ref serialBarcode64);
                                    stGiEvrak.strbarValue = serialBarcodeTxt;
                                    stGiEvrak.strbarImg64 = serialBarcode64;

                                    AnaGEkID = System.Convert.ToInt32(objs2[21]);

                                    tmpFMD5 = AnaGEkID.ToString() + fscls.ixfx.Str2SHA1(AnaGEkID.ToString() + "<FILE_NAME_SALT>") + ".ix";

                                    fileSz = -1;
                                    fileSz = stGiEvrak.createHtmlFiles(false, tmpFMD5, stPgNox, subeX, System.Convert.ToDateTime(objs2[14]), objs2[18].ToString(), true, objs2[23].ToString(), "", htext_en, null);

                                    DBA.ClearParams();
                                    DBA.NewParam("@ekID", AnaGEkID);
                                    DBA.NewParam("@dosyaAdiMD5", tmpFMD5);
                                    DBA.NewParam("@dosyaBoyut", fileSz);
                                    DBA.ExcQuery("ugiDosyaEkleri", SQLReturnType.TransactionOrNone, 1);

                                    foreach (DataRow dr in dt2.Rows)
                                    {
                                        DBA.ClearParams();
                                        et = DBA.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.DataSet, 1);
                                        if (!et.NoError || et.ReturnVal == -1)
                                        {
                                            tmperr = (ix + 1).ToString() + "'nci Evrak: Dosya Referans Numarası alınamadı!";
                                            zrt_err = true;
                                            break;
                                        }
                                        AnaGEkID = et.ReturnVal;
                                        tmpFMD5 = AnaGEkID.ToString() + fscls.ixfx.Str2SHA1(AnaGEkID.ToString() + "<FILE_NAME_SALT>") + ".ix";
                                        // htext is passed without a check here because it stays ""
                                        // unless signing was chosen, which matches the conditional
                                        // used for dt rows above.
                                        fileSz = stGiEvrak.createHtmlFiles(false, tmpFMD5, dr[1].ToString(), dr[3].ToString(), System.Convert.ToDateTime(objs2[14]), objs2[18].ToString(), false, objs2[23].ToString(), "", htext, null);

                                        DBA.ClearParams();
                                        DBA.NewParam("@gisbID", System.Convert.ToInt32(dr[0]));
                                        DBA.NewParam("@edosyaAdiMD5", tmpFMD5);
                                        DBA.NewParam("@edosyaID", AnaGEkID);
                                        DBA.NewParam("@edosyaSz", fileSz);
                                        DBA.ExcQuery("uGiden2Sube", SQLReturnType.TransactionOrNone, 1);
                                    }
                                    if (zrt_err)
                                        break;
                                }

                                // The record finalized and later signed is the newref record when
                                // one exists, and this ID otherwise; @giEvrakID2 always carries
                                // the original ID.
                                DBA.ClearParams();
                                if (newref > 0)
                                {
                                    DBA.NewParam("@giEvrakID", newref);
                                    esigndGiID = esigndGiID + newref.ToString() + ",";
                                }
                                else
                                {
                                    DBA.NewParam("@giEvrakID", id);
                                    esigndGiID = esigndGiID + id.ToString() + ",";
                                }
                                DBA.NewParam("@giEvrakID2", id);
                                DBA.NewParam("@usr_id", uinf.UserID);
                                if (anaEkID > -1)
                                {
                                    DBA.NewParam("@gxFileIDCopy", anaEkID);
                                    DBA.NewParam("@flmd5Copy", fMD5OnayArr);
                                    DBA.NewParam("@userIP", Request.UserHostAddress);
                                }
                                if (ESignOn) DBA.NewParam("@esig", true);
                                DBA.ExcQuery("igi2onay2x", SQLReturnType.DataSet, 1);
                            }
                        }
                    }
                }
                else
                {
                    tmperr = (ix + 1).ToString() + "'nci Evrak, dosya oluşturma aşamasına geçirilemedi. Evrak bilgileri okunamadı. Hata oluştu.";
                    break;
                }
            }
            // After the loop the button is disabled whether the loop failed or finished, so this
            // page cannot run the same batch twice.
            DBA.Dispose();
            if (tmperr != "")
            {
                btnTamam.Enabled = false;
                formstatus.Value = "1";
                lblerrr.Text = tmperr;
                return;
            }
            else
            {
                btnTamam.Enabled = false;
                if (ESignOn)
                {
                    string sescommand_0 = "";
                    // A trailing comma is removed from the ID list, so "12,15," becomes "12,15".
                    // The signing URL then carries that list together with a SHA hash built from
                    // the fixed "3" values, the list, the session ID and a constant.
                    if (esigndGiID.EndsWith(",")) esigndGiID = esigndGiID.Substring(0, esigndGiID.Length - 1);
                    sescommand_0 = "signxFiles.aspx?@=" + esigndGiID + "&@@=3&@@@=3&@@@@=" +
                        fscls.ixfx.Str2SHA("3" + esigndGiID + "3" + uinf.sesID + ";G*8;sX@_1");
                    // Without the popup setting the browser is redirected now; otherwise the URL
                    // goes into the hidden field windowHref1 with pop=1 and the response
                    // continues.
                    if (!uinf.digiSignPopupOn)
                    {
                        Response.Redirect(sescommand_0 + "&pop=0");
                        return;
                    }
                    windowHref1.Value = sescommand_0 + "&pop=1";
                }
                else
                    Response.Redirect("htmlfl/NoMessage2.htm");
            }
        }
    }
    /// <summary>
    /// Hides and clears the signature checkbox first, so it shows only when the checks below pass
    /// for the current selection.
    /// </summary>
    protected void drpOnayci_SelectedIndexChanged(object sender, EventArgs e)
    {
        chkDigitalSignature.Visible = false;
        chkDigitalSignature.Checked = false;

        int onayUsrID = -1;

        string uidGrp = drpOnayci.SelectedValue;
        string[] uidGrps = uidGrp.Split(';');
        if (uidGrps == null || uidGrps.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Onaycı kullanıcı bilgisi geçersiz! Değer bekleniyordu.";
            return;
        }
        else if (!int.TryParse(uidGrps[0], out onayUsrID))
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlemi onaylayacak kullanıcı bilgisi geçersiz!";
            return;
        }

        // The checkbox appears only when the user approves their own records (their own ID, or a
        // value of -100 or less) and signing is enabled for the user, for their login and in the
        // configuration. Its initial tick comes from digiCheck.
        if (onayUsrID == uinf.UserID || onayUsrID <= -100)
        {
            if (uinf.UsrESigOn && uinf.UsrLoginWithESign && StcCls.getWebConfigValue("SignatureOn") == "1")
            {
                chkDigitalSignature.Visible = true;
                chkDigitalSignature.Checked = uinf.digiCheck;
            }
        }
    }
}
