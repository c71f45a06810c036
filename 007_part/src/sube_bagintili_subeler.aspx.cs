/*
 * Edits which branches are linked to one branch, using two checkbox flags ("h" and "g") per branch
 * in a rendered tree. Page_Load accepts only a two-key query string whose SHA checksum matches the
 * id and session, loads the branch through sdfTree7, and renders the tree. PrepareNodes_dyn loads
 * the full tree and the current links, then walks the tree from each root, using
 * PrepareChildNodes_dyn recursively, into the shared _dynx buffer. Each checkbox carries a token
 * made from the MD5 of the session id and the branch id. btnkaydet_Click reads semicolon-separated
 * tokens from four hidden fields, verifies each one, and passes comma lists to usbdfTree before
 * rendering again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using fscls;
using nsAlnovia;
using nsStcCls;
using System.Data.SqlClient;
using nsTmpTbl;
using Ionic.Zip;

public partial class sube_bagintili_subeler : System.Web.UI.Page
{
    private UserInf uinf;
    private PagePermission2User pp2u;
    /// <summary>
    /// Shared HTML buffer: it is cleared and filled during each PrepareNodes_dyn call and appended
    /// to by every recursive child call.
    /// </summary>
    System.Text.StringBuilder _dynx = new System.Text.StringBuilder("");
    /// <summary>
    /// Set by PrepareNodes_dyn and read by PrepareChildNodes_dyn, so child rendering is valid only
    /// during a PrepareNodes_dyn call.
    /// </summary>
    DataTable all_dfTree;
    DataTable chk_sbdfTree;
    /// <summary>
    /// Running counter that gives each rendered checkbox pair a unique id suffix, in the order rows
    /// are visited, starting at 0 for each render.
    /// </summary>
    int _rc_id;

    /// <summary>
    /// Id of the branch being edited, kept in ViewState across postbacks; -1 when never set.
    /// </summary>
    private int sbId
    {
        get { return (ViewState["sbId"] == null ? -1 : Convert.ToInt32(ViewState["sbId"])); }
        set { ViewState["sbId"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        // Permissions come from sube_ayarlari.aspx; entry needs only idEnter, and idEdt controls
        // whether the save button is shown.
        pp2u = new PgScrt().getPagePermissions("sube_ayarlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter)) { Response.Redirect("timeout.aspx?@=4"); return; }
        if (!IsPostBack)
        {
            btnSave.Visible = pp2u.idEdt;
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string requestCheckSum = "";
                try
                {
                    this.sbId = Convert.ToInt32(Request.QueryString["@"].ToString());
                    requestCheckSum = Request.QueryString["@@"].ToString();
                }
                catch { Response.Redirect("timeout.aspx?@=7"); }

                // Recomputes the SHA of the id, session id and a constant suffix; a tampered id or
                // a link from another session redirects.
                if (ixfx.Str2SHA(this.sbId.ToString() + uinf.sesID + "s;B?sc#24") != requestCheckSum) Response.Redirect("timeout.aspx?@=5");

                object[] rslx = new object[2];
                using (gdba gdb = new gdba())
                {
                    gdb.NewParam("@ID", this.sbId);
                    gdb.GetValues("sdfTree7", "id, sbblg", ref rslx, SQLObjectType.Procedure);
                }
                // Requires exactly two values, id and text; the id read from the database then
                // replaces the one from the query string.
                if (rslx == null || rslx.Length != 2) { Response.Redirect("timeout.aspx?@=8"); return; }
                this.txtsb.Text = rslx[1].ToString();
                this.sbId = Convert.ToInt32(rslx[0]);
                this.PrepareNodes_dyn();
            }
            else { Response.Redirect("timeout.aspx?@=4"); }
        }
    }

    #region html generator methods

    /// <summary>
    /// Identical to getCheckBox_chkgi except for the "chkha_" id prefix; the onclick attribute is
    /// emitted only when _onclick is non-empty.
    /// </summary>
    string getCheckBox_chkha(string IDx, bool isChecked, string _onclick = "")
    {
        string checkbox = "";
        if (isChecked)
            checkbox = "<input id=\"chkha_" + IDx + "\" type=\"checkbox\" checked=\"checked\" " + (_onclick == "" ? "" : "onclick=\"" + _onclick + "\"") + " />";
        else
            checkbox = "<input id=\"chkha_" + IDx + "\" type=\"checkbox\" " + (_onclick == "" ? "" : "onclick=\"" + _onclick + "\"") + " />";
        return checkbox;
    }
    string getCheckBox_chkgi(string IDx, bool isChecked, string _onclick = "")
    {
        string checkbox = "";
        if (isChecked)
            checkbox = "<input id=\"chkgi_" + IDx + "\" type=\"checkbox\" checked=\"checked\" " + (_onclick == "" ? "" : "onclick=\"" + _onclick + "\"") + " />";
        else
            checkbox = "<input id=\"chkgi_" + IDx + "\" type=\"checkbox\" " + (_onclick == "" ? "" : "onclick=\"" + _onclick + "\"") + " />";
        return checkbox;
    }
    string getLabel(string value, bool isBold = false)
    {
        // Bold labels get a "(*)" prefix, used to mark the branch being edited; in both forms the
        // text is HTML-encoded.
        if (isBold) return "<label style=\"font-size:12px;\"><b>(*)&nbsp;" + HttpUtility.HtmlEncode(value) + "</b></label>";
        return "<label style=\"font-size:12px;\">" + HttpUtility.HtmlEncode(value) + "</label>";
    }
    string getSpan(string objs, int _padding)
    {
        // objs is inserted as-is, because it is already markup; _padding sets the left indent in
        // pixels.
        return "<span style=\"display:block; padding-bottom:6px; padding-left:" + _padding + "px;\">" + objs + "</span>";
    }
    #endregion

    void PrepareNodes_dyn()
    {
        // Clears pending change lists so that edits made before a re-render are not submitted
        // later.
        this.rcDel_g.Value = "";
        this.rcIns_g.Value = "";
        this.rcDel_h.Value = "";
        this.rcIns_h.Value = "";

        all_dfTree = new DataTable();
        chk_sbdfTree = new DataTable();

        gdba gdb = new gdba();
        gdb.FillObj<DataTable>(ref all_dfTree, "sdfTree8", "", false);
        gdb.FillObj<DataTable>(ref chk_sbdfTree, "ssbdfTree", "", false, new NewSqlParam("@sbID", SqlDbType.Int, this.sbId));
        gdb.Dispose();

        this._dynx.Clear();

        this._rc_id = 0;
        // Roots are rows with a null parentId and are drawn with no indent; each root's subtree
        // follows it directly in the output.
        DataRow[] prowsx = all_dfTree.Select("parentId is null");
        foreach (DataRow rowx in prowsx)
        {
            // Token "md5_id": the MD5 of the session id plus the branch id, then the id;
            // btnkaydet_Click recomputes the MD5 from the id part to verify it.
            string kod1 = ixfx.Str2MD5(uinf.sesID + rowx[0].ToString()) + "_" + rowx[0].ToString();

            // The first link row for this branch supplies the two flags from columns 1 and 2; with
            // no link row both boxes render unchecked.
            DataRow[] selectedRow_chk_sbdfTree = chk_sbdfTree.Select("toSbID = " + rowx[0].ToString());
            bool isBold = rowx[0].ToString() == this.sbId.ToString();

            if (selectedRow_chk_sbdfTree != null && selectedRow_chk_sbdfTree.Length > 0)
            {
                string chkha = getCheckBox_chkha(this._rc_id.ToString(), Convert.ToBoolean(selectedRow_chk_sbdfTree[0][1]), string.Format("javascript:tree2OnClick_h(this,'{0}');", kod1));
                string chkgi = getCheckBox_chkgi(this._rc_id.ToString(), Convert.ToBoolean(selectedRow_chk_sbdfTree[0][2]), string.Format("javascript:tree2OnClick_g(this,'{0}');", kod1));
                string lbl = getLabel(rowx[1].ToString(), isBold);
                _dynx.Append(getSpan(chkha + chkgi + lbl, 0));
            }
            else
            {
                string chkha = getCheckBox_chkha(this._rc_id.ToString(), false, string.Format("javascript:tree2OnClick_h(this,'{0}');", kod1));
                string chkgi = getCheckBox_chkgi(this._rc_id.ToString(), false, string.Format("javascript:tree2OnClick_g(this,'{0}');", kod1));
                string lbl = getLabel(rowx[1].ToString(), isBold);
                _dynx.Append(getSpan(chkha + chkgi + lbl, 0));
            }
            _rc_id++;
            this.PrepareChildNodes_dyn(Convert.ToInt32(rowx[0]), 0);
        }

        // Stores the total tree row count, not _rc_id; the two match only when every row is
        // reachable from a root.
        this.rccnt.Value = all_dfTree.Rows.Count.ToString();
        all_dfTree.Dispose();
        this.dynamicContent1.Text = this._dynx.ToString();
    }
    
    void PrepareChildNodes_dyn(int node, int master_depth)
    {
        DataRow[] rows = all_dfTree.Select("parentId=" + node.ToString());
        if (rows != null && rows.Length > 0)
        {
            // master_depth is the parent's indent, so depth 1 gets 40px, depth 2 gets 80px and
            // depth 3 gets 120px.
            int pdx = 40 + master_depth;
            foreach (DataRow dRow in rows)
            {                
                string kod1 = ixfx.Str2MD5(uinf.sesID + dRow[0].ToString()) + "_" + dRow[0].ToString();

                DataRow[] selectedRow_chk_sbdfTree = chk_sbdfTree.Select("toSbID = " + dRow[0].ToString());
                bool isBold = dRow[0].ToString() == this.sbId.ToString();

                if (selectedRow_chk_sbdfTree != null && selectedRow_chk_sbdfTree.Length > 0)
                {
                    string chkha = getCheckBox_chkha(this._rc_id.ToString(), Convert.ToBoolean(selectedRow_chk_sbdfTree[0][1]), string.Format("javascript:tree2OnClick_h(this,'{0}');", kod1));
                    string chkgi = getCheckBox_chkgi(this._rc_id.ToString(), Convert.ToBoolean(selectedRow_chk_sbdfTree[0][2]), string.Format("javascript:tree2OnClick_g(this,'{0}');", kod1));
                    string lbl = getLabel(dRow[1].ToString(), isBold);
                    _dynx.Append(getSpan(chkha + chkgi + lbl, pdx));
                }
                else
                {
                    string chkha = getCheckBox_chkha(this._rc_id.ToString(), false, string.Format("javascript:tree2OnClick_h(this,'{0}');", kod1));
                    string chkgi = getCheckBox_chkgi(this._rc_id.ToString(), false, string.Format("javascript:tree2OnClick_g(this,'{0}');", kod1));
                    string lbl = getLabel(dRow[1].ToString(), isBold);
                    _dynx.Append(getSpan(chkha + chkgi + lbl, pdx));
                }

                _rc_id++;
                // Recursion goes depth-first, so each child's subtree appears immediately beneath
                // it in the buffer.
                this.PrepareChildNodes_dyn(Convert.ToInt32(dRow[0]), pdx);
            }
        }
    }

    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // All four lists empty means nothing was toggled, so a warning is shown ("w") and the
        // database is not called.
        if (this.rcIns_h.Value == "" && this.rcDel_h.Value == "" && this.rcIns_g.Value == "" && this.rcDel_g.Value == "")
        {
            this.formstatus.Value = "w";
            this.lblerrr.Text = "Herhangi bir değişiklik algılanamadı.";
            return;
        }

        // A trailing ";" yields an empty entry; IndexOf then returns -1, and the ndx1 > 0 check
        // below skips it.
        string[] rcDel_h = (this.rcDel_h.Value.Trim() == "" ? null : this.rcDel_h.Value.Split(';'));
        string[] rcIns_h = (this.rcIns_h.Value.Trim() == "" ? null : this.rcIns_h.Value.Split(';'));
        string[] rcDel_g = (this.rcDel_g.Value.Trim() == "" ? null : this.rcDel_g.Value.Split(';'));
        string[] rcIns_g = (this.rcIns_g.Value.Trim() == "" ? null : this.rcIns_g.Value.Split(';'));

        bool integrityCheck = false;
        string DELX_SB_H = "";
        string INSX_SB_H = "";
        string DELX_SB_G = "";
        string INSX_SB_G = "";

        if (rcDel_h != null && rcDel_h.Length > 0)
        {
            foreach (string vx in rcDel_h)
            {
                // ndx1 > 0 also skips entries that start with "_", since they have no hash part.
                int ndx1 = vx.IndexOf('_');
                if (ndx1 > 0)
                {
                    string left = vx.Substring(0, ndx1).Trim();
                    string right = vx.Substring(ndx1 + 1).Trim();
                    // For "x_17", right is "17" and left must equal the MD5 of the session id plus
                    // "17"; any mismatch stops this loop and blocks the save.
                    string checkSumx = ixfx.Str2MD5(uinf.sesID + right);

                    if (left != checkSumx)
                    {
                        integrityCheck = true; break;
                    }
                    // Builds lists such as "17,23,", with a trailing comma.
                    DELX_SB_H += right + ",";
                }
            }
        }

        if (rcIns_h != null && rcIns_h.Length > 0)
        {
            foreach (string vx in rcIns_h)
            {
                int ndx1 = vx.IndexOf('_');
                if (ndx1 > 0)
                {
                    string left = vx.Substring(0, ndx1).Trim();
                    string right = vx.Substring(ndx1 + 1).Trim();
                    string checkSumx = ixfx.Str2MD5(uinf.sesID + right);

                    if (left != checkSumx)
                    {
                        integrityCheck = true; break;
                    }
                    INSX_SB_H += right + ",";
                }
            }
        }

        if (rcDel_g != null && rcDel_g.Length > 0)
        {
            foreach (string vx in rcDel_g)
            {
                int ndx1 = vx.IndexOf('_');
                if (ndx1 > 0)
                {
                    string left = vx.Substring(0, ndx1).Trim();
                    string right = vx.Substring(ndx1 + 1).Trim();
                    string checkSumx = ixfx.Str2MD5(uinf.sesID + right);

                    if (left != checkSumx)
                    {
                        integrityCheck = true; break;
                    }
                    DELX_SB_G += right + ",";
                }
            }
        }

        if (rcIns_g != null && rcIns_g.Length > 0)
        {
            foreach (string vx in rcIns_g)
            {
                int ndx1 = vx.IndexOf('_');
                if (ndx1 > 0)
                {
                    string left = vx.Substring(0, ndx1).Trim();
                    string right = vx.Substring(ndx1 + 1).Trim();
                    string checkSumx = ixfx.Str2MD5(uinf.sesID + right);

                    if (left != checkSumx)
                    {
                        integrityCheck = true; break;
                    }
                    INSX_SB_G += right + ",";
                }
            }
        }


        // Cleared before both outcomes, so neither a rejected nor a saved set of changes is
        // resent.
        this.rcDel_h.Value = "";
        this.rcIns_h.Value = "";
        this.rcDel_g.Value = "";
        this.rcIns_g.Value = "";

        // Any token that fails verification in any of the four lists aborts the whole save, even
        // if other tokens were valid.
        if (integrityCheck)
        {
            this.formstatus.Value = "e";
            this.lblerrr.Text = "Veri bütünlüğü sağlanamadı. Doğrulama başarısız !";
            return;
        }

        using (gdba gdb = new gdba())
        {
            gdb.NewParam("@sbID", this.sbId);
            gdb.NewParam("@DELX_SB_H", DELX_SB_H);
            gdb.NewParam("@INSX_SB_H", INSX_SB_H);
            gdb.NewParam("@DELX_SB_G", DELX_SB_G);
            gdb.NewParam("@INSX_SB_G", INSX_SB_G);
            // On success formstatus is left unchanged; only a failure sets "e" and an error text.
            bool rsltx = gdb.ExcQuery("usbdfTree", SQLReturnType.Text, 1).NoError;

            if (!rsltx)
            {
                this.formstatus.Value = "e";
                this.lblerrr.Text = "İşlem sırasında hata oluştu !";
            }
        }
        // Re-renders from the database either way, so the checkboxes show the stored state.
        this.PrepareNodes_dyn();
    }

    protected void btnBack_Click(object sender, EventArgs e)
    {
        Response.Redirect("sube_ayarlari.aspx");
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Discards unsaved toggles by re-rendering from the database and clearing the hidden
        // change lists.
        this.PrepareNodes_dyn();
    }
}
