/*
 * Shows and edits a tree of storage sections for the department picked in a dropdown. Page_Load
 * checks the user and page permissions, then on first load fills the dropdown and builds the tree.
 * Each change handler rebuilds the tree through PrepareNodes when its stored procedure succeeds.
 * Choosing a node keeps its id in the view-state-backed selRec, which the delete and update
 * handlers read on later postbacks. Each node value is the row id and its record-count figure,
 * joined by a semicolon.
 */
using nsAlnovia;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsUser;
using nsTmpTbl;
using nsStcCls;

public partial class EvrakSaklamaBolumleri : System.Web.UI.Page
{
    /// <summary>
    /// Loaded again on every request in Page_Load; the handlers read UserID and the permission
    /// flags from it and from pp2u.
    /// </summary>
    private UserInf uinf = null;
    private PagePermission2User pp2u = null;

    #region "Tree advanced"

    /// <summary>
    /// Holds the whole section table only while PrepareNodes and its recursive PrepareChildNodes
    /// run; PrepareNodes disposes it after the tree is built.
    /// </summary>
    private DataTable mdt = null;

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // The idEnter, idEdt, idIns and idDel flags set here gate page entry, node selection,
        // insert and delete.
        pp2u = (new PgScrt()).getPagePermissions("EvrakSaklamaBolumleri.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {

            using (gdba g = new gdba())
            {
                // The first item is the "Birim seçiniz" placeholder, so index 1 is the first real
                // department.
                g.FillObj<DropDownList>(ref (drpBirim), "sUsers2Dep4", "Birim seçiniz", false,
                    new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                    new NewSqlParam("@kalemIdmi", SqlDbType.Bit, true));
            }

            // Type 5 users get the first listed department; other users get their own subekalemID
            // preselected.
            if (uinf.UserType == 5)
            {
                if (drpBirim.Items.Count > 1) drpBirim.SelectedIndex = 1;
            }
            else
            {
                drpBirim.SelectedValue = uinf.subekalemID.ToString();
            }

            PrepareNodes();
        }
    }
    private void PrepareNodes()
    {
        // Clears the selection and switches back to root mode (rb1x), so a rebuilt tree never
        // keeps an old selRec.
        selRec = -1;

        btnbaba.Visible = false;
        rb1x.Checked = true;

        System.Int32 depID = -1;

        tw1.Nodes.Clear();

        // The placeholder or any value of 0 or below leaves the tree empty.
        depID = Convert.ToInt32(drpBirim.SelectedValue);
        if (depID > 0)
        {
            mdt = new DataTable();
            using (gdba g = new gdba())
            {
                // Loads every section with no filter; only the root rows are filtered by
                // department below.
                g.FillObj<DataTable>(ref (mdt), "sSaklamaBolumleri2", "", false);
            }

            short i = 0;
            DataRow[] src = mdt.Select("(parentId is null) AND (kalemId = " + depID.ToString() + ")");
            foreach (System.Data.DataRow row in src)
            {
                string req_order_label = "";
                // Column 4 true adds a "* " prefix. For example, id 12, name "Arşiv", column 5
                // "50" gives text "* Arşiv" and value "12;50"; tw1_SelectedNodeChanged turns the
                // prefix back into chk3.
                if (Convert.ToBoolean(row[4]))
                {
                    req_order_label = "* ";
                }

                tw1.Nodes.Add(new TreeNode(req_order_label + row[1].ToString(), row[0].ToString() + ";" + row[5].ToString()));
                // i is the index of the root just added, because roots are appended in order
                // starting at 0.
                PrepareChildNodes(tw1.Nodes[i], Convert.ToInt32(row[0]));
                i++;
            }

            mdt.Dispose();
        }
    }
    private void PrepareChildNodes(TreeNode node, int parentId)
    {
        DataRow[] srcbranch;
        // Children are matched by parentId alone. Recursion stops at rows that have no children.
        srcbranch = (DataRow[])mdt.Select("parentId=" + parentId.ToString());
        if (srcbranch.Length > 0)
        {
            foreach (DataRow roby in srcbranch)
            {
                string req_order_label = "";
                if (Convert.ToBoolean(roby[4]))
                {
                    req_order_label = "* ";
                }
                TreeNode mainchild = new TreeNode(req_order_label + roby[1].ToString(), roby[0].ToString() + ";" + roby[5].ToString());
                node.ChildNodes.Add(mainchild);
                PrepareChildNodes(mainchild, Convert.ToInt32(roby[0]));
            }
        }
    }

    private int selRec
    {
        // A missing entry reads as -1, meaning no selection; delete and update act only when the
        // value is above 0.
        get { if (this.ViewState["selRec"] == null) { return -1; } return Convert.ToInt32(this.ViewState["selRec"].ToString()); }
        set { this.ViewState["selRec"] = value; }
    }

    protected void tw1_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Reset first, so a user without edit permission leaves selRec at -1 and the delete and
        // update handlers then do nothing.
        selRec = -1;

        btnbaba.Visible = false;
        // Child mode: a following insert goes under the selected node.
        rb2x.Checked = true;

        btnbaba.OnClientClick = "";

        if (pp2u.idEdt)
        {
            string[] values = tw1.SelectedNode.Value.Split(';');
            selRec = Convert.ToInt32(values[0]);

            btnbaba.Visible = true;
            // Only texts longer than three characters are checked for the "* " prefix; the prefix
            // is removed before the name goes into txt3.
            if (tw1.SelectedNode.Text.Length > 3)
            {
                if (tw1.SelectedNode.Text.Substring(0, 2) == "* ")
                {
                    txt3.Text = tw1.SelectedNode.Text.Substring(2);
                    txt3x.Text = values[1];
                    chk3.Checked = true;
                }
                else
                {
                    txt3.Text = tw1.SelectedNode.Text;
                    txt3x.Text = values[1];
                    chk3.Checked = false;
                }
            }
            else
            {
                txt3.Text = tw1.SelectedNode.Text;
                txt3x.Text = values[1];
                chk3.Checked = false;
            }

            // Returning false makes the button open the client dialog instead of posting back.
            btnbaba.OnClientClick = "openDialog(this,'divx2',170,400); return false;";
        }
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        PrepareNodes();
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        PrepareNodes();
    }
    protected void btnana_Click(object sender, EventArgs e)
    {
        if (!pp2u.idIns) return;

        System.Int32 depID = -1, mastId = -1;

        depID = Convert.ToInt32(drpBirim.SelectedValue);
        txt2.Text = txt2.Text.Trim();

        int record_max_count = -1;

        try
        {
            // A blank or non-numeric entry gives -1.
            if ((txt2x.Text.Trim() != "")) record_max_count = Convert.ToInt32(txt2x.Text.Trim());
        }
        catch
        {
            record_max_count = -1;
        }

        // The name must be at least two characters after trimming; otherwise the handler returns
        // with no message.
        if (depID > 0 && txt2.Text.Length > 1)
        {
            // In child mode the selected value must split into exactly two parts with an integer
            // id, which becomes the parent. In root mode mastId stays -1.
            if (rb2x.Checked == true)
            {
                if (tw1.SelectedValue != null)
                {
                    string[] values = tw1.SelectedValue.Split(';');
                    if (values != null && values.Length == 2)
                    {
                        if (!(StcCls.checkInt(values[0])))
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Geçerli bir saklama konumu seçiniz ! (1)";
                            return;
                        }
                        mastId = Convert.ToInt32(values[0]);
                    }
                    else
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Saklama konumu referans ID bilgisi okunamadı !";
                        return;
                    }
                }
                else
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Geçerli bir saklama konumu seçiniz ! (2)";
                    return;
                }
            }

            nsAlnovia.ExType xRs = new nsAlnovia.ExType();
            using (gdba g = new gdba())
            {
                g.NewParam("@masterId", mastId, "");
                g.NewParam("@itemval", txt2.Text, "");
                g.NewParam("@kalemId", depID, "");
                g.NewParam("@max_record_count", record_max_count, "");
                // iSaklamaBolumleri receives the parent, name, department and maximum count.
                xRs = g.ExcQuery("iSaklamaBolumleri", SQLReturnType.RowCount, 1);

            }

            // An error or -1 means failure and -2 means the name already exists; each sets
            // formstatus to "1" with a message. Any other value rebuilds the tree.
            if (xRs.NoError == false || xRs.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt başarısız!";
            }
            else
            {
                if (xRs.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı!";
                }
                else
                {
                    PrepareNodes();
                }
            }
        }
    }

    protected void Button3_Click(object sender, EventArgs e)
    {
        if (!pp2u.idDel) return;

        System.Int32 depID = Convert.ToInt32(drpBirim.SelectedValue);

        // selRec is set only by selecting a node while holding edit permission.
        if (selRec > 0)
        {
            nsAlnovia.ExType xRs = new nsAlnovia.ExType();
            using (gdba g = new gdba())
            {
                g.NewParam("@masterId", selRec, "");
                g.NewParam("@kalemId", depID, "");
                xRs = g.ExcQuery("dSaklamaBolumleri", SQLReturnType.RowCount, 1);
            }
            if (xRs.NoError == false || xRs.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız!";
            }
            else
            {
                // -2 means child sections exist and -3 means documents are attached; in both cases
                // the tree is left unchanged.
                if (xRs.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Aktif kayıt'a bağlı detay Kayıt mevcut!";
                }
                else if (xRs.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Aktif kayıt'a bağlı evrak mevcut!";
                }
                else
                {
                    PrepareNodes();
                }
            }
        }
    }

    protected void btnana2_Click(object sender, EventArgs e)
    {
        txt3.Text = txt3.Text.Trim();

        int record_max_count = -1;

        try
        {
            // Convert.ToInt32 throws on blank or non-numeric text, so both cases give -1, the same
            // result as the insert path.
            record_max_count = Convert.ToInt32(txt3x.Text);
        }
        catch
        {
            record_max_count = -1;
        }

        // Needs a selected node and a name of at least two characters; the lock flag comes from
        // chk3.
        if (selRec > 0 && txt3.Text.Length > 1)
        {
            nsAlnovia.ExType xRs = new nsAlnovia.ExType();
            using (gdba g = new gdba())
            {
                g.NewParam("@masterId", selRec, "");
                g.NewParam("@itemval", txt3.Text, "");
                g.NewParam("@recordLock", chk3.Checked, "");
                g.NewParam("@max_record_count", record_max_count, "");
                xRs = g.ExcQuery("uSaklamaBolumleri", SQLReturnType.RowCount, 1);
            }
            if (xRs.NoError == false || xRs.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt başarısız!";
            }
            else
            {
                // For this procedure, a return of 2 means the name already exists; any other
                // non-failure value rebuilds the tree.
                if (xRs.ReturnVal == 2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı!";
                }
                else
                {
                    PrepareNodes();
                }
            }
        }
    }
}
