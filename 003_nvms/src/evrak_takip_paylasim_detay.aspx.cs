/*
 * Shows the detail grid for one shared, tracked document record, loaded only on the first request.
 * The caller must be a known user, and the query string must hold exactly two keys: "@", an
 * integer record id, and "@@", a hash. The hash is rebuilt from the id, the user's session id and
 * a fixed string, and must match "@@". This ties the link to the session that made it. Any failed
 * check redirects away before the database is queried.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class evrak_takip_paylasim_detay :System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Without user info there is no session id to check the hash against, so the request is
        // sent to the invalid-user page.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        if (!IsPostBack)
        {
            int rid = -1;
            string sha1 = "";
            // Any extra or missing query key rejects the link, not just a wrong value.
            string[] keys = Request.QueryString.AllKeys;
            if (keys == null || keys.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            try { rid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            try
            {
                sha1 = Request.QueryString["@@"].ToString();
                if (sha1 == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            // The link is accepted only if Str2SHA over id + session id + fixed suffix equals
            // "@@"; a link made in another session fails here.
            if (fscls.ixfx.Str2SHA(rid.ToString() + uinf.sesID + "t2+UsR=@?") != sha1)
            {
                Response.Redirect("timeout.aspx?@=5");
            }
            using (nsAlnovia.gdba gdba = new nsAlnovia.gdba())
            {
                gdba.FillObj<GridView>(ref gw1, "sTakipEttigimEvr4", "", false, new nsAlnovia.NewSqlParam("@rid",SqlDbType.Int,rid));
            }
        }
    }
}
