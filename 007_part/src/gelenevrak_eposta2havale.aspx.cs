/*
 * Turns a received e-mail record into an incoming-document record and, if asked, routes that
 * document to units or users. On the first load, Page_Load checks the user and the page rights,
 * checks the two query-string keys against a hash tied to the session, reads the mail header and
 * attachment list through stored procedures, and fills the form. The mail id and body id are kept
 * in ViewState-backed properties so they survive postbacks. btnkaydet_Click validates the grid and
 * the form, checks for a duplicate, reserves a reference id, copies the attachment files, inserts
 * the record and then writes either routing rows or one approver row. Every failure path sets
 * formstatus to "1" and puts the message in lblerrr.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using fscls;
using nsAlnovia;
using nsStcCls;
using nsUser;
using nsTmpTbl;

/// <summary>
/// The page implements IRequiresSessionState, so session state is loaded for every request,
/// including postbacks.
/// </summary>
public class gelenevrak_eposta2havale : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    #region controls
    protected Button btnxfocus;
    protected ScriptManager ScriptManager1;
    protected HiddenField idStatus;
    protected HiddenField idRemove;
    protected HiddenField idRemovekonu;
    protected HiddenField idRemoveusr;
    protected HiddenField idtxtusers;
    protected HiddenField idRecipients;
    protected HiddenField idkonusu;
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnkaydet;
    protected Button btnSpam;
    protected Button btnVazgec;
    protected DropDownList drpBirim;
    protected DropDownList drpOnayci;
    protected HtmlInputText txtusers;
    protected HtmlInputText txtRecipients;
    protected HtmlInputText txtkonusu;
    protected TextBox txtkonusu_ex;
    protected TextBox txtilgi;
    protected TextBox txtsbno;
    protected TextBox txtevrakno;
    protected Label txttarih;
    protected DropDownList txtgelissekli;
    protected DropDownList txtturu;
    protected TextBox txtKayiterisimno;
    protected TextBox txtekler;
    protected TextBox txtaciklama;
    protected TextBox txthavaleaciklama;
    protected DropDownList drpbilgiEdinme;
    protected TextBox txtguvenlikKdGecerlilik;
    protected DropDownList drpLanguages;
    protected DropDownList drparsivFormati;
    protected CheckBox chkKurumsal;
    protected CheckBox chktekifHaklariKanunu;
    protected DropDownList drpDefaultFile;
    protected HtmlGenericControl havaleDetaylari;
    protected Label lblInfo;
    protected GridView grdFiles;
    protected HtmlForm form1;
    #endregion

    #region get/set props
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    /// <summary>
    /// Returns -1 until Page_Load stores the mail's body id. btnkaydet_Click compares it with the
    /// selected drpDefaultFile value to decide whether the body goes into the document.
    /// </summary>
    private int BodyId {
        get {
            if (ViewState["BodyId"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["BodyId"]);
        }
        set { ViewState["BodyId"] = value; }
    }
    /// <summary>
    /// Parsed from the "@" query key only on the first load. It is kept in ViewState because
    /// postbacks skip the query checks but still need the id, for example in btnkaydet_Click,
    /// btnSpam_Click and grdFiles_RowDataBound. It returns -1 when not set.
    /// </summary>
    private int Eml2GelenId 
    {
        get {
            if (ViewState["Eml2GelenId"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["Eml2GelenId"]);
        }
        set { ViewState["Eml2GelenId"] = value; }
    }
    /// <summary>
    /// Holds the status code that Page_Load derives from cInboxMail1. It returns -1 when not set.
    /// </summary>
    private int ChkRec 
    {
        get {
            if (ViewState["ChkRec"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["ChkRec"]);
        }
        set { ViewState["ChkRec"] = value; }
    }
    /// <summary>
    /// Returns an empty string when not set. btnkaydet_Click splits this value on '.'.
    /// </summary>
    private string faxFileList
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
#region - pagePermissions

    /// <summary>
    /// Set at the start of every request in Page_Load, before any event handler runs. The handlers
    /// read UserID, sesID and sb_ID from it.
    /// </summary>
    UserInf uinf;
    PagePermission2User pp2u;
#endregion

    #region LoadEvents
    protected void Page_Load(object sender, EventArgs e)
    {
        
        // A null user sends the browser to ivldusr.aspx. Response.Redirect(string) ends the
        // response, so the code below never sees a null uinf.
        uinf = GetUserInf.GetUsrInf();
        if(uinf==null)
            Response.Redirect("ivldusr.aspx");
        
        
        PgScrt pgscrt = new PgScrt();
        // Rights are looked up under the name "gelenevrak.aspx", and both the enter right and the
        // insert right are required.
        pp2u = pgscrt.getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns)
            Response.Redirect("timeout.aspx?@=4");
        
        if (!IsPostBack)
        {
            
#region - keySet

        // The query string must hold exactly two keys, "@" and "@@". Any missing or extra key
        // redirects with code 6.
        string[] qsKeys = Request.QueryString.AllKeys;
        string evrKey = String.Empty;

        object[] maildetail = new object[6];
        

        if (qsKeys == null || qsKeys.Length != 2)
            Response.Redirect("timeout.aspx?@=6");


        // A missing or non-numeric "@" value throws inside the try, and the catch redirects with
        // code 7.
        try { this.Eml2GelenId = Convert.ToInt32(Request.QueryString["@"].ToString()); }
        catch { Response.Redirect("timeout.aspx?@=7"); }
        
        try { evrKey = Request.QueryString["@@"].ToString(); }
        catch { Response.Redirect("timeout.aspx?@=6"); }

        if (evrKey == "")
            Response.Redirect("timeout.aspx?@=6");

        // The "@@" key must equal the SHA string of the mail id, the session id and a fixed suffix
        // joined together. A link therefore only passes for the session value it was built with,
        // and changing the id in "@" breaks the match.
        if (ixfx.Str2SHA(this.Eml2GelenId.ToString() + uinf.sesID + "_eW1E?90*") != evrKey)
            Response.Redirect("timeout.aspx?@=5");
#endregion
            gdba gd = new gdba();
            try
            {
                ExType ext = new ExType();
                // The language list is filled before the mail status is known, so it is filled
                // even when the request is then redirected.
                gd.FillObj(ref drpLanguages, "sdocumentLanguages");
                
                gd.NewParam("@MailID", Eml2GelenId);
                // cInboxMail1 reports the mail's state. An error or -1 becomes status 8, -2
                // becomes 46, and any other value is kept as it is.
                ext = gd.ExcQuery("cInboxMail1", SQLReturnType.Ext);

                if (!ext.NoError || ext.ReturnVal == -1)
                    ChkRec = 8;
                else if (ext.ReturnVal == -2)
                    ChkRec = 46;
                else
                {
                    ChkRec = ext.ReturnVal;



                    // The unit and approver lists start with a prompt item. The value of each
                    // selected item is later split by StcCls.getIDs2 into two ids.
                    gd.FillObj(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, new NewSqlParam[2] 
                    { 
                        new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                        new NewSqlParam("@lstvkl", SqlDbType.Bit, 1)
                        
                    });
                    gd.FillObj(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                    gd.ClearParams();
                    gd.NewParam("@MailID", Eml2GelenId);
                    // Reads six columns in the order listed. The code below relies on the indices:
                    // 0 sender name, 1 subject, 2 delivery date, 3 folder, 4 body id, 5 sender
                    // address.
                    gd.GetValues("sInboxMail1", "FromDisplayName, Subjectx, DeliveryDate, Folderx, bodyId, FromAddress", ref maildetail);

                    if (maildetail != null && maildetail.Length == 6)
                    {
                            DataTable dt = new DataTable();
                            // With no body id, BodyId becomes -1 and no body choice is added to
                            // drpDefaultFile.
                            if (maildetail[4] != DBNull.Value) //BodyId
                            {
                                BodyId = Convert.ToInt32(maildetail[4]);
                                drpDefaultFile.Items.Add(new ListItem("E-Posta Gövdesi (BodyHTML.pdf)", BodyId.ToString()));
                            }
                            else
                            {
                                BodyId = -1;
                            }

                            
                            gd.ClearParams();

                            // The attachment rows are bound to the grid. A row is also offered as
                            // a default file only when column 3 equals "pdf" and column 4 is
                            // false; the item text comes from column 1 and its value from column
                            // 0.
                            gd.FillObj(ref dt, "sInboxMailFileAttach1", "", false, new NewSqlParam("@MailID", SqlDbType.Int, this.Eml2GelenId));
                            grdFiles.DataSource = dt;
                            grdFiles.DataBind();

                            foreach (DataRow var in dt.Rows)
                            {
                                if (var[3].ToString() == "pdf" && !Convert.ToBoolean(var[4]))
                                    drpDefaultFile.Items.Add(new ListItem(var[1].ToString(), var[0].ToString()));
                            }

                            dt.Dispose();
                    }
                    else
                        ChkRec = 8;

                }

            }
            finally
            {
                if (gd != null) gd.Dispose();
            }
            
            
            // Only statuses 1, 0 and -3 show the form; any other status goes to timeout.aspx with
            // the status as the "@" value. Status -3 shows the already-converted notice and the
            // routing details, and hides the save and spam buttons.
            if (ChkRec == 1 || ChkRec == 0 || ChkRec == -3)
            {
                

                if (ChkRec == -3)
                {
                    btnkaydet.Visible = false;
                    btnSpam.Visible = false;
                    havaleDetaylari.Visible = true;

                    lblInfo.Text = "E-Posta Gelen Evrak Olarak Dönüştürülmüş.";
                    lblInfo.Visible = true;

                }
                else
                {
                    // Reached only for statuses 1 and 0. The spam button is shown unless the
                    // folder column equals 1.
                    if (Convert.ToInt16(maildetail[3]) != 1)
                        btnSpam.Visible = true;
                    else
                        btnSpam.Visible = false;
                }
                txtevrakno.Text = "";
                // The delivery date is written as dd.MM.yyyy into a Label. On save it is read back
                // and parsed with DateTime.TryParse.
                txttarih.Text = Convert.ToDateTime(maildetail[2]).ToString("dd.MM.yyyy");

                txtkonusu.Value = "";
                idkonusu.Value = "";
                txtilgi.Text = "";
                // With an address present the source reads as "DisplayName( FromAddress )";
                // without one it is just the display name.
                if (maildetail[5].ToString() != "")
                    txtRecipients.Value = maildetail[0].ToString() + "( " + maildetail[5].ToString() + " )"; 
                else
                    txtRecipients.Value = maildetail[0].ToString();
                
                // The mail subject is copied into the description box, not into the subject field.
                txtaciklama.Text = maildetail[1].ToString();
                txtekler.Text = "";
                txtKayiterisimno.Text = "";

                // Index 1 is the first real unit after the prompt. The approver is preselected
                // only when the list holds the prompt plus exactly one real choice.
                if (drpBirim.Items.Count > 1) drpBirim.SelectedIndex = 1;
                if (drpOnayci.Items.Count == 2) drpOnayci.SelectedIndex = 1;

                // Called directly with null arguments, which the handler never reads. This sets
                // the picker scripts and reloads the approver list for the preselected unit.
                drpBirim_SelectedIndexChanged(null,null);
                this.txtusers.Focus();
            }
            else
                Response.Redirect("timeout.aspx?@=" + ChkRec.ToString());
        }
        
    }
    #endregion
    #region - DbEvents
    /// <summary>
    /// Steps run in this order: grid checks and per-file updates, text cleanup, form validation,
    /// duplicate check, reference id, file copy, insert, then routing. The file-name updates are
    /// written per row before the form is validated, so a later failure leaves them in the
    /// database.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        ExType ext;
        gdba gd = new gdba();
        
        int retVal = -1;
        string err = String.Empty;
        DateTime dtx;
        int kalemId = -1;
        int usr2 = -1;
        int kalemIdx = -1;
        int vkl = 0;
        int konuId = -1;
        string[] faxFileArray = faxFileList.Split('.');
        bool BodyPDFFound;
        BodyPDFFound = false;

        // IndexOf is a plain substring test on the config string. When the selected document type
        // occurs in it, the information-access choice is forced to "1".
        if (StcCls.getWebConfigValue("ge_etur_oto_kilitle").IndexOf(txtturu.SelectedValue) >= 0)
            drpbilgiEdinme.SelectedValue = "1";

        if (grdFiles.Rows != null)
        {
            DataTable mailFiles = new DataTable();
            gd.ClearParams();
            // The attachment list is reloaded from the database so each grid row's hidden id can
            // be matched against this mail. A posted id that is not in the list stops the save.
            gd.FillObj(ref mailFiles, "sInboxMailFileAttach1", "", false, new NewSqlParam("@MailID", SqlDbType.Int, this.Eml2GelenId));

            foreach (GridViewRow row in grdFiles.Rows)
            {
                TextBox tFN = row.Cells[1].FindControl("txtFileName") as TextBox;

                int inMId = Convert.ToInt32((row.Cells[0].FindControl("flId") as HiddenField).Value);

                bool mailFile = false;
                if (mailFiles != null)
                {
                    foreach (DataRow fr in mailFiles.Rows)
                    {
                        if (fr[0].ToString() == inMId.ToString())
                        {
                            mailFile = true;
                            break;
                        }
                    }
                }

                if (!mailFile)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Ekli dosya bilgileri e-posta kaydı ile uyuşmuyor.";
                    if (mailFiles != null) mailFiles.Dispose();
                    gd.Dispose();
                    return;
                }
                string InFileName = (row.Cells[1].FindControl("txtFileName") as TextBox).Text.Trim();
                string fExpl = (row.Cells[2].FindControl("txtFileExplain") as TextBox).Text.Trim();

                // The body is counted as included when its row is named BodyHTML.pdf, has a
                // disabled name box and is checked.
                if(tFN.Text == "BodyHTML.pdf" && tFN.Enabled==false 
                    && ((row.Cells[0].FindControl("chkAdd") as CheckBox).Checked == true) )
                    BodyPDFFound = true;

                
                // A name needs at least 4 characters and a dot, and the part from the last dot to
                // the end may be at most 20 characters. Example: "a.pdf" has length 5 and its last
                // dot at 1, and 5-1=4 passes; "abcd" fails because it has no dot.
                if (InFileName.Length < 4 || InFileName.LastIndexOf(".") == -1 || (InFileName.Length - InFileName.LastIndexOf(".") > 20))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Ekli dosya adlarını kontrol ediniz. Dosya adları en az 4 hane olmalı ve uzantı içermeli.";
                    if (mailFiles != null) mailFiles.Dispose();
                    gd.Dispose();
                    return;
                }

                gd.ClearParams();
                gd.NewParam("@DetailId", inMId);
                gd.NewParam("@FileExplain1", fExpl);
                gd.NewParam("@FileNamex1", InFileName);
                // Each row's name and explanation are saved at once with uInboxMailFileAttach,
                // before the remaining rows and the form are checked.
                gd.ExcQuery("uInboxMailFileAttach",  0, 1);
            }

            if (mailFiles != null) mailFiles.Dispose();
        }
        else
        {
            // Reached only when grdFiles.Rows is null. This path returns without disposing gd.
            formstatus.Value = "1";
            lblerrr.Text = "Dosya eki bekleniyordu";
            return;
        }

        // Choosing the body as the default file also includes the body, even if its grid row was
        // left unchecked.
        if (drpDefaultFile.SelectedValue == BodyId.ToString() && BodyPDFFound == false)
            BodyPDFFound = true;

        // Single quotes become spaces and the text is trimmed. This happens before validation, so
        // the empty-field checks below see the cleaned values.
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
        txtKayiterisimno.Text = txtKayiterisimno.Text.Replace('\'', ' ').Trim();

        // An empty extended subject takes the file-plan text.
        if (txtkonusu_ex.Text == "") txtkonusu_ex.Text = txtkonusu.Value;

        // Each dropdown value carries two ids. The approver value fills usr2 and vkl, and the unit
        // value fills kalemId and kalemIdx.
        StcCls.getIDs2(drpOnayci.SelectedValue, ref usr2, ref vkl, -1, false);
        StcCls.getIDs2(drpBirim.SelectedValue, ref kalemId, ref kalemIdx, -1, false);
        // idtxtusers holds the ids and txtusers the display names, both separated by ';', and the
        // two counts must match. The routing loop skips the last segment, so "A;B;" gives three
        // parts and two entries.
        string[] tmpUsr2 = idtxtusers.Value.Split(';');
        string[] tmpUsr = txtusers.Value.Split(';');



        if (tmpUsr2 == null || tmpUsr == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }

        if (tmpUsr.Length != tmpUsr2.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }

        if (faxFileArray == null || faxFileArray.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Fax dosya eki bulunamadı ! ";
            return;
        }
        
        


        // Messages are gathered as lines ending in <br> so that all of them show at once.
        if (!Int32.TryParse(idkonusu.Value, out konuId)) err += "Dosya Planı geçersiz<br>";
        if (konuId < 1) err += "Dosya Planı belirtilmemiş<br>";
        
        if (!StcCls.chkEvrakKayitDosyaPlaniOK(idkonusu.Value)) err += "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz.<br>";
        


        // The access number is optional, but when given it must be at least 10 characters long.
        if (txtKayiterisimno.Text != "" && txtKayiterisimno.Text.Length < 10 ) err += "Kayıt erişim numarası en az 10 haneli değer içermeli<br>";

        if (usr2 < 1) err += "Onaycı kullanıcı geçersiz<br>";
        if (kalemId == -1 || kalemIdx == -1) err += "Çıkış birimi seçiniz<br>";

        // The date must parse and must not be later than today. dtx is the parsed value that the
        // insert uses.
        if (!System.DateTime.TryParse(txttarih.Text, out dtx)) err += "Evrak tarihi geçersiz<br>";
        else if (Convert.ToDateTime(txttarih.Text) > System.DateTime.Today.Date) err += "Evrak tarihi, sistem tarihinden büyük olamaz<br>";

        if (txtRecipients.Value == string.Empty) err += "*Evrak'ın geldiği yer<br>";
        // The document number is required unless the type is "4".
        if (txtturu.SelectedValue != "4" && txtevrakno.Text == string.Empty) err += "*Evrak No<br>";
        if (txttarih.Text == string.Empty) err += "*Evrak Tarihi<br>";
        if (this.txtkonusu.Value == string.Empty) err += "*Evrak Dosya Planı<br>";

        if (err != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = err;
            return;
        }

        // A non-numeric or empty source id is stored as 0.
        int recUsrId = 0;
        try
        {
            recUsrId = Convert.ToInt32(this.idRecipients.Value);
        }
        catch
        {
            recUsrId = 0;
        }

        gd.ClearParams();
        gd.NewParam("@SVAL", this.txtRecipients.Value);
        // When the call succeeds with a non-null ReturnVal2, that value replaces the source text
        // used by the duplicate check and the insert.
        ext = gd.ExcQuery("getTreeValFrmTxt", SQLReturnType.Ext2, 200);
        if (ext.NoError && ext.ReturnVal2 != null)
            this.txtRecipients.Value = ext.ReturnVal2.ToString();

        gd.ClearParams();
        gd.NewParam("@gyer", this.txtRecipients.Value);
        gd.NewParam("@konusu", this.txtkonusu.Value);
        gd.NewParam("@evrakno", txtevrakno.Text);
        gd.NewParam("@gtarih", dtx);
        gd.NewParam("@kalemId", kalemId);
        // Duplicate check on source, subject, number, date and unit. -1 or an error aborts, above
        // 0 means the record already exists, and 0 continues.
        ext = gd.ExcQuery("cGelenEvrak", SQLReturnType.Ext);

        if (!ext.NoError || ext.ReturnVal == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Gelen evrak kayıt kontrol başarısız!";
            gd.Dispose();
            return;
        }

        if (ext.ReturnVal > 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Gelen evrak kaydı tanımlı!";
            gd.Dispose();
            return;    
        }
         
        gd.ClearParams();
        // The reference id reserved here becomes @geEvrakID for the insert and for every routing
        // call.
        ext = gd.ExcQuery("getRef_GelenEvrak", SQLReturnType.Ext);
        if (!ext.NoError || ext.ReturnVal == -1)
        {
            gd.Dispose();
            formstatus.Value = "1";
            lblerrr.Text = "Gelen Evrak Referans Numarası alınamadı! (e:gref)";
            return;
        }
        
        retVal = ext.ReturnVal;

        DataTable dt = new DataTable();
        string srcDir = StcCls.getWebConfigValue("EmlDir");
        string dstDir = StcCls.getWebConfigValue("EDir");
        bool cfErr = false;

        gd.ClearParams();
        // Column 0 is the file name and column 1 flags the body file. The body is copied only when
        // BodyPDFFound is true, while other files are always copied and overwrite existing copies.
        // The directory values are joined to the name directly, with no separator added.
        gd.FillObj(ref dt, "sInboxMailFileAttach1x", "", false, new NewSqlParam[1] { new NewSqlParam("@MailID", SqlDbType.Int, Eml2GelenId) });
        
        if (dt == null || dt.Rows.Count == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Dosya eklerine ulaşılamadı!";
            gd.Dispose();
            return;
        }
        
        foreach (DataRow var in dt.Rows)
        {
            try
            {

                if (Convert.ToBoolean(var[1])) //body file
                {
                    if (BodyPDFFound)
                        File.Copy(srcDir + var[0].ToString(), dstDir + var[0].ToString(), true);                        
                }
                else
                    File.Copy(srcDir + var[0].ToString(), dstDir + var[0].ToString(), true);
            }
            catch
            {
                // The first failed copy stops the loop; files copied before it stay in the target
                // directory.
                cfErr = true;
                break;
            }
        }
        
        if (cfErr)
        {
            formstatus.Value = "1";
            lblerrr.Text = "E-Posta dosya ekleri kopyalanamadı !";
            gd.Dispose();
            return;
        }

        // The insert parameters come from the cleaned form values plus the mail and body
        // selection. @guvenlikKdGecerlilik is added only when StcCls.checkDate2 accepts the text;
        // otherwise it is left out.
        gd.ClearParams();
        gd.NewParam("@geEvrakID", retVal);
        gd.NewParam("@sube_ID", kalemId);
        gd.NewParam("@gEvrakNo", txtevrakno.Text);
        gd.NewParam("@sbno", txtsbno.Text);
        gd.NewParam("@gEvrakTarihi", dtx);
        gd.NewParam("@gYer", this.txtRecipients.Value);
        gd.NewParam("@gYerID", recUsrId);
        gd.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue));
        gd.NewParam("@gEvrakKonusu", txtkonusu.Value);
        gd.NewParam("@konuID", konuId);
        gd.NewParam("@gEvrakIlgi", txtilgi.Text);
        gd.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue));
        gd.NewParam("@ekler", txtekler.Text);
        gd.NewParam("@aciklama", txtaciklama.Text);
        gd.NewParam("@pibar", "");

        gd.NewParam("@usr_id", uinf.UserID);
        gd.NewParam("@onayUsr2", vkl);
        gd.NewParam("@cikisBrm2", kalemIdx);
        gd.NewParam("@sd_erisim_no", txtKayiterisimno.Text);
        gd.NewParam("@userIP", Request.UserHostAddress);

        gd.NewParam("@MailID", Eml2GelenId);
        gd.NewParam("@MailBodyID", Convert.ToInt32(drpDefaultFile.SelectedValue));
        gd.NewParam("@IncludeMailBody", BodyPDFFound);
        gd.NewParam("@kurumsal", chkKurumsal.Checked);
        gd.NewParam("@doclangId", Convert.ToInt16(drpLanguages.SelectedValue));
        gd.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue));

        if (StcCls.checkDate2(txtguvenlikKdGecerlilik.Text))
            gd.NewParam("@guvenlikKdGecerlilik", Convert.ToDateTime(txtguvenlikKdGecerlilik.Text));

        gd.NewParam("@arsivFormati", Convert.ToInt16(drparsivFormati.SelectedValue));
        gd.NewParam("@tekifHaklariKanunu", chktekifHaklariKanunu.Checked);
        gd.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text);

        // iGelenEvrak codes -1 to -6 each map to a message and stop the save. Any other return
        // value continues.
        ext = gd.ExcQuery("iGelenEvrak", SQLReturnType.Ext);

        if (!ext.NoError || ext.ReturnVal == -1)
        {
            formstatus.Value = "1"; 
            gd.Dispose();
            lblerrr.Text = "Gelen Evrak Kaydı Yapılamadı! (e:ig)";
            return;
        }

        if (ext.ReturnVal == -2)
        {
            formstatus.Value = "1";
            gd.Dispose();
            lblerrr.Text = "Vekalet yaptığınız kullanıcı adına yeni gelen evrak oluşturma yetkiniz yok!";
            return;
        }

        if (ext.ReturnVal == -3)
        {
            formstatus.Value = "1";
            gd.Dispose(); 
            lblerrr.Text = "Dönüştürmek istediğiniz gelen evrak kaydının durumu uygun değil.";
            return;
        }

        if (ext.ReturnVal == -4)
        {
            formstatus.Value = "1";
            gd.Dispose(); 
            lblerrr.Text = "Seçtiğiniz konu tanımsız !";
            return;
        }

        if (ext.ReturnVal == -5)
        {
            formstatus.Value = "1";
            gd.Dispose();
            lblerrr.Text = "E-Posta kaydı dönüştürülemedi. Geçerli bir e-posta kaydı seçiniz.";
            return;
        }

        if (ext.ReturnVal == -6)
        {
            formstatus.Value = "1";
            gd.Dispose();
            lblerrr.Text = "E-Posta kaydı dönüştürülemedi. Gövde için seçtiğiniz dosya tipi geçersiz.";
            return;
        }


        // A length above 1 means at least one entry before the trailing segment; for example "X;"
        // splits into 2 parts. Without routing entries, csbyetkili records the approver instead.
        if (tmpUsr.Length > 1 )
        {
            gd.ClearParams();
            gd.NewParam("@geEvrakID", retVal);
            gd.NewParam("@BrmID", kalemId);
            gd.NewParam("@EkleyenUsrID", uinf.UserID);
            gd.NewParam("@OnayUsrID", usr2);
            gd.NewParam("@aciklama", this.txthavaleaciklama.Text);
            gd.NewParam("@vklusr", vkl);
            // ext is overwritten here, so the ReturnVal passed as @gehid1 below comes from
            // igeHavale and not from the insert.
            ext = gd.ExcQuery("igeHavale", SQLReturnType.Ext);


            if (!ext.NoError || ext.ReturnVal == -1)
            {
                formstatus.Value = "1"; gd.Dispose();
                lblerrr.Text = "Havale kayıt işlemi başarısız!";
                return;
            }

            for (int i = 0; i < (tmpUsr.Length - 1); i++)
            {
                int h_Id = -1;
                bool OtherBrm = false;

                string[] sndSmsEmailVal = new string[3];
                object[] userGsmMail = new object[3];

                // Empty id entries are skipped. A leading '+' marks a unit id and sends HavaleUsr
                // false, so "+12" gives unit 12; a bare number such as "34" is a user id and sends
                // HavaleUsr true.
                if (tmpUsr2[i].Trim() != string.Empty)
                {
                    // StcCls.SmsEposta receives the display name. When its entry 0 or 1 is "1",
                    // the user's name, phone and mail are read, but only for user entries.
                    sndSmsEmailVal = StcCls.SmsEposta(tmpUsr[i].TrimStart(), "");

                    if (tmpUsr2[i][0] == '+') //birim
                    {
                        OtherBrm = false;
                        h_Id = Convert.ToInt32(tmpUsr2[i].Substring(1));

                    }
                    else
                    {
                        OtherBrm = true;
                        h_Id = Convert.ToInt32(tmpUsr2[i]);

                        if (sndSmsEmailVal[0] == "1" || sndSmsEmailVal[1] == "1")
                        {
                            gd.ClearParams();
                            gd.NewParam("@urid", h_Id);
                            gd.GetValues("getUserGsm", "namesurname, gsm, mail", ref userGsmMail);
                        }

                    }

                    // userGsmMail starts with three null entries. It passes through
                    // StcCls.checkObjStrArray with length 3 before entries 1 and 2 are read, even
                    // when no lookup ran.
                    StcCls.checkObjStrArray(ref userGsmMail, 3);

                    gd.ClearParams();
                    gd.NewParam("@gehid1", ext.ReturnVal); //evr_his_id
                    gd.NewParam("@geEvrakID", retVal);
                    gd.NewParam("@havaleID", h_Id);
                    gd.NewParam("@HavaleUsr", OtherBrm);
                    gd.NewParam("@sndSms", userGsmMail[1].ToString().Trim());
                    gd.NewParam("@sndEml", userGsmMail[2].ToString().Trim());

                    // @otp is sent as 2 only when the current user is also the chosen approver.
                    if (uinf.UserID == usr2)
                        gd.NewParam("@otp", 2);


                    gd.NewParam("@EkleyenUsrID", uinf.UserID);
                    // The result of igeHavaleUsr is not checked, so the loop continues whatever
                    // each call returns.
                    gd.ExcQuery("igeHavaleUsr", 0, 1);
                }
            }
        }
        else
        {
            gd.ClearParams();

            gd.NewParam("@usrid", uinf.UserID);
            gd.NewParam("@sb_ID", uinf.sb_ID);
            gd.NewParam("@geEvrakID", retVal);
            gd.NewParam("@onyUsrId", usr2);
            gd.NewParam("@vklusr", vkl);
            // The result of csbyetkili is not checked before the success redirect.
            gd.ExcQuery("csbyetkili", 0, 1);

        }

       
        gd.Dispose();

        Response.Redirect("htmlfl/NoMessage2.htm");

    }

    /// <summary>
    /// Splits the unit value into brm and uid and treats -1 as 0. It then rewrites the picker
    /// scripts and reloads the approver list for the chosen unit's user, or for the current user
    /// when uid is not positive.
    /// </summary>
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        
        int brm = 0;
        int uid = 0;
        StcCls.getIDs2(this.drpBirim.SelectedValue, ref brm, ref uid, -1, false);
        if (brm == -1) brm = 0;

        // In the format string, {0} takes the encoded user id and {1} the encoded unit id; with no
        // user, {0} is left empty.
        string pfx = "sPicker(3,this,'{0}',null,null,'{1}')";


        if (uid > 0)
        {
            txtRecipients.Attributes["onclick"] = string.Format(pfx, StcCls.e_vcx(uid.ToString()), StcCls.e_vcx(brm.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this,'" + StcCls.e_vcx(uid.ToString()) + "');";
        }
        else
        {
            txtRecipients.Attributes["onclick"] = string.Format(pfx, "", StcCls.e_vcx(brm.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this);"; 
        }

        if (brm > 0)
        {
            using (gdba gd = new gdba())
            {
                if (uid > 0) 
                    gd.FillObj(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uid));
                else
                    gd.FillObj(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));


            }

            // As in Page_Load, the approver is preselected only when there is exactly one real
            // choice.
            if (drpOnayci.Items.Count == 2) drpOnayci.SelectedIndex = 1;
            
        }
        else
        {
            drpOnayci.Items.Clear();
            // With no unit selected, the list is reduced to the prompt item with value "-1;0".
            drpOnayci.Items.Add(new ListItem("Kullanıcı seçiniz", "-1;0"));
        }

    }

    /// <summary>
    /// Sends the mail id, the user and the client IP to uInboxMail1. -1 or an error reports
    /// failure, 0 reports that no record was found, and any other value leaves the page.
    /// </summary>
    protected void btnSpam_Click(object sender, EventArgs e)
    {
        using (gdba gd = new gdba())
        {
            gd.NewParam("@MailID", Eml2GelenId);
            gd.NewParam("@usrid", uinf.UserID);
            gd.NewParam("@userIP", Request.UserHostAddress);
            ExType ety = gd.ExcQuery("uInboxMail1", SQLReturnType.Ext);

            if (!ety.NoError || ety.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt iptal işlemi başarısız.";
            }
            else if (ety.ReturnVal == 0)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt bulunamadı.";
            }
            else
            {
                idStatus.Value = "";
                Response.Redirect("htmlfl/NoMessage2.htm");
            }
        }
    }
    #endregion

    /// <summary>
    /// Leaves the page without writing anything.
    /// </summary>
    protected void btnVazgec_Click(object sender, EventArgs e)
    {
        Response.Redirect("htmlfl/NoMessage2.htm");
    }

    /// <summary>
    /// Wires the view and download icons of each data row to the file script that
    /// StcCls.ppareFileScript builds from code 9, the mail id, the row's file id and the session
    /// id.
    /// </summary>
    protected void grdFiles_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            int lDetID = Convert.ToInt32((e.Row.Cells[0].FindControl("flId") as HiddenField).Value);
            var FlView=(e.Row.Cells[3].FindControl("flView") as Image );
           
            var FlDownload=(e.Row.Cells[4].FindControl("flDownload") as Image);
                
            
            string ppare = StcCls.ppareFileScript((short)9, Eml2GelenId, lDetID, uinf.sesID);
            
            // The view variant inserts "ex=1&" right after "ashx?". For example "x.ashx?a=1"
            // becomes "x.ashx?ex=1&a=1"; a script without "ashx?" is left unchanged.
            FlView.Attributes.Add("onclick", ppare.Replace("ashx?", "ashx?ex=1&"));
            
            FlDownload.Attributes.Add("onclick", ppare);

            

        }
    }
}
