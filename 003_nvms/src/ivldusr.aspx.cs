/*
 * Clears the UserInf session entry and abandons the session; other pages redirect here when no
 * user info is found.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ivldusr : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["UserInf"] = null;
        Session.Abandon(); Session.RemoveAll();
    }
}
