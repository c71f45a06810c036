/*
 * Edits one file extension record and its five related text fields, for users of type 1 or 6. On a
 * first load with two query keys, the page checks the "@" key against its "@@" hash and then loads
 * that record. Any other first load starts an empty form for a new entry. The key travels between
 * postbacks in ViewState as mrid, which the new button clears and a successful save sets to the
 * saved extension. Saving trims every box and passes everything to uFileExtensions, with mrid as
 * @rid, and the return value picks the message shown.
 */
#pragma warning disable 1591

using System;

/// <summary>
/// DosyaUzantilariYeni class.
/// </summary>
public class DosyaUzantilariYeni : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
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
    /// btnyeni control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnyeni;
    
    /// <summary>
    /// btnkaydet control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    
    /// <summary>
    /// TextBox1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    
    /// <summary>
    /// TextBox2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    
    /// <summary>
    /// TextBox3 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    
    /// <summary>
    /// TextBox4 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox4;
    
    /// <summary>
    /// TextBox5 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox5;
    
    /// <summary>
    /// TextBox6 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox6;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Filled from the current session at the top of every request; it is a plain field, so it
    /// holds nothing between postbacks.
    /// </summary>
    private nsUser.UserInf uinf;
    
    private string mrid {
        get {
            if (ViewState["mrid"] == null) {
                return "";
            }
            return ViewState["mrid"].ToString();
        }
        set {
            ViewState["mrid"] = value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect ends the request, so the UserType check below never runs on a null
        // uinf.
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        // Reset on every request so the label keeps its space; error text set by an earlier
        // postback does not carry over.
        lblerrr.Text = "&nbsp;";
        // Only user types 1 and 6 may use the page; any other type goes to the timeout page with
        // code 4.
        if (uinf.UserType != 1 && uinf.UserType != 6) {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack) {
            // Only a query string of exactly two keys loads a record; any other first load starts
            // an empty form.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2) {
                string hash = string.Empty;
                try {
                    // A missing key makes ToString throw, which lands in the catch and redirects
                    // with code 7.
                    mrid = Request.QueryString["@"].ToString();
                    hash = Request.QueryString["@@"].ToString();
                } catch {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // The "@@" value must equal Str2SHA of the key, the current session id and a fixed
                // text, so a link only matches in the session it was built for.
                if (fscls.ixfx.Str2SHA(mrid + uinf.sesID + "+@W_M*x") != hash) {
                    Response.Redirect("timeout.aspx?@=5");
                }
                using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                    db.NewParam("@FileExtension", mrid, "");
                    object[] values = new object[7];
                    // Values come back in the order of the column list: 0 FileExtension, 1
                    // SystemRecord, 2 to 6 the other five fields. The record is looked up by
                    // @FileExtension, so the key is the extension text itself.
                    db.GetValues("sFileExtension2", "FileExtension, SystemRecord, mainMemory, storeUnit, cpuInf, networkCnf, otherHardware", ref values, nsAlnovia.SQLObjectType.StoredProcedure);
                    if (values == null || values.Length != 7) {
                        Response.Redirect("timeout.aspx?@=8");
                    } else {
                        // SystemRecord true disables TextBox1, which locks the name of a system
                        // extension; the other boxes stay editable.
                        TextBox1.Enabled = !Convert.ToBoolean(values[1]);
                        TextBox1.Text = values[0].ToString();
                        TextBox2.Text = values[2].ToString();
                        TextBox3.Text = values[3].ToString();
                        TextBox4.Text = values[4].ToString();
                        TextBox5.Text = values[5].ToString();
                        TextBox6.Text = values[6].ToString();
                    }
                }
            } else {
                // Only TextBox1 and TextBox2 are cleared here.
                mrid = "";
                TextBox1.Text = "";
                TextBox2.Text = "";
            }
            TextBox1.Focus();
        }
    }
    
    /// <summary>
    /// Switches the form to a new entry by unlocking and emptying the extension box and clearing
    /// mrid; TextBox3 to TextBox6 keep their text.
    /// </summary>
    protected void btnyeni_Click(object sender, EventArgs e) {
        TextBox1.Enabled = true;
        TextBox1.Text = "";
        TextBox2.Text = "";
        TextBox1.Focus();
        mrid = "";
    }
    
    protected void btnkaydet_Click(object sender, EventArgs e) {
        // Trimmed values are written back to the boxes, so a name made only of spaces counts as
        // empty.
        TextBox1.Text = TextBox1.Text.Trim();
        TextBox2.Text = TextBox2.Text.Trim();
        TextBox3.Text = TextBox3.Text.Trim();
        TextBox4.Text = TextBox4.Text.Trim();
        TextBox5.Text = TextBox5.Text.Trim();
        TextBox6.Text = TextBox6.Text.Trim();
        if (TextBox1.Text == "") {
            lblerrr.Text = "Uzantı giriniz";
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@rid", mrid, "");
            db.NewParam("@NFileExtension", TextBox1.Text, "");
            db.NewParam("@mainMemory", TextBox2.Text, "");
            db.NewParam("@storeUnit", TextBox3.Text, "");
            db.NewParam("@cpuInf", TextBox4.Text, "");
            db.NewParam("@networkCnf", TextBox5.Text, "");
            db.NewParam("@otherHardware", TextBox6.Text, "");
            nsAlnovia.ExType result = db.ExcQuery("uFileExtensions", nsAlnovia.SQLReturnType.ReturnValue, 1);
            // Setting formstatus to "1" marks the response as failed for the page; a successful save
            // clears it. A database error and a return of -1 lead to the same message.
            if (!result.NoError || result.ReturnVal == -1) {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız";
            } else if (result.ReturnVal == -2) {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt bulunamadı!";
            } else if (result.ReturnVal == -3) {
                formstatus.Value = "1";
                lblerrr.Text = "Uzantı adı tanımlı!";
            } else {
                formstatus.Value = "";
                // The saved extension becomes the new key: saving "png" sets mrid to "png", and
                // the next save sends "png" as @rid.
                mrid = TextBox1.Text;
            }
        }
    }
}

#pragma warning restore 1591
