/*
 * Shows one document's details and lets the user place it in a node of a storage-section tree,
 * change its note, or clear its placement. Page_Load checks the user and page rights on every
 * request. On first load it validates three query-string values: an id, a type, and a hash of the
 * id, session id and a type-specific constant. It keeps the id and type in ViewState, then calls
 * btnRefresh_Click, which reads the details and kalemId, and after that PrepareNodes, which
 * filters the tree roots by that kalemId. Saving and removing go through stored procedures and end
 * by reloading the details.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using nsAlnovia;
using nsStcCls;
using nsUser;
using fscls;
using nsTmpTbl;

public partial class Evrak2Depo : System.Web.UI.Page
{
    /// <summary>
    /// Kept in ViewState so postback handlers still have it; -1 means it is not set yet.
    /// </summary>
    private int gxeID
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }

    /// <summary>
    /// Set by btnRefresh_Click from the sixth detail column and used by PrepareNodes to pick the
    /// root sections; -1 until then.
    /// </summary>
    private int kalemId
    {
        get
        {
            if (ViewState["kalemId"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["kalemId"]);
        }
        set { ViewState["kalemId"] = value; }
    }
    
    /// <summary>
    /// Page_Load accepts only 0, 1, 2 and 3 here; any other value redirects.
    /// </summary>
    private short gxType
    {
        get
        {
            if (ViewState["dtype"] == null)
                return -1;
            else
                return Convert.ToInt16(ViewState["dtype"]);
        }
        set { ViewState["dtype"] = value; }
    }
    
    DataTable mdt;
    UserInf uinf;
    
    /// <summary>
    /// Loaded on every request because btnSave_Click and btnRemove_Click check idEdt and idDel on
    /// postbacks.
    /// </summary>
    PagePermission2User pp2uge;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        // Rights are looked up under Evrak2Klasor.aspx, not under this page's own name.
        pp2uge = (new PgScrt()).getPagePermissions("Evrak2Klasor.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2uge.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
            return;
        }

        if (!IsPostBack)
        {
            btnRefresh.Visible = pp2uge.idEdt;
            Label6.Enabled = pp2uge.idEdt;
            // The new-section button depends on the rights to the storage sections page and needs
            // both the detail and the insert right.
            PagePermission2User pp2us = (new PgScrt()).getPagePermissions("EvrakSaklamaBolumleri.aspx", uinf.UserID, uinf.usrGropPermsId);
            btnNew.Visible = pp2us.idDetail && pp2us.idIns;
            string strq = System.String.Empty;
            // Exactly three keys are required; a missing or extra key sends the user away.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }
            try
            {
                // A missing key makes ToString throw and a non-numeric value makes Convert throw;
                // both end in the catch and redirect.
                gxeID = Convert.ToInt32(Request.QueryString["@"].ToString());
                gxType = Convert.ToInt16(Request.QueryString["@@"].ToString());
                strq = Request.QueryString["@@@"].ToString();
            }
            catch { Response.Redirect("timeout.aspx?@=7"); return; }
            if (strq == "")
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }
            
            // Types 0 and 1 are checked against one hash constant and types 2 and 3 against
            // another, so a hash built for one pair fails for the other; types 1 and 2 get the
            // archive labels.
            if ((gxType == 0) || (gxType==1))
            {
                if (ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "?G?r=7*+") != strq)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
                if (gxType == 0)
                {
                    Label4.Text = "Gelen Evrak Bilgileri:";
                    Title = "Gelen Evrak Saklama Ortam Bilgileri";
                }
                else
                {
                    Label4.Text = "Arşiv Gelen Evrak Bilgileri:";
                    Title = "Arşiv Gelen Evrak Saklama Ortam Bilgileri";
                }
            }
            else if ((gxType == 2) || (gxType == 3))
            {
                if (ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "?g*E,7?+") != strq)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
                if (gxType == 3)
                {
                    Label4.Text = "Giden Evrak Bilgileri:";
                    Title = "Giden Evrak Saklama Ortam Bilgileri";
                }
                else
                {
                    Label4.Text = "Arşiv Giden Evrak Bilgileri:";
                    Title = "Arşiv Giden Evrak Saklama Ortam Bilgileri";
                }
            }
            else Response.Redirect("timeout.aspx?@=5");
            // Must run before PrepareNodes, because it sets the kalemId that the root filter uses.
            btnRefresh_Click(null, null);
            PrepareNodes();
	  }
   }

    void PrepareNodes()
    {
        tw1.Nodes.Clear(); 
        // mdt is shared with PrepareChildNodes and holds every storage-section row; column 0
        // becomes the node value and column 1 the node text.
        mdt = new DataTable();
        using (gdba gdc = new gdba())
        {
            gdc.FillObj(ref mdt, "sSaklamaBolumleri", "", false);
        }
        short j = 0;
        // Roots are rows without a parent that belong to the current kalemId; j is the index of
        // the node just added, so its children attach to it.
        DataRow[] rows = mdt.Select("(parentId is null) AND (kalemId = " + kalemId.ToString() + ")");
        foreach (DataRow r in rows)
        {
            tw1.Nodes.Add(new TreeNode(r[1].ToString(), r[0].ToString()));
            PrepareChildNodes(tw1.Nodes[j]);
            j++;
        }
        mdt.Dispose();
    }

    void PrepareChildNodes(TreeNode node)
    {
        // The child lookup reads mdt, so it only works while PrepareNodes has the table loaded;
        // recursion stops at nodes that have no matching children.
        DataRow[] rows = mdt.Select("parentId=" + node.Value);
        if (rows.Length > 0)
        {
            TreeNode newNode;
            foreach (DataRow r in rows)
            {
                newNode = new TreeNode(r[1].ToString(), r[0].ToString());
                node.ChildNodes.Add(newNode);
                PrepareChildNodes(newNode);
            }
        }
    }
   
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        using (gdba Adp = new gdba())
        {
            object[] vals = new object[6];
            Adp.ClearParams();
            Adp.NewParam("@gxId", gxeID);
            Adp.NewParam("@rc_type", gxType);
            // The six values come back in this column order, but the labels below take them out of
            // order: index 3 goes to Label6 and index 4 to lblKonum.
            Adp.GetValues("sgxEvrakBilgi3y", "evrakno,evraktarihi,gEvrakKonusu_Ex,aciklama,sakblm,sube_ID",
                ref vals, SQLObjectType.SProcedure);
            // On a missing or short result the adapter is disposed before leaving, since
            // Response.Redirect ends the response here.
            if ((vals == null) || (vals.Length != 6))
            {
                Adp.Dispose();
                Response.Redirect("timeout.aspx?@=8");
                return;
            }
            Label1.Text = vals[0].ToString();
            Label2.Text = Convert.ToDateTime(vals[1]).ToString("dd.MM.yyyy");
            Label3.Text = vals[2].ToString();
            lblKonum.Text = vals[4].ToString();
            Label6.Text = vals[3].ToString();
            kalemId = Convert.ToInt32(vals[5]);
            // The remove button is shown only for a non-empty location that does not start with
            // '#'; this method only turns it on, and btnRemove_Click turns it off.
            if (lblKonum.Text != "" && lblKonum.Text[0] != '#')
            {
                btnRemove.Visible = true;
            }
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (!pp2uge.idEdt)
            return;
        int dlsId = -1;
        Label6.Text = Label6.Text.Trim();
        ExType rexx = new ExType();
        // dlsId stays -1 when the tree returns null; any other value must pass checkInt before it
        // is converted.
        if (tw1.SelectedValue != null){
            if (!StcCls.checkInt(tw1.SelectedValue))
            {
                formstatus.Value = "1";
                lblerrr.Text = "Geçerli bir saklama konumu seçiniz !";
                return;
            }
            dlsId = Convert.ToInt32(tw1.SelectedValue);
        }

        using (gdba Adp = new gdba())
        {
            Adp.NewParam("@rc_type", gxType);
            Adp.NewParam("@gxEvrakID", gxeID);
            Adp.NewParam("@bolumId", dlsId);
            Adp.NewParam("@aciklama", Label6.Text);
            rexx = Adp.ExcQuery("ugxEvrakSaklamaBolumleri", nsAlnovia.SQLReturnType.ExQueryVal, (short)1); ;
        }

        // The procedure's return value picks the message: an error or -1 is a general failure, -2
        // a bad location and -3 a full quota; formstatus "1" marks the form as failed.
        if (!(rexx.NoError) || (rexx.ReturnVal == -1))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt işlemi başarısız !";
            return;
        }
        if (rexx.ReturnVal == -2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Yeni kayıt işlemi başarısız. Geçerli bir saklama konumu seçiniz.";
            return;
        }
        if (rexx.ReturnVal == -3)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt işlemi başarısız. Seçtiğiniz saklama ortamının KOTASI DOLMUŞ!";
            return;
        }
        // Only a successful save reloads the details, so the new location and note appear.
        btnRefresh_Click(null, null);
    }
    
    protected void btnreLoad_Click(object sender, ImageClickEventArgs e)
    {
        // Rebuilds the tree from the database using the kalemId kept in ViewState.
        PrepareNodes();
    }
    protected void btnRemove_Click(object sender, EventArgs e)
    {
        // Without the delete right the click does nothing.
        if (pp2uge.idDel)
        {
            using (gdba Adp = new gdba())
            {
                Adp.ClearParams();
                Adp.NewParam("@gxId", gxeID);
                Adp.NewParam("@rc_type", gxType);
                Adp.ExcQuery("dgxEvrakSaklamaBolumleri", SQLReturnType.ExNonQuery, 1);
            }
            // Hidden first; btnRefresh_Click shows it again only if a location is still set.
            btnRemove.Visible = false;
            btnRefresh_Click(null, null);
        }
    }
}
