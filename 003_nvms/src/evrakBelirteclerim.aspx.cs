/*
 * Lets a signed-in user rename their document flags: the first load fills GridView1 from
 * sgxEvrak_Flags_Title for the current user, and the save button writes the title of every grid
 * row back through ugxEvrak_Flags_Title.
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

public partial class evrakBelirteclerim : System.Web.UI.Page
{
    UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Response.Redirect with only a URL ends the response, so nothing below runs for a
            // request without user info.
            Response.Redirect("ivldusr.aspx");
        }

        if (!IsPostBack)
        {
            using (gdba dba = new gdba())
            {
                dba.FillObj<GridView>(ref GridView1, "sgxEvrak_Flags_Title", "", false, new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));
            }
        }
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {
            int flagId;
            foreach (GridViewRow dr in GridView1.Rows)
            {
                flagId = Convert.ToInt32(((HiddenField)dr.Cells[1].FindControl("idPin")).Value);
                // One gdba is reused for all rows, so the previous row's parameters are cleared
                // before each call.
                dba.ClearParams();
                dba.NewParam("@UserID", uinf.UserID);
                dba.NewParam("@Flag_ID", flagId);
                dba.NewParam("@Flag_Title", ((TextBox)dr.Cells[1].FindControl("txtPin")).Text);
                dba.ExcQuery("ugxEvrak_Flags_Title", SQLReturnType.NoReturn);
            }
        }
    }
}
