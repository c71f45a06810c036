/*
 * Shows a grid of records for the signed-in user, filled from the sResims2 procedure when the
 * image button is clicked. Page_Load loads the user info and sends the browser to ivldusr.aspx
 * when none is returned.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class fck_images : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
    }
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        // The field is fetched again only if Page_Load left it null. The user's id, type and
        // anakalemID are then passed to the procedure as integer parameters.
        if (uinf == null)
        {
            uinf = nsUser.GetUserInf.GetUsrInf();
            if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        }

        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            nsAlnovia.NewSqlParam[] nsPrm;
            nsPrm = new nsAlnovia.NewSqlParam[3] {
                new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int	,uinf.UserID),
                new nsAlnovia.NewSqlParam("@utp", SqlDbType.Int	,uinf.UserType),
                new nsAlnovia.NewSqlParam("@aki", SqlDbType.Int	,uinf.anakalemID) 
            };
            g.FillObj<GridView>(ref GridView1, "sResims2", "", false, nsPrm);
        }
    }
}
