/*
 * Serves the page markup as is; Page_Load runs no code.
 */
using System;
using fscls;

public partial class HtmlPagePrint : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
    }

}
