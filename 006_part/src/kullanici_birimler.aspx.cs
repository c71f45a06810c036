/*
 * Lists users of an organization unit tree in a paged grid for a permitted user. Page_Load checks
 * the session user and the page permission. On the first request it chooses between the whole unit
 * tree and a single branch picked in drpSube, then calls PrepareNodes to build tw1 and the user
 * filter list drpUsr. Selecting a node, changing drpUsr or pressing btnFind2 runs PrepareQ, which
 * stores the total row count in max and loads the first ten rows through FillDgGrid. The paging
 * buttons move start, reload the grid and let objstatus set the buttons; sbID, max and start live
 * in ViewState so they survive postbacks.
 */
using System;
using fscls;
using nsUser;
using nsTmpTbl;
using nsAlnovia;

using System.Data;

public partial class kullanici_birimler : System.Web.UI.Page
{
    /// <summary>
    /// Selected branch id kept in ViewState. It is -1 when unset or when no valid branch is chosen,
    /// which makes PrepareNodes clear the tree, and 0 when the user sees the whole tree.
    /// </summary>
    int sbID
    {
        get
        {
            if (ViewState["sbID"] == null) return -1;
            else return Convert.ToInt32( ViewState["sbID"]);
        }
        set
        {
            ViewState["sbID"] = value;
        }
    }

    /// <summary>
    /// Total row count of the current query, set by PrepareQ. It is -1 until a query runs or after
    /// the heading entry of drpUsr is chosen.
    /// </summary>
    int max
    {
        get
        {
            if (ViewState["max"] == null) return -1;
            else return Convert.ToInt32(ViewState["max"]);
        }
        set
        {
            ViewState["max"] = value;
        }
    }

    /// <summary>
    /// Zero-based offset of the first grid row shown. Pages are ten rows wide, so start 20 shows
    /// rows 21 to 30.
    /// </summary>
    int start
    {
        get
        {
            if (ViewState["start"] == null) return 0;
            else return Convert.ToInt32(ViewState["start"]);
        }
        set
        {
            ViewState["start"] = value;
        }
    }

    /// <summary>
    /// Unit rows loaded by PrepareNodes. They are not kept across postbacks, so PrepareChildNodes
    /// only works inside a PrepareNodes call that has just filled this table.
    /// </summary>
    DataTable mdt;

