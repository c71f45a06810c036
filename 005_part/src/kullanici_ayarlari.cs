/*
 * Loads and saves the signed-in user's preferences. On first load it fills the language list, then
 * reads twelve settings in one row from sUserSettings and maps them onto check boxes and
 * drop-downs by position. btnSave_Click sends the current control values back through
 * uUserSettings. Page_Load runs on every request and sets uinf, whose user id the save handler
 * uses.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

    public partial class kullanici_ayarlari : System.Web.UI.Page
    {
        nsUser.UserInf uinf;
        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = nsUser.GetUserInf.GetUsrInf();
            if (uinf == null)
                Response.Redirect("ex_elogin.aspx");
            if (!IsPostBack)
            {
                using (nsAlnovia.gdba fx = new nsAlnovia.gdba())
                {
                // If the language procedure returns nothing, one entry with value 1 is added, so
                // the list has at least one item when SelectedValue is set below.
                fx.FillObj(ref drpLanguage, "sDisplayLanguage", "", false);
                if (drpLanguage.Items.Count == 0)
                    drpLanguage.Items.Add(new ListItem("Türkçe", "1"));

                object[] lavs = new object[12];
                fx.ClearParams();
                fx.NewParam("@urid", uinf.UserID);
                // The column order here fixes the lavs indexes used below, from 0 for menu style
                // to 11 for auto preview.
                fx.GetValues("sUserSettings", "menuStyle, digiSignCheck, sndMsgAfterChk, gie_gisek, gie_etur, gee_gesek, gee_etur, sndSMSAfterChk, sndEMLAfterChk,LanguageId, digiSignPopupOn, autoPreviewOn", ref lavs, nsAlnovia.SQLObjectType.SQL_TABLE);
                // Anything other than twelve values ends the request with a redirect.
                if (lavs == null || lavs.Length != 12) {fx.Dispose(); Response.Redirect("timeout.aspx?@=8"); return;}
                // Indexes 0 to 2 and 9 to 11 are converted without a DBNull check.
                autoPreviewOn.Checked = Convert.ToBoolean(lavs[11]);
                chkdigiSignPopupOn.Checked = Convert.ToBoolean(lavs[10]);
                drpLanguage.SelectedValue = lavs[9].ToString();
                edysmenustyle.SelectedValue = lavs[0].ToString();
                digisi.Checked = Convert.ToBoolean(lavs[1]);
                chksndMsgAfterChk.Checked = Convert.ToBoolean(lavs[2]);

                // Indexes 3 to 8 may be DBNull, and then the control keeps its default.
                if (lavs[3] != DBNull.Value) drp_gie_gisek.SelectedValue = lavs[3].ToString();
                if (lavs[4] != DBNull.Value) drp_gie_etur.SelectedValue = lavs[4].ToString();
                if (lavs[5] != DBNull.Value) drp_gee_gesek.SelectedValue = lavs[5].ToString();
                if (lavs[6] != DBNull.Value) drp_gee_etur.SelectedValue = lavs[6].ToString();
                if (lavs[7] != DBNull.Value) sndSMSAfterChk.Checked = Convert.ToBoolean(lavs[7]);
                if (lavs[8] != DBNull.Value) sndEMLAfterChk.Checked = Convert.ToBoolean(lavs[8]);
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            using (nsAlnovia.gdba fx = new nsAlnovia.gdba())
            {
            fx.ClearParams();
            fx.NewParam("@urid", uinf.UserID);
            // Each drop-down value must parse as Int16, or Convert throws before the update runs.
            fx.NewParam("@menuStyle", Convert.ToInt16(edysmenustyle.SelectedValue));
            fx.NewParam("@digiSignCheck", digisi.Checked);
            fx.NewParam("@sndMsgAfterChk", chksndMsgAfterChk.Checked);
            fx.NewParam("@gie_gisek", Convert.ToInt16(drp_gie_gisek.SelectedValue));
            fx.NewParam("@gie_etur", Convert.ToInt16(drp_gie_etur.SelectedValue));
            fx.NewParam("@gee_gesek", Convert.ToInt16(drp_gee_gesek.SelectedValue));
            fx.NewParam("@gee_etur", Convert.ToInt16(drp_gee_etur.SelectedValue));
            fx.NewParam("@sndSMSAfterChk", sndSMSAfterChk.Checked);
            fx.NewParam("@sndEMLAfterChk", sndEMLAfterChk.Checked);
            // The language id is passed as the selected string, unlike the Int16 conversions
            // above.
            fx.NewParam("@LanguageId", drpLanguage.SelectedValue);
            fx.NewParam("@digiSignPopupOn", chkdigiSignPopupOn.Checked);
            fx.NewParam("@autoPreviewOn", autoPreviewOn.Checked);
            fx.ExcQuery("uUserSettings", nsAlnovia.SQLReturnType.BOOLEAN, 1);
            }
        }
    }
