/*
 * Builds the main menu page for the signed-in user. It picks the menu skin stylesheet, collects
 * permission values into hObj, builds announcement links and the user's shortcut list from stored
 * procedures, and sets the logout tooltip. On the first request only, it may add auto e-signature
 * markup. Every step reads the UserInf fetched at the start of Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data;

using System.Data.SqlClient;
using nsAlnovia;
using nsUser;
using nsStcCls;
using fscls;

public partial class emenu : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();
        // Response.Redirect with one argument ends the request here, so the code below never runs
        // with a null user.
        if (uinf == null) Response.Redirect("logout.aspx");

        // Li85 is shown only when the user has a positive group permission id; zero or a negative
        // id hides it.
        if (uinf.usrGropPermsId > 0) Li85.Visible = true;
        else Li85.Visible = false;

        this.Page.Header.Title = "EDYS [ " + StcCls.getWebConfigValue("company") + " ]";

        // menuStyle values 1 to 14 each map to one skin file. Any other value, including 0, falls
        // back to the same modern skin as 1.
        if (uinf.menuStyle == 1) cssobj.Href = "src/skin-modern.css";
        else if (uinf.menuStyle == 2) cssobj.Href = "src/skin-aqua.css";
        else if (uinf.menuStyle == 3) cssobj.Href = "src/skin-xp.css";
        else if (uinf.menuStyle == 4) cssobj.Href = "src/skin-xp-apps.css";
        else if (uinf.menuStyle == 5) cssobj.Href = "src/skin-longhorn.css";
        else if (uinf.menuStyle == 6) cssobj.Href = "src/skin-win98.css";

        else if (uinf.menuStyle == 7) cssobj.Href = "src/skin-win2k.css";
        else if (uinf.menuStyle == 8) cssobj.Href = "src/skin-beos.css";
        else if (uinf.menuStyle == 9) cssobj.Href = "src/skin-system.css";
        else if (uinf.menuStyle == 10) cssobj.Href = "src/skin-xp-extended.css";

        else if (uinf.menuStyle == 11) cssobj.Href = "src/skin-hmenu-dark.css";
        else if (uinf.menuStyle == 12) cssobj.Href = "src/skin-rain.css";
        else if (uinf.menuStyle == 13) cssobj.Href = "src/skin-yellow.css";
        else if (uinf.menuStyle == 14) cssobj.Href = "src/skin-yp.css";
        else cssobj.Href = "src/skin-modern.css";

        usrLogOut.ToolTip = uinf.NameSurname + " [ " + uinf.UserName + " ]";


        using (gdba cm = new gdba())
        {

            DataTable dt = new DataTable();
            // sUserPerms3 is called with both the user ID and the group permission id.
            cm.FillObj<DataTable>(ref dt, "sUserPerms3", "", new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID), new NewSqlParam("@grpPrmId", SqlDbType.Int, uinf.usrGropPermsId));
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Values are appended in row order with no separator, and null or empty cells
                    // are skipped. For example, rows "a", "", null, "b" add "ab".
                    if (dr[0] != DBNull.Value && dr[0].ToString() != "") hObj.Value += dr[0].ToString();
                }
            }
            else hObj.Value = "";
            if (dt != null) dt.Dispose();



            DataTable dtx = new DataTable();
            // Each announcement row is read as column 0 the id, column 1 the date and column 2 the
            // subject.
            cm.FillObj<DataTable>(ref dtx, "sDuyurular", "", new NewSqlParam("@usrID", SqlDbType.Int, uinf.UserID));
            string outerHtml = string.Empty;
            if (dtx != null && dtx.Rows.Count > 0)
            {

                int row_id = 0;
                string row_subject = string.Empty;
                for (Int16 dt_i = 0; dt_i < dtx.Rows.Count; dt_i++)
                {
                    try
                    {
                        // If a row fails to convert, the empty catch below drops that row only and
                        // the loop continues.
                        row_id = Convert.ToInt32(dtx.Rows[dt_i][0]);
                        DateTime row_adate = Convert.ToDateTime(dtx.Rows[dt_i][1]);
                        row_subject = dtx.Rows[dt_i][2].ToString();
                        // The link carries the id and an Str2SHA hash of the id, the session id
                        // and a fixed suffix, which ties the link to this session. For id 7, the
                        // href starts "duyurudetaygoster.aspx?@=7&@@=". The subject is
                        // HTML-encoded.
                        outerHtml += "<tr>" +
                           "<td>*&nbsp;<a  class=\"pnLink\" target=\"frm1\" href=\"duyurudetaygoster.aspx?@=" + row_id.ToString() + "&@@=" + ixfx.Str2SHA(row_id.ToString() + uinf.sesID + "+n?c*") + "\">" + row_adate.ToString("dd-MM-yy") + " > " + HttpUtility.HtmlEncode(row_subject) +
                           "</a></td>" +
                       "</tr>";
                    }
                    catch (Exception)
                    { }
                }
                dtx.Dispose();


            }

            DataTable dt1 = new DataTable();
            cm.FillObj<DataTable>(ref dt1, "sUserShortcuts", "", new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                string _html = "";
                int sayac = 1;
                foreach (DataRow dr in dt1.Rows)
                {
                    // Column 1 is the encoded URL and column 0 the encoded label. Item ids run
                    // usrdynmn1, usrdynmn2 and onward in row order.
                    _html += "<li id=\"usrdynmn" + sayac.ToString() + "\"><img src=\"icons/star2.png\" alt=\"\" />" +
                             "<a href=\"" + HttpUtility.HtmlAttributeEncode(dr[1].ToString()) + "\" title=\"\" target=\"frm1\">" + HttpUtility.HtmlEncode(dr[0].ToString()) + "</a>" +
                          "</li>";
                    sayac++;
                }

                // If there are no shortcut rows, Literal1 keeps whatever text it already has.
                Literal1.Text = "<li id=\"lineDynamic1\"></li>" + _html;
            }
        }


        // The applet markup is reset and rebuilt only on the first request. Postbacks leave the
        // previous state in place.
        if (!IsPostBack)
        {

            ImgAutoESing.Visible = false;
            literal_applet.Text = "";

            // All three must hold: the config value is exactly "1", the user has e-signature on,
            // and the user logged in with e-signature.
            if (StcCls.getWebConfigValue("AutoSingnatureOn") == "1" && uinf.UsrESigOn && uinf.UsrLoginWithESign)
            {
                ImgAutoESing.Visible = true;
                string lPin = uinf.digiPIN;

                literal_applet.Text = StcCls.prepareJarHtml_Document_Auto(Request.Url, uinf.UserID, lPin, Request.UserHostAddress);
            }
        }
    }
}
