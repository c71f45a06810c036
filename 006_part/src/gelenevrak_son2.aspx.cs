/*
 * Only checks on load that a session user exists, and redirects to ivldusr.aspx otherwise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class gelenevrak_son2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();
        
        if (uinf == null)
        { Response.Redirect("ivldusr.aspx"); }
    }
}
