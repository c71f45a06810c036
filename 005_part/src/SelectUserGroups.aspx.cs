/*
 * Lets a signed-in user choose which group's permissions to act with. The first load fills the
 * list with the user's groups and puts an entry with value "0" on top for the user's own rights.
 * On confirm, the user and group ids go to cUserGroup2Perms. A non-negative result is stored with
 * the group id on the session user record before moving to the menu; an error, -1 or -2 shows a
 * message instead.
 */
using System;
using System.Data;

public partial class SelectUserGroups : System.Web.UI.Page
{
    /// <summary>
    /// Reloaded on every request in Page_Load, so btnOk_Click can read UserID from it.
    /// </summary>
    nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Without a user record there is nothing to fill or check.
        if (uinf == null) { Response.Redirect("logout.aspx"); return; }

        if (!IsPostBack)
        {
            lblinfx.Text = "<p style=\"font-family: Verdana, Arial, sans-serif; font-size: 12px; color: #CAC9C1;font-weight: normal;\"><b>Sn. " + uinf.NameSurname + " ( " + uinf.UserName + " )</b>, Birden fazla grup üyeliğiniz bulunmatadır. Aşağıdaki listeden yetkilerini kullanmak istediğiniz grup'u seçiniz...</b></p>";

            using (nsAlnovia.gdba g = new nsAlnovia.gdba())
            {
                g.FillObj(ref this.ListBox1, "sUserGroupsOn", "", false,
                    new nsAlnovia.NewSqlParam("@UserID", System.Data.SqlDbType.Int, uinf.UserID));
            }

            // Inserted after the fill so the own-rights entry stays first and becomes the default
            // selection.
            this.ListBox1.Items.Insert(0, new System.Web.UI.WebControls.ListItem("(Kendi Yetkilerimi Kullan)", "0"));
            
            if (this.ListBox1.Items.Count > 0)
            {
                ListBox1.SelectedIndex = 0;
            }
            else
            {
                Response.Redirect("logout.aspx");
            }
        }
    }
    protected void btnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        Response.Redirect("logout.aspx");
    }
    protected void btnOk_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        int i_define = -1;
        nsAlnovia.ExType exl = new nsAlnovia.ExType();

        // The value is only converted when checkInt accepts it.
        if (ListBox1.SelectedIndex > -1 && nsStcCls.StcCls.checkInt(ListBox1.SelectedValue))
        {
            i_define = Convert.ToInt32(ListBox1.SelectedValue);
            using (nsAlnovia.gdba g = new nsAlnovia.gdba())
            {
                g.NewParam("@usrId", uinf.UserID, "");
                g.NewParam("@grpId", i_define, "");
                // The scalar result comes back in ReturnVal.
                exl = g.ExcQuery("cUserGroup2Perms", nsAlnovia.SQLReturnType.Scalar, (short)1);
            }

            if (exl.NoError == false || exl.ReturnVal  == -1)
            {
                Label1.Text = "#Hata oluştu. Değer bekleniyordu."; return;
            }

            if (exl.ReturnVal  == -2)
            {
                Label1.Text = "Grup ve kullanıcı eşleştirilemedi."; return;
            }

            // For example, choosing group 5 with a result of 12 stores usrGropId 5 and
            // usrGropPermsId 12.
            if (exl.ReturnVal >= 0)
            {
                nsUser.UserInf uinfx = new nsUser.UserInf();
                uinfx = Session["UserInf"] as nsUser.UserInf;
                uinfx.usrGropId = i_define;
                uinfx.usrGropPermsId  = exl.ReturnVal ;
                // The updated record replaces the session entry that later pages read.
                Session["UserInf"] = null; Session["UserInf"] = uinfx;
                Response.Redirect("emenu.aspx");
            }
        }
        else
        {
            Label1.Text = "Geçerli bir seçim yapınız !";
        }
    }
}
