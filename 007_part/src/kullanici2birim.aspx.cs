/*
 * An ASP.NET Web Forms page that edits one target user's links: the units the user belongs to, the
 * approver users, and the "havale" approver users. On first load, Page_Load checks the login, the
 * page permission and the signed query string. It then logs the visit, shows the target user's
 * details and decides between a single-branch view and a whole-organisation view. PrepareNodes
 * builds the unit tree and binds the three link grids. PrepareQ and FillDgGrid list candidate
 * users ten per page, keeping paging state in ViewState. Row commands and LinkButton2 add or
 * remove links through stored procedures, then rebind the affected grid.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// Values that must survive postbacks are kept in the ViewState-backed properties below. The
/// private fields uinf and pp2u are reloaded on every request, and mdt exists only while the tree
/// is being built.
/// </summary>
public class kullanici2birim : System.Web.UI.Page
{
    /// <summary>
    /// Holds the sdfTree rows only while PrepareNodes and its recursive PrepareChildNodes run. It
    /// is disposed right after, so no other handler can read it.
    /// </summary>
    private DataTable mdt;
    /// <summary>
    /// The logged-in user, reloaded in every Page_Load. Its UserID is sent as the acting user to
    /// each procedure, and its sesID goes into the query-string hashes.
    /// </summary>
    private nsUser.UserInf uinf;

    /// <summary>
    /// Page permissions for the current user; the only flag read here is idEnter.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Set to "1" whenever lblerrr receives a message, to "0" after an approver is added, and to ""
    /// when the message is cleared.
    /// </summary>
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnDon;
    protected Button btnyetki;
    protected Label Label4;
    protected Label Label1;
    protected Label Label2;
    protected Label Label3;
    protected Label Label5;
    protected Label lblroot1;
    protected DropDownList drpSube;
    protected TreeView tw1;
    protected DropDownList drpUsr;
    protected TextBox txtusrInfo;
    protected ImageButton btnFind2;
    protected GridView sDep2Users;
    protected Literal status;
    protected ImageButton btnfirst;
    protected ImageButton btnprior;
    protected ImageButton btnnext;
    protected ImageButton btnlast;
    protected LinkButton LinkButton2;
    protected GridView sUsers2Dep;
    protected GridView sUser2Us;
    protected GridView sUser2Us_havale;
    protected HtmlForm form1;

    /// <summary>
    /// Branch whose subtree is shown. -1 (the default when unset) means none, so PrepareNodes only
    /// clears the tree. 0 is used for whole-organisation users and still lets the tree be built.
    /// </summary>
    private int sbID
    {
        get { return this.ViewState["sbID"] == null ? -1 : Convert.ToInt32(this.ViewState["sbID"]); }
        set { this.ViewState["sbID"] = value; }
    }

    /// <summary>
    /// Id of the user being edited, read from query key "@" on first load only. Every link
    /// procedure and grid in the page is keyed on it.
    /// </summary>
    private int mrid
    {
        get { return this.ViewState["mrid"] == null ? -1 : Convert.ToInt32(this.ViewState["mrid"]); }
        set { this.ViewState["mrid"] = value; }
    }

    private int usrtp
    {
        get { return this.ViewState["usrtp"] == null ? -1 : Convert.ToInt32(this.ViewState["usrtp"]); }
        set { this.ViewState["usrtp"] = value; }
    }

    /// <summary>
    /// Total candidate count from the last rc* count procedure, or -1 when no list is loaded. The
    /// paging handlers and objstatus compare start against it.
    /// </summary>
    private int max
    {
        get { return this.ViewState["max"] == null ? -1 : Convert.ToInt32(this.ViewState["max"]); }
        set { this.ViewState["max"] = value; }
    }

    /// <summary>
    /// Zero-based offset of the first candidate row on the current page, 0 when unset. It always
    /// moves in steps of ten.
    /// </summary>
    private int start
    {
        get { return this.ViewState["start"] == null ? 0 : Convert.ToInt32(this.ViewState["start"]); }
        set { this.ViewState["start"] = value; }
    }

    /// <summary>
    /// Runs on every request, so the login and permission checks apply to postbacks too. The
    /// query-string checks and initial binding run only on the first GET. Each
    /// Response.Redirect(string) ends the request, so later steps are not reached after a failed
    /// check.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        pp2u = new nsUser.PgScrt().getPagePermissions("kullanici2birim.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            string sec = "";
            if (Request.QueryString.HasKeys())
            {
                // Exactly two keys are expected, "@" and "@@". Any other count, or no keys at all,
                // leads to the same redirect.
                if (Request.QueryString.Count != 2)
                    Response.Redirect("timeout.aspx?@=6");
            }
            else
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                // A missing or non-numeric "@" throws here, and the catch turns that into a
                // redirect.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            try { sec = Request.QueryString["@@"].ToString(); }
            catch { Response.Redirect("timeout.aspx?@=6"); }


            if (sec == "")
                Response.Redirect("timeout.aspx?@=6");

            int id = mrid;
            // The "@@" value must equal Str2SHA of the id text, the current uinf.sesID and a fixed
            // suffix. A link built for another session id or another user id therefore does not
            // match.
            if (fscls.ixfx.Str2SHA(id.ToString() + uinf.sesID + "u2U?") != sec)
                Response.Redirect("timeout.aspx?@=5");

            nsAlnovia.gdba gAlnovia = new nsAlnovia.gdba();

            Object[] vals = new Object[6];
            bool blnRe = false;

            // Records the visit through the ipgx procedure: the viewed user id, the acting user,
            // the page name, the client IP and table type 4. No result is read.
            gAlnovia.NewParam("@DetailID", mrid);
            gAlnovia.NewParam("@usrID", uinf.UserID);
            gAlnovia.NewParam("@aciklama", "kullanici2birim.aspx");
            gAlnovia.NewParam("@userIP", Request.UserHostAddress);
            gAlnovia.NewParam("@tbltp", 4);
            gAlnovia.ExcQuery("ipgx", nsAlnovia.SQLReturnType.NoReturn);
            // Parameters accumulate on the gdba object. Without this clear, sUsers4 would also
            // receive the five logging parameters.
            gAlnovia.ClearParams();

            gAlnovia.NewParam("@urid", mrid);
            // Reads the six named columns into vals in the order given. The label assignments
            // below index vals by that order, for example vals[3] is USRType.
            gAlnovia.GetValues("sUsers4", "namesurname,title,username,USRType,TValue,sblg", ref vals);

            // A missing row or wrong column count disposes the connection before redirecting,
            // since the redirect ends the request.
            if (vals == null || vals.Length != 6)
            {
                gAlnovia.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }

            gAlnovia.ClearParams();
            gAlnovia.NewParam("@urid", uinf.UserID);
            // A positive count from cUsers2MasterSys sets blnRe. That user sees the whole unit
            // structure; everyone else is limited to their branches.
            nsAlnovia.ExType rw2 = gAlnovia.ExcQuery("cUsers2MasterSys", nsAlnovia.SQLReturnType.ScalarInt);
            if (rw2.NoError && rw2.ReturnVal > 0)
                blnRe = true;
            else
                blnRe = false;


            Label1.Text = vals[0].ToString();
            Label2.Text = vals[1].ToString();
            Label4.Text = vals[2].ToString();
            usrtp = Convert.ToInt32(vals[3]);
            Label3.Text = vals[4].ToString();
            Label5.Text = vals[5].ToString();


            if (!blnRe)
            {
                lblroot1.Text = "Şubeler:&nbsp;";
                // FillObj adds a first prompt item, "Şube seçiniz", before the branches of the
                // current user. Index 1 is therefore the first real branch.
                gAlnovia.FillObj(ref drpSube, "sSube", "Şube seçiniz", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                if (drpSube.Items.Count > 1)
                {
                    drpSube.SelectedIndex = 1;
                    sbID = Convert.ToInt32(drpSube.SelectedValue);

                    // Two items means the prompt plus a single branch. With nothing else to
                    // choose, the list is locked.
                    if (drpSube.Items.Count == 2)
                        drpSube.Enabled = false;
                }
            }
            else
            {
                // With drpSube hidden, PrepareNodes uses the visibility as its mode flag. It
                // queries sdfTree without @sbID and roots the tree at rows with a null parentId.
                sbID = 0;
                drpSube.Visible = false;
                lblroot1.Text = "Kurum Birim Yapısı";
            }

            gAlnovia.Dispose();

            // Paging stays off until a candidate list has been run.
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;

            // The permissions button opens pp2user.aspx in a client dialog. It passes mrid with
            // its own hash, built like the incoming one but with a different suffix. "return
            // false" stops the button from posting back.
            btnyetki.OnClientClick = string.Format("privateDialog('Kullanıcı Yetkileri',880, 550,'pp2user.aspx?@={0}&@@={1}',''); return false;", mrid.ToString(), fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "p2P_?"));
            PrepareNodes();
        }
    }


    /// <summary>
    /// Rebuilds the unit tree, the three link grids and the candidate-source list. It is called on
    /// first load and after a branch change. When sbID is -1, only the tree is cleared; the grids
    /// and drpUsr keep their previous contents.
    /// </summary>
    private void PrepareNodes()
    {
        if (sbID != -1)
        {
            tw1.Nodes.Clear();

            mdt = new DataTable();
            nsAlnovia.gdba gdba = new nsAlnovia.gdba();

            // In branch mode, @sbID is added so sdfTree can limit the rows to that branch.
            if (!drpSube.Visible)
                gdba.FillObj(ref mdt, "sdfTree", "", false, new nsAlnovia.NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));
            else
                gdba.FillObj(ref mdt, "sdfTree", "", false, new nsAlnovia.NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID), new nsAlnovia.NewSqlParam("@sbID", SqlDbType.Int, sbID));

            gdba.FillObj(ref sUsers2Dep, "sUsers2Dep", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
            gdba.FillObj(ref sUser2Us, "sUser2Us", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
            gdba.FillObj(ref sUser2Us_havale, "sUser2Us_havale", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));


            // sUserTypes rows are read as column 0 = type id and column 1 = display name.
            DataTable Users = new DataTable();
            gdba.FillObj(ref Users, "sUserTypes", "", false);

            // Fixed source values: "-3" lists users of the selected unit, "-2" lists all users,
            // and "-1" is a header that PrepareQ rejects. Later entries carry user-type ids.
            drpUsr.Items.Clear();
            drpUsr.Items.Add(new ListItem("Seçili Birimdeki Kullanıcıları Listele", "-3"));
            drpUsr.Items.Add(new ListItem("Tüm Kullanıcıları Listele", "-2"));
            if ((Users != null) && (Users.Rows.Count > 0))
            {
                drpUsr.Items.Add(new ListItem("- - - Kullanıcı Türü - - -", "-1"));
                foreach (DataRow dr in Users.Rows)
                {
                    drpUsr.Items.Add(new ListItem(dr[1].ToString(), dr[0].ToString()));
                }
                Users.Dispose();
            }
            gdba.Dispose();

            // Branch users may only list users of a selected unit, so the source is fixed to "-3".
            if (drpSube.Visible)
            {
                drpUsr.SelectedIndex = 0;
                drpUsr.Enabled = false;
            }

            Int16 i = 0;

            DataRow[] rows = null;

            // In whole-organisation mode, every row without a parent becomes a root. In branch
            // mode, the single row whose id equals sbID becomes the only root.
            if (!drpSube.Visible)
                rows = mdt.Select("parentId is null");
            else
                rows = mdt.Select("id = " + sbID.ToString());

            foreach (DataRow row in rows)
            {
                tw1.Nodes.Add(new TreeNode(row[1].ToString(), row[0].ToString()));
                // The root just added sits at index i, so its subtree is filled before the next
                // root is added.
                PrepareChildNodes(tw1.Nodes[i]);
                i++;
            }
            mdt.Dispose();
        }
        else
            tw1.Nodes.Clear();
    }

    /// <summary>
    /// Adds the rows whose parentId equals node.Value as children, depth first. Recursion stops at
    /// a node with no matching rows. Column 0 is the value, column 1 the text, and a true column 3
    /// prefixes "(*)". Only child nodes get this prefix; roots are added without it.
    /// </summary>
    private void PrepareChildNodes(TreeNode node)
    {
        DataRow[] rows = mdt.Select("parentId=" + node.Value);
        if (rows.Length > 0)
        {
            TreeNode child;
            foreach (DataRow row in rows)
            {
                if (Convert.ToBoolean(row[3]) == true)
                    child = new TreeNode("(*)" + row[1].ToString(), row[0].ToString());
                else
                    child = new TreeNode(row[1].ToString(), row[0].ToString());
                node.ChildNodes.Add(child);
                PrepareChildNodes(child);
            }
        }
    }

    /// <summary>
    /// Selecting a unit reruns the search. The unit filter applies only while the source is "-3".
    /// </summary>
    protected void tw1_SelectedNodeChanged(object sender, EventArgs e)
    {
        PrepareQ(drpUsr.SelectedValue == "-3");
    }

    /// <summary>
    /// Counts the candidates, then shows the first page. birimden picks the unit count
    /// (rcDep2Users) for the selected tree node. Otherwise the source is all users (rcAllUsers) or
    /// a user type (rcUsersOfTp). Each count is filtered by txtusrInfo. Every error path clears the
    /// grid and disables paging before returning.
    /// </summary>
    private void PrepareQ(bool birimden)
    {
        // "-1" is the header line of the type list, not a type, so no query is made.
        if (drpUsr.SelectedValue == "-1")
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçerli bir tür seçiniz!";

            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;

            start = 0;
            max = -1;
            sDep2Users.DataSource = null;
            sDep2Users.DataBind();

            return;
        }


        using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
        {
            if (birimden)
            {
                if (tw1.SelectedNode == null)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kurum birim yapısı bölümünden birim seçiniz";

                    btnfirst.Enabled = false;
                    btnprior.Enabled = false;
                    btnnext.Enabled = false;
                    btnlast.Enabled = false;

                    sDep2Users.DataSource = null;
                    sDep2Users.DataBind();

                    return;
                }

                int bid = -1;
                // Node values come from sdfTree column 0. A non-numeric value is reported instead
                // of being passed as @depID.
                if (!int.TryParse(tw1.SelectedNode.Value, out bid))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Seçilen birim referans numarası geçersiz!";

                    btnfirst.Enabled = false;
                    btnprior.Enabled = false;
                    btnnext.Enabled = false;
                    btnlast.Enabled = false;

                    sDep2Users.DataSource = null;
                    sDep2Users.DataBind();

                    return;
                }

                start = 0;
                gdba.NewParam("@depID", bid);
                gdba.NewParam("@usrInfo", txtusrInfo.Text);
                max = gdba.ExcQuery("rcDep2Users", nsAlnovia.SQLReturnType.ScalarInt).ReturnVal;
            }
            else
                if (drpUsr.SelectedValue == "-2")
                {
                    start = 0;
                    gdba.NewParam("@usrInfo", txtusrInfo.Text);
                    max = gdba.ExcQuery("rcAllUsers", nsAlnovia.SQLReturnType.ScalarInt).ReturnVal;
                }
                else
                {
                    start = 0;
                    gdba.NewParam("@USRType", Convert.ToInt32(drpUsr.SelectedValue));
                    gdba.NewParam("@usrInfo", txtusrInfo.Text);
                    max = gdba.ExcQuery("rcUsersOfTp", nsAlnovia.SQLReturnType.ScalarInt).ReturnVal;

                }


            // FillDgGrid must use the same source and filter as the count just stored in max.
            // Otherwise the record count shown would not match the rows listed.
            FillDgGrid(0);
            objstatus();

            // objstatus leaves next and last enabled on the first page regardless of max. With max
            // 7, for example, this block turns them off, because everything fits on one page.
            if (max <= 10)
            {
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = false;
                btnlast.Enabled = false;
            }
        }
    }



    protected void drpUsr_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (drpUsr.SelectedValue == "-3")
            PrepareQ(true);
        else
            PrepareQ(false);
    }

    private void FillDgGrid(int iprm)
    {
        using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
        {
            if (drpUsr.SelectedValue == "-3")
                gdba.FillObj(ref sDep2Users, "sDep2Users", "", false,
                    new nsAlnovia.NewSqlParam("@depID", SqlDbType.Int, Convert.ToInt32(tw1.SelectedNode.Value)),
                    new nsAlnovia.NewSqlParam("@usrInfo", SqlDbType.VarChar, txtusrInfo.Text),
                    new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));
            else
                if (drpUsr.SelectedValue == "-2")
                    gdba.FillObj(ref sDep2Users, "sAllUsers", "", false,
                        new nsAlnovia.NewSqlParam("@usrInfo", SqlDbType.VarChar, txtusrInfo.Text),
                        new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));
                else
                    gdba.FillObj(ref sDep2Users, "sUsersOfTp", "", false,
                        new nsAlnovia.NewSqlParam("@USRType", SqlDbType.Int, Convert.ToInt32(drpUsr.SelectedValue)),
                        new nsAlnovia.NewSqlParam("@usrInfo", SqlDbType.VarChar, txtusrInfo.Text),
                        new nsAlnovia.NewSqlParam("@srec", SqlDbType.Int, iprm));
        }
        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max + " </strong>, <strong>" + (iprm + 1) + "</strong> - <strong>" + (iprm + 10) + "</strong>";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }

    /// <summary>
    /// Steps back ten rows, clamping at zero. From start 30 the page at 20 is loaded; from start 5
    /// the first page is loaded.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        if ((start - 10) < 0)
        {
            start = 0;
            FillDgGrid(0);
        }
        else
        {
            FillDgGrid(start - 10);
            start = start - 10;
        }
        objstatus();
    }

    /// <summary>
    /// Moves forward ten unless that would pass the end, in which case the last ten rows are shown.
    /// With max 25: start 10 gives 21 &gt; 25 false, so start becomes 20. From 20, 31 &gt; 25 is
    /// true, so start becomes 15 and rows 16-25 are shown.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        if ((start + 10 + 1) > max)
        {
            start = max - 10;
            FillDgGrid(start);
        }
        else
        {
            start = start + 10;
            FillDgGrid(start);
        }
        objstatus();
    }

    /// <summary>
    /// Starts the last page on a multiple of ten. With max 47, mod 7 gives start 40. With max 50,
    /// mod 0 gives start 50 - 10 = 40.
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int mod = max % 10;

        if (mod == 0)
            mod = max - 10;
        else
            mod = max - mod;

        start = mod;
        FillDgGrid(start);
        objstatus();
    }

    /// <summary>
    /// Enables all four buttons, then disables by position. At start 0, first and prior are turned
    /// off and the method returns without checking the end. Otherwise next and last are turned off
    /// once start + 10 reaches max, for example start 40 with max 47.
    /// </summary>
    private void objstatus()
    {
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;

        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            return;
        }

        if ((start + 10) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }

    /// <summary>
    /// A "sec" command removes one of the target user's unit memberships. The argument is the
    /// department id. dUsers2Department receives the target user, the acting user and the client
    /// IP. The membership grid is rebound only when no error is reported.
    /// </summary>
    protected void sUsers2Dep_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            Object kullanici_sec = e.CommandArgument;
            if (kullanici_sec != null)
            {
                using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
                {
                    bool success = false;
                    gdba.NewParam("@u_rid", mrid);
                    gdba.NewParam("@urid2", uinf.UserID);
                    gdba.NewParam("@department_id", Convert.ToInt32(kullanici_sec));
                    gdba.NewParam("@userIP", Request.UserHostAddress);
                    success = gdba.ExcQuery("dUsers2Department", nsAlnovia.SQLReturnType.NoReturn).NoError;


                    if (!success)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt silinemedi. Hata oluştu!";
                    }
                    else
                    {
                        gdba.FillObj(ref sUsers2Dep, "sUsers2Dep", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                    }
                }
            }
        }
    }

    /// <summary>
    /// A "sec" command removes the approver link to the user id in the argument through
    /// dUser2Users. The approver grid is rebound on success.
    /// </summary>
    protected void sUser2Us_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            Object kullanici_sec = e.CommandArgument;
            if (kullanici_sec != null)
            {
                using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
                {
                    bool success = false;
                    gdba.NewParam("@u_rid", mrid);
                    gdba.NewParam("@u_rid2", Convert.ToInt32(kullanici_sec));
                    gdba.NewParam("@iusr", uinf.UserID);
                    gdba.NewParam("@userIP", Request.UserHostAddress);
                    success = gdba.ExcQuery("dUser2Users", nsAlnovia.SQLReturnType.NoReturn).NoError;


                    if (!success)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt silinemedi. Hata oluştu!";
                    }
                    else
                    {
                        gdba.FillObj(ref sUser2Us, "sUser2Us", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                    }
                }
            }
        }
    }

    protected void sDep2Users_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if ((e.CommandName == "sec") || (e.CommandName == "sec_h"))
        {
            if (e.CommandArgument != null)
            {
                int kullanici_sec = -1;
                if (!int.TryParse(e.CommandArgument.ToString(), out kullanici_sec))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Seçilen kayıt referans numarası dönüştürülemedi!";
                    return;
                }

                bool success = false;

                using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
                {
                    gdba.NewParam("@urid", kullanici_sec);
                    Object[] vls = new Object[1];
                    gdba.GetValues("sUsers11", "USRType", ref vls);
                    if (vls == null || vls.Length != 1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Seçilen kullanıcının bilgileri okunamadı!";
                    }
                    else
                    {
                        Int32 usrType = Convert.ToInt32(vls[0]);
                        if (usrType == 6)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Sistem Kullanıcısı evrak onaylayamaz!";
                        }
                        else
                        {
                            // Removes the @urid used for the sUsers11 lookup before building the
                            // insert parameters.
                            gdba.ClearParams();

                            gdba.NewParam("@u_rid", mrid);
                            gdba.NewParam("@u_rid2", kullanici_sec);
                            gdba.NewParam("@iusr", uinf.UserID);
                            if (e.CommandName == "sec")
                                gdba.NewParam("@isHavaleUsr", false);
                            else
                                gdba.NewParam("@isHavaleUsr", true);

                            gdba.NewParam("@userIP", Request.UserHostAddress);
                            nsAlnovia.ExType ex = gdba.ExcQuery("iUser2Users", nsAlnovia.SQLReturnType.ScalarInt);

                            if (!ex.NoError || ex.ReturnVal == -1)
                            {
                                formstatus.Value = "1";
                                lblerrr.Text = "Onaycı kullanıcı bilgileri okunamadı. Hata oluştu!";
                            }
                            else
                                if (ex.ReturnVal == -10)
                                {
                                    formstatus.Value = "1";
                                    lblerrr.Text = "Onaycı kullanıcı ile Alt kullanıcı farklı kurumlarda olamaz!";
                                }
                                else
                                    if (ex.ReturnVal > 0)
                                    {
                                        formstatus.Value = "1";
                                        lblerrr.Text = "Seçtiğiniz kullanıcı listede mevcut!";
                                    }
                                    else
                                        success = true;
                        }
                    }

                    if (success)
                    {
                        formstatus.Value = "0";

                        if (e.CommandName == "sec")
                            gdba.FillObj(ref sUser2Us, "sUser2Us", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                        else
                            gdba.FillObj(ref sUser2Us_havale, "sUser2Us_havale", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the target user to the unit selected in the tree through iUsers2Department. Each known
    /// return code maps to its own message. A positive value means the membership already exists,
    /// and 0 means success. The membership grid is rebound whatever the result.
    /// </summary>
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        formstatus.Value = "";
        lblerrr.Text = "";

        if (tw1.SelectedNode == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kurum birim yapısı bölümünden birim seçiniz";
            return;
        }

        int bid = -1;
        if (!int.TryParse(tw1.SelectedNode.Value, out bid))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Seçilen birim referans numarası geçersiz!";
            return;
        }

        using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
        {
            gdba.NewParam("@u_rid", mrid);
            gdba.NewParam("@urid2", uinf.UserID);
            gdba.NewParam("@department_id", bid);
            gdba.NewParam("@userIP", Request.UserHostAddress);
            nsAlnovia.ExType ex = gdba.ExcQuery("iUsers2Department", nsAlnovia.SQLReturnType.ScalarInt);

            // Preset to "1" so every code except 0 keeps the message flag. An unlisted code leaves
            // the flag set with the empty text cleared at the start.
            formstatus.Value = "1";
            if (!ex.NoError)
            {
                lblerrr.Text = "Birim üyeliği gerçekleştirilemedi. Hata oluştu!";
            }
            else
                if (ex.ReturnVal > 0)
                {
                    lblerrr.Text = "Aktif kullanıcının seçilen birim'e üyeliği mevcut.";
                }
                else
                    if (ex.ReturnVal == -1)
                    {
                        lblerrr.Text = "Evrak kullanıcısı bir birim'e üye olabilir!";
                    }
                    else
                        if (ex.ReturnVal == -2)
                        {
                            lblerrr.Text = "Evrak kullanıcısı kalem birimlerine üye olabilir!";
                        }
                        else
                            if (ex.ReturnVal == -3)
                            {
                                lblerrr.Text = "Normal kullanıcısı bir birim'e üye olabilir!";
                            }
                            else
                                if (ex.ReturnVal == -4)
                                {
                                    lblerrr.Text = "Normal kullanıcı kalem birimlerine üye olamaz!";
                                }
                                else
                                    if (ex.ReturnVal == -5)
                                    {
                                        lblerrr.Text = "Sistem kullanıcısı herhangi bir birime üye olamaz!";
                                    }
                                    else
                                        if (ex.ReturnVal == -6)
                                        {
                                            lblerrr.Text = "Aktif kullanıcı yalnızca kalem birimlerine üye olabilir!";
                                        }
                                        else
                                            if (ex.ReturnVal == -7)
                                            {
                                                lblerrr.Text = "Tepe Kullanıcısı tüm evrak verilerini görmeye yetkilidir. Üyelik gerektirmez!";
                                            }
                                            else
                                                if (ex.ReturnVal == -8)
                                                {
                                                    lblerrr.Text = "Seçtiğiniz kayıt aktif kullanıcıya birim olarak atanamaz!";
                                                }
                                                else
                                                    if (ex.ReturnVal == -9)
                                                    {
                                                        lblerrr.Text = "Aktif kullanıcı bir kalem birimine üye olabilir!";
                                                    }
                                                    else
                                                        if (ex.ReturnVal == -10)
                                                        {
                                                            lblerrr.Text = "Kullanıcının bağlı olduğu kurum ile atama yapmak istediğiniz şube farklı kurumlarda!";
                                                        }
                                                        else
                                                            if (ex.ReturnVal == 0)
                                                            {
                                                                formstatus.Value = "";
                                                                lblerrr.Text = "";
                                                            }

            gdba.FillObj(ref sUsers2Dep, "sUsers2Dep", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
        }
    }

    protected void btnDon_Click(object sender, EventArgs e)
    {
        Response.Redirect("kullanicilar.aspx");
    }

    /// <summary>
    /// A value that does not convert leaves sbID at -1, so PrepareNodes only clears the tree. The
    /// candidate list and paging are reset, because the selected unit may no longer exist in the
    /// new tree.
    /// </summary>
    protected void drpSube_SelectedIndexChanged(object sender, EventArgs e)
    {
        sbID = -1;
        try { sbID = Convert.ToInt32(drpSube.SelectedValue); }
        catch { }
        PrepareNodes();

        start = 0;
        max = -1;
        btnfirst.Enabled = false;
        btnprior.Enabled = false;
        btnnext.Enabled = false;
        btnlast.Enabled = false;
        sDep2Users.DataSource = null;
        sDep2Users.DataBind();
        status.Text = "";
    }

    /// <summary>
    /// Same rule as the drpUsr change: only "-3" searches within the selected unit.
    /// </summary>
    protected void btnFind2_Click(object sender, ImageClickEventArgs e)
    {
        if (drpUsr.SelectedValue == "-3")
            PrepareQ(true);
        else
            PrepareQ(false);
    }

    /// <summary>
    /// A "sec" command removes the havale approver link to the user id in the argument through
    /// dUser2Users_havale. The havale grid is rebound on success.
    /// </summary>
    protected void sUser2Us_havale_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            Object kullanici_sec = e.CommandArgument;
            if (kullanici_sec != null)
            {
                using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
                {
                    bool success = false;
                    gdba.NewParam("@u_rid", mrid);
                    gdba.NewParam("@u_rid2", Convert.ToInt32(kullanici_sec));
                    gdba.NewParam("@iusr", uinf.UserID);
                    gdba.NewParam("@userIP", Request.UserHostAddress);
                    success = gdba.ExcQuery("dUser2Users_havale", nsAlnovia.SQLReturnType.NoReturn).NoError;


                    if (!success)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt silinemedi. Hata oluştu!";
                    }
                    else
                    {
                        gdba.FillObj(ref sUser2Us_havale, "sUser2Us_havale", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                    }
                }
            }
        }
    }
}
