#pragma warning disable 1591

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// sube_ayarlari class.
/// </summary>
public partial class sube_ayarlari : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Current user, loaded again on every request in Page_Load; null sends the browser to
    /// ivldusr.aspx.
    /// </summary>
    private nsUser.UserInf uinf;
    
    /// <summary>
    /// Permissions of the current user on this page, loaded on every request; the click handlers
    /// read idDel from it.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;
    
    /// <summary>
    /// btnxfocus control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btnxfocus;
    
    /// <summary>
    /// formstatus control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    
    /// <summary>
    /// lblerrr control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    /// <summary>
    /// ScriptManager1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    /// <summary>
    /// idRemove control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField idRemove;
    
    /// <summary>
    /// idRemovekonu control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField idRemovekonu;
    
    /// <summary>
    /// idRemoveusr control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField idRemoveusr;
    
    /// <summary>
    /// idtxtusers control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    
    /// <summary>
    /// idRecipients control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField idRecipients;
    
    /// <summary>
    /// idkonusu control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    
    /// <summary>
    /// btnBack control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btnBack;
    
    /// <summary>
    /// btnkaydet control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    
    /// <summary>
    /// btnsms control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btnsms;
    
    /// <summary>
    /// btneml control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button btneml;
    
    /// <summary>
    /// DropDownList1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    
    /// <summary>
    /// Label1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label1;
    
    /// <summary>
    /// Label2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label2;
    
    /// <summary>
    /// txtsubeadi control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox txtsubeadi;
    
    /// <summary>
    /// txtsubealtbilgi control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox txtsubealtbilgi;
    
    /// <summary>
    /// txtsubeadi_Short control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox txtsubeadi_Short;
    
    /// <summary>
    /// txtSubeSistemKul control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox txtSubeSistemKul;
    
    /// <summary>
    /// chkscan2onay control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkscan2onay;
    
    /// <summary>
    /// sndSMSInComingDoc control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBox sndSMSInComingDoc;
    
    /// <summary>
    /// sndEMLInComingDoc control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.CheckBox sndEMLInComingDoc;
    
    /// <summary>
    /// txtusers control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
    
    /// <summary>
    /// btnInsert control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.ImageButton btnInsert;
    
    /// <summary>
    /// GridView1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.GridView GridView1;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    private int sbyoneticiID {
        get {
            if (ViewState["sbyoneticiID"] == null) {
                return 0;
            }
            return Convert.ToInt32(ViewState["sbyoneticiID"]);
        }
        set {
            ViewState["sbyoneticiID"] = value;
        }
    }
    
    /// <summary>
    /// Id of the branch being shown. It is kept in ViewState so postbacks and the save and delete
    /// handlers use the same branch. It reads -1 until a branch is picked.
    /// </summary>
    private int sbId {
        get {
            if (ViewState["sbId"] == null) {
                return -1;
            }
            return Convert.ToInt32(ViewState["sbId"]);
        }
        set {
            ViewState["sbId"] = value;
        }
    }
    
    /// <summary>
    /// Proxy user id from ssbcnf_SbBlgYonetici or getSbBlg. A value above zero means a proxy exists
    /// and Label2 shows its name.
    /// </summary>
    private int yoneticivekilID {
        get {
            if (ViewState["yoneticivekilID"] == null) {
                return 0;
            }
            return Convert.ToInt32(ViewState["yoneticivekilID"]);
        }
        set {
            ViewState["yoneticivekilID"] = value;
        }
    }
    
    /// <summary>
    /// Two ways in. With no query string the user picks among the branches they manage. With a
    /// signed "@" and "@@" pair, only that one branch is shown.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            // Response.Redirect with one argument ends the response, so no later step runs for a
            // user who is not logged in.
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("sube_ayarlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) {
            Response.Redirect("timeout.aspx?@=4");
        }
        // Controls and ViewState keep their values across postbacks, so setup runs only on the
        // first request.
        if (IsPostBack) {
            return;
        }
        // Save and insert buttons appear only with edit and insert rights. The delete right is
        // checked later, when a row command arrives.
        btnkaydet.Visible = pp2u.idEdt;
        btnInsert.Visible = pp2u.idIns;
        if (!Request.QueryString.HasKeys()) {
            sbyoneticiID = uinf.UserID;
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                db.FillObj<DropDownList>(ref DropDownList1, "ssbcnf_subeler", "", false,
                    new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@yoneticiID", SqlDbType.Int, sbyoneticiID) });
            }
            // A user who manages no branch has nothing to edit here.
            if (DropDownList1.Items.Count == 0) {
                Response.Redirect("timeout2.aspx?@=47");
                return;
            }
            // The first listed branch is selected by default.
            sbId = Convert.ToInt32(DropDownList1.SelectedValue);
            getsbdetails();
            return;
        }
        // Exactly the two keys "@" and "@@" are accepted. Any extra or missing key is rejected.
        if (Request.QueryString.Count != 2) {
            Response.Redirect("timeout.aspx?@=4");
            return;
        }
        int id = -1;
        string hash = "";
        // A missing key, or an "@" that is not a whole number, lands in the catch.
        try {
            id = Convert.ToInt32(Request.QueryString["@"].ToString());
            hash = Request.QueryString["@@"].ToString();
        } catch {
            Response.Redirect("timeout.aspx?@=7");
        }
        // "@@" must equal Str2SHA of the id, the session id and a fixed suffix. Links from another
        // session, or with a changed id, therefore do not match. The sending page has to build the
        // hash with the same suffix.
        if (fscls.ixfx.Str2SHA(id.ToString() + uinf.sesID + ";S?c#24") != hash) {
            Response.Redirect("timeout.aspx?@=5");
        }
        object[] values = new object[3];
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@sbOrBrmID", id, "");
            db.GetValues("ssbcnf_SbBlgYonetici", "id, sbblg1, yoneticiID", ref values, nsAlnovia.SQLObjectType.StoredProcedure);
        }
        // GetValues has to return exactly the three requested columns: id, name and manager.
        if (values == null || values.Length != 3) {
            Response.Redirect("timeout.aspx?@=8");
        }
        // The list is limited to the one branch from the link, so switching branches is not
        // possible in this mode.
        DropDownList1.Items.Clear();
        DropDownList1.Items.Add(new ListItem(values[1].ToString(), values[0].ToString()));
        yoneticivekilID = Convert.ToInt32(values[2]);
        sbId = Convert.ToInt32(DropDownList1.SelectedValue);
        getsbdetails();
        // Back is offered only when the page was opened from a link.
        btnBack.Visible = true;
    }
    
    /// <summary>
    /// Rebinds the recipient grid and fills every field from getSbBlg. Indices follow the column
    /// list passed to GetValues, so both must change together. If the row shape is wrong, the
    /// fields keep their old values.
    /// </summary>
    private void getsbdetails() {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.FillObj<GridView>(ref GridView1, "ssbcnf_evrak_akis", "", false,
                new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, sbId) });
            object[] values = new object[14];
            db.NewParam("@usrid", sbyoneticiID, "");
            db.NewParam("@sbid", sbId, "");
            db.GetValues("getSbBlg", "tsbyonetici, tsbyoneticiID, tyoneticivekil, proxyusrid, titemval, titemval2, xsmscnf, xemlcnf, scan2onay, sndSMSInComingDoc, sndEMLInComingDoc, sysUsrID, sysUsername, itemval_Short", ref values, nsAlnovia.SQLObjectType.StoredProcedure);
            if (values == null || values.Length != 14) {
                return;
            }
            txtsubeadi_Short.Text = values[13].ToString();
            txtSubeSistemKul.Text = values[12].ToString();
            sndSMSInComingDoc.Checked = Convert.ToBoolean(values[9]);
            sndEMLInComingDoc.Checked = Convert.ToBoolean(values[10]);
            Label1.Text = values[0].ToString();
            // Here the shown manager id replaces the logged-in user id that was held in
            // sbyoneticiID.
            sbyoneticiID = Convert.ToInt32(values[1]);
            yoneticivekilID = Convert.ToInt32(values[3]);
            txtsubeadi.Text = values[4].ToString();
            txtsubealtbilgi.Text = values[5].ToString();
            // SMS and e-mail setup buttons show only when xsmscnf or xemlcnf is exactly 1.
            btnsms.Visible = Convert.ToInt32(values[6]) == 1;
            btneml.Visible = Convert.ToInt32(values[7]) == 1;
            chkscan2onay.Checked = Convert.ToBoolean(values[8]);
            if (yoneticivekilID > 0) {
                Label2.Text = values[2].ToString();
            } else {
                Label2.Text = "---";
            }
        }
    }
    
    /// <summary>
    /// Saves branch details. If the short name is empty it takes the full name, so "  Merkez " with
    /// no short name saves both as "Merkez". An empty full name stops the save.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e) {
        txtsubeadi.Text = txtsubeadi.Text.Trim();
        txtsubeadi_Short.Text = txtsubeadi_Short.Text.Trim();
        if (txtsubeadi_Short.Text == "") {
            txtsubeadi_Short.Text = txtsubeadi.Text;
        }
        if (txtsubeadi.Text == "") {
            formstatus.Value = "w";
            lblerrr.Text = "Şube adını giriniz.";
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@id", sbId, "");
            db.NewParam("@itemval", txtsubeadi.Text, "");
            db.NewParam("@itemval_short", txtsubeadi_Short.Text, "");
            db.NewParam("@itemval2", txtsubealtbilgi.Text, "");
            db.NewParam("@scan2onay", chkscan2onay.Checked, "");
            db.NewParam("@sndSMSInComingDoc", sndSMSInComingDoc.Checked, "");
            db.NewParam("@sndEMLInComingDoc", sndEMLInComingDoc.Checked, "");
            db.NewParam("@sysUsername", txtSubeSistemKul.Text.Trim(), "");
            // Return value -2 from usbcnf means the system user name did not match a user.
            nsAlnovia.ExType result = db.ExcQuery("usbcnf", nsAlnovia.SQLReturnType.ReturnValue, 1);
            if (!result.NoError) {
                formstatus.Value = "1";
                lblerrr.Text = "Değişiklikler kayıt edilemedi. Hata oluştu !";
            } else if (result.ReturnVal == -2) {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt yapılmadı. Sistem kullanıcısı bulunamadı. Kullanıcı adını kontrol ediniz.";
            }
        }
    }
    
    /// <summary>
    /// The hash suffix here has to match the one Sms_Cnf_edit.aspx checks. It is different from the
    /// suffix this page checks, so links are not valid on other pages.
    /// </summary>
    protected void btnsms_Click(object sender, EventArgs e) {
        string url = "Sms_Cnf_edit.aspx?@=" + sbId.ToString() + "&@@=" + fscls.ixfx.Str2SHA(sbId.ToString() + uinf.sesID + "Xi?1@0x");
        Response.Redirect(url);
    }
    
    /// <summary>
    /// Same signing as the SMS link, with its own suffix for Eml_Cnf_edit.aspx.
    /// </summary>
    protected void btneml_Click(object sender, EventArgs e) {
        string url = "Eml_Cnf_edit.aspx?@=" + sbId.ToString() + "&@@=" + fscls.ixfx.Str2SHA(sbId.ToString() + uinf.sesID + ";i?1@0x");
        Response.Redirect(url);
    }
    
    // The branches this branch may forward and send to; the suffix is the one sube_bagintili_subeler.aspx checks.
    protected void btnsube_Click(object sender, EventArgs e) {
        Response.Redirect("sube_bagintili_subeler.aspx?@=" + sbId.ToString() + "&@@=" + fscls.ixfx.Str2SHA(sbId.ToString() + uinf.sesID + "s;B?sc#24"));
    }
    
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e) {
        object arg = e.CommandArgument;
        if (arg == null) {
            return;
        }
        // The delete right is checked before the command name, so any row command without that
        // right shows the message.
        if (!pp2u.idDel) {
            formstatus.Value = "2";
            lblerrr.Text = "Kayıt silme yetkiniz yok!";
            return;
        }
        if (e.CommandName != "dlt") {
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@rec_id", arg.ToString(), "");
            db.NewParam("@sb_id", sbId, "");
            db.NewParam("@userID", uinf.UserID, "");
            db.NewParam("@userIP", Request.UserHostAddress, "");
            // Return value -1 is a failure. -2 means the last recipient of the branch cannot be
            // removed. The grid is rebound only when the delete succeeds.
            nsAlnovia.ExType result = db.ExcQuery("dsbcnf_evrak_akis", nsAlnovia.SQLReturnType.ReturnValue, 1);
            if (!result.NoError || result.ReturnVal == -1) {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız";
            } else if (result.ReturnVal == -2) {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt silinemedi. Şubeye bağlı en az bir kayıt olmalı !";
            } else {
                db.FillObj<GridView>(ref GridView1, "ssbcnf_evrak_akis", "", false,
                    new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, sbId) });
            }
        }
    }
    
    /// <summary>
    /// Both hidden fields hold ";"-terminated lists in the same order: ids in idtxtusers and
    /// display names in txtusers. For example, "12;#3;" splits into "12", "#3" and "", so fewer
    /// than two parts means nothing was chosen. The loop stops before the trailing empty part.
    /// </summary>
    protected void btnInsert_Click(object sender, ImageClickEventArgs e) {
        string[] ids = idtxtusers.Value.Split(';');
        string[] names = txtusers.Value.Split(';');
        if (ids == null || names == null) {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        if (ids.Length != names.Length) {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        if (ids.Length < 2) {
            formstatus.Value = "1";
            lblerrr.Text = "Değer belirtilmemiş!";
            return;
        }
        lblerrr.Text = "";
        bool hasError = false;
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            for (int i = 0; i < ids.Length - 1; i++) {
                string item = ids[i].Trim();
                if (item == string.Empty) {
                    continue;
                }
                bool isGroup = false;
                // A leading "#" marks a group. Groups are skipped, and only plain user ids are
                // added.
                if (item[0] == '#') {
                    isGroup = true;
                    item = item.Substring(1);
                }
                int userId;
                if (!int.TryParse(item, out userId) || isGroup) {
                    continue;
                }
                db.ClearParams();
                db.NewParam("@sb_id", sbId, "");
                db.NewParam("@usr_id", userId, "");
                db.NewParam("@userID", uinf.UserID, "");
                db.NewParam("@userIP", Request.UserHostAddress, "");
                // Return value -1, or any error, stops the loop. -2 means the user is already a
                // recipient: the name is listed and the loop goes on. Names are HTML-encoded
                // because lblerrr is a Literal.
                nsAlnovia.ExType result = db.ExcQuery("isbcnf_evrak_akis", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (!result.NoError || result.ReturnVal == -1) {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt esnasında hata oluştu! " + Server.HtmlEncode(names[i]) + "<br>";
                    hasError = true;
                    break;
                }
                if (result.ReturnVal == -2) {
                    formstatus.Value = "1";
                    lblerrr.Text = lblerrr.Text + "Kayıtlı: " + Server.HtmlEncode(names[i]) + "<br>";
                    hasError = true;
                }
            }
            // The grid is rebound even after an error, so rows added before the failure show.
            db.FillObj<GridView>(ref GridView1, "ssbcnf_evrak_akis", "", false,
                new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, sbId) });
        }
        // Inputs are cleared only when every entry went in, so failed names stay for another try.
        if (!hasError) {
            idtxtusers.Value = "";
            txtusers.Value = "";
        }
    }
    
    /// <summary>
    /// Changing the branch reloads the grid and all detail fields for the new sbId.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e) {
        sbId = Convert.ToInt32(DropDownList1.SelectedValue);
        getsbdetails();
    }
    
    protected void btnBack_Click(object sender, EventArgs e) {
        Response.Redirect("sube_ayarlari.aspx");
    }
}
