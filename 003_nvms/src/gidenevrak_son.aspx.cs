/*
 * Shows the result page after an outgoing document is saved. It requires a logged-in user and
 * reads a status code, a document id, a grid value, a hash and a time text from the query string.
 * It redirects away unless the hash recomputed from the first three values, the session id and a
 * fixed suffix matches. It then sets the status label and builds session-hashed links for storing
 * and previewing the document. For status "5" it fills a hidden field that HyperLink3_Click later
 * redirects to.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using System.Data.SqlClient;
using nsAlnovia;
using fscls;
using nsStcCls;

public partial class gidenevrak_son : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {


        UserInf uinf = GetUserInf.GetUsrInf();
        // Response.Redirect with one argument ends the response, so nothing below runs without a
        // user.
        if (uinf == null) Response.Redirect("ivldusr.aspx");

       

        if (Request.QueryString.HasKeys())
        {
            string ret = ""; string gikId = ""; string gikgrid = ""; string hash = ""; string timer = "";
            // A missing key returns null, and ToString on it throws into the catch, which sends
            // the user to the timeout page.
            try
            {
                ret = Request.QueryString["@"].ToString();
                gikId = Request.QueryString["@@"].ToString();
                gikgrid = Request.QueryString["@@@"].ToString();
                hash = Request.QueryString["@@@@"].ToString();
                timer = Request.QueryString["tt1"].ToString();

            }
            catch (Exception)
            { Response.Redirect("timeout.aspx?@=5"); }
            // The time text is not part of the hash, so it is unprotected.
            if (ixfx.Str2SHA(ret + gikId + gikgrid + uinf.sesID + "G8;sX@_1") != hash) Response.Redirect("timeout.aspx?@=5");


            HyperLink3.Visible = false;
            HyperLink2.OnClientClick = "javascript:OpenPageX('Evrak2Depo.aspx?@=" + gikId.ToString() + "&@@=3&@@@=" + ixfx.Str2SHA(gikId.ToString() + uinf.sesID + "?g*E,7?+") + "','docstore',500,780); return false;";




            // The label texts map "1" to awaiting approval, "5" to in preparation and "0" to
            // approved; any other code clears the label.
            if (ret == "1")
            {
                Label2.Text = "Evrak Durumu: 'Onay Bekliyor'";
                HyperLink4.OnClientClick = "javascript:OpenPageGiEvrak('gidenevrak_onizle.aspx?@=" + gikId + "&@@=" + ixfx.Str2SHA(gikId + uinf.sesID + "e=O1_" + fscls.ixfx.lnk) + "'); return false;";
            }
            else if (ret == "5")
            {
                ExType suc = new ExType();
                using (gdba cm = new gdba())
                {
                    cm.NewParam("@giEvrakID", Convert.ToInt32(gikId));
                    suc = cm.ExcQuery("sGidenEvrakSablonID", SQLReturnType.Scalar);
                }
                // A negative result, e.g. -7, redirects to the form page with 7 as its second
                // parameter, hashed together with the id and session.
                if (suc.ReturnVal > -1)
                {
                    hf1x.Value = "gidenevrak_duzelt.aspx?@=" + gikId + "&@@=" + ixfx.Str2SHA(gikId + uinf.sesID + "g*I_1?");
                }
                else
                    Response.Redirect("gidenevrak_yeni_form.aspx?p=2&@=" + gikId + "&@@=" + Math.Abs(suc.ReturnVal) + "&@@@=" + ixfx.Str2SHA(gikId + Math.Abs(suc.ReturnVal) + uinf.sesID + "dF*m_9+"));

                HyperLink3.Visible = true;
                Label2.Text = "Evrak Durumu: 'Hazırlık Aşamasında'";
                HyperLink4.OnClientClick = "javascript:OpenPageGiEvrak('gidenevrak_onizle.aspx?@=" + gikId + "&@@=" + ixfx.Str2SHA(gikId + uinf.sesID + "e=O1_" + fscls.ixfx.lnk) + "'); return false;";
            }
            else if (ret == "0")
            {
                Label2.Text = "Evrak Durumu: 'Onaylandı'";
                // Only the approved preview carries the grid value, both inside the hash and as a
                // fifth parameter.
                HyperLink4.OnClientClick = "javascript:OpenPageGiEvrak('gidenevrak_onizle.aspx?@=" + gikId + "&@@=" + ixfx.Str2SHA(gikId + uinf.sesID + gikgrid + "e=O1_" + fscls.ixfx.lnk) + "&@@@@@=" + gikgrid + "'); return false;";
            }
            else
                Label2.Text = "";

            // Encoded because the value comes straight from the query string.
            lblTimer.Text = "Kayıt Süresi: " + HttpUtility.HtmlEncode(timer);
        }
        else
        {
            Response.Redirect("timeout.aspx?@=6");
        }



    }
    protected void HyperLink1_Click(object sender, EventArgs e)
    {
        Response.Redirect("gidenevrak_yeni.aspx");
    }
    protected void HyperLink3_Click(object sender, EventArgs e)
    {
        // HyperLink3 is only shown in the status "5" branch, where hf1x receives the edit link.
        Response.Redirect(hf1x.Value);
    }
}
