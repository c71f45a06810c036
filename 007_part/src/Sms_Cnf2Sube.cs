/*
 * Links and unlinks list items for one configuration record named in the query string. Page_Load
 * requires a user with enter, detail and edit rights on SmsEmailCnf.aspx and checks the link hash.
 * On first load it fills ListBox1 from sSmsCnf2Sb and ListBox2 from sSmsCnf2Sb2, both keyed by
 * mrid. Button1 sends each item selected in ListBox1 to iSmsCnf2Sb, and Button2 sends each item
 * selected in ListBox2 to dSmsCnf2Sb. Both then reload the two lists on the same connection.
 */
#pragma warning disable 1591

/// <summary>
/// Sms_Cnf2Sube class.
/// </summary>
public class Sms_Cnf2Sube : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    protected System.Web.UI.WebControls.ListBox ListBox1;
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.WebControls.Button Button2;
    protected System.Web.UI.WebControls.ListBox ListBox2;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Configuration id, kept in ViewState so the button handlers can use it after postbacks. It
    /// reads -1 until the first load sets it.
    /// </summary>
    private int mrid {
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

    protected void Page_Load(object sender, System.EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
        // Rights are read under the SmsEmailCnf.aspx page name, and all three flags are required
        // to stay on the page.
        pp2u = new nsUser.PgScrt().getPagePermissions("SmsEmailCnf.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idDetail || !pp2u.idEdt) {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack) {
            // Button visibility is set only on first load and carried through postbacks by
            // ViewState.
            Button1.Visible = pp2u.idIns;
            Button2.Visible = pp2u.idDel;
            string hash = string.Empty;
            // A missing "@" or "@@" key makes ToString throw on null, which redirects with code 7,
            // as does a non-numeric id.
            try {
                mrid = System.Convert.ToInt32(Request.QueryString["@"].ToString());
                hash = Request.QueryString["@@"].ToString();
            } catch {
                Response.Redirect("timeout.aspx?@=7");
            }
            // The hash binds the id to the current session id and a fixed constant, so a link from
            // another session fails with code 5.
            if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "SMS_BRANCH_LINK_SALT") != hash) {
                Response.Redirect("timeout.aspx?@=5");
            }
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                nsAlnovia.NewSqlParam[] prms1 = new nsAlnovia.NewSqlParam[] {
                    new nsAlnovia.NewSqlParam("@cnfId", System.Data.SqlDbType.Int, mrid)
                };
                // Both lists are filled over one connection, each with its own parameter array.
                db.FillObj<System.Web.UI.WebControls.ListBox>(ref ListBox1, "sSmsCnf2Sb", "", false, prms1);
                nsAlnovia.NewSqlParam[] prms2 = new nsAlnovia.NewSqlParam[] {
                    new nsAlnovia.NewSqlParam("@cnfId", System.Data.SqlDbType.Int, mrid)
                };
                db.FillObj<System.Web.UI.WebControls.ListBox>(ref ListBox2, "sSmsCnf2Sb2", "", false, prms2);
            }
        }
    }

    protected void Button1_Click(object sender, System.EventArgs e) {
        if (ListBox1.Items.Count > 0) {
            // Each selected index points into Items, and that item's Value must parse as an
            // integer id. Selecting indexes 0 and 2 makes two insert calls.
            int[] selected = ListBox1.GetSelectedIndices();
            if (selected != null && selected.Length > 0) {
                using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                    foreach (int index in selected) {
                        // Params are cleared on each pass so every call gets only its own four
                        // values.
                        db.ClearParams();
                        db.NewParam("@cnfId", mrid, "");
                        db.NewParam("@sbId", System.Convert.ToInt32(ListBox1.Items[index].Value), "");
                        db.NewParam("@urid2", uinf.UserID, "");
                        db.NewParam("@userIP", Request.UserHostAddress, "");
                        db.ExcQuery("iSmsCnf2Sb", nsAlnovia.SQLReturnType.NonQuery, 1);
                    }
                    // Both lists are reloaded after the inserts so each box reflects the new
                    // state.
                    nsAlnovia.NewSqlParam[] prms1 = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@cnfId", System.Data.SqlDbType.Int, mrid)
                    };
                    db.FillObj<System.Web.UI.WebControls.ListBox>(ref ListBox1, "sSmsCnf2Sb", "", false, prms1);
                    nsAlnovia.NewSqlParam[] prms2 = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@cnfId", System.Data.SqlDbType.Int, mrid)
                    };
                    db.FillObj<System.Web.UI.WebControls.ListBox>(ref ListBox2, "sSmsCnf2Sb2", "", false, prms2);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors Button1 for ListBox2, removing each selected item through dSmsCnf2Sb and then
    /// reloading both lists.
    /// </summary>
    protected void Button2_Click(object sender, System.EventArgs e) {
        if (ListBox2.Items.Count > 0) {
            int[] selected = ListBox2.GetSelectedIndices();
            if (selected != null && selected.Length > 0) {
                using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                    foreach (int index in selected) {
                        db.ClearParams();
                        db.NewParam("@cnfId", mrid, "");
                        db.NewParam("@sbId", System.Convert.ToInt32(ListBox2.Items[index].Value), "");
                        db.NewParam("@urid2", uinf.UserID, "");
                        db.NewParam("@userIP", Request.UserHostAddress, "");
                        db.ExcQuery("dSmsCnf2Sb", nsAlnovia.SQLReturnType.NonQuery, 1);
                    }
                    nsAlnovia.NewSqlParam[] prms1 = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@cnfId", System.Data.SqlDbType.Int, mrid)
                    };
                    db.FillObj<System.Web.UI.WebControls.ListBox>(ref ListBox1, "sSmsCnf2Sb", "", false, prms1);
                    nsAlnovia.NewSqlParam[] prms2 = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@cnfId", System.Data.SqlDbType.Int, mrid)
                    };
                    db.FillObj<System.Web.UI.WebControls.ListBox>(ref ListBox2, "sSmsCnf2Sb2", "", false, prms2);
                }
            }
        }
    }
}

#pragma warning restore 1591
