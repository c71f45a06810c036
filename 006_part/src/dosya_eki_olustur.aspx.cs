/*
 * Creates an attachment, recorded as a PDF, for a document group from the rich text editor's
 * content. The first load reads a group id, a unit key and a hash from the query string, stores
 * the group id and the kalem id derived from the key in ViewState, and lists the templates for
 * that kalem. btnEkle_Click can save the content as a user template, then takes a new attachment
 * id from the database and builds the stored file name from it. It writes the encoded content to
 * the EDir folder through SaveFile and records the attachment row with igxDosyaEkleri. The
 * template-save choice is remembered between visits in a cookie.
 */
#pragma warning disable 1591

using System;
using System.IO;
using System.Text;

/// <summary>
/// dosya_eki_olustur class.
/// </summary>
public class dosya_eki_olustur : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    private nsUser.UserInf uinf;
    
    /// <summary>
    /// btnxfocus control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnxfocus;
    
    /// <summary>
    /// ScriptManager1 control.
    /// </summary>
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    /// <summary>
    /// Profile property.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected global::System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    
    /// <summary>
    /// formstatus control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    
    /// <summary>
    /// iOkay control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField iOkay;
    
    /// <summary>
    /// drpBirim control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField drpBirim;
    
    /// <summary>
    /// lblerrr control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    /// <summary>
    /// btnEkle control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnEkle;
    
    /// <summary>
    /// txtDosyaAdi control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtDosyaAdi;
    
    /// <summary>
    /// txtAciklama control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtAciklama;
    
    /// <summary>
    /// drpEStil control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpEStil;
    
    /// <summary>
    /// chkSablonKaydet control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkSablonKaydet;
    
    /// <summary>
    /// FCKeditor1 control.
    /// </summary>
    protected global::CKEditor.NET.CKEditorControl FCKeditor1;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Document group id from "@": 0 when nothing is stored, and -1 when the query string could not
    /// be parsed.
    /// </summary>
    private int FileGrpID {
        get {
            if (ViewState["grpID"] == null) {
                return 0;
            }
            return Convert.ToInt32(ViewState["grpID"]);
        }
        set {
            ViewState["grpID"] = value;
        }
    }
    
    /// <summary>
    /// kalem id that getIDs2 derives from the "@@" key; it selects which templates are offered.
    /// </summary>
    private int sbID {
        get {
            if (ViewState["sbID"] == null) {
                return -1;
            }
            return Convert.ToInt32(ViewState["sbID"]);
        }
        set {
            ViewState["sbID"] = value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        if (!IsPostBack) {
            try {
                // When the cookie is missing, the indexer returns null and the .Value access
                // throws; the empty catch leaves the checkbox unchecked. Only the value "1" checks
                // it.
                if (Request.Cookies["edys_chkSablonKaydet"].Value != null && Request.Cookies["edys_chkSablonKaydet"].Value == "1") {
                    chkSablonKaydet.Checked = true;
                }
            } catch {
            }
            // Only a query string of exactly three keys runs the hash check and fills the template
            // list; any other first load does neither.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 3) {
                int kalemId = 0;
                int birimId = 0;
                string hash = "";
                string birimKey = "";
                try {
                    FileGrpID = Convert.ToInt32(Request.QueryString["@"]);
                    birimKey = Request.QueryString["@@"].ToString();
                    hash = Request.QueryString["@@@"].ToString();
                    nsStcCls.StcCls.getIDs2(birimKey, ref kalemId, ref birimId, -1, false);
                } catch (Exception) {
                    FileGrpID = -1;
                    hash = "";
                    kalemId = -1;
                }
                sbID = kalemId;
                // The raw "@@" key is kept in the drpBirim hidden field and posted back with the
                // form.
                drpBirim.Value = birimKey;
                // The hash covers only the group id, the session id and a fixed text; the unit key
                // is not part of it.
                if (fscls.ixfx.Str2SHA(FileGrpID.ToString() + uinf.sesID + "6;Z?-p0") != hash) {
                    Response.Redirect("timeout.aspx?@=5");
                }
                using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                    nsAlnovia.NewSqlParam[] templateParams = new nsAlnovia.NewSqlParam[1];
                    templateParams[0] = new nsAlnovia.NewSqlParam("@kalem_id", System.Data.SqlDbType.Int, sbID);
                    db.FillObj<global::System.Web.UI.WebControls.DropDownList>(ref drpEStil, "sEvrakSablonlari4", "(Şablon Uygulama)", false, templateParams);
                }
            }
        }
    }
    
    /// <summary>
    /// Writes FileData to a new file and reports success. FileMode.CreateNew throws when the file
    /// already exists, so an existing file is never overwritten. Open failures are logged as (1)
    /// and write failures as (2), and either one returns false.
    /// </summary>
    private bool SaveFile(ref byte[] FileData, string fileName) {
        FileStream stream;
        try {
            stream = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write);
        } catch (Exception ex) {
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Yeni giden evrak dosya kaydı yapılamadı (1)", ex.Message, nsAlnovia.ExRecordType.Error);
            return false;
        }
        try {
            stream.Write(FileData, 0, FileData.Length);
        } catch (Exception ex) {
            stream.Close();
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Yeni giden evrak dosya kaydı yapılamadı (2)", ex.Message, nsAlnovia.ExRecordType.Error);
            return false;
        }
        stream.Close();
        return true;
    }
    
    protected void btnEkle_Click(object sender, EventArgs e) {
        int ekId = -1;
        try {
            // Remembers the template-save checkbox for 90 days; the empty catch lets a cookie
            // failure pass without stopping the save.
            global::System.Web.HttpCookie cookie = new global::System.Web.HttpCookie("edys_chkSablonKaydet", chkSablonKaydet.Checked ? "1" : "0");
            cookie.Expires = DateTime.Now.AddDays(90);
            Response.Cookies.Add(cookie);
        } catch {
        }
        // An empty name becomes "Ek Dosya", which is also used as the template name if one is
        // saved.
        if (txtDosyaAdi.Text == "") {
            txtDosyaAdi.Text = "Ek Dosya";
        }
        if (chkSablonKaydet.Checked) {
            using (AutoComplete autoComplete = new AutoComplete()) {
                autoComplete.save2usertemplate(txtDosyaAdi.Text, FCKeditor1.Text, drpEStil.SelectedValue);
            }
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            // The procedure's return value is the new attachment id, used for both the file name
            // and the database row.
            nsAlnovia.ExType refResult = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.ReturnValue, 1);
            ekId = refResult.ReturnVal;
        }
        // The stored name is the id, then Str2SHA1 of the id with a fixed text, then ".ix"; for id
        // 57 it starts with "57" and ends with ".ix".
        string storedName = ekId.ToString() + fscls.ixfx.Str2SHA1(ekId.ToString() + "<ATTACHMENT_FILE_SALT>") + ".ix";
        // The file name is appended with no separator, so the EDir setting must end with one.
        string directory = nsStcCls.StcCls.getWebConfigValue("EDir");
        // An empty editor is replaced by a non-breaking space, so there is always content to
        // convert and write.
        if (FCKeditor1.Text == "") {
            FCKeditor1.Text = "&nbsp;";
        }
        // The HTML is encoded with code page 28599; characters that code page cannot hold are
        // substituted in the bytes, and the string rebuilt from them for the PDF carries the same
        // substitutions.
        byte[] data = Encoding.GetEncoding(28599).GetBytes(FCKeditor1.Text);
        // Template value "-1" means no template: the HTML is turned into PDF bytes, encoded in
        // place by ixe and written. With a template, the encoded HTML bytes are written first, and
        // the stored name is then handed to createHtmlFiles along with the chosen template.
        if (drpEStil.SelectedValue == "-1") {
            string html = Encoding.GetEncoding(28599).GetString(data);
            createGiEvrak1 pdfCreator = new createGiEvrak1();
            data = pdfCreator.html2Pdf(html, 10, 10, 10, 10, 0, false, 0, "");
            fscls.ixfx.ixe(ref data);
            if (!SaveFile(ref data, directory + storedName)) {
                formstatus.Value = "1";
                lblerrr.Text = "Yazı gövdesi kayıt edilemedi!";
                return;
            }
        } else {
            fscls.ixfx.ixe(ref data);
            if (!SaveFile(ref data, directory + storedName)) {
                formstatus.Value = "1";
                lblerrr.Text = "Yazı gövdesi kayıt edilemedi!";
                return;
            }
            createGiEvrak1 evrak = new createGiEvrak1();
            evrak.giEvrAnaYaziDsy = storedName;
            evrak.blgnmsrname = uinf.NameSurname;
            evrak.blgtitle = uinf.UTitle;
            evrak.blgphone = "";
            evrak.blgmail = "";
            evrak.ekler = "";
            evrak.dagitim = "";
            evrak.bilgi = "";
            evrak.gEvrakIlgi = "";
            evrak.gEvrakKonusu = "";
            evrak.gituru = "";
            evrak.onynamesurname1 = "";
            evrak.onynamesurname2 = "";
            evrak.onytitle1 = "";
            evrak.onytitle2 = "";
            evrak.onay1tarih = "";
            evrak.strbarImg64 = "";
            // loadxFiles must succeed before createHtmlFiles runs; on failure the message is
            // shown, and the file already written gets no database row.
            if (!evrak.loadxFiles()) {
                formstatus.Value = "1";
                lblerrr.Text = "Evrak temel dosyaları yüklenemedi!";
                return;
            }
            evrak.createHtmlFiles(true, storedName, "", "", DateTime.Today, "", false, drpEStil.SelectedValue, null, "", null);
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@svtp", 1, "");
            db.NewParam("@ekID", ekId, "");
            db.NewParam("@gxEvrakID", FileGrpID, "");
            // Both paths record the file as ".pdf" with extension "pdf", and the size is the
            // length of data as it was passed to SaveFile.
            db.NewParam("@dosyaAdi", txtDosyaAdi.Text + ".pdf", "");
            db.NewParam("@dosyaAciklama", txtAciklama.Text, "");
            db.NewParam("@dosyaUzanti", "pdf", "");
            db.NewParam("@dosyaBoyut", data.Length, "");
            db.NewParam("@dosyaAdiMD5", storedName, "");
            db.NewParam("@dosyaHtml", false, "");
            db.NewParam("@usrID", uinf.UserID, "");
            db.NewParam("@userIP", Request.UserHostAddress, "");
            if (!db.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType.NoReturn, 1).NoError) {
                formstatus.Value = "1";
                lblerrr.Text = "Dosya kayıt işlemi başarısız !";
            } else {
                // iOkay "1" reports success to the page; a failed insert sets formstatus and the
                // error text instead.
                iOkay.Value = "1";
            }
        }
    }
}

#pragma warning restore 1591
