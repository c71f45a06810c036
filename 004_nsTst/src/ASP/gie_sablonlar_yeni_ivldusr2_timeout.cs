/*
 * Serves a template editing page and two message pages. gie_sablonlar_yeni creates, edits or
 * copies one row of sEvrakSablonlari and stores two HTML bodies next to it on disk. The row id
 * lives in ViewState as recid, and the two files are named after that id under the folder given by
 * the giStl setting. Page_Load picks new, edit or copy mode from the query string and fills the
 * form; the Kaydet handler validates, inserts or updates the row, then writes both files, and the
 * other two buttons set recid to -1 so the next save inserts. timeout turns the code in its "@"
 * query value into a message in Label1, with a database lookup for code 33, and ivldusr2 has no
 * server-side logic.
 */
namespace ASP {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    public partial class gie_sablonlar_yeni : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        /// <summary>
        /// User information loaded at the start of Page_Load on every request; the click handlers
        /// read UserID and sb_ID from it, and they can rely on it because the page life cycle runs
        /// Page_Load before any button event.
        /// </summary>
        nsUser.UserInf uinf;
        
        /// <summary>
        /// Permissions of the current user for gie_sablonlar.aspx, not for this page; only idEnter
        /// and idIns are consulted, and only in Page_Load.
        /// </summary>
        nsTmpTbl.PagePermission2User pp2u;
        
        protected System.Web.UI.WebControls.Button btnxfocus;
        
        /// <summary>
        /// The handlers here write only "1" to this field, and they do it on each path that also
        /// puts an error message into lblerrr.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField formstatus;
        
        /// <summary>
        /// Literal that carries validation and save errors as HTML, which is why several messages
        /// are joined with &lt;br&gt;; Page_Load empties it on every request, so a message shows
        /// only for the postback that produced it.
        /// </summary>
        protected System.Web.UI.WebControls.Literal lblerrr;
        
        protected System.Web.UI.WebControls.Button btnkaydet;
        
        /// <summary>
        /// Visible only while recid names a saved row: in edit and copy mode and after a successful
        /// insert. It is hidden again by whichever reset handler sets recid back to -1.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnkopyala;
        
        /// <summary>
        /// Handled by btnkaydetyeni_Click, which resets the form to a blank record inside the same
        /// page, keeping the query string the page was opened with.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnkaydetyeni;
        
        protected System.Web.UI.WebControls.Button btnbody;
        
        protected System.Web.UI.WebControls.Button btnFooter;
        
        /// <summary>
        /// Branch list. Its items come from sEvrakSablonlariSube in edit and copy mode, and from
        /// sUsers2Dep4 in new mode and after either reset button. btnkaydet_Click treats the value
        /// "-1" as no choice.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList drpsb_id;
        
        protected System.Web.UI.WebControls.TextBox txtevraksekli;
        
        /// <summary>
        /// The four Bosluk boxes and txtSayfaSonuYukseklik hold integers as text. New-record mode
        /// and btnkaydetyeni_Click put 40 in each Bosluk box and 75 in the height box, and
        /// btnkaydet_Click rejects any value that fails checkInt.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtSolBosluk;
        
        protected System.Web.UI.WebControls.TextBox txtSagBosluk;
        
        protected System.Web.UI.WebControls.TextBox txtUstBosluk;
        
        protected System.Web.UI.WebControls.TextBox txtAltBosluk;
        
        protected System.Web.UI.WebControls.TextBox txtSayfaSonuYukseklik;
        
        protected System.Web.UI.WebControls.CheckBox chkSayfaSonuGosterPDF;
        
        protected System.Web.UI.WebControls.CheckBox chkvarsayilan;
        
        /// <summary>
        /// Holds the HTML kept in the file named recid + ".html". It is read and written with the
        /// same code page 28599, so load and save agree on how the file's characters are encoded.
        /// </summary>
        protected CKEditor.NET.CKEditorControl FCKeditor1;
        
        /// <summary>
        /// Holds the HTML kept in the file named recid + "_footer.html". It is handled like
        /// FCKeditor1, but with its own file and its own error message when saving.
        /// </summary>
        protected CKEditor.NET.CKEditorControl FCKeditor2;
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// Id of the sEvrakSablonlari row on the form, kept in ViewState so it survives postbacks.
        /// The value -1 means no saved row, and it makes btnkaydet_Click insert instead of update.
        /// </summary>
        private int recid {
            get {
                // A missing ViewState entry, as on a first request before Page_Load assigns one,
                // reads as -1, the same as no saved row.
                if ((this.ViewState["recid"] == null)) {
                    return -1;
                }
                // ViewState holds the int written by the setter, and this converts it back; a
                // stored 57 returns 57.
                return System.Convert.ToInt32(this.ViewState["recid"]);
            }
            set {
                this.ViewState["recid"] = value;
            }
        }

