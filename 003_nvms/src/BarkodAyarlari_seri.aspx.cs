/*
 * Loads the signed-in user, checks that they have both the enter and report rights, and otherwise
 * redirects to an error page. On the first request it fills drpBars for the user's branch and
 * preselects its second entry. Changing drpType switches between an editable number box and a date
 * box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class BarkodAyarlari_seri : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnYazdir;
    protected DropDownList drpBars;
    protected DropDownList drpType;
    protected TextBox txtDate;
    protected TextBox txtNumber;
    protected TextBox txtCopy;
    protected TextBox txtEmty;
    protected CheckBox chkTest;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        nsUser.PgScrt pg = new nsUser.PgScrt();
        // Rights are looked up under "BarkodAyarlari.aspx", not under this page's own name, so
        // this page follows that page's permissions. Both idEnter and idReport must be true.
        pp2u = pg.getPagePermissions("BarkodAyarlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idReport)
            Response.Redirect("timeout.aspx?@=4");

        lblerrr.Text = "";
        if (!IsPostBack)
        {
            using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
            {
                alnovia.FillObj<DropDownList>(ref drpBars, "sBarcodeCnf4", "Tanım Seçiniz", false, new nsAlnovia.NewSqlParam("@subeID", SqlDbType.Int, uinf.sb_ID));
                // The Count > 1 check makes sure index 1 exists. If the list holds a single item,
                // nothing is preselected and the first item stays selected.
                if (drpBars.Items.Count > 1)
                    drpBars.SelectedIndex = 1;
                
            }
        }

    }
    protected void drpType_SelectedIndexChanged(object sender, EventArgs e)
    {
        
        // For value "0", the number box is enabled and reset to 1, and the date box is hidden. Any
        // other value disables the number box, sets it to 0 and shows the date box, so the two
        // inputs are never both active.
        if (drpType.SelectedValue == "0")
        {
            txtNumber.Enabled = true;
            txtNumber.Text = "1";
            txtDate.Visible = false;
        }
        else
        {
            txtNumber.Enabled = false;
            txtNumber.Text = "0";
            txtDate.Visible = true;
        }
    }
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
}
