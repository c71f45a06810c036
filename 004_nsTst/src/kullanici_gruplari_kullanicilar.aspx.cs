/*
 * Shows the name and member list of one user group, whose ID comes from the "@" query parameter.
 * Only first loads are handled: a missing user, a query string with more or fewer than one key, a
 * non-integer ID, or a group lookup with no single groupName result each redirect to an error
 * page. Otherwise Label1 shows the group name and GridView1 is filled from sUsers17 for that group
 * ID.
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
using nsAlnovia;

public partial class kullanici_gruplari_kullanicilar : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        if (!IsPostBack)
        {
            int grp_rid = -1;
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 1)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                // A missing key or a non-integer value throws here and leads to the code 7
                // redirect; redirecting ends the response, so grp_rid is used only when it parsed.
                grp_rid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            object[] objs = new object[1];
            using (nsAlnovia.gdba DBA = new nsAlnovia.gdba())
            {
                DBA.ClearParams();
                DBA.NewParam("@rid", grp_rid);
                DBA.GetValues("sUserGroups4", "groupName", ref objs, SQLObjectType.Table);

                if (objs == null || objs.Length != 1)
                {
                    DBA.Dispose();
                    Response.Redirect("timeout.aspx?@=8");
                }

                Label1.Text = objs[0].ToString();

                DBA.FillObj<GridView>(ref this.GridView1, "sUsers17", "", false, new NewSqlParam[] { 
                        new NewSqlParam("@groupId", System.Data.SqlDbType.Int, grp_rid) });
            }
        }
    }
}
