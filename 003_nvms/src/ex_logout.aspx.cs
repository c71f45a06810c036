/*
 * Clears and abandons the session on every load; a lone @=1 query parameter flags the page through
 * the uls field, while no parameters, several parameters, or a single other key redirect to
 * ex_elogin.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ex_logout : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["UserInf"] = null;
        Session.Abandon();
        Session.RemoveAll();

        if (Request.QueryString.HasKeys() && Request.QueryString.Count == 1)
        {
            if (Request.QueryString["@"] != null)
            {
                if (Request.QueryString["@"].ToString() == "1")
                {
                    this.uls.Value = "1";
                    // Returning here keeps the browser on this page instead of taking the login
                    // redirect.
                    return;
                }
            }
            else
            {
                Response.Redirect("ex_elogin.aspx");
                return;
            }
        }
        else
        {
            Response.Redirect("ex_elogin.aspx");
        }
    }
}
