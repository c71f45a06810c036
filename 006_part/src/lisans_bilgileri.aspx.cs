/*
 * Shows the web config value "company" in Label1, after redirecting to elogin.aspx when no session
 * user is found.
 */
using System;
using System.Security.Cryptography;


using nsStcCls;

using fscls;
using nsErr;
using nsUser;
using nsAlnovia;
using nsLog;


public partial class lisans_bilgileri : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("elogin.aspx");
        }

        Label1.Text = StcCls.getWebConfigValue("company");
    }
   

  

}
