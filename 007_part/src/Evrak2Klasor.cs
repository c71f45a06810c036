/*
 * Manages the rows linked to one document record. Page_Load checks the user and page permissions,
 * then validates three query-string values: the record id, a type from 0 to 3, and a SHA hash of
 * the id plus the session id plus a constant that depends on the type. It labels the page for that
 * type, shows the record's header fields and fills GridView1. Row commands put the form into
 * delete mode (showing the chosen konu with a reason box) or edit mode (asking for a new konu).
 * btnDelete2 and btnUp2 then call the matching stored procedure with sKonuId and the reason in
 * TextBox1, and hideObjx restores the normal insert view. Record id, type and chosen konu id are
 * kept in ViewState across postbacks, and every change reloads the grid from sgxEvrakKlasor.
 */
#pragma warning disable 1591

/// <summary>
/// Evrak2Klasor class.
/// </summary>
public class Evrak2Klasor : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.WebControls.HiddenField hfsKonuId;
    protected System.Web.UI.WebControls.HiddenField hfResult;
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.WebControls.HiddenField idRemove;
    protected System.Web.UI.WebControls.HiddenField idRemovekonu;
    protected System.Web.UI.WebControls.HiddenField idRemoveusr;
    protected System.Web.UI.WebControls.HiddenField idtxtusers;
    protected System.Web.UI.WebControls.HiddenField idRecipients;
    protected System.Web.UI.WebControls.HiddenField idkonusu;
    protected System.Web.UI.WebControls.HiddenField formstatus;
    protected System.Web.UI.WebControls.Literal lblerrr;
    protected System.Web.UI.WebControls.Button btnRefresh;
    protected System.Web.UI.WebControls.Button btnHareket;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.Label lblKonu;
    protected System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected System.Web.UI.WebControls.Button btnInsert;
    protected System.Web.UI.WebControls.Button btnUpdate;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.WebControls.ImageButton btnUp2;
    protected System.Web.UI.WebControls.Label lblKonu0;
    protected System.Web.UI.WebControls.Label lblKonu1;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected System.Web.UI.WebControls.Button btnDelete2;
    protected System.Web.UI.WebControls.Button btnCancel0;
    protected System.Web.UI.WebControls.GridView GridView1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2uge;

    /// <summary>
    /// Record id, kept in ViewState under "mrid"; it reads -1 until Page_Load sets it on first
    /// load.
    /// </summary>
    private int gxeID {
        get {
            if (ViewState["mrid"] == null) {
                return -1;
            }
            return System.Convert.ToInt32(ViewState["mrid"]);
        }
        set {
            ViewState["mrid"] = value;
        }
    }

    /// <summary>
    /// Konu id chosen by a row command, kept in ViewState under "skid". It reads -1 when none is
    /// chosen, and hideObjx resets it to -1.
    /// </summary>
    private int sKonuId {
        get {
            if (ViewState["skid"] == null) {
                return -1;
            }
            return System.Convert.ToInt32(ViewState["skid"]);
        }
        set {
            ViewState["skid"] = value;
        }
    }

    /// <summary>
    /// Record type: 0 and 1 use one hash constant and 2 and 3 another. It reads -1 when unset.
    /// </summary>
    private short gxType {
        get {
            if (ViewState["dtype"] == null) {
                return -1;
            }
            return System.Convert.ToInt16(ViewState["dtype"]);
        }
        set {
            ViewState["dtype"] = value;
        }
    }

    protected void Page_Load(object sender, System.EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        // Permissions are loaded on every request, postbacks included, because the event handlers
        // below check idIns, idDel and idEdt on pp2uge.
        pp2uge = new nsUser.PgScrt().getPagePermissions("Evrak2Klasor.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2uge.idEnter) {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack) {
            string hash = string.Empty;
            btnInsert.Visible = pp2uge.idIns;
            // Exactly three query-string keys are required; a missing or extra key redirects with
            // code 6.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3) {
                Response.Redirect("timeout.aspx?@=6");
            }
            if (pp2uge.idPageLog) {
                btnHareket.Visible = true;
            } else {
                btnHareket.Visible = false;
            }
            // A missing key makes ToString throw on null, and a non-numeric id or type fails to
            // convert. Either case lands in the catch and redirects with code 7.
            try {
                gxeID = System.Convert.ToInt32(Request.QueryString["@"].ToString());
                gxType = System.Convert.ToInt16(Request.QueryString["@@"].ToString());
                hash = Request.QueryString["@@@"].ToString();
            } catch {
                Response.Redirect("timeout.aspx?@=7");
            }
            if (hash == "") {
                Response.Redirect("timeout.aspx?@=6");
            }
            // The hash must equal Str2SHA over id, session id and the type's constant. For id 15
            // and session "abc", the hashed input is "15abc" followed by the constant, so a link
            // only works within the session it was made for.
            if (gxType == 0 || gxType == 1) {
                if (fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "G?r=7*+") != hash) {
                    Response.Redirect("timeout.aspx?@=5");
                }
                // Types 0 and 1 differ only in captions and in the picker argument (0 or 9) wired
                // into txtkonusu's onclick.
                if (gxType == 0) {
                    Label4.Text = "Gelen Evrak Bilgileri:";
                    Title = "Gelen Evrak Konu Bağıntı Listesi";
                    lblKonu.Text = "Evrak Konuları";
                    txtkonusu.Attributes["onclick"] = "sPicker(0,this);";
                } else {
                    Label4.Text = "Arşiv Gelen Evrak Bilgileri:";
                    Title = "Arşiv Gelen Evrak Konu Bağıntı Listesi";
                    lblKonu.Text = "Arşiv Evrak Konuları";
                    txtkonusu.Attributes["onclick"] = "sPicker(9,this);";
                }
            } else if (gxType == 3 || gxType == 2) {
                if (fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "OUTGOING_LINK_SALT") != hash) {
                    Response.Redirect("timeout.aspx?@=5");
                }
                if (gxType == 3) {
                    Label4.Text = "Giden Evrak Bilgileri:";
                    Title = "Giden Evrak Konu Bağıntı Listesi";
                    lblKonu.Text = "Evrak Konuları";
                    txtkonusu.Attributes["onclick"] = "sPicker(0,this);";
                } else {
                    Label4.Text = "Arşiv Giden Evrak Bilgileri:";
                    Title = "Arşiv Giden Evrak Konu Bağıntı Listesi";
                    lblKonu.Text = "Arşiv Evrak Konuları";
                    txtkonusu.Attributes["onclick"] = "sPicker(9,this);";
                }
            } else {
                // Any type outside 0 to 3 is rejected.
                Response.Redirect("timeout.aspx?@=5");
            }
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                object[] values = new object[3];
                db.ClearParams();
                db.NewParam("@gxId", gxeID, "");
                db.NewParam("@rc_type", gxType, "");
                // The three named columns are read in this order, so values[1] must be convertible
                // to a date for the dd.MM.yyyy caption.
                db.GetValues("sgxEvrakBilgi3", "evrakno,evraktarihi,gEvrakKonusu_Ex", ref values, nsAlnovia.SQLObjectType.StoredProcedure);
                if (values == null || values.Length != 3) {
                    db.Dispose();
                    Response.Redirect("timeout.aspx?@=8");
                } else {
                    Label1.Text = values[0].ToString();
                    Label2.Text = System.Convert.ToDateTime(values[1]).ToString("dd.MM.yyyy");
                    Label3.Text = values[2].ToString();
                }
            }
            // The grid is bound only on first load; postbacks rely on ViewState or on a handler
            // that rebinds it.
            fillGrdCnt();
        }
    }

    private void fillGrdCnt() {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            nsAlnovia.NewSqlParam[] prms = new nsAlnovia.NewSqlParam[] {
                new nsAlnovia.NewSqlParam("@rc_type", System.Data.SqlDbType.SmallInt, gxType),
                new nsAlnovia.NewSqlParam("@gxEvrakID", System.Data.SqlDbType.Int, gxeID)
            };
            db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sgxEvrakKlasor", "", false, prms);
        }
    }

    protected void btnRefresh_Click(object sender, System.EventArgs e) {
        fillGrdCnt();
    }

    protected void GridView1_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e) {
        // Delete mode requires idDel, and without it the command is ignored. The current konu text
        // is looked up through sKlasor so the user can see what will be removed.
        if (e.CommandArgument != null && e.CommandName == "dlt") {
            if (pp2uge.idDel) {
                sKonuId = System.Convert.ToInt32(e.CommandArgument);
                nsAlnovia.ExType result;
                using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                    db.NewParam("@id", sKonuId, "");
                    result = db.ExcQuery("sKlasor", nsAlnovia.SQLReturnType.RETURN_VALUE_VARCHAR, 200);
                }
                // lblKonu's ToolTip stores the normal caption so hideObjx can put it back.
                lblKonu.ToolTip = lblKonu.Text;
                lblKonu.Text = "Silinecek Konu";
                btnCancel.Visible = false;
                btnUpdate.Visible = false;
                btnUp2.Visible = false;
                btnInsert.Visible = false;
                // A failed lookup or a DBNull value still enters delete mode, with a placeholder
                // text in place of the konu name.
                if (!result.NoError || result.ReturnVal2 == System.DBNull.Value) {
                    idkonusu.Value = sKonuId.ToString();
                    txtkonusu.Value = "#Konu değeri okunamadı..";
                } else {
                    idkonusu.Value = sKonuId.ToString();
                    txtkonusu.Value = result.ReturnVal2.ToString();
                }
                TextBox1.Visible = true;
                TextBox1.Text = "";
                lblKonu0.Visible = true;
                lblKonu1.Visible = true;
                btnDelete2.Visible = true;
                btnCancel0.Visible = true;
            }
        } else if (e.CommandArgument != null && e.CommandName == "edt" && pp2uge.idEdt) {
            sKonuId = System.Convert.ToInt32(e.CommandArgument);
            hfsKonuId.Value = sKonuId.ToString();
            lblKonu.ToolTip = lblKonu.Text;
            lblKonu.Text = "Yeni Konuyu Seçiniz";
            btnCancel.Visible = true;
            btnUpdate.Visible = true;
            btnUp2.Visible = true;
            btnInsert.Visible = false;
            // The picker is cleared so that btnUp2 reads only the new konu picked after this
            // point. The old id stays in sKonuId.
            idkonusu.Value = "";
            txtkonusu.Value = "";
            TextBox1.Visible = true;
            TextBox1.Text = "";
            lblKonu0.Visible = true;
            lblKonu1.Visible = true;
            btnDelete2.Visible = false;
            btnCancel0.Visible = false;
        }
    }

    protected void btnInsert_Click(object sender, System.EventArgs e) {
        if (!pp2uge.idIns) {
            return;
        }
        // idkonusu and txtkonusu hold parallel ';'-separated lists, and their piece counts must
        // match. For example, "12;15;" splits into "12", "15", "" and the empty piece is skipped
        // below, giving two inserts.
        string[] ids = idkonusu.Value.Split(new char[] { ';' });
        string[] names = txtkonusu.Value.Split(new char[] { ';' });
        if (ids == null || names == null || names.Length != ids.Length) {
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            foreach (string id in ids) {
                if (id != "") {
                    db.ClearParams();
                    db.NewParam("@rc_type", gxType, "");
                    db.NewParam("@gxEvrakID", gxeID, "");
                    db.NewParam("@konuID", System.Convert.ToInt32(id), "");
                    db.NewParam("@usrId", uinf.UserID, "");
                    db.NewParam("@userIP", Request.UserHostAddress, "");
                    // Params are cleared for each id so each insert call gets only its own five
                    // values.
                    db.ExcQuery("igxEvrakKlasor", nsAlnovia.SQLReturnType.NonQuery, 1);
                }
            }
            // The picker is emptied and the grid rebound on the same connection, so the new links
            // show at once.
            idkonusu.Value = "";
            txtkonusu.Value = "";
            nsAlnovia.NewSqlParam[] prms = new nsAlnovia.NewSqlParam[] {
                new nsAlnovia.NewSqlParam("@rc_type", System.Data.SqlDbType.SmallInt, gxType),
                new nsAlnovia.NewSqlParam("@gxEvrakID", System.Data.SqlDbType.Int, gxeID)
            };
            db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sgxEvrakKlasor", "", false, prms);
        }
    }

    /// <summary>
    /// Rows flagged masterRecord keep only the edit button and all other rows keep only the remove
    /// button. Both buttons must exist in cell 1 of every data row.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e) {
        if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow) {
            bool masterRecord = System.Convert.ToBoolean(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "masterRecord"));
            if (masterRecord) {
                (e.Row.Cells[1].FindControl("btnRemove") as System.Web.UI.WebControls.ImageButton).Visible = false;
                return;
            }
            (e.Row.Cells[1].FindControl("btnEdit") as System.Web.UI.WebControls.ImageButton).Visible = false;
        }
    }

    protected void btnCancel_Click(object sender, System.EventArgs e) {
        hideObjx();
    }

    /// <summary>
    /// Returns the form to insert mode: the caption comes back from the ToolTip, the picker and
    /// sKonuId are reset, and the delete and edit widgets are hidden.
    /// </summary>
    private void hideObjx() {
        lblKonu.Text = lblKonu.ToolTip;
        lblKonu.ToolTip = "";
        btnCancel.Visible = false;
        btnUpdate.Visible = false;
        btnUp2.Visible = false;
        btnInsert.Visible = true;
        idkonusu.Value = "";
        txtkonusu.Value = "";
        sKonuId = -1;
        lblKonu0.Visible = false;
        lblKonu1.Visible = false;
        TextBox1.Visible = false;
        btnCancel0.Visible = false;
        btnDelete2.Visible = false;
    }

    /// <summary>
    /// Removes the link chosen by the earlier "dlt" command, identified by sKonuId from ViewState,
    /// and passes TextBox1 as the reason.
    /// </summary>
    protected void btnDelete2_Click(object sender, System.EventArgs e) {
        if (!pp2uge.idDel) {
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.NewParam("@rc_type", gxType, "");
            db.NewParam("@gxEvrakID", gxeID, "");
            db.NewParam("@konuID", sKonuId, "");
            db.NewParam("@usrId", uinf.UserID, "");
            db.NewParam("@userIP", Request.UserHostAddress, "");
            db.NewParam("@gerekce", TextBox1.Text, "");
            db.ExcQuery("dgxEvrakKlasor", nsAlnovia.SQLReturnType.NonQuery, 1);
            nsAlnovia.NewSqlParam[] prms = new nsAlnovia.NewSqlParam[] {
                new nsAlnovia.NewSqlParam("@rc_type", System.Data.SqlDbType.SmallInt, gxType),
                new nsAlnovia.NewSqlParam("@gxEvrakID", System.Data.SqlDbType.Int, gxeID)
            };
            db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sgxEvrakKlasor", "", false, prms);
        }
        hideObjx();
    }

    protected void btnHareket_Click(object sender, System.EventArgs e) {
        // Maps the record type to the history page's type: 0 to 2, 1 to 13, 2 to 12 and 3 to 1.
        // Any other value keeps 0.
        short historyType = 0;
        if (gxType == 0) {
            historyType = 2;
        } else if (gxType == 1) {
            historyType = 13;
        } else if (gxType == 2) {
            historyType = 12;
        } else if (gxType == 3) {
            historyType = 1;
        }
        // The link carries a hash of id, session id, a constant and the mapped type, so gxType 1
        // sends @@@=13 hashed with "13" appended.
        string url = "x_evrak_hareket.aspx?@=" + gxeID.ToString()
            + "&@@=" + fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "1a;_Px9" + historyType.ToString())
            + "&@@@@=1&@@@=" + historyType.ToString();
        Response.Redirect(url);
    }

    protected void btnUp2_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
        // The swap runs only when hfResult is "1". It is reset to "0" at once, so a later postback
        // needs the flag set again.
        if (hfResult.Value != "1") {
            return;
        }
        hfResult.Value = "0";
        int newKonuId = -1;
        if (!pp2uge.idIns) {
            return;
        }
        string[] ids = idkonusu.Value.Split(new char[] { ';' });
        string[] names = txtkonusu.Value.Split(new char[] { ';' });
        // Exactly one picked konu is accepted, as "27;" splits into "27" and "". A bare "27" gives
        // a single piece and is ignored, while "27;31" also passes with 27 taken.
        if (ids == null || names == null || names.Length != ids.Length || ids.Length != 2) {
            return;
        }
        try {
            newKonuId = System.Convert.ToInt32(ids[0]);
        } catch {
            return;
        }
        using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
            db.ClearParams();
            db.NewParam("@rc_type", gxType, "");
            db.NewParam("@gxEvrakID", gxeID, "");
            // sKonuId is the link being replaced and newKonuId is its replacement. The reason
            // comes from TextBox1.
            db.NewParam("@konuID", sKonuId, "");
            db.NewParam("@usrId", uinf.UserID, "");
            db.NewParam("@userIP", Request.UserHostAddress, "");
            db.NewParam("@newkonuID", newKonuId, "");
            db.NewParam("@gerekce", TextBox1.Text, "");
            db.ExcQuery("ugxEvrakKlasor", nsAlnovia.SQLReturnType.NonQuery, 1);
            nsAlnovia.NewSqlParam[] prms = new nsAlnovia.NewSqlParam[] {
                new nsAlnovia.NewSqlParam("@rc_type", System.Data.SqlDbType.SmallInt, gxType),
                new nsAlnovia.NewSqlParam("@gxEvrakID", System.Data.SqlDbType.Int, gxeID)
            };
            db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sgxEvrakKlasor", "", false, prms);
        }
        hideObjx();
    }
}

#pragma warning restore 1591
