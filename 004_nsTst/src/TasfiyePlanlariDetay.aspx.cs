/*
 * Shows two trees for the plan whose id arrives in the query string: tw1 holds every folder row
 * from sKlasor1 and sKlasor2, and tw2 holds only those attached to the plan for the user's sb_ID.
 * The plan id is checked against a query-string token and kept in view state as mrid, which every
 * later database call uses. Users add the one selected tw1 node (btnana) or all checked ones
 * (btnana2), edit three fields of a tw2 node (tw2_SelectedNodeChanged, then Button1), or remove it
 * (btnDeltw2). Values carried in hidden fields, sids and trid, each have a Str2SHA token that is
 * recomputed with uinf.sesID and compared on postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using nsTmpTbl;
using nsUser;
using nsGnrl;
using nsAlnovia;

public class TasfiyePlanlariDetay : System.Web.UI.Page
{
    /// <summary>
    /// Work table of child rows, rebuilt on each tree load and read by PrepareChildNodes; it is not
    /// kept across requests.
    /// </summary>
    private DataTable mdt;
    private UserInf uinf;
    private PagePermission2User pp2u;

    protected ScriptManager ScriptManager1;
    protected UpdateProgress UpdateProgress1;
    protected HiddenField formstatus;
    protected HiddenField sids;
    protected HiddenField sidsx;
    protected HiddenField _source;
    protected HiddenField _target;
    protected HiddenField trid;
    protected HiddenField tridHash;
    protected Literal lblerrr;
    protected Button btnana;
    protected Button btn2;
    protected TextBox txt2x;
    protected TextBox txt2x0;
    protected TextBox txt2x1;
    protected Button Button1;
    protected Button Button2;
    protected Button btnana2;
    protected Button btn3;
    protected Button btnyenile;
    protected Button btn1;
    protected Button btn1x;
    protected Button btnDeltw2;
    protected Button btnEdittw2;
    protected Label Label1;
    protected ImageButton img1;
    protected TreeView tw1;
    protected ImageButton img2;
    protected TreeView tw2;
    protected UpdatePanel UpdatePanel1;
    protected HtmlForm form1;

    /// <summary>
    /// Plan id from the query string, kept in ViewState so postbacks reuse it; it reads as -1 when
    /// never set.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }

    /// <summary>
    /// Defaults to 1 when absent from ViewState, and is parsed back from its string form as a
    /// short.
    /// </summary>
    private short _sx
    {
        get
        {
            if (ViewState["_sx"] == null)
                return 1;
            return Convert.ToInt16(ViewState["_sx"].ToString());
        }
        set { ViewState["_sx"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new PgScrt().getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Either edit or insert permission on TasfiyePlanlari.aspx is enough here.
        if (pp2u.idEdt == false && pp2u.idIns == false)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack)
        {
            btn1.Visible = pp2u.idIns;
            btn1x.Visible = pp2u.idIns;
            // Exactly two keys are accepted: @ is the plan id and @@ its token. A missing key, a
            // non-integer @ or an extra key redirects with code 7. The token must equal Str2SHA of
            // the id, uinf.sesID and a fixed suffix; otherwise the request redirects with code 5.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string __m = string.Empty;
                try
                {
                    mrid = Convert.ToInt32(Request.QueryString["@"]);
                    __m = Request.QueryString["@@"].ToString();
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "!:+@r_M*x;") != __m)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
                using (gdba gw = new gdba())
                {
                    gw.NewParam("@tasfiyeID", mrid);
                    object[] obj = new object[2];
                    // Only the first value, the plan description, is shown; a result that isn't
                    // two values redirects with code 8.
                    gw.GetValues("sTasfiyePlanlari2", "tasfiyeAciklama,sbId", ref obj, SQLObjectType.tFunc);
                    if ((obj == null) || (obj.Length != 2))
                    {
                        Response.Redirect("timeout.aspx?@=8");
                    }
                    else
                    {
                        Label1.Text = "<b>Aktif Tasfiye Kaydı:</b>&nbsp;" + obj[0].ToString();
                    }
                }
            }
            else
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            // The trees are built only on first load. TreeView keeps its nodes in view state, so
            // later postbacks rebuild them only through the refresh, add and delete handlers.
            PrepareNodes();
            PrepareNodes_Tasfiye();
        }
    }

    /// <summary>
    /// Builds tw1. Each sKlasor1 row becomes a root, with column 1 as text and column 0 as value.
    /// sKlasor2 is then queried for that root's id, and PrepareChildNodes attaches the descendants
    /// found in mdt. ix tracks the index of the root just added, which matches because Nodes was
    /// cleared first.
    /// </summary>
    private void PrepareNodes()
    {
        _source.Value = "";
        tw1.Nodes.Clear();
        mdt = new DataTable();
        using (gdba gw = new gdba())
        {
            DataTable dt0 = new DataTable();
            gw.FillObj(ref dt0, "sKlasor1", "", false);
            int nn;
            short ix = 0;
            foreach (DataRow dr in dt0.Rows)
            {
                nn = Convert.ToInt32(dr[0]);
                tw1.Nodes.Add(new TreeNode(dr[1].ToString(), dr[0].ToString()));
                gw.FillObj(ref mdt, "sKlasor2", "", false, new NewSqlParam("@prnID", SqlDbType.Int, nn));
                mdt.Select("parentId = " + nn.ToString());
                PrepareChildNodes(tw1.Nodes[ix]);
                ix += 1;
            }
        }
        mdt.Dispose();
    }

    /// <summary>
    /// Recursively adds every mdt row whose parentId equals the node's value, so depth follows the
    /// parent links in mdt. Column 6 picks a prefix: "1" gives "(*) ", "3" gives "(!) ", and
    /// anything else gives none. For example, a row with column 2 = K7, column 3 = Arşiv and column
    /// 6 = 3 becomes "(!) [K7] Arşiv", with column 0 as its value.
    /// </summary>
    private void PrepareChildNodes(TreeNode node)
    {
        DataRow[] ccHld = mdt.Select("parentId=" + node.Value);
        string __p = "";
        if (ccHld.Length > 0)
        {
            foreach (var item in ccHld)
            {
                if (item[6].ToString() == "1")
                {
                    __p = "(*) ";
                }
                else
                {
                    if (item[6].ToString() == "3")
                        __p = "(!) ";
                    else
                        __p = "";
                }
                TreeNode np = new TreeNode(
                        __p + "[" + item[2].ToString() + "] " + item[3].ToString(),
                        item[0].ToString()
                    );
                node.ChildNodes.Add(np);
                PrepareChildNodes(np);
            }
        }
    }

    /// <summary>
    /// Same construction as PrepareNodes, but for tw2, with both queries narrowed by uinf.sb_ID and
    /// mrid. It first hides the edit and delete buttons and clears trid and tridHash, so after any
    /// rebuild an edit needs a new tw2 selection.
    /// </summary>
    private void PrepareNodes_Tasfiye()
    {
        btnEdittw2.Visible = false;
        btnDeltw2.Visible = false;
        _source.Value = "";
        tw2.Nodes.Clear();
        trid.Value = "";
        tridHash.Value = "";
        mdt = new DataTable();
        using (gdba gw = new gdba())
        {
            DataTable dt0 = new DataTable();
            gw.FillObj(ref dt0, "sKlasor1_Tasfiye", "", false
                , new NewSqlParam("@sbId", SqlDbType.Int, uinf.sb_ID)
                , new NewSqlParam("@tasfiyeID", SqlDbType.Int, mrid)
            );
            int nn;
            short ix = 0;
            foreach (DataRow dr in dt0.Rows)
            {
                nn = Convert.ToInt32(dr[0]);
                tw2.Nodes.Add(new TreeNode(dr[1].ToString(), dr[0].ToString()));
                gw.FillObj(ref mdt, "sKlasor2_Tasfiye", "", false
                    , new NewSqlParam("@sbId", SqlDbType.Int, uinf.sb_ID)
                    , new NewSqlParam("@tasfiyeID", SqlDbType.Int, mrid)
                    , new NewSqlParam("@prnID", SqlDbType.Int, nn)
                );
                mdt.Select("parentId = " + nn.ToString());
                PrepareChildNodes(tw2.Nodes[ix]);
                ix += 1;
            }
        }
        mdt.Dispose();
    }

    protected void img1_Click(object sender, ImageClickEventArgs e)
    {
        PrepareNodes();
    }

    protected void img2_Click(object sender, ImageClickEventArgs e)
    {
        PrepareNodes_Tasfiye();
    }

    /// <summary>
    /// Rebuilds both trees, which drops any current selection or check marks in them.
    /// </summary>
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        PrepareNodes();
        PrepareNodes_Tasfiye();
    }

    /// <summary>
    /// Adds the single selected tw1 node to the plan through iTasfiyePlanlariDetay. A database
    /// error or -1 gives a generic error, and -2 means the source was not found. 2 means the node
    /// was already in the plan, which sets formstatus 2 and still rebuilds tw2. Anything else is
    /// success and rebuilds tw2.
    /// </summary>
    protected void btnana_Click(object sender, EventArgs e)
    {
        int sid = 0;



        if (this.tw1.SelectedNode == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak seçimi yapınız !";
            return;
        }
        try
        {
            sid = Convert.ToInt32(tw1.SelectedNode.Value);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak seçim geçerli değer içermiyor !";
            return;
        }
        ExType mwgt = new ExType();
        using (gdba gw = new gdba())
        {
            gw.NewParam("@sbId", uinf.sb_ID);
            gw.NewParam("@tasfiyeID", mrid);
            gw.NewParam("@sourceId", sid);
            gw.NewParam("@usrid", uinf.UserID);
            gw.NewParam("@userIP", Request.UserHostAddress);
            mwgt = gw.ExcQuery(
                  "iTasfiyePlanlariDetay"
                , SQLReturnType.ntBool
                , 1
                );
        }
        if ((mwgt.NoError == false) || (mwgt.ReturnVal == -1))
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem gerçekleştirilemedi. Hata oluştu";
            return;
        }
        else if (mwgt.ReturnVal == -2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak konu bulunamadı !";
            return;
        }
        else if (mwgt.ReturnVal == 2)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Seçilen kayıt/kayıtlar önceden [Tasfiye İçin Belirlenmiş Konular] bölümüne tanımlanmış.";
            PrepareNodes_Tasfiye();
            return;
        }
        else
        {
            PrepareNodes_Tasfiye();
        }
    }

    /// <summary>
    /// Adds every checked tw1 node, with one iTasfiyePlanlariDetay2 call each. The token check runs
    /// first, so a sids value that doesn't match its token is rejected before any parsing.
    /// </summary>
    protected void btnana2_Click(object sender, EventArgs e)
    {
        string[] sac = sids.Value.Split(';');
        bool sw = false;

        if (fscls.ixfx.Str2SHA(sids.Value + uinf.sesID) != sidsx.Value)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Doğrulama geçersiz !";
            return;
        }

        // sids ends with ";", so "5;15;" splits into "5", "15" and a trailing empty string. Fewer
        // than two parts means nothing is checked, and the loop below stops before the empty last
        // part.
        if ((sac.Length < 2))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak konulardan, en az bir konu seçiniz !";
            return;
        }

        int[] sids1;
        try
        {
            sids1 = new int[sac.Length - 1];
            for (int ix = 0; ix < sac.Length - 1; ix++)
            {
                sids1[ix] = Convert.ToInt32(sac[ix]);
            }
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak konu dönüşümü sağlanamadı !";
            return;
        }
        string errM = "";
        ExType mwgt = new ExType();
        using (gdba gw = new gdba())
        {
            foreach (int sid in sids1)
            {
                // Parameters are cleared for each id, so each call sends only that id's set.
                gw.ClearParams();
                gw.NewParam("@sbId", uinf.sb_ID);
                gw.NewParam("@tasfiyeID", mrid);
                gw.NewParam("@sourceId", sid);
                gw.NewParam("@usrid", uinf.UserID);
                gw.NewParam("@userIP", Request.UserHostAddress);
                mwgt = gw.ExcQuery(
                      "iTasfiyePlanlariDetay2"
                    , SQLReturnType.ntBool
                    , 1
                    );
                // A failing id does not stop the loop; messages accumulate across all ids, and -3
                // marks a missing source here.
                if ((mwgt.NoError == false) || (mwgt.ReturnVal == -1))
                {
                    errM += "Hedefe aktarım işlemi gerçekleştirilemedi. Hata oluştu<br>";
                }
                else if (mwgt.ReturnVal == -3)
                {
                    errM += "Kaynak konu bulunamadi<br>";
                }
                else if (mwgt.ReturnVal == 2)
                {
                    sw = true;
                }
            }
        }
        // Errors take precedence over the already-defined notice, and in both cases sids and its
        // token are kept. Full success rebuilds tw2 and clears them.
        if (errM != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = errM;
            return;
        }
        if (sw)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Seçilen kayıt/kayıtlar önceden [Tasfiye İçin Belirlenmiş Konular] bölümüne tanımlanmış.";
            return;
        }

        PrepareNodes_Tasfiye();
        this.sids.Value = "";
        this.sidsx.Value = "";
    }

    /// <summary>
    /// Keeps the checked ids in sids as a ";"-terminated list and re-hashes it after each change so
    /// that btnana2 can verify it. Removal matches ";id;", so removing "5;" leaves "15;" whole.
    /// </summary>
    protected void tw1_TreeNodeCheckChanged(object sender, TreeNodeEventArgs e)
    {
        // Loads uinf here if it is not yet set, and redirects if there is still none, because the
        // token below needs uinf.sesID.
        if (uinf == null) uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        if (e.Node.Checked)
        {
            sids.Value += e.Node.Value + ";";
        }
        else
        {
            // Trace for "5;15;" when 5 is unchecked: ";5;15;" becomes ";15;", then Substring(1)
            // drops the added leading ";" to give "15;". The leading ";" lets the first id match
            // the same pattern as the others.
            sids.Value = (";" + sids.Value).Replace(";" + e.Node.Value + ";", ";").Substring(1);
        }
        sidsx.Value = fscls.ixfx.Str2SHA(sids.Value + uinf.sesID);
    }
    protected void tw1_SelectedNodeChanged(object sender, EventArgs e)
    {
        // Only the node text is copied; the id used for adding comes from tw1.SelectedNode in
        // btnana_Click.
        _source.Value = this.tw1.SelectedNode.Text;
    }
    /// <summary>
    /// Loads ssuresi, ssuresikd, saklamakd and ustbilgikilitli for the selected tw2 node. A first
    /// value of "-99", or a result that isn't four values, hides editing. When ustbilgikilitli is
    /// true, the fields are shown read-only and trid stays empty with Button1 hidden. Otherwise
    /// trid gets the node id and tridHash its token for Button1_Click.
    /// </summary>
    protected void tw2_SelectedNodeChanged(object sender, EventArgs e)
    {
        btnDeltw2.Visible = true;
        _target.Value = this.tw2.SelectedNode.Text;
        trid.Value = "";
        tridHash.Value = "";
        object[] obj = new object[4];
        using (gdba gw = new gdba())
        {
            gw.NewParam("@tasfiyeID", mrid);
            gw.NewParam("@id", Convert.ToInt32(this.tw2.SelectedNode.Value));
            gw.GetValues(
                "cTasfiyePlanlariDetay"
                , "ssuresi, ssuresikd, saklamakd, ustbilgikilitli"
                , ref obj
                , SQLObjectType.tFunc
                );
        }
        if ((obj == null) || (obj.Length != 4) || (obj[0].ToString() == "-99"))
        {
            btnEdittw2.Visible = false;
            Button1.Visible = false;
            return;
        }
        btnEdittw2.Visible = true;
        txt2x.Text = obj[0].ToString();
        txt2x0.Text = obj[1].ToString();
        txt2x1.Text = obj[2].ToString();
        if (Convert.ToBoolean(obj[3]))
        {
            Button1.Visible = false;
            txt2x.Enabled = false;
            txt2x0.Enabled = false;
            txt2x1.Enabled = false;
            btnEdittw2.Text = "Tasfiye Konu Detay";
        }
        else
        {
            trid.Value = this.tw2.SelectedNode.Value;
            tridHash.Value = fscls.ixfx.Str2SHA(trid.Value + uinf.sesID + "Tx!:@+_M*x;");
            Button1.Visible = true;
            txt2x.Enabled = true;
            txt2x0.Enabled = true;
            txt2x1.Enabled = true;
            btnEdittw2.Text = "Tasfiye Konu Düzelt";
        }
    }
    /// <summary>
    /// Saves the three fields only if tridHash still matches the token recomputed from trid; on a
    /// mismatch it returns without any message. txt2x must parse as a short (-32768 to 32767), and
    /// tw2 is not rebuilt afterwards.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (fscls.ixfx.Str2SHA(trid.Value + uinf.sesID + "Tx!:@+_M*x;") != tridHash.Value)
        {
            return;
        }
        using (gdba gw = new gdba())
        {
            gw.NewParam("@tasfiyeID", mrid);
            gw.NewParam("@id", Convert.ToInt32(trid.Value));
            gw.NewParam("@ssuresi", Convert.ToInt16(txt2x.Text));
            gw.NewParam("@ssuresikd", txt2x0.Text);
            gw.NewParam("@saklamakd", txt2x1.Text);
            gw.ExcQuery(
                "uTasfiyePlanlariDetay"
                , default(SQLReturnType)
                , 1);
        }
    }
    /// <summary>
    /// Removes the selected tw2 node from the plan through dTasfiyePlanlariDetay. Only a database
    /// error or -1 counts as failure; any other return hides the delete button and rebuilds tw2.
    /// </summary>
    protected void btnDeltw2_Click(object sender, EventArgs e)
    {
        int sid = -1;
        if (this.tw2.SelectedNode == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak seçimi yapınız !";
            return;
        }
        try
        {
            sid = Convert.ToInt32(tw2.SelectedNode.Value);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak seçim geçerli değer içermiyor !";
            return;
        }
        ExType mwgt = new ExType();
        using (gdba gw = new gdba())
        {
            gw.NewParam("@sbId", uinf.sb_ID);
            gw.NewParam("@tasfiyeID", mrid);
            gw.NewParam("@sourceId", sid);
            gw.NewParam("@usrid", uinf.UserID);
            gw.NewParam("@userIP", Request.UserHostAddress);
            mwgt = gw.ExcQuery(
                  "dTasfiyePlanlariDetay"
                , SQLReturnType.ntBool
                , 1
                );
        }
        if ((mwgt.NoError == false) || (mwgt.ReturnVal == -1))
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem gerçekleştirilemedi. Hata oluştu";
            return;
        }
        btnDeltw2.Visible = false;
        PrepareNodes_Tasfiye();
    }
}
