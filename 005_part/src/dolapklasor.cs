/*
 * Shows a folder hierarchy as a tree under a root chosen from a dropdown, and lets users with the
 * matching rights add, delete and edit entries or go to a page picked by mode. Page_Load checks
 * the user and the permissions, reads an optional mode value into _sx, fills the root dropdown and
 * builds the tree. PrepareNodes loads the rows for the chosen root into mdt, and PrepareChildNodes
 * walks those rows recursively by parentId. The insert, delete, refresh, checkbox and dropdown
 * handlers all end by rebuilding the tree from the database. Edit links carry the id, _sx and a
 * hash of the id joined with the session id.
 */
#pragma warning disable 1591

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// dolapklasor class.
/// </summary>
public class dolapklasor : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// formstatus control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    
    /// <summary>
    /// isFullRe control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField isFullRe;
    
    /// <summary>
    /// lblerrr control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    /// <summary>
    /// btnyenile control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnyenile;
    
    /// <summary>
    /// btnana control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnana;
    
    /// <summary>
    /// btnduzelt control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnduzelt;
    
    /// <summary>
    /// btnsil control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnsil;
    
    /// <summary>
    /// btntasi control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btntasi;
    
    /// <summary>
    /// btnRapx control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnRapx;
    
    /// <summary>
    /// Button1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button Button1;
    
    /// <summary>
    /// rb1x control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb1x;
    
    /// <summary>
    /// rb3x control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb3x;
    
    /// <summary>
    /// rb2x control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb2x;
    
    /// <summary>
    /// txt1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt1;
    
    /// <summary>
    /// txt2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt2;
    
    /// <summary>
    /// TextBox1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    
    /// <summary>
    /// TextBox2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    
    /// <summary>
    /// txt2x control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt2x;
    
    /// <summary>
    /// txt2x0 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt2x0;
    
    /// <summary>
    /// txt2x1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt2x1;
    
    /// <summary>
    /// sak1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox sak1;
    
    /// <summary>
    /// sak2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox sak2;
    
    /// <summary>
    /// sak3 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox sak3;
    
    /// <summary>
    /// sak4 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox sak4;
    
    /// <summary>
    /// drpSkOrtami control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpSkOrtami;
    
    /// <summary>
    /// chkkilitli control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkkilitli;
    
    /// <summary>
    /// btn1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn1;
    
    /// <summary>
    /// btn2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn2;
    
    /// <summary>
    /// chk1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chk1;
    
    /// <summary>
    /// btn5 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn5;
    
    /// <summary>
    /// btn6 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn6;
    
    /// <summary>
    /// btnanaedit control.
    /// </summary>
    protected global::System.Web.UI.WebControls.LinkButton btnanaedit;
    
    /// <summary>
    /// drpAna control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpAna;
    
    /// <summary>
    /// ImageButton1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
    
    /// <summary>
    /// chkTarih control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkTarih;
    
    /// <summary>
    /// btn2Excel control.
    /// </summary>
    protected global::System.Web.UI.WebControls.ImageButton btn2Excel;
    
    /// <summary>
    /// tw1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TreeView tw1;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Holds the rows for the current root only while the tree is built. PrepareNodes refills it on
    /// every build and disposes it after the last recursive PrepareChildNodes call, which reads it.
    /// </summary>
    private DataTable mdt;
    
    private nsUser.UserInf uinf;
    
    private nsTmpTbl.PagePermission2User pp2u;
    
    /// <summary>
    /// Kept in view state across postbacks and reads as 1 when never set. It is passed along in
    /// every edit link and picks the redirect target in btntasi_Click.
    /// </summary>
    private short _sx {
        get {
            if (this.ViewState["_sx"] == null) {
                return 1;
            }
            return Convert.ToInt16(this.ViewState["_sx"].ToString());
        }
        set {
            this.ViewState["_sx"] = value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        // Users without the enter right are redirected. Response.Redirect ends the request, so the
        // lines below run only for permitted users.
        pp2u = new nsUser.PgScrt().getPagePermissions("dolapklasor.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack) {
            // The query string is read only when it has exactly one key. A missing or non-numeric
            // "@" leaves _sx at its stored or default value.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 1) {
                try {
                    _sx = Convert.ToInt16(Request.QueryString["@"].ToString());
                } catch {
                }
            }
            // The add button is shown only to users with the insert right. btnana_Click checks the
            // same right again on the server.
            btnana.Visible = pp2u.idIns;
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                db.FillObj<DropDownList>(ref drpAna, "sKlasor1", "Bölüm seçiniz", false, new nsAlnovia.NewSqlParam[0]);
            }
            // When there is more than one item, index 1 is selected, so the tree starts from a
            // real root instead of the first item.
            if (drpAna.Items.Count > 1) {
                drpAna.SelectedIndex = 1;
                if (pp2u.idEdt) {
                    // The edit link puts the root id in "@", _sx in "@@", and in "@@@" a hash of
                    // the id joined with the session id and a fixed string. Returning false keeps
                    // the click on the client.
                    btnanaedit.OnClientClick = string.Format("editRecord('{0}'); return false;",
                        "@=" + drpAna.SelectedValue + "&@@=" + _sx.ToString() + "&@@@="
                        + fscls.ixfx.Str2SHA(drpAna.SelectedValue + uinf.sesID + "EDIT_LINK_SALT"));
                }
            }
            PrepareNodes();
        }
    }
    
    /// <summary>
    /// Rebuilds the tree for the dropdown's current value and refreshes the two buttons that show
    /// counts.
    /// </summary>
    private void PrepareNodes() {
        int parentId = 0;
        string prefix = "";
        // If the value is not a number, or is 0, the tree, mdt and both buttons are left
        // untouched.
        if (int.TryParse(drpAna.SelectedValue, out parentId) && parentId != 0) {
            tw1.Nodes.Clear();
            mdt = new DataTable();
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                db.FillObj<DataTable>(ref mdt, "sKlasor2", "", false,
                    new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@prnID", SqlDbType.Int, parentId) });
                // A return value of 0 hides the button. Any other value shows it with the count in
                // its text, so 5 gives "... (5)".
                nsAlnovia.ExType result = db.ExcQuery("rcKlasorlerKapali1", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (result.ReturnVal == 0) {
                    Button1.Visible = false;
                } else {
                    Button1.Visible = true;
                    Button1.Text = "Kapalı Klasörler (" + result.ReturnVal.ToString() + ")";
                }
                // Does the same for the second query and btnRapx. The two return values are
                // independent.
                result = db.ExcQuery("rcKlasorlerKapali2", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (result.ReturnVal == 0) {
                    btnRapx.Visible = false;
                } else {
                    btnRapx.Visible = true;
                    btnRapx.Text = "Bakım için Kapalı Klasörler (" + result.ReturnVal.ToString() + ")";
                }
            }
            // Top-level nodes are the rows whose parentId equals the root id. Each node's value is
            // row[0], which the recursion then uses as the parent id when it looks for children.
            foreach (DataRow row in mdt.Select("parentId = " + parentId.ToString())) {
                // The flag column row[6] sets the prefix: "1" gives "(*) ", "3" gives "(!) ", and
                // anything else gives no prefix. With row[2]="A1" and row[3]="Tax" and the flag
                // "1", the label is "(*) [A1] Tax".
                if (row[6].ToString() == "1") {
                    prefix = "(*) ";
                } else if (row[6].ToString() == "3") {
                    prefix = "(!) ";
                } else {
                    prefix = "";
                }
                TreeNode node;
                // With chkTarih checked, the label also gets " / ", then row[4] formatted as
                // dd.MM.yyyy, then row[5].
                if (chkTarih.Checked) {
                    node = new TreeNode(prefix + "[" + row[2].ToString() + "] " + row[3].ToString() + " / "
                        + Convert.ToDateTime(row[4]).ToString("dd.MM.yyyy") + " " + row[5].ToString(), row[0].ToString());
                } else {
                    node = new TreeNode(prefix + "[" + row[2].ToString() + "] " + row[3].ToString(), row[0].ToString());
                }
                tw1.Nodes.Add(node);
                PrepareChildNodes(node);
            }
            // Disposed only here, because the recursive calls above still read mdt.
            mdt.Dispose();
        }
    }
    
    /// <summary>
    /// Adds every row whose parentId equals node.Value as a child and then recurses into that
    /// child, so nesting has no fixed depth. Recursion stops at rows that have no children. Labels
    /// follow the same rules as in PrepareNodes.
    /// </summary>
    private void PrepareChildNodes(TreeNode node) {
        DataRow[] rows = mdt.Select("parentId=" + node.Value);
        string prefix = "";
        if (rows.Length > 0) {
            foreach (DataRow row in rows) {
                if (row[6].ToString() == "1") {
                    prefix = "(*) ";
                } else if (row[6].ToString() == "3") {
                    prefix = "(!) ";
                } else {
                    prefix = "";
                }
                TreeNode child;
                if (chkTarih.Checked) {
                    child = new TreeNode(prefix + "[" + row[2].ToString() + "] " + row[3].ToString() + " / "
                        + Convert.ToDateTime(row[4]).ToString("dd.MM.yyyy") + " " + row[5].ToString(), row[0].ToString());
                } else {
                    child = new TreeNode(prefix + "[" + row[2].ToString() + "] " + row[3].ToString(), row[0].ToString());
                }
                node.ChildNodes.Add(child);
                PrepareChildNodes(child);
            }
        }
    }
    
    /// <summary>
    /// Validates the form, inserts a new entry through iKlasorler and rebuilds the view. Errors are
    /// collected into one string, each ending in &lt;br&gt;, so every problem is shown at once.
    /// </summary>
    protected void btnana_Click(object sender, EventArgs e) {
        short ssuresi = -1;
        string errors = string.Empty;
        nsAlnovia.ExType result;
        DateTime? startDate = null;
        DateTime? endDate = null;
        if (!pp2u.idIns) {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz yok!";
            return;
        }
        // Quotes become spaces and the values are trimmed. The two code boxes are also converted
        // to upper case.
        txt1.Text = txt1.Text.Trim().Replace('\'', ' ').Trim();
        txt2.Text = txt2.Text.Trim().Replace('\'', ' ').Trim();
        txt2x0.Text = txt2x0.Text.Trim().Replace('\'', ' ').Trim().ToUpper();
        txt2x1.Text = txt2x1.Text.Trim().Replace('\'', ' ').Trim().ToUpper();
        // An empty retention box is read as -1.
        if (txt2x.Text == "") {
            txt2x.Text = "-1";
        }
        try {
            ssuresi = Convert.ToInt16(txt2x.Text);
            // Only -1 and the values 1 to 1200 are accepted. For example, 0 or 1500 adds the range
            // message, while text, or a number outside the Int16 range such as 40000, throws and
            // adds the invalid message.
            if (ssuresi == 0 || ssuresi < -1 || ssuresi > 1200) {
                errors += "*Saklama süresi sıfır ve -1 den küçük ve 1200'den büyük olamaz<br>";
            }
        } catch {
            errors += "*Saklama süresi geçersiz<br>";
        }
        if (txt1.Text == string.Empty) {
            errors += "*Numara belirtiniz<br>";
        }
        if (txt2.Text == string.Empty) {
            errors += "*Detay belirtiniz<br>";
        }
        // Adding under a sub-entry requires a selected tree node.
        if (rb2x.Checked && tw1.SelectedNode == null) {
            errors += "*Alt bölüm için seçim yapınız<br>";
        }
        if (TextBox1.Text != "") {
            try {
                startDate = Convert.ToDateTime(TextBox1.Text);
            } catch {
                errors += "Geçerlilik başlangıç tarihi geçersiz<br>";
            }
        }
        if (TextBox2.Text != "") {
            try {
                endDate = Convert.ToDateTime(TextBox2.Text);
            } catch {
                errors += "Geçerlilik bitiş tarihi geçersiz<br>";
            }
        }
        // Dates must be given as a pair or not at all, and the start must not be later than the
        // end. For example, a start date on its own adds the missing end message.
        if (startDate.HasValue && !endDate.HasValue) {
            errors += "Bitiş tarihini belirtiniz<br>";
        }
        if (!startDate.HasValue && endDate.HasValue) {
            errors += "Başlangıç tarihini belirtiniz<br>";
        }
        if (startDate.HasValue && endDate.HasValue && startDate.Value > endDate.Value) {
            errors += "Başlangıç tarihi bitiş tarihinden büyük olamaz<br>";
        }
        if (errors != string.Empty) {
            formstatus.Value = "1";
            lblerrr.Text = errors;
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            // The parent is the selected node for rb2x, or the dropdown root for rb3x. With
            // neither checked, no @parentId parameter is added.
            if (rb2x.Checked) {
                db.NewParam("@parentId", Convert.ToInt32(tw1.SelectedNode.Value), "");
            } else if (rb3x.Checked) {
                db.NewParam("@parentId", Convert.ToInt32(drpAna.SelectedValue), "");
            }
            db.NewParam("@itemcode", txt1.Text, "");
            db.NewParam("@itemval", txt2.Text, "");
            db.NewParam("@ssuresi", ssuresi, "");
            db.NewParam("@ssuresikd", txt2x0.Text, "");
            db.NewParam("@saklamakd", txt2x1.Text, "");
            db.NewParam("@SaklamaOrtami", Convert.ToInt16(drpSkOrtami.SelectedValue), "");
            db.NewParam("@ustbilgikilitli", chkkilitli.Checked, "");
            db.NewParam("@sk_idari", sak1.Checked, "");
            db.NewParam("@sk_mali", sak2.Checked, "");
            db.NewParam("@sk_hukuki", sak3.Checked, "");
            db.NewParam("@sk_tarihi", sak4.Checked, "");
            // The dates are sent only as a pair. The validation above leaves no case where just
            // one is set.
            if (startDate.HasValue && endDate.HasValue) {
                db.NewParam("@gecerlilikba", startDate.Value, "");
                db.NewParam("@gecerlilikbi", endDate.Value, "");
            }
            result = db.ExcQuery("iKlasorler", nsAlnovia.SQLReturnType.ReturnValue, 1);
        }
        if (!result.NoError) {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt başarısız!";
            return;
        }
        // A return value of -2 is reported as an entry that already exists.
        if (result.ReturnVal == -2) {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt tanımlı!";
            return;
        }
        txt1.Text = "";
        txt2.Text = "";
        txt2x0.Text = "";
        txt2x1.Text = "";
        btnduzelt.Visible = false;
        btnsil.Visible = false;
        // After adding under a root or a node, the tree is rebuilt for the current root. Otherwise
        // the dropdown is reloaded and the return value is selected as its value, so the new entry
        // becomes the shown root.
        if (rb3x.Checked || rb2x.Checked) {
            drpAna_SelectedIndexChanged(null, null);
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.FillObj<DropDownList>(ref drpAna, "sKlasor1", "Bölüm seçiniz", false, new nsAlnovia.NewSqlParam[0]);
        }
        drpAna.SelectedValue = result.ReturnVal.ToString();
        drpAna_SelectedIndexChanged(null, null);
    }
    
    /// <summary>
    /// Deletes the selected node's entry through dKlasorler, passing the user id and the client IP
    /// as parameters.
    /// </summary>
    protected void btnsil_Click(object sender, EventArgs e) {
        if (!pp2u.idDel) {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz yok!";
            return;
        }
        // Needs a selected node and a ticked chk1. chk1 is cleared on every node selection, so
        // each delete needs a fresh tick.
        if (tw1.SelectedNode == null || !chk1.Checked) {
            formstatus.Value = "1";
            lblerrr.Text = "*Bölüm seçiniz. ";
            return;
        }
        // Not wrapped in using, so db is disposed by hand on each of the three exit paths.
        nsAlnovia.gdba db = new nsAlnovia.gdba();
        db.NewParam("@id", Convert.ToInt32(tw1.SelectedNode.Value), "");
        db.NewParam("@usrID", uinf.UserID, "");
        db.NewParam("@userIP", Request.UserHostAddress, "");
        nsAlnovia.ExType result = db.ExcQuery("dKlasorler", nsAlnovia.SQLReturnType.ReturnValue, 1);
        if (!result.NoError) {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt silme işlemi başarısız!";
            db.Dispose();
            return;
        }
        // Any nonzero return value blocks the delete and shows the linked-records message. Only 0
        // counts as success.
        if (result.ReturnVal != 0) {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt silinemedi. Bağlı kayıtlar bulundu!";
            db.Dispose();
            return;
        }
        db.Dispose();
        // "2" marks success, while every error path on this page sets "1".
        formstatus.Value = "2";
        lblerrr.Text = "İşlem tamamlandı!";
        PrepareNodes();
    }
    
    /// <summary>
    /// Reloads the dropdown, selects index 1 and rebuilds the tree. The edit and delete buttons are
    /// hidden because the nodes they applied to were replaced.
    /// </summary>
    protected void btnyenile_Click(object sender, EventArgs e) {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.FillObj<DropDownList>(ref drpAna, "sKlasor1", "Bölüm seçiniz", false, new nsAlnovia.NewSqlParam[0]);
        }
        if (drpAna.Items.Count > 1) {
            drpAna.SelectedIndex = 1;
        }
        PrepareNodes();
        btnduzelt.Visible = false;
        btnsil.Visible = false;
    }
    
    protected void tw1_SelectedNodeChanged(object sender, EventArgs e) {
        int id = 0;
        // Cleared so that a tick left from an earlier node does not carry over to this one.
        chk1.Checked = false;
        if (pp2u.idDel) {
            btnsil.Visible = true;
        }
        // The node value is the row id. If it does not parse, the edit button is hidden and an
        // error is shown. The delete button has already been shown by this point.
        if (int.TryParse(tw1.SelectedNode.Value, out id)) {
            if (pp2u.idEdt) {
                btnduzelt.Visible = true;
                // Uses the same link format as the root edit link, with the node id in place of
                // the root id.
                btnduzelt.OnClientClick = string.Format("editRecord('{0}'); return false;",
                    "@=" + id.ToString() + "&@@=" + _sx.ToString() + "&@@@="
                    + fscls.ixfx.Str2SHA(id.ToString() + uinf.sesID + "EDIT_LINK_SALT"));
            }
        } else {
            formstatus.Value = "1";
            lblerrr.Text = "Dönüşüm başarısız !";
            btnduzelt.Visible = false;
        }
    }
    
    /// <summary>
    /// Clears the tree before PrepareNodes, so a non-numeric or 0 selection leaves the tree empty.
    /// Also rebuilds the root edit link for the new value.
    /// </summary>
    protected void drpAna_SelectedIndexChanged(object sender, EventArgs e) {
        tw1.Nodes.Clear();
        PrepareNodes();
        if (pp2u.idEdt) {
            btnanaedit.OnClientClick = string.Format("editRecord('{0}'); return false;",
                "@=" + drpAna.SelectedValue + "&@@=" + _sx.ToString() + "&@@@="
                + fscls.ixfx.Str2SHA(drpAna.SelectedValue + uinf.sesID + "EDIT_LINK_SALT"));
        }
    }
    
    /// <summary>
    /// A mode of 1 or 2 redirects with that same mode. Any other value does nothing.
    /// </summary>
    protected void btntasi_Click(object sender, EventArgs e) {
        if (_sx == 1) {
            Response.Redirect("dolapklasor_tasi.aspx?@=1");
            return;
        }
        if (_sx == 2) {
            Response.Redirect("dolapklasor_tasi.aspx?@=2");
        }
    }
    
    /// <summary>
    /// Goes through the refresh handler, so the dropdown goes back to index 1 and every label is
    /// rebuilt in the new format.
    /// </summary>
    protected void chkTarih_CheckedChanged(object sender, EventArgs e) {
        btnyenile_Click(btnyenile, null);
    }
    
    protected void btnRapx_Click(object sender, EventArgs e) {
        // Writes a report from sKlasorlerKapali2 to the response. The button is visible only when
        // rcKlasorlerKapali2 returned a nonzero value in PrepareNodes.
        ppDynamicReport report = new ppDynamicReport();
        report.prepareGridRep("sKlasorlerKapali2", "", new string[] { "Klasör Bilgisi" }, Response, false, "", "", new nsAlnovia.NewSqlParam[0]);
    }
    
    protected void Button1_Click(object sender, EventArgs e) {
        // Works like btnRapx_Click, but with sKlasorlerKapali1. Its visibility follows
        // rcKlasorlerKapali1.
        ppDynamicReport report = new ppDynamicReport();
        report.prepareGridRep("sKlasorlerKapali1", "", new string[] { "Klasör Bilgisi" }, Response, false, "", "", new nsAlnovia.NewSqlParam[0]);
    }
    
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e) {
        // Behaves like a dropdown change: the tree and the root edit link are rebuilt for the
        // current root.
        drpAna_SelectedIndexChanged(null, null);
    }
    
    public dolapklasor() {
    }
}

#pragma warning restore 1591
