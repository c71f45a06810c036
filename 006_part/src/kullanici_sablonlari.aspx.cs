/*
 * On the first request, after sending users without session info away, fills the template
 * drop-down from "sEvrakSablonlari3" using the user's sb_ID.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class kullanici_sablonlari : System.Web.UI.Page
{
	private nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        if (!IsPostBack)
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                dba.FillObj<DropDownList>(ref this.drpEStil, "sEvrakSablonlari3", "Şablon Uygulama", false, new nsAlnovia.NewSqlParam("@sb_id", System.Data.SqlDbType.Int, uinf.sb_ID));
            }
            // An empty result gets a single "-1" entry so the list is never blank; with two or
            // more entries the second one is selected, for example index 1 of three items.
            if (drpEStil.Items.Count == 0)
            {
                drpEStil.Items.Add(new ListItem("Seçim Yapınız", "-1"));
            }
            else if (drpEStil.Items.Count >= 2) drpEStil.SelectedIndex = 1;
        }
   }
}
