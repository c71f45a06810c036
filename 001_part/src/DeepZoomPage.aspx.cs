/*
 * Page code-behind that sends visitors with no user info to ivldusr.aspx and otherwise takes the
 * DeepZoom1 image URL from the query string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class DeepZoomPage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if( nsUser.GetUserInf.GetUsrInf() == null )
        {
            Response.Redirect( "ivldusr.aspx" );
        } // if( nsUser.GetUserInf.GetUsrInf() == null )
        // The URL is used only when "@" is the sole query key; any extra key leaves ImageUrl
        // unchanged.
        if( ( Request.QueryString.HasKeys() ) && ( Request.QueryString.Count == 1 ) && ( Request.QueryString["@"] != null ) )
        {
            DeepZoom1.ImageUrl = Request.QueryString["@"];
        }
    }
}
