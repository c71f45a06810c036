/*
 * Renders the scanner markup for one document ID sent in a signed query string. The ID and its
 * Str2SHA digest must match the session, then the base URL of the application is rebuilt from
 * server variables and passed with the ID, user name and client address to prepareJarHtml_Scanner.
 */
using System;
using fscls;

public partial class scanner_applet : System.Web.UI.Page
{
    private nsUser.UserInf uinf;


    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf == null)
        {
             Response.Redirect("ivldusr.aspx");
        }


        if ((!IsPostBack) && (Request.QueryString.HasKeys()))
        {
            if (Request.QueryString.Count == 2)
            {

                int evrkDsyID = -1;
                string sh1 = "";

                try
                {
                    evrkDsyID = Convert.ToInt32(Request.QueryString["@"]);
                    sh1 = Request.QueryString["@@"];
                }
                catch
                {
                    evrkDsyID = -1;
                    sh1 = "";
                }

                // Rejects a negative ID, an empty hash, or a digest not built from this ID,
                // session ID and fixed suffix.
                if ((evrkDsyID < 0) || (sh1 == "") || (ixfx.Str2SHA(evrkDsyID.ToString() + uinf.sesID + "+6;Z#p0") != sh1))
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                
                string host = Request.ServerVariables["HTTP_HOST"];
                string prot = Request.ServerVariables["SERVER_PROTOCOL"].ToLower();
                string _page = Request.ServerVariables["URL"];

                // Reduces the URL to its first path segment: "/app/scanner_applet.aspx" gives
                // "app", while "/scanner_applet.aspx" gives "".
                if (_page[0] == '/')
                {
                    _page = _page.Substring(1);
                }


                if (_page.ToLower() == "scanner_applet.aspx")
                {
                    _page = "";
                }
                else
                {
                    if (_page.IndexOf('/') > 0)
                    {
                        _page = _page.Substring(0, _page.IndexOf('/'));
                    }
                }

                



                string appletHostx = ((Request.IsSecureConnection || prot.IndexOf("https") >= 0) ? "https://" : "http://") + host + "/" + (( _page == "") ? "" : _page + "/");


                Literal1.Text = nsStcCls.StcCls.prepareJarHtml_Scanner(appletHostx, evrkDsyID, uinf.UserName, Request.UserHostAddress);

            }
        }
    }


  

}
