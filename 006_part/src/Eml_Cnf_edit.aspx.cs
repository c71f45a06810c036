/*
 * Edits one branch's email settings: outgoing and incoming servers and ports, SSL flags, account,
 * sender name, template and retry count. Page_Load checks the user's rights on SmsEmailCnf.aspx on
 * every request. On the first load it also checks the "@" id against its "@@" hash, fills the
 * branch list and, for an existing id, loads the record and locks the branch. The id lives in
 * ViewState as mrid, and the stored password lives in the session under that id while the textbox
 * shows a mask. Saving validates every field, then calls the insert procedure when mrid is -1 and
 * the update procedure otherwise. The test button sends a mail using the on-screen server settings
 * and the stored password.
 */
#pragma warning disable 1591

using System;

/// <summary>
/// Eml_Cnf_edit class.
/// </summary>
public class Eml_Cnf_edit : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Reloaded on every request in Page_Load; not kept between postbacks.
    /// </summary>
    private nsUser.UserInf uinf;
    
    /// <summary>
    /// Rights on SmsEmailCnf.aspx, read on every request because this is a plain field and
    /// btnKaydet_Click needs idIns and idEdt from it. Page_Load runs before the click handler, so
    /// the value is set by then.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;
    
    /// <summary>
    /// Head1 control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    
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
    /// lblerrr control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    /// <summary>
    /// btnKaydet control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnKaydet;
    
    /// <summary>
    /// btncnf2sb control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btncnf2sb;
    
    /// <summary>
    /// btnEmlTest control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnEmlTest;
    
    /// <summary>
    /// txtTest control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtTest;
    
    /// <summary>
    /// drpSubeId control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpSubeId;
    
    /// <summary>
    /// chkSendEmailOn control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkSendEmailOn;
    
    /// <summary>
    /// chkReceiveEmailOn control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkReceiveEmailOn;
    
    /// <summary>
    /// txtMaxRetry control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtMaxRetry;
    
    /// <summary>
    /// txtEmlusername control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmlusername;
    
    /// <summary>
    /// txtEmluserpwd control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmluserpwd;
    
    /// <summary>
    /// txtEmladress control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmladress;
    
    /// <summary>
    /// txtEmlHostname control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmlHostname;
    
    /// <summary>
    /// txtEmlHostname0 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmlHostname0;
    
    /// <summary>
    /// txtEmlserverport control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmlserverport;
    
    /// <summary>
    /// txtEmlserverport2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmlserverport2;
    
    /// <summary>
    /// txtEmlsenderdisplayname control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmlsenderdisplayname;
    
    /// <summary>
    /// EmlSendssl control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox EmlSendssl;
    
    /// <summary>
    /// EmlSendssl0 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox EmlSendssl0;
    
    /// <summary>
    /// Emlcopy control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox Emlcopy;
    
    /// <summary>
    /// txtEmltemplate control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtEmltemplate;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Id of the record being edited, which is also a branch id; -1, returned when nothing is
    /// stored, means a new record. Opening the page with "@" set to -1 and a matching hash starts
    /// it in new-record mode.
    /// </summary>
    private int mrid {
        get {
            if (ViewState["mrid"] == null) {
                return -1;
            }
            return Convert.ToInt32(ViewState["mrid"].ToString());
        }
        set {
            ViewState["mrid"] = value;
        }
    }
    
    /// <summary>
    /// The stored mail password is kept only in the session, under the record id. The textbox
    /// shows a fixed mask instead of the password.
    /// </summary>
    private string pwdeml {
        get {
            // The key depends on mrid, so mrid must hold its final id before the password is read
            // or written: mrid 12 uses "pwdeml12", and a new record uses "pwdeml-1".
            if (Session["pwdeml" + mrid.ToString()] == null) {
                return "";
            }
            return Session["pwdeml" + mrid.ToString()].ToString();
        }
        set {
            Session["pwdeml" + mrid.ToString()] = value;
        }
    }
    
    /// <summary>
    /// True when the user may enter, view and insert on sube_tanimlari.aspx. It is set on the first
    /// load and kept in ViewState, and it decides whether the branch link button is shown.
    /// </summary>
    private bool cnf2sb {
        get {
            if (ViewState["cnf2sb"] == null) {
                return false;
            }
            return Convert.ToBoolean(ViewState["cnf2sb"]);
        }
        set {
            ViewState["cnf2sb"] = value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("SmsEmailCnf.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Both the enter and detail rights are needed to stay on the page; missing either one
        // redirects with code 4.
        if (!pp2u.idEnter || !pp2u.idDetail) {
            Response.Redirect("timeout.aspx?@=4");
        }
        // Requests encryption of this page's view state, which carries mrid and cnf2sb.
        Page.RegisterRequiresViewStateEncryption();
        lblerrr.Text = "";
        if (!IsPostBack) {
            string hash = string.Empty;
            // A first load without exactly two query keys is refused with code 6, so even a new
            // record needs an "@" value and its hash.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Keys.Count != 2) {
                Response.Redirect("timeout.aspx?@=6");
            }
            try {
                // A non-numeric "@" or a missing key throws into the catch and redirects with code
                // 7.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                hash = Request.QueryString["@@"].ToString();
            } catch {
                Response.Redirect("timeout.aspx?@=7");
            }
            // The hash must equal Str2SHA of the id, the session id and a fixed text; for id 12
            // the input begins with "12", followed by the session id.
            if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + ";i?1@0x") != hash) {
                Response.Redirect("timeout.aspx?@=5");
            }
            nsTmpTbl.PagePermission2User branchPermissions = new nsUser.PgScrt().getPagePermissions("sube_tanimlari.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (branchPermissions.idEnter && branchPermissions.idDetail && branchPermissions.idIns) {
                cnf2sb = true;
            }
            bool notFound = false;
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                nsAlnovia.NewSqlParam[] branchParams = new nsAlnovia.NewSqlParam[2];
                branchParams[0] = new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, uinf.UserID);
                branchParams[1] = new nsAlnovia.NewSqlParam("@kalemIdmi", System.Data.SqlDbType.Bit, false);
                // Fills the branch list from sUsers2Dep4 for this user, with kalemIdmi false and
                // "Şube seçiniz" passed as the text argument.
                db.FillObj<global::System.Web.UI.WebControls.DropDownList>(ref drpSubeId, "sUsers2Dep4", "Şube seçiniz", false, branchParams);
                // When the list has more than one item, the second item is preselected, so a new
                // record starts on it rather than on the first entry.
                if (drpSubeId.Items.Count > 1) {
                    drpSubeId.SelectedIndex = 1;
                }
                if (mrid != -1) {
                    if (cnf2sb) {
                        btncnf2sb.Visible = true;
                        // The link carries the id and a hash built the same way as this page's own
                        // hash, from the id, the session id and a fixed text.
                        string link = "Sms_Cnf2Sube.aspx?@=" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "SMS_BRANCH_LINK_SALT");
                        // Opens the branch links dialog 530 wide, with a height from
                        // calculateHeight; the trailing return false stops the button from posting
                        // back.
                        btncnf2sb.OnClientClick = string.Format("privateDialog('{0}',{1},{2},'{3}','{4}'); return false;", "Şube Bağıntıları", "530", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 400, false), link, "");
                    }
                    object[] values = new object[15];
                    db.NewParam("@rid", mrid, "");
                    // Values come back in the listed column order: 0 SendEmailOn, 1 user name, 2
                    // password, 3 address, 4 outgoing port, 5 display name, 6 template, 7
                    // MaxRetry, 8 outgoing host, 9 incoming port, 10 outgoing SSL, 11
                    // ReceiveEmailOn, 12 incoming host, 13 copy flag, 14 incoming SSL.
                    db.GetValues("sEmlCnf1", "SendEmailOn, Emlusername, Emluserpwd, Emladress, Emlserverport, Emlsenderdisplayname, Emltemplate, MaxRetry, EmlHostname, IncomingPort, EmlSendssl, ReceiveEmailOn, IncomingHostname, EmlCopy, Incomingssl", ref values, nsAlnovia.SQLObjectType.StoredProcedure);
                    // The record id is a branch id, so the branch list is pointed at it and
                    // disabled, and an existing record cannot move to another branch.
                    drpSubeId.SelectedValue = mrid.ToString();
                    drpSubeId.Enabled = false;
                    if (values != null && values.Length == 15) {
                        chkSendEmailOn.Checked = Convert.ToBoolean(values[0]);
                        txtEmlusername.Text = values[1].ToString();
                        // The real password never goes into the textbox. It is put in the session,
                        // and the box shows ten asterisks, which btnKaydet_Click recognises.
                        txtEmluserpwd.Text = "**********";
                        pwdeml = values[2].ToString();
                        txtEmladress.Text = values[3].ToString();
                        txtEmlserverport.Text = values[4].ToString();
                        txtEmlsenderdisplayname.Text = values[5].ToString();
                        txtEmltemplate.Text = values[6].ToString();
                        txtMaxRetry.Text = values[7].ToString();
                        txtEmlHostname.Text = values[8].ToString();
                        txtEmlserverport2.Text = values[9].ToString();
                        EmlSendssl.Checked = Convert.ToBoolean(values[10]);
                        chkReceiveEmailOn.Checked = Convert.ToBoolean(values[11]);
                        txtEmlHostname0.Text = values[12].ToString();
                        Emlcopy.Checked = Convert.ToBoolean(values[13]);
                        EmlSendssl0.Checked = Convert.ToBoolean(values[14]);
                    } else {
                        notFound = true;
                    }
                }
            }
            // The redirect comes after the using block, so the database object is disposed first.
            if (notFound) {
                Response.Redirect("timeout.aspx?@=8");
            }
        }
    }
    
    protected void btnKaydet_Click(object sender, EventArgs e) {
        // A new record (mrid -1) needs the insert right, an existing one the edit right.
        if ((mrid == -1 && !pp2u.idIns) || (mrid != -1 && !pp2u.idEdt)) {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz yetersiz !";
            return;
        }
        int branchId = -1;
        string errors = "";
        string password = "";
        // Each text field has its single quotes replaced by spaces and is trimmed, and the result
        // is written back to the form; the port and retry boxes are left as typed.
        txtEmlusername.Text = txtEmlusername.Text.Replace('\'', ' ').Trim();
        txtEmluserpwd.Text = txtEmluserpwd.Text.Replace('\'', ' ').Trim();
        txtEmladress.Text = txtEmladress.Text.Replace('\'', ' ').Trim();
        txtEmlsenderdisplayname.Text = txtEmlsenderdisplayname.Text.Replace('\'', ' ').Trim();
        txtEmltemplate.Text = txtEmltemplate.Text.Replace('\'', ' ').Trim();
        txtEmlHostname.Text = txtEmlHostname.Text.Replace('\'', ' ').Trim();
        txtEmlHostname0.Text = txtEmlHostname0.Text.Replace('\'', ' ').Trim();
        // An unchanged mask keeps the stored session password; any other text, even the mask with
        // one character edited, becomes the new password.
        if (txtEmluserpwd.Text == "**********") {
            password = pwdeml;
        } else {
            password = txtEmluserpwd.Text;
        }
        try {
            // A non-numeric selected value becomes -1, which is reported below as an invalid
            // branch.
            branchId = Convert.ToInt32(drpSubeId.SelectedValue);
        } catch {
            branchId = -1;
        }
        // Every check runs and appends its message with a <br> separator, so all problems are
        // shown together rather than only the first.
        if (!nsStcCls.StcCls.isMatch1(txtEmlusername.Text)) {
            errors += "E-Posta kullanıcı adı geçersiz<br>";
        }
        if (!nsStcCls.StcCls.isMatch1(txtEmladress.Text)) {
            errors += "E-Posta adresi geçersiz<br>";
        }
        if (!nsStcCls.StcCls.isMatch1(txtEmlHostname.Text)) {
            errors += "E-Posta sunucusu giden geçersiz<br>";
        }
        if (!nsStcCls.StcCls.isMatch1(txtEmlHostname0.Text)) {
            errors += "E-Posta sunucusu gelen geçersiz<br>";
        }
        if (branchId == -1) {
            errors += "Şube geçersiz<br>";
        }
        if (txtEmlusername.Text == "") {
            errors += "Kullanıcı adı geçersiz<br>";
        }
        // This checks the textbox, so the mask passes even when the stored password is empty.
        if (txtEmluserpwd.Text == "") {
            errors += "Kullanıcı parolası geçersiz<br>";
        }
        if (txtEmladress.Text == "") {
            errors += "E-Posta adresi geçersiz<br>";
        }
        if (txtEmlHostname0.Text == "" || txtEmlHostname.Text == "") {
            errors += "Gelen/Giden E-Posta sunucusu geçersiz<br>";
        }
        try {
            // Ports must parse as Int16: 587 passes, while 40000 or an empty box adds an error.
            // The value is converted again when the parameters are built.
            Convert.ToInt16(txtEmlserverport.Text);
        } catch {
            errors += "Giden E-Posta port geçersiz<br>";
        }
        try {
            Convert.ToInt16(txtEmlserverport2.Text);
        } catch {
            errors += "Gelen E-Posta port geçersiz<br>";
        }
        if (errors != "") {
            formstatus.Value = "1";
            lblerrr.Text = errors;
            return;
        }
        // A retry count outside 1 to 20, or one that cannot be parsed, is replaced by 3 without a
        // message: "0", "25" and "abc" all become "3", while "5" is kept.
        try {
            short maxRetry = Convert.ToInt16(txtMaxRetry.Text);
            if (maxRetry < 1 || maxRetry > 20) {
                txtMaxRetry.Text = "3";
            }
        } catch {
            txtMaxRetry.Text = "3";
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@SendEmailOn", chkSendEmailOn.Checked, "");
            db.NewParam("@Emlusername", txtEmlusername.Text, "");
            db.NewParam("@Emluserpwd", password, "");
            db.NewParam("@Emladress", txtEmladress.Text, "");
            db.NewParam("@Emlserverport", Convert.ToInt32(txtEmlserverport.Text), "");
            db.NewParam("@Emlsenderdisplayname", txtEmlsenderdisplayname.Text, "");
            db.NewParam("@Emltemplate", txtEmltemplate.Text, "");
            db.NewParam("@MaxRetry", Convert.ToInt16(txtMaxRetry.Text), "");
            db.NewParam("@EmlHostname", txtEmlHostname.Text, "");
            db.NewParam("@IncomingPort", Convert.ToInt32(txtEmlserverport2.Text), "");
            db.NewParam("@EmlSendssl", EmlSendssl.Checked, "");
            db.NewParam("@ReceiveEmailOn", chkReceiveEmailOn.Checked, "");
            db.NewParam("@IncomingHostname", txtEmlHostname0.Text, "");
            db.NewParam("@EmlCopy", Emlcopy.Checked, "");
            db.NewParam("@Incomingssl", EmlSendssl0.Checked, "");
            nsAlnovia.ExType result;
            // For a new record the chosen branch id becomes @rid. iSmsEmailCnf2 returns 0 on
            // success, -1 on failure, and any other value when the branch already has a record.
            if (mrid == -1) {
                db.NewParam("@rid", branchId, "");
                result = db.ExcQuery("iSmsEmailCnf2", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (!result.NoError || result.ReturnVal == -1) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız !";
                } else if (result.ReturnVal != 0) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı. Bir şubeye bir kayıt atanabilir ve eposta bilgileri bir defa tanımlanabilir !";
                } else {
                    // mrid is set to the branch before pwdeml is written, so the password goes
                    // under the new branch's session key, and later saves take the update path.
                    mrid = branchId;
                    drpSubeId.Enabled = false;
                    pwdeml = password;
                    // The box is masked again after saving, so the next save keeps the stored
                    // password unless a new one is typed.
                    txtEmluserpwd.Text = "**********";
                    if (cnf2sb) {
                        btncnf2sb.Visible = true;
                        string link = "Sms_Cnf2Sube.aspx?@=" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "SMS_BRANCH_LINK_SALT");
                        btncnf2sb.OnClientClick = string.Format("privateDialog('{0}',{1},{2},'{3}','{4}'); return false;", "Şube Bağıntıları", "530", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 400, false), link, "");
                    }
                }
            } else {
                db.NewParam("@rid", mrid, "");
                // The update reads its result differently from the insert: here 0 means no record
                // was found, -2 a duplicate, -1 failure, and any other value success.
                result = db.ExcQuery("uSmsEmailCnf2", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (!result.NoError || result.ReturnVal == -1) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız !";
                } else if (result.ReturnVal == 0) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı !";
                } else if (result.ReturnVal == -2) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı. Bir şubeye bir kayıt atanabilir ve eposta bilgileri bir defa tanımlanabilir !";
                } else {
                    // On a successful update, the session password is replaced by the one just
                    // saved.
                    drpSubeId.Enabled = false;
                    pwdeml = password;
                    txtEmluserpwd.Text = "**********";
                }
            }
        }
    }
    
    /// <summary>
    /// Sends a test mail to the address in txtTest. It uses the outgoing host, port, user, address,
    /// display name and SSL flag as they stand on the form, but the password from the session, so a
    /// newly typed password takes effect only after it is saved.
    /// </summary>
    protected void btnEmlTest_Click(object sender, EventArgs e) {
        txtTest.Text = txtTest.Text.Trim();
        if (txtTest.Text == "") {
            formstatus.Value = "1";
            lblerrr.Text = "Test gönderisi yapılacak E-Posta Adresi giriniz !";
            return;
        }
        int port = 25;
        try {
            port = Convert.ToInt32(txtEmlserverport.Text);
        } catch {
            formstatus.Value = "1";
            lblerrr.Text = "Port geçersiz !";
            txtEmlserverport.Focus();
            return;
        }
        // formstatus is set to "2" here rather than "1", and the label shows whatever text sndEML
        // returns.
        formstatus.Value = "2";
        lblerrr.Text = nsStcCls.StcCls.sndEML(txtTest.Text, "Bu E-Posta, EDYS tarafından test amaçlı gönderilmiştir.", "EDYS", "EDYS Test", txtEmlusername.Text, pwdeml, txtEmlHostname.Text, port, txtEmladress.Text, txtEmlsenderdisplayname.Text, EmlSendssl.Checked);
    }
}

#pragma warning restore 1591
