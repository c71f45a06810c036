/*
 * Validates a post-login link: with a logged-in user, a three-key query string is accepted only
 * when its third value matches a key recomputed from the first two, today's date and a fixed
 * suffix, and the values then fill hidden fields. A one-key query string goes to logout with a
 * flag, and anything else goes to plain logout.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsAlnovia;

public partial class ex_login_ok : System.Web.UI.Page {
    #region members

    #endregion
    protected void Page_Load(object sender, EventArgs e) {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ex_elogin.aspx"); }
        //login başarılı uinf doldu
        if (Request.QueryString.HasKeys() && Request.QueryString.Count == 3) {
            String vkey = "";
            String id = "";
            String ul = "";
            try {
                id = Request.QueryString["@"].ToString();
                ul = Request.QueryString["@@"].ToString();
                vkey = Request.QueryString["@@@"].ToString();
                if (id == "" || ul == "" || vkey == "") { Response.Redirect("ex_logout.aspx"); }
                // The key includes today's server date, so a link only matches on the day it was
                // built.
                if (fscls.ixfx.Str2SHA(id + ul + DateTime.Today.ToString("yy-MM-dd") + fscls.ixfx.lnk) != vkey) { Response.Redirect("ex_logout.aspx"); }
                hf1.Value = id;
                hf2.Value = ul;
                uls.Value = System.DateTime.Today.Year.ToString();
            }
            catch { Response.Redirect("ex_logout.aspx"); }
        } else if (Request.QueryString.HasKeys() && Request.QueryString.Count == 1) {
            Response.Redirect("ex_logout.aspx?@=1");
        }
        else { Response.Redirect("ex_logout.aspx"); }
    }
}
