/*
 * Builds the welcome page for a logged-in user. It greets them by name, stores the current year in
 * the uls field, and lists their notices from getUyarilar as table rows, or an info message when
 * there are none. Its button redirects to ex_gidenevrak_yenino.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ex_emenu : System.Web.UI.Page
{
    nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Without a session user the request is redirected to the login page and ends there.
            Response.Redirect("ex_elogin.aspx");
        }

        lblInfo.Text = "Sayın " + uinf.NameSurname + " (" + uinf.UserName + "), Hoş geldiniz.";

        uls.Value = DateTime.Today.Year.ToString();


        using (nsAlnovia.gdba DB = new nsAlnovia.gdba())
        {
            DataTable dt = new DataTable();

            string Mrf;
            Mrf = "<tr><td><img alt=\"\" src=\"images/goo.png\" style=\"border-width: 0px\" /></td><td>{0}</td></tr>";

            DB.FillObj(ref dt, "getUyarilar"
                , ""
                , false
                , new nsAlnovia.NewSqlParam("@u_rid", SqlDbType.Int, uinf.UserID)
                , new nsAlnovia.NewSqlParam("@utp", SqlDbType.Int, uinf.UserType)
                );
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    todolist.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        todolist.Text += string.Format(Mrf,
                            dt.Rows[i][0].ToString()
                            );
                    }
                    todolist.Text += "</table>";
                }
                else
                {
                    todolist.Text = "<b><img alt=\"\" src=\"images/info3.png\" />&nbsp;Görev bulunamadı !</b><br />";
                }
            }
        }
    }
    protected void btn1_Click(object sender, EventArgs e)
    {
        Response.Redirect("ex_gidenevrak_yenino.aspx");
    }

}
