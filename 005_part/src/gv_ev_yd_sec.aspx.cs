/*
 * Builds a tree of storage sections for one unit picked from a drop-down. Page_Load checks the
 * user and the page permission. On the first request it fills the unit drop-down, preselects an
 * entry and calls PrepareNodes, which also runs after every selection change. PrepareNodes loads
 * every section row into the shared table mdt. It makes root nodes from the rows of that unit that
 * have no parent, and PrepareChildNodes then attaches, recursively, each row whose parentId equals
 * a node's value. Each node links to the client function tree2OnClick with the text 'id#name'.
 */
using nsAlnovia;
using nsTmpTbl;
using nsUser;
using System;
using System.Data;
using System.Web.UI.WebControls;

public partial class EvrakSaklamaBolumleri_Sec : System.Web.UI.Page
{
    /// <summary>
    /// Holds all section rows only while PrepareNodes runs; PrepareChildNodes reads it, so it must
    /// not be called once PrepareNodes has disposed the table.
    /// </summary>
    private DataTable mdt;
    private UserInf uinf;
    PagePermission2User pp2u;

    /// <summary>
    /// Kept in ViewState across postbacks, -1 when unset; PrepareNodes resets it to -1 on every
    /// rebuild.
    /// </summary>
    private int selRec
    {
        get { return ViewState["selRec"] == null ? -1 : Convert.ToInt32(ViewState["selRec"].ToString()); }
        set { ViewState["selRec"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        // Permissions are looked up under the name EvrakSaklamaBolumleri.aspx, not under this
        // page's own name.
        pp2u = new PgScrt().getPagePermissions("EvrakSaklamaBolumleri.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }
        if (!IsPostBack)
        {
            using (gdba g = new gdba())
            {
                NewSqlParam[] prms = new NewSqlParam[2];
                prms[0] = new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID);
                prms[1] = new NewSqlParam("@kalemIdmi", SqlDbType.Bit, true);
                g.FillObj<DropDownList>(ref drpBirim, "sUsers2Dep4", "Birim seçiniz", false, prms);
            }
            // User type 5 gets index 1, skipping the first item; any other user gets the entry
            // matching their own subekalemID.
            if (uinf.UserType == 5)
            {
                if (drpBirim.Items.Count > 1) { drpBirim.SelectedIndex = 1; }
            }
            else { drpBirim.SelectedValue = uinf.subekalemID.ToString(); }
            PrepareNodes();
        }
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        PrepareNodes();
    }
    private void PrepareNodes()
    {
        selRec = -1;
        int kalemId = -1;
        tw1.Nodes.Clear();
        // A value of 0 or less builds no tree, so the tree stays empty after being cleared.
        kalemId = Convert.ToInt32(drpBirim.SelectedValue);
        if (kalemId > 0)
        {
            mdt = new DataTable();
            gdba g = new gdba();
            g.FillObj<DataTable>(ref mdt, "sSaklamaBolumleri2x", "", false, new NewSqlParam[0]);
            g.Dispose();
            short nodeIndex = 0;
            // Roots are rows with no parent that belong to the chosen unit; their descendants are
            // matched by parentId only.
            DataRow[] rows = mdt.Select("(parentId is null) AND (kalemId = " + kalemId.ToString() + ")");
            foreach (DataRow row in rows)
            {
                string prefix = "";
                // Column 4 true marks the name with a leading "* ".
                if (Convert.ToBoolean(row[4])) { prefix = "* "; }
                TreeNode node = new TreeNode(prefix + row[1].ToString(), row[0].ToString());
                node.NavigateUrl = string.Format("javascript:tree2OnClick('{0}');", row[0].ToString() + "#" + row[1].ToString());
                tw1.Nodes.Add(node);
                // nodeIndex finds the node just added, which works because Nodes was cleared and
                // roots are appended in order.
                PrepareChildNodes(tw1.Nodes[nodeIndex]);
                nodeIndex++;
            }
            mdt.Dispose();
        }
    }
    private void PrepareChildNodes(TreeNode node)
    {
        // node.Value is the row id (column 0), so this selects the direct children; recursion ends
        // at a node with no matching rows.
        DataRow[] rows = mdt.Select("parentId=" + node.Value);
        if (rows.Length > 0)
        {
            foreach (DataRow row in rows)
            {
                string prefix = "";
                if (Convert.ToBoolean(row[4])) { prefix = "* "; }
                TreeNode child = new TreeNode(prefix + row[1].ToString(), row[0].ToString());
                child.NavigateUrl = string.Format("javascript:tree2OnClick('{0}');", row[0].ToString() + "#" + row[1].ToString());
                node.ChildNodes.Add(child);
                PrepareChildNodes(child);
            }
        }
    }
}