    UserInf uinf;
    PagePermission2User pp2u;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        pp2u = new PgScrt().getPagePermissions("kullanici_birimler.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            using (gdba gp = new gdba())
            {
                bool b = false;
                gp.NewParam("@urid", uinf.UserID);

                ExType xx;
                // A scalar of at least 1 with no error lets the user see the whole organization.
                // An error or a value below 1 limits the user to the branches listed for them.
                xx = gp.ExcQuery("cUsers2MasterSys", SQLReturnType.ScalarInt, 1);
                if (!xx.NoError || xx.ReturnVal < 1) b = false;
                else b = true;

                if (!b)
                {
                    lblroot1.Text = "Şubeler:&nbsp;";
                    gp.FillObj(ref drpSube, "sSube", "Şube seçiniz", false, new NewSqlParam("@urid",SqlDbType.Int, uinf.UserID));

                    // With more than one item, index 1 is selected and its value becomes sbID.
                    // With exactly two items that is the only other entry, so the list is locked.
                    if (drpSube.Items.Count > 1)
                    {
                        drpSube.SelectedIndex = 1;
                        sbID = Convert.ToInt32(drpSube.SelectedValue);

                        if (drpSube.Items.Count == 2)
                            drpSube.Enabled = false;
                    }
                }
                else
                {
                    // Whole-tree mode: sbID 0 is not -1, so PrepareNodes still builds the tree.
                    // Later code tells the two modes apart by whether drpSube is visible.
                    sbID = 0;
                    drpSube.Visible = false;
                    lblroot1.Text = "Kurum Birim Yapısı";
                }
            }

            // Paging stays off until a query has counted rows.
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;

            PrepareNodes();
        }
    }
    #region filldeptw

    private void PrepareNodes()
    {
        if (sbID != -1)
        {
            tw1.Nodes.Clear();
            mdt = new DataTable();

            using (gdba gp = new gdba())
            {
                // In branch mode the tree query is also limited by sbID.
                if (!drpSube.Visible)
                    gp.FillObj(ref mdt, "sdfTree", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));
                else
                    gp.FillObj(ref mdt, "sdfTree", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID),
                                                                              new NewSqlParam("@sbID", SqlDbType.Int, sbID));

                DataTable udt = new DataTable();
                gp.FillObj(ref udt, "sUserTypes", "", false);
                drpUsr.Items.Clear();

                // Value -3 lists the users of the selected unit and -2 lists all users. Value -1
                // is only a heading that PrepareQ rejects. The user-type items take their value
                // from column 0 and their text from column 1.
                drpUsr.Items.Add(new System.Web.UI.WebControls.ListItem("Seçili Birimdeki Kullanıcıları Listele", "-3"));
                drpUsr.Items.Add(new System.Web.UI.WebControls.ListItem("Tüm Kullanıcıları Listele", "-2"));
                if (udt != null && udt.Rows.Count > 0)
                {
                    drpUsr.Items.Add(new System.Web.UI.WebControls.ListItem("- - - Kullanıcı Türü - - -", "-1"));
                    foreach (DataRow rw in udt.Rows)
                        drpUsr.Items.Add(new System.Web.UI.WebControls.ListItem(rw[1].ToString(), rw[0].ToString()));

                    udt.Dispose();
                }

                gp.Dispose();
                
            }
            // In branch mode only the listing by selected unit is offered.
            if (drpSube.Visible)
            {
                drpUsr.SelectedIndex = 0;
                drpUsr.Enabled = false;
            }

            short i = 0;
            DataRow[] selectedRows = null;
            // Whole-tree mode starts from every row without a parent. Branch mode starts from the
            // single row whose id equals sbID, so sbID 7 shows only the subtree of unit 7.
            if(!drpSube.Visible)
                selectedRows = mdt.Select("parentId is null");
            else
                selectedRows = mdt.Select("id = " + sbID.ToString());

            foreach (DataRow dr in selectedRows)
            {
                // The tree was cleared above and nodes are appended in order, so tw1.Nodes[i] is
                // the node just added.
                tw1.Nodes.Add(new System.Web.UI.WebControls.TreeNode(dr[1].ToString(), dr[0].ToString()));
                PrepareChildNodes(tw1.Nodes[i]);
                i++;
            }
            mdt.Dispose();
        }
        else
        {
            tw1.Nodes.Clear();
        }
    }
    /// <summary>
    /// Adds, depth first, each row whose parentId equals the node's value as a child, then recurses
    /// into it. Column 0 is the id, column 1 the text, and a true column 3 puts (*) before the
    /// text.
    /// </summary>
    private void PrepareChildNodes(System.Web.UI.WebControls.TreeNode node)
    {
        DataRow[] rows = mdt.Select("parentId=" + node.Value);

        if (rows.Length > 0)
        {
            foreach (DataRow dr in rows)
            {
                System.Web.UI.WebControls.TreeNode tn;
                if (Convert.ToBoolean(dr[3]))
                    tn = new System.Web.UI.WebControls.TreeNode("(*)" + dr[1].ToString(), dr[0].ToString());
                else
                    tn = new System.Web.UI.WebControls.TreeNode(dr[1].ToString(), dr[0].ToString());
                
                node.ChildNodes.Add(tn);
                PrepareChildNodes(tn);
            }
        }
    }
    #endregion filldeptw
    protected void tw1_SelectedNodeChanged(object sender, EventArgs e)
    {
        PrepareQ(true);
    }
    /// <summary>
    /// When birimden is true, users of the selected tree node are counted. When it is false, either
    /// all users or users of the chosen type are counted. Each path resets start to 0, stores the
    /// count in max and shows the first page.
    /// </summary>
    void PrepareQ(bool birimden)
    {
        lblerr.Text = "&nbsp;";
        // -1 is the heading entry, so the grid and paging are cleared and max is set back to -1.
        if (drpUsr.SelectedValue == "-1")
        {
            lblerr.Text = "Geçerli bir tür seçiniz!";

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

        using (gdba gp = new gdba())
        {
            if (birimden)
            {
                if (tw1.SelectedNode == null)
                {
                    lblerr.Text = "Kurum birim yapısı bölümünden birim seçiniz";
                    btnfirst.Enabled = false;
                    btnprior.Enabled = false;
                    btnnext.Enabled = false;
                    btnlast.Enabled = false;
                    sDep2Users.DataSource = null;
                    sDep2Users.DataBind();
                    return;
                }

                int tmpx = -1;
                if (!Int32.TryParse(tw1.SelectedNode.Value, out tmpx))
                {
                    lblerr.Text = "Seçilen birim referans numarası geçersiz!";
                    btnfirst.Enabled = false;
                    btnprior.Enabled = false;
                    btnnext.Enabled = false;
                    btnlast.Enabled = false;
                    sDep2Users.DataSource = null;
                    sDep2Users.DataBind();
                    return;
                }

                start = 0;
                gp.NewParam("@depID", tmpx);
                gp.NewParam("@usrInfo", txtusrInfo.Text);
                max = gp.ExcQuery("rcDep2Users", SQLReturnType.ScalarInt, 1).ReturnVal;
            }
            else
            {
                if (drpUsr.SelectedValue == "-2")
                {
                    start = 0;
                    gp.NewParam("@usrInfo", txtusrInfo.Text);
                    max = gp.ExcQuery("rcAllUsers", SQLReturnType.ScalarInt, 1).ReturnVal;
                }
                else
                {
                    start = 0;
                    gp.NewParam("@USRType", Convert.ToInt32(drpUsr.SelectedValue));
                    gp.NewParam("@usrInfo", txtusrInfo.Text);
                    max = gp.ExcQuery("rcUsersOfTp", SQLReturnType.ScalarInt, 1).ReturnVal;
                }
            }

            FillDgGrid(0);
            objstatus();

            // objstatus leaves next and last enabled when start is 0, so with ten rows or fewer
            // every button is switched off here. A count of 0 also reports that no records were
            // found.
            if (max <= 10)
            {
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = false;
                btnlast.Enabled = false;
                if (max == 0) lblerr.Text = "Kayıt bulunamadı.";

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
    void FillDgGrid(int iprm)
    {
        using (gdba gp = new gdba())
        {
            if (drpUsr.SelectedValue == "-3")
            {
                gp.FillObj(ref sDep2Users, "sDep2Users", "", false, new NewSqlParam("@depID",
                SqlDbType.Int, Convert.ToInt32(tw1.SelectedNode.Value)),
                      new NewSqlParam("@usrInfo", SqlDbType.VarChar, txtusrInfo.Text),
                      new NewSqlParam("@srec", SqlDbType.Int, iprm));
            }
            else
            {
                if (drpUsr.SelectedValue == "-2")
                    gp.FillObj(ref sDep2Users, "sAllUsers", "", false,
                                new NewSqlParam("@usrInfo", SqlDbType.VarChar, txtusrInfo.Text),
                                new NewSqlParam("@srec", SqlDbType.Int, iprm));
                else
                    gp.FillObj(ref sDep2Users, "sUsersOfTp", "", false,
                                 new NewSqlParam("@USRType", SqlDbType.Int, Convert.ToInt32(drpUsr.SelectedValue)),
                                 new NewSqlParam("@usrInfo", SqlDbType.VarChar, txtusrInfo.Text),
                                 new NewSqlParam("@srec", SqlDbType.Int, iprm));
            }
        }

        status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>, Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong> - <strong>" + (iprm + 10).ToString() + "</strong>";
    }
    protected void btnfirst_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        start = 0;
        FillDgGrid(0);
        objstatus();
    }
    protected void btnprior_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // Steps back ten rows but never below 0: start 20 becomes 10, and start 5 becomes 0.
        if ((start - 10) < 0)
        {
            start = 0;
            FillDgGrid(0);
        }
        else
        {
            FillDgGrid(start - 10);
            start -= 10;
        }
        objstatus();
    }
    protected void btnnext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // If another step would pass max, start is pulled back to max - 10 so that the last page
        // holds ten rows. With max 23, start 10 moves to 20, while start 20 would move to 13.
        if ((start + 10 + 1) > max)
        {
            start = max - 10;
            FillDgGrid(start);
        }
        else
        {
            start += 10;
            FillDgGrid(start);
        }
        objstatus();
    }
    protected void btnlast_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // Offset of the last page. Max 23 leaves remainder 3 and gives start 20. Max 30 leaves
        // remainder 0 and also gives start 20, so an exact multiple does not open an empty page.
        int t = max % 10;
        if (t == 0) t = max - 10;
        else t = max - t;

        start = t;
        FillDgGrid(start);
        objstatus();
    }

    private void objstatus()
    {
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;

        // Only one pair is switched off. At start 0 that is first and prior; otherwise it is next
        // and last, once start + 10 reaches max.
        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else if ((start + 10) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }

    }
    protected void sDep2Users_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec" && e.CommandArgument != null)
        {
            // The edit page receives the row's command argument and a check value from
            // ixfx.Str2SHA over that argument, the session id in uinf and a fixed suffix.
            Response.Redirect("kullanici_duzelt.aspx?@=" + e.CommandArgument.ToString() + "&@@=" + ixfx.Str2SHA((e.CommandArgument.ToString()+uinf.sesID+"2e*")));
        }
    }
    protected void drpSube_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A value that does not convert leaves sbID at -1, so PrepareNodes clears the tree.
        sbID = -1;
        try{sbID = Convert.ToInt32(drpSube.SelectedValue);}catch{}

        PrepareNodes();
    }
    protected void btnFind2_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        // Reruns the query with the current txtusrInfo text. It chooses the unit path or the other
        // path the same way drpUsr_SelectedIndexChanged does.
        if (drpUsr.SelectedValue == "-3")
            PrepareQ(true);
        else
            PrepareQ(false);
    }
}
