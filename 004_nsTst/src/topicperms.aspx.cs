/*
 * Lets a permitted operator manage, for one target user named by a signed query string, which
 * document types that user may view and which topics under each type. On first load Page_Load
 * checks the link, reads the user's details, fills ListBox1 with all document types and fills
 * ListBox2 with the types already granted. Later postbacks keep the target id, and the type being
 * edited, in view state. Picking a granted type in ListBox2 loads its view mode into drpl2 and its
 * topics into the sKonular grid. Editing takes two steps: btnduzenle_Click fixes the type id and
 * unlocks the editor, then btnkaydet_Click saves or btnvazgec_Click cancels. Grid row deletion
 * also needs that edit state, while the other buttons add, remove or copy permissions in bulk and
 * then reload the affected list or grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;
using nsTmpTbl;

public partial class topicperms : System.Web.UI.Page
{
    /// <summary>
    /// Current operator, resolved on every request; its UserID and the client IP go with each
    /// database write.
    /// </summary>
    UserInf uinf;
    /// <summary>
    /// Permissions the operator holds for this page; only idEnter is checked here.
    /// </summary>
    PagePermission2User pp2u;
    /// <summary>
    /// Id of the user whose permissions are edited, carried across postbacks in view state; -1
    /// means the key is absent.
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
    /// Id of the granted document type open for editing. btnduzenle_Click sets it, btnvazgec_Click
    /// resets it to -1, and -1 blocks grid deletions.
    /// </summary>
    private int dvpsid
    {
        get
        {
            if (ViewState["dvpsid"] == null)
                return -1;
            return Convert.ToInt32(ViewState["dvpsid"]);
        }
        set { ViewState["dvpsid"] = value; }
    }
    /// <summary>
    /// Runs on every request, postbacks included, so the identity and page permission checks repeat
    /// each time; the link checks and list loading run only on the first request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");
        pp2u = new PgScrt().getPagePermissions("topicperms.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");
        lblerrr.Text = "";
        if (!Page.IsPostBack)
        {
            string[] strFormKeys = null;
            string thashcode = "";
            strFormKeys = Request.QueryString.AllKeys;
            // The link must carry exactly two query keys; their names are checked by the reads
            // that follow.
            if (strFormKeys == null || strFormKeys.Length != 2)
                Response.Redirect("timeout.aspx?@=6");
            try
            {
                // A missing or non-numeric '@' value throws, and the catch turns that into a
                // redirect.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch { Response.Redirect("timeout.aspx?@=7"); }
            try
            {
                thashcode = Request.QueryString["@@"].ToString();
                if (thashcode == "")
                    Response.Redirect("timeout.aspx?@=6");
            }
            catch { Response.Redirect("timeout.aspx?@=6"); }
            // '@@' must equal the SHA hash of the target id, the operator's session id and a fixed
            // suffix. A link therefore matches only the session it was built for, and changing the
            // id without recomputing the hash fails here.
            if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "T*9p?") != thashcode)
                Response.Redirect("timeout.aspx?@=5");
            // Passes ipgx the target id, operator, page name, client IP and the fixed code 4
            // before anything is shown.
            gdba db = new gdba();
            object[] uvals = new object[6];
            db.NewParam("@DetailID", mrid);
            db.NewParam("@usrID", uinf.UserID);
            db.NewParam("@aciklama", "topicperms.aspx");
            db.NewParam("@userIP", Request.UserHostAddress);
            db.NewParam("@tbltp", 4);
            db.ExcQuery("ipgx");
            db.ClearParams();
            db.NewParam("@urid", mrid);
            // Reads six columns for the target user; only the first, second, third and fifth are
            // displayed below.
            db.GetValues("sUsers4", "namesurname,title,username,USRType,TValue,sblg", ref uvals);
            if (uvals == null || uvals.Length != 6)
            {
                db.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }
            NewSqlParam[] p;
            p = new NewSqlParam[2];
            p[0] = new NewSqlParam("@urid", SqlDbType.Int, mrid);
            // A list type of 0 is what getListType returns for drpEvrakCesiti index 0.
            p[1] = new NewSqlParam("@geevr", SqlDbType.SmallInt, 0);
            db.FillObj(ref ListBox1, "sEvrakTurleri", "", false, new NewSqlParam[0]);
            db.FillObj(ref ListBox2, "sDocViewPerms", "", false, p);
            db.Dispose();
            Label1.Text = uvals[0].ToString();
            Label2.Text = uvals[1].ToString();
            Label4.Text = uvals[2].ToString();
            Label3.Text = uvals[4].ToString();
            // The mode dropdown and topic box stay locked until btnduzenle_Click enters edit mode.
            drpl2.Enabled = false;
            txtkonusu.Disabled = true;
            lbl1.Text = "Seçim Yapınız";
            sKonular.DataSource = null;
            sKonular.DataBind();
        }
    }
    /// <summary>
    /// Loads the view mode and topic grid for the granted type selected in ListBox2. Other handlers
    /// also call it directly with a null event to refresh after their changes.
    /// </summary>
    protected void ListBox2_SelectedIndexChanged(object sender, EventArgs e)
    {
        int geevr = -1;
        try
        {
            // With nothing selected, SelectedItem is null and the access throws, so the panel is
            // reset instead.
            geevr = Convert.ToInt32(ListBox2.SelectedItem.Value);
        }
        catch { geevr = -1; }
        if (geevr == -1)
        {
            lbl1.Text = "Seçim Yapınız";
            sKonular.DataSource = null;
            sKonular.DataBind();
            idkonusu.Value = "";
            txtkonusu.Value = "";
            return;
        }
        btnduzenle.Visible = true;
        lbl1.Text = ListBox2.SelectedItem.Text;
        // Pending topic ids and names from the client are discarded whenever another type is
        // chosen.
        idkonusu.Value = "";
        txtkonusu.Value = "";
        sKonular.DataSource = null;
        sKonular.DataBind();
        object[] uvalues = new object[1];
        using (gdba db = new gdba())
        {
            db.NewParam("@dvpsid", geevr);
            // topicvw maps onto drpl2 by index: true selects 0, false selects 1, and a database
            // null selects 2.
            db.GetValues("sDocViewPerms2", "topicvw", ref uvalues);
            if (uvalues != null && uvalues.Length == 1)
            {
                if (uvalues[0] == DBNull.Value)
                {
                    drpl2.SelectedIndex = 2;
                }
                else if (Convert.ToBoolean(uvalues[0]) == true)
                {
                    drpl2.SelectedIndex = 0;
                }
                else if (Convert.ToBoolean(uvalues[0]) == false)
                {
                    drpl2.SelectedIndex = 1;
                }
                else
                {
                    drpl2.SelectedIndex = 2;
                }
                NewSqlParam[] p;
                p = new NewSqlParam[1];
                p[0] = new NewSqlParam("@dvpsid", SqlDbType.Int, geevr);
                db.FillObj(ref sKonular, "sTopicPerms", "", false, p);
            }
            else
            {
                // formstatus set to "1" goes with every error message on this page.
                formstatus.Value = "1";
                lblerrr.Text = "Veri getirilemedi";
            }
        }
    }
    /// <summary>
    /// With mduzelt true the page enters edit mode: the type lists and the add, remove and edit
    /// buttons lock, while save, cancel, the mode dropdown and the topic box open. False reverses
    /// each setting.
    /// </summary>
    private void kayitdurumu1(bool mduzelt)
    {
        btnduzenle.Visible = !mduzelt;
        ImageButton3.Enabled = !mduzelt;
        ImageButton4.Enabled = !mduzelt;
        drpEvrakCesiti.Enabled = !mduzelt;
        ListBox2.Enabled = !mduzelt;
        btnkaydet.Visible = mduzelt;
        btnvazgec.Visible = mduzelt;
        drpl2.Enabled = mduzelt;
        txtkonusu.Disabled = !mduzelt;
    }
    /// <summary>
    /// Clears the topic panel and hides the edit button, so no stale type stays shown after
    /// ListBox2 is reloaded.
    /// </summary>
    private void kayitdurumu2()
    {
        lbl1.Text = "Seçim Yapınız";
        btnduzenle.Visible = false;
        sKonular.DataSource = null;
        sKonular.DataBind();
        idkonusu.Value = "";
        txtkonusu.Value = "";
    }
    protected void btnduzenle_Click(object sender, EventArgs e)
    {
        try
        {
            // Stored in view state so the later postbacks for save and row deletion know which
            // type is open.
            dvpsid = Convert.ToInt32(ListBox2.SelectedValue);
        }
        catch { dvpsid = -1; }
        if (dvpsid == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçersiz tür!";
            return;
        }
        kayitdurumu1(true);
    }
    protected void btnvazgec_Click(object sender, EventArgs e)
    {
        // Resetting to -1 makes grid deletions refuse to run until edit mode is entered again.
        dvpsid = -1;
        kayitdurumu1(false);
    }
    /// <summary>
    /// Saves the chosen view mode for the open type, inserts each topic picked on the client, then
    /// reloads the grid. idkonusu holds ids each ended by ';' and txtkonusu the matching names. The
    /// names serve only to check that both lists have the same length.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        string konuids = idkonusu.Value;
        string[] arkonuids = konuids.Split(';');

        string konular = txtkonusu.Value;
        string[] arkonuadlari = konular.Split(';');
        short topicvw = -1;
        try
        {
            // drpl2's value must parse as a short; a failure stops the save before anything is
            // written.
            topicvw = Convert.ToInt16(drpl2.SelectedValue);
        }
        catch { topicvw = -1; }
        if (topicvw == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Yetki türü geçersiz!";
            return;
        }
        gdba db = new gdba();
        db.NewParam("@urid", mrid);
        db.NewParam("@dvpsid", dvpsid);
        db.NewParam("@topicvw", topicvw);
        db.NewParam("@usrID", uinf.UserID);
        db.NewParam("@userIP", Request.UserHostAddress);
        ExType exq = db.ExcQuery("uDocViewPerms");
        if (!exq.NoError)
        {
            formstatus.Value = "1";
            db.Dispose();
            lblerrr.Text = "Yetki türü güncelleme işlemi başarısız!";
            return;
        }
        // Split always returns at least one element, so this test passes for any input; an empty
        // field gives one empty element and no inserts.
        if (arkonuids.Length > 0 && arkonuadlari.Length > 0)
        {
            if (arkonuids.Length != arkonuadlari.Length)
            {
                formstatus.Value = "1";
                db.Dispose();
                lblerrr.Text = "Beklenmeyen değer [!=]  ";
                return;
            }
            // The last element is skipped because each entry ends with ';'. For "12;#5;" the split
            // gives "12", "#5" and "", so ids 12 and 5 are inserted, the second as a group.
            for (int i = 0; i < arkonuids.Length - 1; i++)
            {
                db.ClearParams();
                db.NewParam("@dvpsid", dvpsid);
                // A leading '#' marks a group id; the number after it is passed with isgroup true.
                if (arkonuids[i][0] == '#')
                {
                    db.NewParam("@konuID", Convert.ToInt32(arkonuids[i].Substring(1)));
                    db.NewParam("@isgroup", true);
                }
                else
                {
                    db.NewParam("@konuID", Convert.ToInt32(arkonuids[i]));
                    db.NewParam("@isgroup", false);
                }
                db.NewParam("@urid", mrid);
                db.NewParam("@usrID", uinf.UserID);
                db.NewParam("@userIP", Request.UserHostAddress);
                db.ExcQuery("iTopicPerms");
            }
            NewSqlParam[] p;
            p = new NewSqlParam[1];
            p[0] = new NewSqlParam("@dvpsid", SqlDbType.Int, dvpsid);
            db.FillObj(ref sKonular, "sTopicPerms", "", false, p);
        }
        db.Dispose();
        // Clearing the hidden fields keeps the same topics from being sent again on the next save.
        idkonusu.Value = "";
        txtkonusu.Value = "";
    }
    /// <summary>
    /// Grants each document type selected in ListBox1 to the target user under the current list
    /// type, then reloads ListBox2 for that type.
    /// </summary>
    protected void ImageButton3_Click(object sender, EventArgs e)
    {
        int[] si = ListBox1.GetSelectedIndices();
        bool haserr = false;
        if (si == null || si.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçerli bir seçim yapınız!";
            return;
        }
        using (gdba db = new gdba())
        {
            foreach (int i in si)
            {
                short doctp = -1;
                try
                {
                    doctp = Convert.ToInt16(ListBox1.Items[i].Value);
                }
                catch { haserr = true; doctp = -1; }
                if (doctp != -1)
                {
                    db.ClearParams();
                    db.NewParam("@urid", mrid);
                    db.NewParam("@doctp", doctp);
                    // @topicvw is added only when drpCondom's value is "2"; otherwise that
                    // parameter is left out of the call.
                    if (drpCondom.SelectedValue == "2")
                    {
                        db.NewParam("@topicvw", true);
                    }
                    db.NewParam("@geevr", getListType());
                    // A return value of -1 counts as a failure just like an execution error. The
                    // loop goes on with the next item and reports once at the end.
                    ExType exq = db.ExcQuery("iDocViewPerms", SQLReturnType.Count);
                    if (!exq.NoError || exq.ReturnVal == -1)
                        haserr = true;
                }
            }
        }
        // The topic panel is reset before the list is rebuilt, because the type it showed may no
        // longer be selected.
        kayitdurumu2();
        using (gdba db = new gdba())
        {
            NewSqlParam[] p;
            p = new NewSqlParam[2];
            p[0] = new NewSqlParam("@urid", SqlDbType.Int, mrid);
            p[1] = new NewSqlParam("@geevr", SqlDbType.SmallInt, getListType());
            db.FillObj(ref ListBox2, "sDocViewPerms", "", false, p);
        }
        if (haserr)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem sırasında hata oluştu !";
        }
    }
    /// <summary>
    /// Removes each granted type selected in ListBox2 through dDocViewPerms, reloads the list and
    /// selects its first entry if any remain.
    /// </summary>
    protected void ImageButton4_Click(object sender, EventArgs e)
    {
        int[] si = ListBox2.GetSelectedIndices();
        bool haserr = false;
        if (si == null || si.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçerli bir seçim yapınız!";
            return;
        }
        using (gdba db = new gdba())
        {
            foreach (int i in si)
            {
                // This local hides the view-state dvpsid, so removing types leaves the edit-mode
                // id unchanged.
                int dvpsid = -1;
                try
                {
                    dvpsid = Convert.ToInt32(ListBox2.Items[i].Value);
                }
                catch { haserr = true; dvpsid = -1; }
                if (dvpsid != -1)
                {
                    db.ClearParams();
                    db.NewParam("@urid", mrid);
                    db.NewParam("@dvpsid", dvpsid);
                    db.NewParam("@usrID", uinf.UserID);
                    db.NewParam("@userIP", Request.UserHostAddress);
                    ExType exq = db.ExcQuery("dDocViewPerms");
                    if (!exq.NoError)
                        haserr = true;
                }
            }
        }
        kayitdurumu2();
        using (gdba db = new gdba())
        {
            NewSqlParam[] p;
            p = new NewSqlParam[2];
            p[0] = new NewSqlParam("@urid", SqlDbType.Int, mrid);
            p[1] = new NewSqlParam("@geevr", SqlDbType.SmallInt, getListType());
            db.FillObj(ref ListBox2, "sDocViewPerms", "", false, p);
        }
        if (ListBox2.Items.Count > 0)
            ListBox2.SelectedIndex = 0;
        if (haserr)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem sırasında hata oluştu !";
        }
    }
    /// <summary>
    /// Handles the grid's "sec" command by deleting, from the open type, the topic whose id is the
    /// row's command argument, then reloading the grid. It is refused outside edit mode.
    /// </summary>
    protected void sKonular_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            if (dvpsid == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Düzenleme konumunda değilsiniz!";
                return;
            }
            object targ = e.CommandArgument;
            if (targ != null)
            {
                bool hasdel = false;
                using (gdba db = new gdba())
                {
                    db.NewParam("@urid", mrid);
                    db.NewParam("@dvpsid", dvpsid);
                    db.NewParam("@konuID", Convert.ToInt32(targ));
                    db.NewParam("@usrID", uinf.UserID);
                    db.NewParam("@userIP", Request.UserHostAddress);
                    // Only NoError is read; the grid is reloaded in a second connection after a
                    // successful delete.
                    hasdel = db.ExcQuery("dTopicPerms").NoError;
                }
                if (!hasdel)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt silinemedi. Hata oluştu!";
                    return;
                }
                using (gdba db = new gdba())
                {
                    NewSqlParam[] p;
                    p = new NewSqlParam[1];
                    p[0] = new NewSqlParam("@dvpsid", SqlDbType.Int, dvpsid);
                    db.FillObj(ref sKonular, "sTopicPerms", "", false, p);
                }
            }
        }
    }
    private short getListType()
    {
        short geevr = 0;
        if (drpEvrakCesiti.SelectedIndex == 0)
            geevr = 0;
        else if (drpEvrakCesiti.SelectedIndex == 1)
            geevr = 3;
        else if (drpEvrakCesiti.SelectedIndex == 2)
            geevr = 1;
        else if (drpEvrakCesiti.SelectedIndex == 3)
            geevr = 2;
        return geevr;
    }
    /// <summary>
    /// Changing the list type clears ListBox2's selection and the panel before refilling the list,
    /// so no type from the old list stays selected.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        ListBox2.SelectedIndex = -1;
        kayitdurumu2();
        using (gdba db = new gdba())
        {
            NewSqlParam[] p;
            p = new NewSqlParam[2];
            p[0] = new NewSqlParam("@urid", SqlDbType.Int, mrid);
            p[1] = new NewSqlParam("@geevr", SqlDbType.SmallInt, getListType());
            db.FillObj(ref ListBox2, "sDocViewPerms", "", false, p);
        }
    }
    /// <summary>
    /// Runs dTopicPerms2 for each granted type selected in ListBox2, then refreshes the panel for
    /// the first selected one.
    /// </summary>
    protected void Button3_Click(object sender, EventArgs e)
    {
        int[] si = ListBox2.GetSelectedIndices();
        bool haserr = false;
        if (si == null || si.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçerli bir seçim yapınız!";
            return;
        }
        using (gdba db = new gdba())
        {
            foreach (int i in si)
            {
                short dvpsid = -1;
                try
                {
                    // Parsed as a short here, so an id above 32767 fails conversion and is counted
                    // as an error.
                    dvpsid = Convert.ToInt16(ListBox2.Items[i].Value);
                }
                catch { dvpsid = -1; haserr = true; }
                if (dvpsid != -1)
                {
                    db.ClearParams();
                    db.NewParam("@urid", mrid);
                    db.NewParam("@dvpsid", dvpsid);
                    db.NewParam("@usrID", uinf.UserID);
                    db.NewParam("@userIP", Request.UserHostAddress);
                    ExType exq = db.ExcQuery("dTopicPerms2");
                    if (!exq.NoError)
                        haserr = true;
                }
            }
        }
        // Calling the selection handler directly reloads drpl2 and the grid; with several types
        // selected, SelectedItem is the first of them.
        ListBox2_SelectedIndexChanged(ListBox2, null);
        if (haserr)
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlem sırasında hata oluştu !";
        }
    }
    /// <summary>
    /// Runs iTopicPerms2 for each target type selected in ListBox2 with the single source type
    /// selected in ListBox1. It gathers one message per failing target, joined with line breaks.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        int[] si = ListBox2.GetSelectedIndices();
        string errmsg = "";
        if (si == null || si.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef için geçerli bir seçim yapınız!";
            return;
        }
        if (ListBox1.SelectedIndex == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak için geçerli bir seçim yapınız!";
            return;
        }
        int sEvr = -1;
        sEvr = Convert.ToInt32(ListBox1.SelectedValue);
        using (gdba db = new gdba())
        {
            foreach (int i in si)
            {
                int dvpsid = Convert.ToInt32(ListBox2.Items[i].Value);
                db.ClearParams();
                db.NewParam("@urid", mrid);
                db.NewParam("@etp_kaynak", sEvr);
                db.NewParam("@hedef_dvpsid", dvpsid);
                db.NewParam("@usrID", uinf.UserID);
                db.NewParam("@userIP", Request.UserHostAddress);
                ExType exq = db.ExcQuery("iTopicPerms2", SQLReturnType.Count);
                // -1 or an execution error is a failure. -2 and -3 each add their own message, and
                // any other value counts as success.
                if (!exq.NoError || exq.ReturnVal == -1)
                {
                    errmsg += "İşlem başarısız. Hata oluştu<br>";
                    continue;
                }
                else
                {
                    if (exq.ReturnVal == -2)
                        errmsg += "Sectiğiniz kaynak tür, hedef'e tanımlanmamış !<br>";
                    else if (exq.ReturnVal == -3)
                        errmsg += "Kaynak/Hedef türler aynı olamaz !<br>";
                }
            }
        }
        ListBox2_SelectedIndexChanged(ListBox2, null);
        if (errmsg != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = errmsg;
        }
    }
    /// <summary>
    /// Runs iTopicPerms2All for the first type selected in ListBox2. A return of 0 is reported as
    /// nothing found, and -1 or an execution error as failure.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        string errmsg = "";
        if (ListBox2.SelectedIndex == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef türlerden geçerli bir seçim yapınız !";
            return;
        }
        int dvpsid = Convert.ToInt32(ListBox2.SelectedValue);
        using (gdba db = new gdba())
        {
            db.ClearParams();
            db.NewParam("@urid", mrid);
            db.NewParam("@dvpsid", dvpsid);
            db.NewParam("@usrID", uinf.UserID);
            db.NewParam("@userIP", Request.UserHostAddress);
            ExType exq = db.ExcQuery("iTopicPerms2All", SQLReturnType.Count);
            if (!exq.NoError || exq.ReturnVal == -1)
            {
                errmsg += "İşlem başarısız. Hata oluştu !";
            }
            else
            {
                if (exq.ReturnVal == 0)
                    errmsg += "Kayıt bulunamadı !";
            }
        }
        // The panel is refreshed whether or not the call succeeded, before any message is shown.
        ListBox2_SelectedIndexChanged(ListBox2, null);
        if (errmsg != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = errmsg;
        }
    }
}