        /// <summary>
        /// Runs on every request. It loads the user and checks page permissions first, redirecting
        /// away when either fails, and fills the form only on the first request. The number of
        /// query string keys selects the mode: one key opens record "@" for editing after a
        /// database permission check, and two keys open record "@" as a copy source after checking
        /// "@@" against Str2SHA. Any other count starts a blank record with default values.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            // Get user information
            this.uinf = nsUser.GetUserInf.GetUsrInf();
            // Response.Redirect with only a URL ends the response, so the permission lookup below
            // is not reached with a null uinf.
            if ((this.uinf == null)) {
                Response.Redirect("ivldusr.aspx");
            }
            // Rights are taken from gie_sablonlar.aspx, so this page shares that page's
            // permissions. The user needs both idEnter and idIns; lacking either goes to
            // timeout.aspx with code 4, which timeout maps to its no-right-to-enter message.
            this.pp2u = new nsUser.PgScrt().getPagePermissions("gie_sablonlar.aspx", this.uinf.UserID, this.uinf.usrGropPermsId);
            if (((this.pp2u.idEnter == false) 
                        || (this.pp2u.idIns == false))) {
                Response.Redirect("timeout.aspx?@=4");
            }
            // Cleared on every request, postbacks included, so an error from an earlier save does
            // not remain when the form is posted again.
            this.lblerrr.Text = "";
            // Mode selection and form filling happen only on the first request. On postbacks the
            // controls keep their posted values and recid comes back from ViewState.
            if ((this.IsPostBack == false)) {
                // Parametre Sorgula
                string[] K = Request.QueryString.AllKeys;
                // Default Values
                this.recid = -1;
                // Düzelt modu
                if (((K != null) 
                            && (K.Length == 1))) {
                    // Any single key selects this branch, but only the "@" value is read. A value
                    // that does not convert to an integer throws and sends the user to
                    // timeout2.aspx with code 7.
                    try {
                        this.recid = System.Convert.ToInt32(Request.QueryString["@"]);
                    }
                    catch {
                        Response.Redirect("timeout2.aspx?@=7");
                    }
                    // An existing row is being edited, so copying it is offered from the start.
                    this.btnkopyala.Visible = true;
                    // Varolan kayıt bilgileri getiriliyor
                    nsAlnovia.gdba dbi = new nsAlnovia.gdba();
                    // Receives the nine columns listed in the GetValues call below, in that order.
                    object[] rv = new object[9];
                    nsAlnovia.NewSqlParam[] newp = new nsAlnovia.NewSqlParam[] {
                            new nsAlnovia.NewSqlParam("@stil_id", System.Data.SqlDbType.Int, this.recid)};
                    // The branch list is filled before the stored sb_id from rv[1] is selected,
                    // because SelectedValue can only pick an item the list already holds. The
                    // query gets the template id as @stil_id.
                    dbi.FillObj(ref this.drpsb_id, "sEvrakSablonlariSube", "Birim seçiniz", false, newp);
                    dbi.NewParam("@usrid", this.uinf.UserID);
                    dbi.NewParam("@stilid", this.recid);
                    // cStilEditPerms answers for this user and template. A failed call or -1 goes
                    // to timeout2.aspx code 8, 1 lets editing continue, and any other value goes
                    // to code 4. Each redirect path disposes the connection itself, because
                    // Redirect ends the request before the later Dispose would run.
                    nsAlnovia.ExType ext = dbi.ExcQuery("cStilEditPerms", nsAlnovia.SQLReturnType.single, 1);
                    if (((ext.NoError == false) 
                                || (ext.ReturnVal == -1))) {
                        dbi.Dispose();
                        Response.Redirect("timeout2.aspx?@=8");
                    }
                    // yetki yok
                    else if ((ext.ReturnVal != 1)) {
                        dbi.Dispose();
                        Response.Redirect("timeout2.aspx?@=4");
                    }
                    // Drops @usrid and @stilid, so the read below sends only @rid.
                    dbi.ClearParams();
                    dbi.NewParam("@rid", this.recid);
                    // Reads the row whose id is @rid. The order of this column list fixes the
                    // meaning of each rv index, so any change here must be matched in the
                    // assignments below.
                    dbi.GetValues("sEvrakSablonlari", "evraksekli, sb_id, varsayilan, SayfaSonuGosterPDF, SayfaSonuYukseklik, SolBosluk, SagBosluk, UstBosluk, AltBosluk", ref rv, nsAlnovia.SQLObjectType.table);
                    dbi.Dispose();
                    // A missing array, or one of a different length, counts as an unreadable
                    // record and goes to code 8.
                    if (((rv == null) 
                                || (rv.Length != 9))) {
                        Response.Redirect("timeout2.aspx?@=8");
                    }
                    else {
                        this.txtevraksekli.Text = rv[0].ToString();
                        this.drpsb_id.SelectedValue = rv[1].ToString();
                        // The two check boxes take varsayilan and SayfaSonuGosterPDF through
                        // Convert.ToBoolean.
                        this.chkvarsayilan.Checked = System.Convert.ToBoolean(rv[2]);
                        this.chkSayfaSonuGosterPDF.Checked = System.Convert.ToBoolean(rv[3]);
                        // Numbers go through Convert.ToInt32 before ToString, so a stored 40 shows
                        // as "40" whatever numeric type the column returns.
                        this.txtSayfaSonuYukseklik.Text = System.Convert.ToInt32(rv[4]).ToString();
                        this.txtSolBosluk.Text = System.Convert.ToInt32(rv[5]).ToString();
                        this.txtSagBosluk.Text = System.Convert.ToInt32(rv[6]).ToString();
                        this.txtUstBosluk.Text = System.Convert.ToInt32(rv[7]).ToString();
                        this.txtAltBosluk.Text = System.Convert.ToInt32(rv[8]).ToString();
                        // stil dosyası oku
                        string sty = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + ".html"));
                        // veri2
                        string sty2 = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + "_footer.html"));
                        // Each file name is the giStl setting with the id appended directly, so
                        // the setting must end in a path separator. For recid 57 the names are
                        // giStl + "57.html" and giStl + "57_footer.html".
                        if ((System.IO.File.Exists(sty) == true)) {
                            // Decodes the whole file with code page 28599, the same code page the
                            // writes in btnkaydet_Click use.
                            this.FCKeditor1.Text = System.IO.File.ReadAllText(sty, System.Text.Encoding.GetEncoding(28599));
                        }
                        else {
                            // A missing file does not stop editing. The editor shows a marker text
                            // instead, and a later save writes whatever the editor then holds, the
                            // marker included.
                            this.FCKeditor1.Text = "#Dosya bulunamadı !";
                        }
                        if ((System.IO.File.Exists(sty2) == true)) {
                            this.FCKeditor2.Text = System.IO.File.ReadAllText(sty2, System.Text.Encoding.GetEncoding(28599));
                        }
                        else {
                            this.FCKeditor2.Text = "#Dosya bulunamadı !";
                        }
                    }
                }
                else {
                    // Two keys select the copy branch, which reads "@" as the record id and "@@"
                    // as a check value.
                    if (((K != null) 
                                && (K.Length == 2))) {
                        string passkey = "";
                        try {
                            // Failures in this branch go to timeout.aspx rather than
                            // timeout2.aspx; code 7 again means the id did not convert.
                            this.recid = System.Convert.ToInt32(Request.QueryString["@"].ToString());
                        }
                        catch {
                            Response.Redirect("timeout.aspx?@=7");
                        }
                        // @@ parametresi doğrulanıyor
                        try {
                            // ToString on a missing "@@" throws, and the catch below turns that
                            // into code 6, the same code used for an empty value.
                            passkey = Request.QueryString["@@"].ToString();
                            if ((passkey == "")) {
                                Response.Redirect("timeout.aspx?@=6");
                            }
                            int x = this.recid;
                            // The expected value is Str2SHA of the id, the user's sesID and the
                            // fixed suffix "_Ux*" joined together; for record 57 the input is "57"
                            // + sesID + "_Ux*". Because sesID is part of the input, a link matches
                            // only for a user whose sesID gives the same value. A mismatch goes to
                            // code 5.
                            if ((fscls.ixfx.Str2SHA((x.ToString() + (this.uinf.sesID + "_Ux*"))) != passkey)) {
                                Response.Redirect("timeout.aspx?@=5");
                            }
                        }
                        catch {
                            Response.Redirect("timeout.aspx?@=6");
                        }
                        // No cStilEditPerms call is made in this branch; the "@@" comparison above
                        // is the per-record test before the row is read.
                        this.btnkopyala.Visible = true;
                        // Kopyala modu aktif ediliyor
                        // Varolan kayıt bilgileri getiriliyor
                        nsAlnovia.gdba dbi = new nsAlnovia.gdba();
                        object[] rv = new object[9];
                        nsAlnovia.NewSqlParam[] newp = new nsAlnovia.NewSqlParam[] {
                                new nsAlnovia.NewSqlParam("@stil_id", System.Data.SqlDbType.Int, this.recid)};
                        dbi.FillObj(ref this.drpsb_id, "sEvrakSablonlariSube", "Birim seçiniz", false, newp);
                        // Preselects the user's own sb_ID when the list has more than one item,
                        // but the stored sb_id from rv[1] replaces it once the row is read below.
                        if ((this.drpsb_id.Items.Count > 1)) {
                            this.drpsb_id.SelectedValue = this.uinf.sb_ID.ToString();
                        }
                        dbi.NewParam("@rid", this.recid);
                        dbi.GetValues("sEvrakSablonlari", "evraksekli, sb_id, varsayilan, SayfaSonuGosterPDF, SayfaSonuYukseklik, SolBosluk, SagBosluk, UstBosluk, AltBosluk", ref rv, nsAlnovia.SQLObjectType.table);
                        dbi.Dispose();
                        // Same length check as in edit mode, but redirecting to timeout.aspx with
                        // code 8.
                        if (((rv == null) 
                                    || (rv.Length != 9))) {
                            Response.Redirect("timeout.aspx?@=8");
                        }
                        else {
                            // The form is filled the same way as in edit mode, and recid keeps the
                            // loaded id. Kaydet therefore updates this same row unless Kopyala is
                            // pressed first to set recid to -1.
                            this.txtevraksekli.Text = rv[0].ToString();
                            this.drpsb_id.SelectedValue = rv[1].ToString();
                            this.chkvarsayilan.Checked = System.Convert.ToBoolean(rv[2]);
                            this.chkSayfaSonuGosterPDF.Checked = System.Convert.ToBoolean(rv[3]);
                            this.txtSayfaSonuYukseklik.Text = System.Convert.ToInt32(rv[4]).ToString();
                            this.txtSolBosluk.Text = System.Convert.ToInt32(rv[5]).ToString();
                            this.txtSagBosluk.Text = System.Convert.ToInt32(rv[6]).ToString();
                            this.txtUstBosluk.Text = System.Convert.ToInt32(rv[7]).ToString();
                            this.txtAltBosluk.Text = System.Convert.ToInt32(rv[8]).ToString();
                            // stil dosyası oku
                            string sty = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + ".html"));
                            // veri2
                            string sty2 = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + "_footer.html"));
                            // Both HTML files load as in edit mode, and each falls back to the
                            // marker text when its file is absent.
                            if ((System.IO.File.Exists(sty) == true)) {
                                this.FCKeditor1.Text = System.IO.File.ReadAllText(sty, System.Text.Encoding.GetEncoding(28599));
                            }
                            else {
                                this.FCKeditor1.Text = "#Dosya bulunamadı !";
                            }
                            if ((System.IO.File.Exists(sty2) == true)) {
                                this.FCKeditor2.Text = System.IO.File.ReadAllText(sty2, System.Text.Encoding.GetEncoding(28599));
                            }
                            else {
                                this.FCKeditor2.Text = "#Dosya bulunamadı !";
                            }
                        }
                    }
                    else {
                        // Yeni kayıt modu
                        nsAlnovia.gdba dbi = new nsAlnovia.gdba();
                        // New-record branch, taken for any key count other than one or two,
                        // including a bare URL with no query string.
                        try {
                            nsAlnovia.NewSqlParam[] newp = new nsAlnovia.NewSqlParam[] {
                                    new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, this.uinf.UserID),
                                    new nsAlnovia.NewSqlParam("@kalemIdmi", System.Data.SqlDbType.Bit, false)};
                            // sUsers2Dep4 lists the branches for @urid with @kalemIdmi false. The
                            // same call with the same parameters appears in both reset handlers,
                            // so the list looks the same after a reset.
                            dbi.FillObj(ref this.drpsb_id, "sUsers2Dep4", "Birim seçiniz", false, newp);
                            // Preselection here needs only one item in the list, whereas copy mode
                            // needs more than one.
                            if ((this.drpsb_id.Items.Count > 0)) {
                                this.drpsb_id.SelectedValue = this.uinf.sb_ID.ToString();
                            }
                        }
                        finally {
                            // The finally block disposes the connection even when FillObj throws.
                            if ((dbi != null)) {
                                ((System.IDisposable)(dbi)).Dispose();
                            }
                        }
                        // Defaults for a new template: 40 in each Bosluk box, 75 for the
                        // page-break height, and the PDF page-break box checked.
                        // btnkaydetyeni_Click applies the same values.
                        this.txtAltBosluk.Text = "40";
                        this.txtUstBosluk.Text = "40";
                        this.txtSolBosluk.Text = "40";
                        this.txtSagBosluk.Text = "40";
                        this.txtSayfaSonuYukseklik.Text = "75";
                        this.chkSayfaSonuGosterPDF.Checked = true;
                        // Keeps the first save of a new template on the insert path.
                        this.recid = -1;
                    }
                }
                // Runs in all three modes, so the cursor starts in the description box.
                this.txtevraksekli.Focus();
            }
        }
        
        /// <summary>
        /// Switches the form to a fresh record during a postback. recid becomes -1, both editors
        /// are emptied and the numeric boxes get the new-record defaults, while txtevraksekli and
        /// chkvarsayilan keep their contents. The branch list is reloaded from sUsers2Dep4, so
        /// choices loaded for an existing template are replaced by the user's own branches.
        /// </summary>
        protected void btnkaydetyeni_Click(object sender, System.EventArgs e) {
            this.recid = -1;
            this.btnkopyala.Visible = false;
            this.txtevraksekli.Focus();
            this.FCKeditor1.Text = "";
            this.FCKeditor2.Text = "";
            this.txtAltBosluk.Text = "40";
            this.txtUstBosluk.Text = "40";
            this.txtSolBosluk.Text = "40";
            this.txtSagBosluk.Text = "40";
            this.txtSayfaSonuYukseklik.Text = "75";
            this.chkSayfaSonuGosterPDF.Checked = true;
            // reset drop down
            using (nsAlnovia.gdba dbi = new nsAlnovia.gdba()) {
                nsAlnovia.NewSqlParam[] newp = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, this.uinf.UserID),
                        new nsAlnovia.NewSqlParam("@kalemIdmi", System.Data.SqlDbType.Bit, false)};
                dbi.FillObj(ref this.drpsb_id, "sUsers2Dep4", "Birim seçiniz", false, newp);
                // Preselects the user's sb_ID whenever the list has any item.
                if ((this.drpsb_id.Items.Count > 0)) {
                    this.drpsb_id.SelectedValue = this.uinf.sb_ID.ToString();
                }
            }
        }
        
        /// <summary>
        /// Validates the form, then inserts the row when recid is -1 or updates it for any other
        /// recid, in both cases through a stored procedure, and finally writes both editors to
        /// their files. Messages build up in m: validation errors are collected together, a
        /// database error returns before any file is written, and file errors are logged and shown
        /// but leave the saved row in place.
        /// </summary>
        protected void btnkaydet_Click(object sender, System.EventArgs e) {
            string m = "";
            // The trimmed text is written back into the box, so a description of spaces only
            // becomes empty and fails the next check.
            this.txtevraksekli.Text = this.txtevraksekli.Text.Trim();
            if ((this.txtevraksekli.Text == "")) {
                m += "Açıklama giriniz<br>";
            }
            // "-1" is the value this code treats as no branch chosen.
            if ((this.drpsb_id.SelectedValue == "-1")) {
                m += "Birim seçiniz<br>";
            }
            // Each failed check adds its own line. For example, an empty description plus "abc" in
            // txtSolBosluk gives m = "Açıklama giriniz<br>Sol boşluk geçersiz<br>".
            if ((nsStcCls.StcCls.checkInt(this.txtSolBosluk.Text) == false)) {
                m += "Sol boşluk geçersiz<br>";
            }
            if ((nsStcCls.StcCls.checkInt(this.txtSagBosluk.Text) == false)) {
                m += "Sağ boşluk geçersiz<br>";
            }
            if ((nsStcCls.StcCls.checkInt(this.txtUstBosluk.Text) == false)) {
                m += "Üst boşluk geçersiz<br>";
            }
            if ((nsStcCls.StcCls.checkInt(this.txtAltBosluk.Text) == false)) {
                m += "Alt boşluk geçersiz<br>";
            }
            if ((nsStcCls.StcCls.checkInt(this.txtSayfaSonuYukseklik.Text) == false)) {
                m += "Sayfa sonu yüksekliği geçersiz<br>";
            }
            // Any validation message stops here, so the Convert.ToInt32 calls below only see text
            // that passed checkInt and a branch value other than "-1".
            if ((m != "")) {
                this.lblerrr.Text = m;
                this.formstatus.Value = "1";
                return;
            }
            if ((this.recid == -1)) {
                using (nsAlnovia.gdba dbi = new nsAlnovia.gdba()) {
                    dbi.NewParam("@evraksekli", this.txtevraksekli.Text);
                    dbi.NewParam("@sb_id", System.Convert.ToInt32(this.drpsb_id.SelectedValue));
                    dbi.NewParam("@varsayilan", this.chkvarsayilan.Checked);
                    dbi.NewParam("@SayfaSonuGosterPDF", this.chkSayfaSonuGosterPDF.Checked);
                    dbi.NewParam("@SayfaSonuYukseklik", System.Convert.ToInt32(this.txtSayfaSonuYukseklik.Text));
                    dbi.NewParam("@SolBosluk", System.Convert.ToInt32(this.txtSolBosluk.Text));
                    dbi.NewParam("@SagBosluk", System.Convert.ToInt32(this.txtSagBosluk.Text));
                    dbi.NewParam("@UstBosluk", System.Convert.ToInt32(this.txtUstBosluk.Text));
                    dbi.NewParam("@AltBosluk", System.Convert.ToInt32(this.txtAltBosluk.Text));
                    // iEvrakSablonlari returns one value: a failed call or -1 is a general
                    // failure, -2 gives the already-defined message, -3 gives the branch-not-found
                    // message, and any other value is taken as the new row id.
                    nsAlnovia.ExType ext = dbi.ExcQuery("iEvrakSablonlari", nsAlnovia.SQLReturnType.single, 1);
                    if (((ext.NoError == false) 
                                || (ext.ReturnVal == -1))) {
                        m = "Kayıt işlemi başarısız !";
                    }
                    else {
                        if ((ext.ReturnVal == -2)) {
                            m = "Kayıt tanımlı !";
                        }
                        else {
                            if ((ext.ReturnVal == -3)) {
                                m = "Birim bulunamadı !";
                            }
                            else {
                                // Storing the new id sends later saves from this form down the
                                // update path, names the files written below, and makes Kopyala
                                // available.
                                this.recid = ext.ReturnVal;
                                this.btnkopyala.Visible = true;
                            }
                        }
                    }
                }
                // A database failure returns before the files are touched, so nothing is written
                // under an id the insert did not produce.
                if ((m != "")) {
                    this.lblerrr.Text = m;
                    this.formstatus.Value = "1";
                    return;
                }
                // Header -- File Save
                string sty = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + ".html"));
                // Footer -- File Save
                string sty2 = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + "_footer.html"));
                // The files are written only after the row exists, and their names use its id. For
                // a new id of 57 the editors go to giStl + "57.html" and giStl + "57_footer.html",
                // and File.WriteAllText replaces any file already there.
                try {
                    System.IO.File.WriteAllText(sty, this.FCKeditor1.Text, System.Text.Encoding.GetEncoding(28599));
                }
                catch (System.Exception ex) {
                    // A failed write is recorded through WriteExc at gFatal level with the
                    // exception message, and the user sees an error, but the database row stays
                    // saved.
                    nsAlnovia.DbaException.WriteExc("giden_sablon_yeni_1", -1, "Dosya kaydı yapılamadı!", ex.Message, nsAlnovia.ExRecordType.gFatal);
                    this.lblerrr.Text = "Üst alan dosya kaydı yapılamadı !";
                    this.formstatus.Value = "1";
                }
                try {
                    // Runs even if the first write failed. If both fail, the footer message
                    // replaces the header message in lblerrr, since each catch assigns rather than
                    // appends.
                    System.IO.File.WriteAllText(sty2, this.FCKeditor2.Text, System.Text.Encoding.GetEncoding(28599));
                }
                catch (System.Exception ex) {
                    nsAlnovia.DbaException.WriteExc("giden_sablon_yeni_2", -1, "Dosya kaydı yapılamadı!", ex.Message, nsAlnovia.ExRecordType.gFatal);
                    this.lblerrr.Text = "Sayfa sonu alan dosya kaydı yapılamadı !";
                    this.formstatus.Value = "1";
                }
            }
            else {
                // Update path for an existing id: the same nine values plus @stil_id go to
                // uEvrakSablonlari.
                using (nsAlnovia.gdba dbi = new nsAlnovia.gdba()) {
                    dbi.NewParam("@stil_id", this.recid);
                    dbi.NewParam("@evraksekli", this.txtevraksekli.Text);
                    dbi.NewParam("@sb_id", System.Convert.ToInt32(this.drpsb_id.SelectedValue));
                    dbi.NewParam("@varsayilan", this.chkvarsayilan.Checked);
                    dbi.NewParam("@SayfaSonuGosterPDF", this.chkSayfaSonuGosterPDF.Checked);
                    dbi.NewParam("@SayfaSonuYukseklik", System.Convert.ToInt32(this.txtSayfaSonuYukseklik.Text));
                    dbi.NewParam("@SolBosluk", System.Convert.ToInt32(this.txtSolBosluk.Text));
                    dbi.NewParam("@SagBosluk", System.Convert.ToInt32(this.txtSagBosluk.Text));
                    dbi.NewParam("@UstBosluk", System.Convert.ToInt32(this.txtUstBosluk.Text));
                    dbi.NewParam("@AltBosluk", System.Convert.ToInt32(this.txtAltBosluk.Text));
                    // -1 and -2 mean the same as on insert. -3 gives the message that the record
                    // was not found, possibly deleted or moved to another branch. Any other value
                    // counts as success, and recid stays unchanged.
                    nsAlnovia.ExType ext = dbi.ExcQuery("uEvrakSablonlari", nsAlnovia.SQLReturnType.single, 1);
                    if (((ext.NoError == false) 
                                || (ext.ReturnVal == -1))) {
                        m = "Kayıt işlemi başarısız !";
                    }
                    else {
                        if ((ext.ReturnVal == -2)) {
                            m = "Kayıt tanımlı !";
                        }
                        else {
                            if ((ext.ReturnVal == -3)) {
                                m = "Kayıt bulunamadı. Kayıt silinmiş olabilir veya birim seçimini değiştirmiş olabilirsiniz !";
                            }
                        }
                    }
                }
                // Files are rewritten only after a successful update.
                if ((m != "")) {
                    this.lblerrr.Text = m;
                    this.formstatus.Value = "1";
                    return;
                }
                // Header -- File Save
                string sty = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + ".html"));
                // Footer -- File Save
                string sty2 = (nsStcCls.StcCls.getWebConfigValue("giStl") + (this.recid.ToString() + "_footer.html"));
                // Overwrites the two files named after the unchanged recid, with the same logging
                // and messages as the insert path.
                try {
                    System.IO.File.WriteAllText(sty, this.FCKeditor1.Text, System.Text.Encoding.GetEncoding(28599));
                }
                catch (System.Exception ex) {
                    nsAlnovia.DbaException.WriteExc("giden_sablon_yeni_1", -1, "Dosya kaydı yapılamadı!", ex.Message, nsAlnovia.ExRecordType.gFatal);
                    this.lblerrr.Text = "Üst alan dosya kaydı yapılamadı !";
                    this.formstatus.Value = "1";
                }
                try {
                    System.IO.File.WriteAllText(sty2, this.FCKeditor2.Text, System.Text.Encoding.GetEncoding(28599));
                }
                catch (System.Exception ex) {
                    nsAlnovia.DbaException.WriteExc("giden_sablon_yeni_2", -1, "Dosya kaydı yapılamadı!", ex.Message, nsAlnovia.ExRecordType.gFatal);
                    this.lblerrr.Text = "Sayfa sonu alan dosya kaydı yapılamadı !";
                    this.formstatus.Value = "1";
                }
            }
        }
        
        /// <summary>
        /// Turns the loaded template into the start of a new one. recid becomes -1 and the
        /// description is emptied, but both editors, the numeric boxes and the check boxes keep
        /// their values. The next Kaydet therefore inserts a new row and writes copies of the HTML
        /// under the new id. The branch list is reloaded with the user's own branches, as in
        /// new-record mode.
        /// </summary>
        protected void btnkopyala_Click(object sender, System.EventArgs e) {
            this.recid = -1;
            this.txtevraksekli.Text = "";
            this.txtevraksekli.Focus();
            // Hidden because recid no longer names a saved row; a successful insert shows it
            // again.
            this.btnkopyala.Visible = false;
            // reset drop down
            using (nsAlnovia.gdba dbi = new nsAlnovia.gdba()) {
                nsAlnovia.NewSqlParam[] newp = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, this.uinf.UserID),
                        new nsAlnovia.NewSqlParam("@kalemIdmi", System.Data.SqlDbType.Bit, false)};
                dbi.FillObj(ref this.drpsb_id, "sUsers2Dep4", "Birim seçiniz", false, newp);
                if ((this.drpsb_id.Items.Count > 0)) {
                    this.drpsb_id.SelectedValue = this.uinf.sb_ID.ToString();
                }
            }
        }
    }
}
namespace ASP {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    public partial class ivldusr2 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Does nothing on the server; unlike timeout, this page renders without first checking for
        /// user information.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
        }
    }
}
namespace ASP {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    public partial class timeout : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        
        /// <summary>
        /// Receives the single message chosen from the "@" query value; each path through Page_Load
        /// sets it, unless the request has already been redirected to logout.aspx.
        /// </summary>
        protected System.Web.UI.WebControls.Label Label1;
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// Requires user information, then maps the "@" query value to a message by exact string
        /// comparison. Codes 1 to 9, 15 to 34, 36 to 46 and the text codes LOFF and IPNA each have
        /// their own text, and code 33 builds its text from two more query values and a database
        /// lookup. Any other value gives the undefined-error text, and a request without "@" shows
        /// "?".
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            // A request without user information goes to logout.aspx, and Redirect ends the
            // response, so no message is built.
            if ((nsUser.GetUserInf.GetUsrInf() == null)) {
                Response.Redirect("logout.aspx");
            }
            // Values are compared as strings, so "04" or " 4" do not match "4" and fall through to
            // the undefined-error text.
            if ((Request.QueryString["@"] != null)) {
                if ((Request.QueryString["@"].ToString() == "1")) {
                    this.Label1.Text = "geçersiz kullanıcı. işlem zaman aşımına uğradı. uygulmayı sonlandırınız ve yeniden giriş yapınız";
                }
                else {
                    if ((Request.QueryString["@"].ToString() == "2")) {
                        this.Label1.Text = "kullanıcı bilgileri dönüştürülemedi(!)";
                    }
                    else {
                        if ((Request.QueryString["@"].ToString() == "3")) {
                            this.Label1.Text = "kullanıcı yetki bilgileri okunamadı(!)";
                        }
                        else {
                            if ((Request.QueryString["@"].ToString() == "4")) {
                                this.Label1.Text = "sayfaya girme yetkiniz yok(!)";
                            }
                            else {
                                if ((Request.QueryString["@"].ToString() == "5")) {
                                    this.Label1.Text = "parametreler için doğrulama hatalı (!)";
                                }
                                else {
                                    if ((Request.QueryString["@"].ToString() == "6")) {
                                        this.Label1.Text = "parametreler okunamadı (!)";
                                    }
                                    else {
                                        if ((Request.QueryString["@"].ToString() == "7")) {
                                            this.Label1.Text = "parametre geçerli tipe dönüştürülemedi. Parametre hatalı(!)";
                                        }
                                        else {
                                            if ((Request.QueryString["@"].ToString() == "8")) {
                                                this.Label1.Text = "Kayıt bilgileri okunamadı!";
                                            }
                                            else {
                                                if ((Request.QueryString["@"].ToString() == "9")) {
                                                    this.Label1.Text = "ViewState nesnesi okunamadı!";
                                                }
                                                else {
                                                    if ((Request.QueryString["@"].ToString() == "15")) {
                                                        this.Label1.Text = "Görmeye çalıştığınız evrak için yetkiniz yetersiz!";
                                                    }
                                                    else {
                                                        if ((Request.QueryString["@"].ToString() == "16")) {
                                                            this.Label1.Text = "Şube tanımlarına erişilemedi!";
                                                        }
                                                        else {
                                                            if ((Request.QueryString["@"].ToString() == "17")) {
                                                                this.Label1.Text = "Beklenmeyen değer dönüşü![NULL]";
                                                            }
                                                            else {
                                                                if ((Request.QueryString["@"].ToString() == "18")) {
                                                                    this.Label1.Text = "Referans numarası alınamadı !";
                                                                }
                                                                else {
                                                                    if ((Request.QueryString["@"].ToString() == "19")) {
                                                                        this.Label1.Text = "Seçtiğiniz Evrak işlem görmüş. Tekrar işlem yapılamaz !";
                                                                    }
                                                                    else {
                                                                        if ((Request.QueryString["@"].ToString() == "20")) {
                                                                            this.Label1.Text = "Duyuruya erişilemez ! Duyuru iptal edilmiş !";
                                                                        }
                                                                        else {
                                                                            if ((Request.QueryString["@"].ToString() == "21")) {
                                                                                this.Label1.Text = "Kayıt onaydan geçmiş. Tekrar onaylanamaz / düzeltilemez !";
                                                                            }
                                                                            else {
                                                                                if ((Request.QueryString["@"].ToString() == "22")) {
                                                                                    this.Label1.Text = "Sistem içi gelen evrak düzeltilemez !";
                                                                                }
                                                                                else {
                                                                                    if ((Request.QueryString["@"].ToString() == "23")) {
                                                                                        this.Label1.Text = "Onay bekleyen evrak düzeltilemez !";
                                                                                    }
                                                                                    else {
                                                                                        if ((Request.QueryString["@"].ToString() == "24")) {
                                                                                            this.Label1.Text = "Onaylanmış evrak düzeltilemez !";
                                                                                        }
                                                                                        else {
                                                                                            if ((Request.QueryString["@"].ToString() == "25")) {
                                                                                                this.Label1.Text = "Parametre bekleniyordu. Eksik parametre !";
                                                                                            }
                                                                                            else {
                                                                                                if ((Request.QueryString["@"].ToString() == "26")) {
                                                                                                    this.Label1.Text = "Seçtiğiniz evrak\'ı onaylamışsınız. Onaylanmış evrak tekrar onaylanamaz !";
                                                                                                }
                                                                                                else {
                                                                                                    if ((Request.QueryString["@"].ToString() == "27")) {
                                                                                                        this.Label1.Text = "Seçtiğiniz evrak\'ı düzeltme yetkiniz yok !";
                                                                                                    }
                                                                                                    else {
                                                                                                        if ((Request.QueryString["@"].ToString() == "28")) {
                                                                                                            this.Label1.Text = "İptal edilmiş evrak düzeltilemez! Düzeltme işlemi için, evrak durumunu düzeltiniz.";
                                                                                                        }
                                                                                                        else {
                                                                                                            if ((Request.QueryString["@"].ToString() == "29")) {
                                                                                                                this.Label1.Text = "Herhangi bir birim üyeliğiniz bulunamadı!";
                                                                                                            }
                                                                                                            else {
                                                                                                                if ((Request.QueryString["@"].ToString() == "30")) {
                                                                                                                    this.Label1.Text = "Seçtiğiniz kullanıcının yetkilerini değiştiremezsiniz!";
                                                                                                                }
                                                                                                                else {
                                                                                                                    if ((Request.QueryString["@"].ToString() == "31")) {
                                                                                                                        this.Label1.Text = "Geçersiz parametre!";
                                                                                                                    }
                                                                                                                    else {
                                                                                                                        if ((Request.QueryString["@"].ToString() == "32")) {
                                                                                                                            this.Label1.Text = "Gelen Evrak yetki denetimi başarısız!";
                                                                                                                        }
                                                                                                                        else {
                                                                                                                            if ((Request.QueryString["@"].ToString() == "33")) {
                                                                                                                                // The detailed text needs exactly three query
                                                                                                                                // values, for example ?@=33&@@=3&@@@=120; with any
                                                                                                                                // other count a plain no-view-permission message is
                                                                                                                                // shown.
                                                                                                                                if ((Request.QueryString.Count == 3)) {
                                                                                                                                    int evrakid = -1;
                                                                                                                                    short evraktipi = -1;
                                                                                                                                    // "@@" is read as the record type and "@@@" as the
                                                                                                                                    // record id. A conversion error is swallowed: if
                                                                                                                                    // "@@" fails, "@@@" is never read and both stay -1,
                                                                                                                                    // which the test below rejects.
                                                                                                                                    try {
                                                                                                                                        evraktipi = System.Convert.ToInt16(Request.QueryString["@@"]);
                                                                                                                                        evrakid = System.Convert.ToInt32(Request.QueryString["@@@"]);
                                                                                                                                    }
                                                                                                                                    catch {
                                                                                                                                    }
                                                                                                                                    // Rejects negative values as well as failed
                                                                                                                                    // conversions.
                                                                                                                                    if (((evrakid > -1) 
                                                                                                                                                && (evraktipi > -1))) {
                                                                                                                                        string errdummy = "";
                                                                                                                                        // Types 0 to 3 each pick a label for the message.
                                                                                                                                        // Any larger type leaves errdummy empty, and the
                                                                                                                                        // label is then left out of the text.
                                                                                                                                        if ((evraktipi == 0)) {
                                                                                                                                            errdummy = " Gelen";
                                                                                                                                        }
                                                                                                                                        else {
                                                                                                                                            if ((evraktipi == 1)) {
                                                                                                                                                errdummy = "Arşiv Gelen";
                                                                                                                                            }
                                                                                                                                            else {
                                                                                                                                                if ((evraktipi == 2)) {
                                                                                                                                                    errdummy = "Arşiv Giden";
                                                                                                                                                }
                                                                                                                                                else {
                                                                                                                                                    if ((evraktipi == 3)) {
                                                                                                                                                        errdummy = "Giden";
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                        using (nsAlnovia.gdba dbi = new nsAlnovia.gdba()) {
                                                                                                                                            dbi.NewParam("@mrid", evrakid);
                                                                                                                                            dbi.NewParam("@etur", evraktipi);
                                                                                                                                            // cGxEvrakKilit gets the record id and type, and its
                                                                                                                                            // answer is read from ReturnVal2. A failed call, or
                                                                                                                                            // a null or empty result, gives the plain message
                                                                                                                                            // with the label; otherwise ReturnVal2 is shown in
                                                                                                                                            // bold as the user holding the lock. For type 3 the
                                                                                                                                            // text starts "Seçili Giden".
                                                                                                                                            nsAlnovia.ExType ext = dbi.ExcQuery("cGxEvrakKilit", nsAlnovia.SQLReturnType.o, 156);
                                                                                                                                            if (((ext.NoError == false) 
                                                                                                                                                        || (ext.ReturnVal2 == null) 
                                                                                                                                                        || (ext.ReturnVal2.ToString() == ""))) {
                                                                                                                                                this.Label1.Text = ("Seçili " 
                                                                                                                                                            + (errdummy + " Evrak kaydını görüntüleme yetkiniz yok!"));
                                                                                                                                            }
                                                                                                                                            else {
                                                                                                                                                this.Label1.Text = ("Seçili " 
                                                                                                                                                            + (errdummy + ("Evrak kaydını görüntüleme yetkiniz yok!<br>Evrak, <b>" 
                                                                                                                                                            + (ext.ReturnVal2.ToString() + "</b> Kullanıcısı tarafından kilitlenmiş."))));
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                    else {
                                                                                                                                        // Reached when either value is missing, negative or
                                                                                                                                        // not a number.
                                                                                                                                        this.Label1.Text = "Seçili Evrak kaydını görüntüleme yetkiniz yok!";
                                                                                                                                    }
                                                                                                                                }
                                                                                                                                else {
                                                                                                                                    this.Label1.Text = "Seçili Evrak kaydını görüntüleme yetkiniz yok!";
                                                                                                                                }
                                                                                                                            }
                                                                                                                            else {
                                                                                                                                if ((Request.QueryString["@"].ToString() == "34")) {
                                                                                                                                    this.Label1.Text = "Giden Evrak yetki denetimi başarısız!";
                                                                                                                                }
                                                                                                                                else {
                                                                                                                                    if ((Request.QueryString["@"].ToString() == "36")) {
                                                                                                                                        this.Label1.Text = "Havale kaydı iptal edilmiş! Değiştirilemez";
                                                                                                                                    }
                                                                                                                                    else {
                                                                                                                                        if ((Request.QueryString["@"].ToString() == "37")) {
                                                                                                                                            this.Label1.Text = "Seçtiğiniz yeni gelen evrak kaydına erişilemedi! ";
                                                                                                                                        }
                                                                                                                                        else {
                                                                                                                                            if ((Request.QueryString["@"].ToString() == "38")) {
                                                                                                                                                this.Label1.Text = "Havale yapılmış gelen evrak kaydı düzeltilemez! ";
                                                                                                                                            }
                                                                                                                                            else {
                                                                                                                                                if ((Request.QueryString["@"].ToString() == "39")) {
                                                                                                                                                    this.Label1.Text = "Onaylanmamış evrak paylaşılamaz! ";
                                                                                                                                                }
                                                                                                                                                else {
                                                                                                                                                    if ((Request.QueryString["@"].ToString() == "40")) {
                                                                                                                                                        this.Label1.Text = "Evrak başlık dosyası bulunamadı! ";
                                                                                                                                                    }
                                                                                                                                                    else {
                                                                                                                                                        if ((Request.QueryString["@"].ToString() == "41")) {
                                                                                                                                                            this.Label1.Text = "Hvale yapmaya çalıştığınız evrak şubei ile sizin şubeniz farklı. Bu şube için vekil değilsiniz! ";
                                                                                                                                                        }
                                                                                                                                                        else {
                                                                                                                                                            if ((Request.QueryString["@"].ToString() == "42")) {
                                                                                                                                                                this.Label1.Text = "Seçilen evrak sayısı ile listelenen evrak sayıları farklı !";
                                                                                                                                                            }
                                                                                                                                                            else {
                                                                                                                                                                if ((Request.QueryString["@"].ToString() == "43")) {
                                                                                                                                                                    this.Label1.Text = "Aynı anda, size ait evraklar ve sizi vekil atayan kullanıcı adına size gönderilmiş evraklar onaydan geçirilemez! ";
                                                                                                                                                                }
                                                                                                                                                                else {
                                                                                                                                                                    if ((Request.QueryString["@"].ToString() == "44")) {
                                                                                                                                                                        this.Label1.Text = "Sisteme giriş başarısız !";
                                                                                                                                                                    }
                                                                                                                                                                    else {
                                                                                                                                                                        if ((Request.QueryString["@"].ToString() == "45")) {
                                                                                                                                                                            this.Label1.Text = "Harici giden evrak kaydı yalnızca harici oluşturma ortamından düzeltilebilir !";
                                                                                                                                                                        }
                                                                                                                                                                        else {
                                                                                                                                                                            if ((Request.QueryString["@"].ToString() == "46")) {
                                                                                                                                                                                this.Label1.Text = "Ulaşmaya çalıştığınız kayıt bulunamadı !";
                                                                                                                                                                            }
                                                                                                                                                                            else {
                                                                                                                                                                                // LOFF and IPNA are the only non-numeric codes this
                                                                                                                                                                                // page recognises.
                                                                                                                                                                                if ((Request.QueryString["@"].ToString() == "LOFF")) {
                                                                                                                                                                                    this.Label1.Text = "Sistem girişi geçici olarak devre dışı bırakılmış !";
                                                                                                                                                                                }
                                                                                                                                                                                else {
                                                                                                                                                                                    if ((Request.QueryString["@"].ToString() == "IPNA")) {
                                                                                                                                                                                        this.Label1.Text = "Geçersiz IP Adresi !";
                                                                                                                                                                                    }
                                                                                                                                                                                    else {
                                                                                                                                                                                        // Any value not listed above ends here, for example
                                                                                                                                                                                        // 10, 35 or 47.
                                                                                                                                                                                        this.Label1.Text = "Tanımsız Hata!";
                                                                                                                                                                                    }
                                                                                                                                                                                }
                                                                                                                                                                            }
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else {
                // The request carried no "@" parameter at all.
                this.Label1.Text = "?";
            }
        }
    }
}
