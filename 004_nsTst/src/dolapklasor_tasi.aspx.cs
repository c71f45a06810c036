/*
 * Lets a user move nodes of a hierarchy, provided the user has both entry and edit rights on the
 * folder page. Page_Load checks the user and rights; on first load PrepareNodes fills two
 * TreeViews, tw1 as source and tw2 as target. Each tree gets top-level rows from sKlasor1, and
 * PrepareChildNodes adds descendants recursively from sKlasor2 rows held in the shared mdt table.
 * btnana_Click moves the one node selected in tw1, optionally under the node selected in tw2,
 * while btnana2_Click moves every checked tw1 node, whose ids tw1_TreeNodeCheckChanged collects in
 * sids with a hash in sidsx. Both report through formstatus and lblerrr and rebuild the trees on
 * success.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.Sql;
using System.Data.SqlClient;

using nsAlnovia;
using nsSecVar;
using nsUser;
using nsTmpTbl;

public partial class dolapklasor_tasi : System.Web.UI.Page
{
    /// <summary>
    /// Value of the "@" query parameter, kept in ViewState across postbacks; it reads as 1 when
    /// nothing has been stored.
    /// </summary>
    private short _sx
    {
        get { return ViewState["_sx"] == null ? (short)1 : System.Convert.ToInt16(ViewState["_sx"].ToString()); }
        set { ViewState["_sx"] = value; }
    }

    /// <summary>
    /// Child rows for the top-level node being processed; PrepareNodes fills and disposes it and
    /// PrepareChildNodes reads it, so PrepareChildNodes only works while called from inside
    /// PrepareNodes.
    /// </summary>
    DataTable mdt;

    UserInf uinf = null;
    PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        // Rights are looked up for dolapklasor.aspx rather than this page, so this page shares
        // that page's permissions.
        pp2u = new PgScrt().getPagePermissions("dolapklasor.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter || !pp2u.idEdt) Response.Redirect("timeout.aspx?@=4");
        // Taşı işlemi her zaman yazı hakkı da gerektiriyor.

        if (!IsPostBack)
        {
            // Only a query string with exactly one key is read; if that key is not "@", the
            // indexer returns null, ToString throws and the catch leaves _sx at its default.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 1)
            {
                try
                {
                    _sx = System.Convert.ToInt16(Request.QueryString["@"].ToString());
                }
                catch { }
            }
            
            PrepareNodes(true, true);
        }
    }

    /// <summary>
    /// The flags choose which trees are cleared and rebuilt: img1 and img2 rebuild one each, the
    /// other callers both.
    /// </summary>
    void PrepareNodes(bool _refresh1, bool _refresh2)
    {
        if (_refresh1)
        {
            _source.Value = "";
            tw1.Nodes.Clear();
        }
        if (_refresh2)
        {
            _target.Value = "";
            tw2.Nodes.Clear();
        }

        mdt = new DataTable();

        using (gdba md = new gdba())
        {
            DataTable _mdt = new DataTable();
            md.FillObj<DataTable>(ref _mdt, "sKlasor1", "", false);

            short _cd = 0;
            int _id;

            foreach (DataRow mdr in _mdt.Rows)
            {
                // Column 0 is the id, used both as the node value and as @prnID when loading this
                // node's descendants.
                _id = System.Convert.ToInt32(mdr[0]);

                if (_refresh1) tw1.Nodes.Add(new TreeNode(mdr[1].ToString(), mdr[0].ToString()));
                if (_refresh2) tw2.Nodes.Add(new TreeNode(mdr[1].ToString(), mdr[0].ToString()));

                // diğer seviyeler
                md.FillObj<DataTable>(ref mdt, "sKlasor2", "", false
                    , new NewSqlParam("@prnID", SqlDbType.Int, _id)
                );
                mdt.Select("parentId = " + _id.ToString());
                // diğer seviyeler

                if (_refresh1) PrepareChildNodes(tw1.Nodes[(int)_cd]);
                if (_refresh2) PrepareChildNodes(tw2.Nodes[(int)_cd]);

                _cd++;
            }
        }

        // Disposed here because its rows have already been turned into tree nodes.
        mdt.Dispose();
    }
    private void PrepareChildNodes(TreeNode node)
    {
        // Rows whose parentId equals this node's value become its children and each child
        // recurses, so depth follows the data; a node with no matching rows stays a leaf.
        DataRow[] rows = mdt.Select("parentId=" + node.Value);
        string tprefix = "";
        if (rows.Length > 0)
        {
            foreach (DataRow _mdr in rows)
            {
                // Column 6 picks a prefix: "1" gives "(*) ", "3" gives "(!) ", anything else none;
                // the label is then "[column 2] column 3", for example "(*) [12] Name", with
                // column 0 as value.
                if (_mdr[6].ToString() == "1"){
                    tprefix = "(*) ";
                }
                else if (_mdr[6].ToString() == "3")
                {
                    tprefix = "(!) ";
                }
                else
                {
                    tprefix = "";
                }

                TreeNode _child = new TreeNode(
                    tprefix + "[" + _mdr[2].ToString() + "] " + _mdr[3].ToString()
                    , _mdr[0].ToString()
                );
                node.ChildNodes.Add(_child);
                PrepareChildNodes(_child);
            }
        }
    }

    protected void img1_Click(object sender, ImageClickEventArgs e)
    {
        PrepareNodes(true, false);
    }
    protected void img2_Click(object sender, ImageClickEventArgs e)
    {
        PrepareNodes(false, true);
    }

    protected void btnyenile_Click(object sender, EventArgs e)
    {
        PrepareNodes(true, true);
    }
    protected void btnana_Click(object sender, EventArgs e)
    {
        // idx is the source id; tdx stays null when no target is selected, and then no @targetId
        // parameter is sent.
        int idx = 0;
        int? tdx = null;

        // Trimmed first, so whitespace-only text counts as an empty description.
        txtlog1.Text = txtlog1.Text.Trim();
        if (txtlog1.Text == "")
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem için açıklama giriniz !";
            return;
        }
        if (tw1.SelectedNode == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak seçimi yapınız !";
            return;
        }

        try
        {
            idx = System.Convert.ToInt32(tw1.SelectedNode.Value);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak seçim geçerli değer içermiyor !";
            return;
        }
        if (tw2.SelectedNode != null)
        {
            try
            {
                tdx = System.Convert.ToInt32(tw2.SelectedNode.Value);
            }
            catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Hedef seçim geçerli değer içermiyor !";
                return;
            }
        }

        ExType Excnx = new ExType(); // sonuç nesnesi //
        using (gdba md = new gdba())
        {
            md.NewParam("@sourceId", idx);
            md.NewParam("@actionId", System.Convert.ToInt16(drpAction.SelectedValue));
            if (tdx != null) md.NewParam("@targetId", tdx);
            md.NewParam("@urid", uinf.UserID);
            md.NewParam("@sbId", uinf.sb_ID);
            md.NewParam("@logText", txtlog1.Text);
            md.NewParam("@userIP", Request.UserHostAddress);

            // The return value decides the outcome: a call error or -1 to -6 each sets its own
            // message, and any other value counts as success.
            Excnx = md.ExcQuery("uKlasorler2Klasorler", SQLReturnType.ExecuteNonQuery, 1);
        }
        if (!Excnx.NoError || Excnx.ReturnVal == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem gerçekleştirilemedi. Hata oluştu";
            return;
        }
        else if (Excnx.ReturnVal == -4)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak klasöre bağlı evrak/evraklar. Ana klasör yapılamaz !";
            return;
        }
        else if (Excnx.ReturnVal == -3)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef konu bulunamadi !";
            return;
        }
        else if (Excnx.ReturnVal == -2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef konunun evrak bağıntıları var. Ana konu konumuna getirilemez !";
            return;
        }
        else if (Excnx.ReturnVal == -5)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak konu bulunamadı !";
            return;
        }
        else if (Excnx.ReturnVal == -6)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak ve Hedef konu aynı olamaz !";
            return;
        }

        // Trees are rebuilt only on success, which also clears selections and the hidden source
        // and target texts.
        formstatus.Value = "2";
        lblerrr.Text = "İşlem tamamlandı.";

        PrepareNodes(true, true);
    }

    protected void btnana2_Click(object sender, EventArgs e)
    {
        string[] dxs;
        int[] dx;
        int tdx = 0;
        string childs = "";

        txtlog2.Text = txtlog2.Text.Trim();
        // sids holds ids each followed by ";", so splitting leaves an empty last part: "12;34;"
        // splits into three parts for two ids.
        dxs = sids.Value.Split(";".ToCharArray());

        // The hash of sids plus the session id must equal the one tw1_TreeNodeCheckChanged stored
        // in sidsx, otherwise the request stops here.
        if (fscls.ixfx.Str2SHA(sids.Value + uinf.sesID) != sidsx.Value)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Doğrulama geçersiz !";
            return;
        }
        if (txtlog2.Text == "")
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem için açıklama giriniz !";
            return;
        }
        // Fewer than two parts means nothing is checked, since an empty sids splits into one empty
        // part.
        if (dxs == null || dxs.Length < 2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak konulardan, en az bir konu seçiniz !";
            return;
        }

        try
        {
            // The trailing empty part is skipped; any part that is not an integer aborts the whole
            // operation before the database is called.
            dx = new int[dxs.Length - 1];
            for (int _i = 0; _i < dxs.Length - 1; _i++)
            {
                dx[_i] = System.Convert.ToInt32(dxs[_i]);
            }
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak konu dönüşümü sağlanamadı !";
            return;
        }
        if (tw2.SelectedNode != null)
        {
            try
            {
                tdx = System.Convert.ToInt32(tw2.SelectedNode.Value);
            }
            catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Hedef seçim geçerli değer içermiyor !";
                return;
            }
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef konu seçimi yapınız !";
            return;
        }

        ExType Excnx = new ExType(); // sonuç nesnesi //
        using (gdba grs = new gdba())
        {
            // The target is checked once with cKlasorler2Klasorler before any move; a call error
            // or -1, -5, -2 or 0 stops here, and any other return value lets the moves run.
            grs.NewParam("@targetId", tdx);
            Excnx = grs.ExcQuery("cKlasorler2Klasorler", SQLReturnType.ExecuteNonQuery, 1);
            if (!Excnx.NoError || Excnx.ReturnVal == -1)
            {
                childs = "Hedef konu kontrol başarısız !";
            }
            else if (Excnx.ReturnVal == -5)
            {
                childs = "Hedef konu bulunamadı";
            }
            else if (Excnx.ReturnVal == -2)
            {
                childs = "Hedef konuya bağlı evraklar var. Ana konu olmak için uygun değil !";
            }
            else if (Excnx.ReturnVal == 0)
            {
                childs = "Beklenmeyen hata !";
            }
            else
            {
                // Each checked source is moved by its own call and failures only append a line to
                // childs, so the loop goes on and other sources may already be moved when errors
                // are shown.
                foreach (int _dx in dx)
                {
                    // The same gdba instance is reused for every call, so the previous call's
                    // parameters are cleared first.
                    grs.ClearParams();

                        grs.NewParam("@sourceId", _dx);
                        grs.NewParam("@actionId", System.Convert.ToInt16(drpAction.SelectedValue));
                        grs.NewParam("@targetId", tdx);
                        grs.NewParam("@urid", uinf.UserID);
                        grs.NewParam("@sbId", uinf.sb_ID);
                        grs.NewParam("@logText", txtlog2.Text);
                        grs.NewParam("@userIP", Request.UserHostAddress);

                        Excnx = grs.ExcQuery("uKlasorler2Klasorler", SQLReturnType.ExecuteNonQuery, 1);
                        if (!Excnx.NoError || Excnx.ReturnVal == -1)
                        {
                            childs += "Hedefe aktarım işlemi gerçekleştirilemedi. Hata oluştu<br>";
                        }
                        else if (Excnx.ReturnVal == -4)
                        {
                            childs += "Kaynak klasöre bağlı evrak/evraklar. Ana klasör yapılamaz<br>";
                        }
                        else if (Excnx.ReturnVal == -3)
                        {
                            childs += "Hedef konu bulunamadi<br>";
                        }
                        else if (Excnx.ReturnVal == -2)
                        {
                            childs += "Hedef konunun evrak bağıntıları var. Ana konu konumuna getirilemez<br>";
                        }
                        else if (Excnx.ReturnVal == -5)
                        {
                            childs += "Kaynak konu bulunamadı<br>";
                        }
                        else if (Excnx.ReturnVal == -6)
                        {
                            childs += "Kaynak ve Hedef konu aynı olamaz<br>";
                        }
                }
            }
        }

        // On any error the trees are not rebuilt and sids and sidsx keep their values.
        if (childs != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = childs;
            return;
        }

        formstatus.Value = "2";
        lblerrr.Text = "İşlem tamamlandı.";

        PrepareNodes(true, true);

        // The rebuilt trees have no checked nodes, so the collected ids and their hash are reset
        // to match.
        sids.Value = "";
        sidsx.Value = "";
    }

    protected void tw1_TreeNodeCheckChanged(object sender, TreeNodeEventArgs e)
    {
        if (uinf == null) uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        // Checking appends the node id followed by ";".
        if (e.Node.Checked)
        {
            sids.Value += e.Node.Value + ";";
        }
        else
        {
            // A ";" is prepended so the first id also matches ";id;", then removed again:
            // unchecking 12 in "12;34;" gives ";12;34;", then ";34;", then "34;".
            sids.Value = (";" + sids.Value).Replace(";" + e.Node.Value + ";", ";").Substring(1);
        }

        // The hash is recomputed after every change so btnana2_Click can compare it against sids.
        sidsx.Value = fscls.ixfx.Str2SHA(sids.Value + uinf.sesID);
    }

    /// <summary>
    /// Copies the selected node's text into a hidden field, which PrepareNodes clears again.
    /// </summary>
    protected void tw1_SelectedNodeChanged(object sender, EventArgs e)
    {
        _source.Value = tw1.SelectedNode.Text;
    }
    protected void tw2_SelectedNodeChanged(object sender, EventArgs e)
    {
        _target.Value = tw2.SelectedNode.Text;
    }
}
