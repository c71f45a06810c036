/*
 * Creates a new user group or edits an existing one, including its name, description, active flag,
 * validity dates, permission template and the items assigned to it. On first load, exactly two
 * query values switch the page to edit mode. The id in them must match its hash before the group
 * fields and both list boxes are loaded; otherwise an empty form is prepared for a new group. The
 * group id lives in ViewState as mrid, which is -1 until a save returns a real id. While mrid is
 * -1 the move buttons only shuffle list items locally and the save sends the assigned list; once
 * the group exists, each move writes to the database at once and reloads both lists.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using nsUser;
using nsAlnovia;
using fscls;
using nsTmpTbl;

public partial class kullanici_gruplariyeni : System.Web.UI.Page
{
    /// <summary>
    /// Current user, read on every request; the page redirects before use when it is missing.
    /// </summary>
    UserInf uinf;
    /// <summary>
    /// Rights are read for kullanici_gruplari.aspx, not for this page, so this form follows the
    /// listing page's enter, edit and insert rights.
    /// </summary>
    PagePermission2User pp2u;

    /// <summary>
    /// Kept in ViewState so the group id survives postbacks; a missing value reads as -1, which
    /// every handler treats as a group that is not saved yet.
    /// </summary>
    private int mrid
    {
        get { return (ViewState["mrid"] == null) ? (-1) : Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        pp2u = new PgScrt().getPagePermissions("kullanici_gruplari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        // Reset on every request so an error message from an earlier postback does not stay on
        // screen.
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            // Edit mode needs exactly two keys, "@" for the group id and "@@" for its hash; any
            // other shape falls through to new-group mode.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                if (!pp2u.idEdt)
                    Response.Redirect("timeout.aspx?@=4");
                btnyeni.Visible = pp2u.idIns;
                // The all-items checkbox only applies when creating, so it is hidden and cleared
                // while editing.
                CheckBox2.Visible = false;
                CheckBox2.Checked = false;

                string gSha = string.Empty;
                // A missing key or a non-numeric id throws, and the page is sent to the error page
                // instead of loading.
                try { mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); gSha = Request.QueryString["@@"].ToString(); }
                catch { Response.Redirect("timeout.aspx?@=7"); }

                // The hash covers the id, the session id and a fixed suffix, so a link works only
                // in the session that produced it and a changed id no longer matches.
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "*@r_t?x.") != gSha)
                    Response.Redirect("timeout.aspx?@=5");

                gdba gd = new gdba();
                {
                    try
                    {
                        // The template list is filled before the stored template is selected, so
                        // that the SelectedValue assignment below can find its item.
                        gd.FillObj(ref drpPerms, "sPermissionTemplates3", "Yetki Şablonları", false);
                        gd.NewParam("@rid", mrid);
                        object[] r;
                        r = new object[6];
                        // r is sized to the six requested columns, and the index-based reads below
                        // depend on that column order.
                        gd.GetValues("sUserGroups2", "groupName, groupExplain, groupOn, groupExpration, groupExprationEnd, perms_template_id", ref r, SQLObjectType.Text);
                        if (r == null || r.Length != 6)
                            Response.Redirect("timeout.aspx?@=8");
                        else
                        {
                            drpPerms.SelectedValue = r[5].ToString();
                            TextBox1.Text = r[0].ToString();
                            TextBox2.Text = r[1].ToString();
                            CheckBox1.Checked = Convert.ToBoolean(r[2]);
                            // A null start date shows as an empty box; otherwise dates are shown
                            // day.month.year with two-digit day and month.
                            if (r[3] == null || r[3] == DBNull.Value)
                                TextBox3.Text = "";
                            else
                                TextBox3.Text = Convert.ToDateTime(r[3]).ToString("dd.MM.yyyy");
                            if (r[4] == null || r[4] == DBNull.Value)
                                TextBox4.Text = "";
                            else
                                TextBox4.Text = Convert.ToDateTime(r[4]).ToString("dd.MM.yyyy");
                            // ListBox1 holds the candidates and ListBox2 holds the items already
                            // assigned; both are filled for this group id.
                            gd.FillObj(ref ListBox1, "sUserGroups2Sb2", "", false, new NewSqlParam("@groupId", SqlDbType.Int, mrid));
                            gd.FillObj(ref ListBox2, "sUserGroups2Sb", "", false, new NewSqlParam("@groupId", SqlDbType.Int, mrid));
                            // Set to "1" when the form holds a saved group; btnyeni_Click sets it
                            // back to "0".
                            fid.Value = "1";
                        }
                    }
                    finally
                    {
                        if (gd != null)
                            gd.Dispose();
                    }
                }

            }
            else
            {
                // Creating needs the insert right.
                if (!pp2u.idIns)
                    Response.Redirect("timeout.aspx?@=4");
                gdba gd = new gdba();
                {
                    try
                    {
                        gd.FillObj(ref drpPerms, "sPermissionTemplates3", "Yetki Şablonları", false);
                        // Candidates for a new group come from the current user's own list, and
                        // nothing is assigned yet.
                        gd.FillObj(ref ListBox1, "sdfTree1", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));
                    }
                    finally
                    {
                        if (gd != null)
                            gd.Dispose();
                    }
                }

                mrid = -1;
                TextBox1.Text = "";
                TextBox2.Text = "";
                TextBox3.Text = "";
                // Shown only for a new group and unticked by default here, unlike btnyeni_Click,
                // which ticks it.
                CheckBox2.Visible = true;
                CheckBox2.Checked = false;
            }
            TextBox1.Focus();
        }
    }


    /// <summary>
    /// Resets the form to a blank new group: clears the fields and the assigned list, refills the
    /// candidates for the current user, and sets mrid to -1 so the next save inserts.
    /// </summary>
    protected void btnyeni_Click(object sender, EventArgs e)
    {

        TextBox1.Text = "";
        TextBox2.Text = "";
        TextBox3.Text = "";
        TextBox4.Text = "";
        TextBox3.Focus();

        CheckBox2.Visible = true;
        CheckBox2.Checked = true;
        ListBox2.Items.Clear();

        fid.Value = "0";
        using (gdba gd = new gdba())
        {
            gd.FillObj(ref ListBox1, "sdfTree1", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));
        }

        mrid = -1;
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        string errs = "";
        string selIds = "";

        // The trimmed values are written back so the user sees what was validated and saved.
        TextBox1.Text = TextBox1.Text.Trim();
        TextBox2.Text = TextBox2.Text.Trim();
        TextBox3.Text = TextBox3.Text.Trim();
        TextBox4.Text = TextBox4.Text.Trim();

        if (TextBox1.Text == "")
            errs += "*Grup adı giriniz<br>";
        if (drpPerms.SelectedValue == "-1")
            errs += "*Yetki şablonu seçiniz<br>";
        // A single date fills both ends; for example, a start date with an empty end date gets the
        // same value as its end.
        if (TextBox3.Text != "" && TextBox4.Text == "")
            TextBox4.Text = TextBox3.Text;
        else if (TextBox3.Text == "" && TextBox4.Text != "")
            TextBox3.Text = TextBox4.Text;
        if (TextBox3.Text != "" && TextBox4.Text != "")
        {
            try
            {
                // These conversions only check that the text parses under the current culture; the
                // values are converted again when the parameters are built.
                Convert.ToDateTime(TextBox3.Text);
                Convert.ToDateTime(TextBox4.Text);
            }
            catch { errs += "*Geçerlilik tarihi geçersiz<br>"; }
        }
        if (errs != "")
        {
            // formstatus is "1" after a failed validation or save and is cleared after a
            // successful save.
            formstatus.Value = "1";
            lblerrr.Text = errs; ;
            return;
        }

        // Members are sent only when creating: "-1" when the checkbox is shown and ticked,
        // otherwise all ListBox2 values as a comma-terminated list such as "5,9,".
        // Existing groups change membership through the move buttons instead.
        if (mrid == -1 && CheckBox2.Visible && CheckBox2.Checked)
        {
            selIds = "-1";
        }
        else if (mrid == -1 && ListBox2.Items.Count > 0)
        {
            foreach (ListItem li in ListBox2.Items)
                selIds += li.Value + ",";
        }

        gdba gd = new gdba();
        {
            ExType ext;
            {
                try
                {
                    // For a new group, -1 is sent as @rid; the stored procedure's return value
                    // then supplies the new id.
                    gd.NewParam("@rid", mrid);
                    gd.NewParam("@usrid", uinf.UserID);
                    gd.NewParam("@groupName", TextBox1.Text);
                    gd.NewParam("@groupExplain", TextBox2.Text);
                    gd.NewParam("@groupOn", CheckBox1.Checked);
                    // The date parameters are added only when both dates are set; with no dates
                    // they are left out entirely.
                    if (TextBox3.Text != "" && TextBox4.Text != "")
                    {
                        gd.NewParam("@groupExpration", Convert.ToDateTime(TextBox3.Text));
                        gd.NewParam("@groupExprationEnd", Convert.ToDateTime(TextBox4.Text));
                    }
                    if(selIds != "")
                        gd.NewParam("@sbIds", selIds);
                    gd.NewParam("@userIP", Request.UserHostAddress);
                    gd.NewParam("@perms_template_id", Convert.ToInt32(drpPerms.SelectedValue));
                    // The return value is read as -1 for failure, -2 for a missing record, -3 for
                    // a duplicate group name, and any other value as the saved group id.
                    ext = gd.ExcQuery("uUserGroups", SQLReturnType.Value);
                    if (!ext.NoError || ext.ReturnVal == -1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem başarısız";
                    }
                    else if (ext.ReturnVal == -2)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt bulunamadı!";
                    }
                    else if (ext.ReturnVal == -3)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Grup adı tanımlı!";
                    }
                    else
                    {
                        // Storing the returned id switches later move-button clicks to direct
                        // database writes for this group.
                        mrid = ext.ReturnVal;
                        fid.Value = "1";
                        formstatus.Value = "";
                    }
                }
                finally
                {
                    if (gd != null)
                        gd.Dispose();
                }
            }
        }
    }
    /// <summary>
    /// Moves the selected candidates into the assigned list: only in memory for an unsaved group,
    /// or through one insert per item once the group exists.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (mrid == -1)
        {
            int[] vls = ListBox1.GetSelectedIndices();
            if (vls != null && vls.Length > 0)
            {
                foreach (int v in vls)
                    ListBox2.Items.Add(ListBox1.Items[v]);

                // Items are removed from the highest index down so that earlier removals do not
                // shift later ones; with indices 1 and 3 selected, 3 goes first, then 1.
                for (int j = vls.Length - 1; j > -1; j--)
                    ListBox1.Items.RemoveAt(vls[j]);
            }
        }
        else if (ListBox1.Items.Count > 0)
        {
            int[] vls = ListBox1.GetSelectedIndices();
            if (vls != null && vls.Length > 0)
            {
                gdba gd = new gdba();
                {
                    try
                    {
                        foreach (int v in vls)
                        {
                            // Parameters are cleared on each pass so every insert carries only its
                            // own four values.
                            gd.ClearParams();
                            gd.NewParam("@groupId", mrid);
                            gd.NewParam("@sbId", Convert.ToInt32(ListBox1.Items[v].Value));
                            gd.NewParam("@urid2", uinf.UserID);
                            gd.NewParam("@userIP", Request.UserHostAddress);
                            gd.ExcQuery("iUserGroups2Sb");
                        }
                        // Both lists are reloaded after the inserts so they show the stored
                        // membership rather than the local selection.
                        gd.FillObj(ref ListBox1, "sUserGroups2Sb2", "", false, new NewSqlParam("@groupId", SqlDbType.Int, mrid));
                        gd.FillObj(ref ListBox2, "sUserGroups2Sb", "", false, new NewSqlParam("@groupId", SqlDbType.Int, mrid));
                    }
                    finally { if (gd != null) gd.Dispose(); }
                }
            }
        }
    }
    /// <summary>
    /// The reverse of Button1_Click: it moves the selected assigned items back to the candidates,
    /// deleting each membership row when the group exists.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        if (mrid == -1)
        {
            int[] vls = ListBox2.GetSelectedIndices();
            if (vls != null && vls.Length > 0)
            {
                foreach (int v in vls)
                    ListBox1.Items.Add(ListBox2.Items[v]);

                // The same descending removal as in Button1_Click keeps the selected indices
                // valid.
                for (int j = vls.Length - 1; j > -1; j--)
                    ListBox2.Items.RemoveAt(vls[j]);
            }
        }
        else if (ListBox2.Items.Count > 0)
        {
            int[] vls = ListBox2.GetSelectedIndices();
            if (vls != null && vls.Length > 0)
            {
                gdba gd = new gdba();
                {
                    try
                    {
                        foreach (int v in vls)
                        {
                            gd.ClearParams();
                            gd.NewParam("@groupId", mrid);
                            gd.NewParam("@sbId", Convert.ToInt32(ListBox2.Items[v].Value));
                            gd.NewParam("@urid2", uinf.UserID);
                            gd.NewParam("@userIP", Request.UserHostAddress);
                            gd.ExcQuery("dUserGroups2Sb");
                        }
                        gd.FillObj(ref ListBox1, "sUserGroups2Sb2", "", false, new NewSqlParam("@groupId", SqlDbType.Int, mrid));
                        gd.FillObj(ref ListBox2, "sUserGroups2Sb", "", false, new NewSqlParam("@groupId", SqlDbType.Int, mrid));
                    }
                    finally { if (gd != null) gd.Dispose(); }
                }
            }
        }
    }
}
