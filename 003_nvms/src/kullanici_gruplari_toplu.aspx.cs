/*
 * Manages group membership in bulk. ListBox1 holds the entries from sSube2. Choosing one fills
 * ListBox2 and ListBox22 with groups. Choosing a group in ListBox2 fills ListBox1x and ListBox2x
 * with users. Button1 and Button2 run iUser2UserGroups and dUser2UserGroups for each selected
 * user. Button3 and Button4 run iUserGroups2Sb and dUserGroups2Sb for groups against the current
 * ListBox1 entry. After every change the affected lists are reloaded, because the lower lists
 * depend on the current ListBox1 and ListBox2 selections.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;
using fscls;
using nsStcCls;
using nsLog;

public partial class kullanici_gruplari_toplu : System.Web.UI.Page
{

    /// <summary>
    /// Both fields are set in Page_Load. ASP.NET runs Page_Load before postback click and change
    /// handlers, so every handler sees them filled.
    /// </summary>
    UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        pp2u = new PgScrt().getPagePermissions(Page.AppRelativeVirtualPath, uinf.UserID, uinf.usrGropPermsId);
        // All three of enter, edit and delete permissions are needed. Lacking any one redirects
        // the user away.
        if (!(pp2u.idEnter && pp2u.idEdt && pp2u.idDel)) Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            using (gdba cm = new gdba())
            {
                cm.FillObj<ListBox>(ref ListBox1, "sSube2", "");
            }
            // Setting SelectedIndex in code raises no change event, so the handler is called by
            // hand to fill the dependent lists.
            if (ListBox1.Items.Count>0)
            {
                ListBox1.SelectedIndex = 0;
                ListBox1_SelectedIndexChanged(ListBox1, null);
            }
        }
    }
    protected void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The user lists are cleared first so that if the entry has no groups, users from the
        // previous group do not stay on screen.
        ListBox1x.Items.Clear();
        ListBox2x.Items.Clear();

        using (gdba cm = new gdba())
        {
            cm.FillObj<ListBox>(ref ListBox2, "sUserGroups3", "", new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(ListBox1.SelectedValue)));
            cm.FillObj<ListBox>(ref ListBox22, "sUserGroups5", "", new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(ListBox1.SelectedValue)));
        }
        if (ListBox2.Items.Count>0)
        {
            ListBox2.SelectedIndex = 0;
            // The handler ignores its arguments, so nulls are passed.
            ListBox2_SelectedIndexChanged(null, null);
        }
    }
    protected void ListBox2_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (gdba cm = new gdba())
        {
            // One parameter array holding the group and the ListBox1 value is shared by both
            // user-list queries.
            NewSqlParam[] sqlPrms = {
                new NewSqlParam("@groupId", SqlDbType.Int, Convert.ToInt32(ListBox2.SelectedValue)),
                new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(ListBox1.SelectedValue))
            };
            cm.FillObj<ListBox>(ref ListBox1x, "sUsers19", "", sqlPrms);
            cm.FillObj<ListBox>(ref ListBox2x, "sUsers18", "", sqlPrms);
        }
    }
    protected void Button1_Click(object sender, ImageClickEventArgs e)
    {
        int id = -1;
        if (ListBox1x.Items.Count>0)
        {
            int[] indx = ListBox1x.GetSelectedIndices();
            if (indx != null && indx.Length > 0)
            {
                // The -1 placeholder is always replaced by the selected group before any call uses
                // it.
                id = Convert.ToInt32(ListBox2.SelectedValue);
                using (gdba cm = new gdba())
                {
                    foreach (int i in indx)
                    {
                        // Parameters are cleared on each pass so that every stored procedure call
                        // gets only this user's values, plus the acting user's ID and IP.
                        cm.ClearParams();
                        cm.NewParam("@grpId", id);
                        cm.NewParam("@usrId", Convert.ToInt32(ListBox1x.Items[i].Value));
                        cm.NewParam("@urid2", uinf.UserID);
                        cm.NewParam("@userIP", Request.UserHostAddress);
                        cm.ExcQuery("iUser2UserGroups", SQLReturnType.Scalar);
                    }
                    NewSqlParam[] sqlPrms = {
                        new NewSqlParam("@groupId", SqlDbType.Int, Convert.ToInt32(ListBox2.SelectedValue)),
                        new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(ListBox1.SelectedValue))
                    };
                    // Both user lists are reloaded so that moved users appear on the other side.
                    cm.FillObj<ListBox>(ref ListBox1x, "sUsers19", "", sqlPrms);
                    cm.FillObj<ListBox>(ref ListBox2x, "sUsers18", "", sqlPrms);
                }
            }
        }
    }
    protected void Button2_Click(object sender, ImageClickEventArgs e)
    {
        int id = -1;
        if (ListBox2x.Items.Count > 0)
        {
            int[] indx = ListBox2x.GetSelectedIndices();
            if (indx != null && indx.Length > 0)
            {
                // Same flow as Button1, but it runs dUser2UserGroups for the users selected in
                // ListBox2x.
                id = Convert.ToInt32(ListBox2.SelectedValue);
                using (gdba cm = new gdba())
                {
                    foreach (int i in indx)
                    {
                        cm.ClearParams();
                        cm.NewParam("@grpId", id);
                        cm.NewParam("@usrId", Convert.ToInt32(ListBox2x.Items[i].Value));
                        cm.NewParam("@urid2", uinf.UserID);
                        cm.NewParam("@userIP", Request.UserHostAddress);
                        cm.ExcQuery("dUser2UserGroups", SQLReturnType.Scalar);
                    }
                    NewSqlParam[] sqlPrms = {
                        new NewSqlParam("@groupId", SqlDbType.Int, Convert.ToInt32(ListBox2.SelectedValue)),
                        new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(ListBox1.SelectedValue))
                    };
                    cm.FillObj<ListBox>(ref ListBox1x, "sUsers19", "", sqlPrms);
                    cm.FillObj<ListBox>(ref ListBox2x, "sUsers18", "", sqlPrms);
                }
            }
        }
    }
    protected void Button4_Click(object sender, ImageClickEventArgs e)
    {
        // Nothing runs unless a group is selected in ListBox2.
        if (ListBox2.SelectedIndex > -1)
        {
            using (gdba cm = new gdba())
            {
                cm.NewParam("@groupId", Convert.ToInt32(ListBox2.SelectedValue));
                cm.NewParam("@sbId", Convert.ToInt32(ListBox1.SelectedValue));
                cm.NewParam("@urid2", uinf.UserID);
                cm.NewParam("@userIP", Request.UserHostAddress);
                cm.ExcQuery("dUserGroups2Sb", SQLReturnType.Scalar);
            }

            // Removing a group changes ListBox2 and ListBox22, so the whole cascade is rebuilt
            // from ListBox1.
            ListBox1_SelectedIndexChanged(ListBox1, null);
        }
    }
    protected void Button3_Click(object sender, ImageClickEventArgs e)
    {
        
        if (ListBox22.Items.Count > 0)
        {
            int[] indx = ListBox22.GetSelectedIndices();
            if (indx != null && indx.Length > 0)
            {
                using (gdba cm = new gdba())
                {
                    foreach(int i in indx){
                        cm.ClearParams();
                        // Each selected ListBox22 value becomes its own groupId and is paired with
                        // the current ListBox1 value, giving one call per selected group.
                        cm.NewParam("@groupId", Convert.ToInt32(ListBox22.Items[i].Value));
                        cm.NewParam("@sbId", Convert.ToInt32(ListBox1.SelectedValue));
                        cm.NewParam("@urid2", uinf.UserID);
                        cm.NewParam("@userIP", Request.UserHostAddress);
                        cm.ExcQuery("iUserGroups2Sb", SQLReturnType.Scalar);
                    }
                }

                ListBox1_SelectedIndexChanged(ListBox1, null);
            }
        }
    }

}
