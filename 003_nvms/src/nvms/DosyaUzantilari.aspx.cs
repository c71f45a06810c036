/*
 * Shows the file extension list from the sFileExtensions procedure in GridView1, and lets user
 * types 1 and 6 delete an extension through dFileExtensions. Page_Load decides once, on first
 * load, whether the user is a system user and stores that in isystemuser. GridView1_RowDataBound
 * reads that flag on every bind, including the rebinds after a delete or a refresh. For system
 * users it wires a detail click that carries the extension and a hash; for everyone else it hides
 * the row controls.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace nvms
{
    public partial class DosyaUzantilari : System.Web.UI.Page
    {
        nsUser.UserInf uinf;

        /// <summary>
        /// Kept in ViewState so the flag set on first load is still there on later postbacks; it
        /// reads as false until it is set.
        /// </summary>
        private bool isystemuser
        {
            get{ if(ViewState["sx"]==null) return false; else return Convert.ToBoolean(ViewState["sx"]);}
            set{ ViewState["sx"]=value;}
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = nsUser.GetUserInf.GetUsrInf();
            // Response.Redirect(string) ends the response, so a missing user never reaches the
            // code below.
            if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

            lblerrr.Text = "&nbsp;";
            if (!IsPostBack)
            {
                // Only user types 1 and 6 see the new button and get the system-user flag that
                // unlocks the row controls.
                if (uinf.UserType == 1 || uinf.UserType == 6){btnyeni.Visible = true; isystemuser = true;}
                else {btnyeni.Visible = false; isystemuser = false;}

                using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
                {
                    ent.FillObj(ref GridView1, "sFileExtensions", "", false, new nsAlnovia.NewSqlParam[] { });
                }
            }
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            Object o = e.CommandArgument;
            if (o != null && e.CommandName=="dlt")
            {
                // The user type is checked again on the server, so hiding the delete button is not
                // the only guard.
                if (uinf.UserType != 1 && uinf.UserType != 6) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok !"; return; }
                using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
                {
                    ent.NewParam("@FileExtension", o.ToString(),"");
                    nsAlnovia.ExType sy = ent.ExcQuery("dFileExtensions", nsAlnovia.SQLReturnType.ReturnValue,1);
                    // The return value selects the message: a query error or -1 means failure, -2
                    // means not found, and -3 means a system record. Any other value falls through
                    // and the grid is reloaded.
                    if (!sy.NoError || sy.ReturnVal == -1) { formstatus.Value = "1"; lblerrr.Text = "İşlem başarısız"; return; }
                    else if (sy.ReturnVal == -2) { formstatus.Value = "1"; lblerrr.Text = "Kayıt bulunamadı !"; return; }
                    else if (sy.ReturnVal == -3) { formstatus.Value = "1"; lblerrr.Text = "Sistem kaydı silinemez !"; return; }    

                    ent.FillObj(ref GridView1, "sFileExtensions", "", false, new nsAlnovia.NewSqlParam[] { });

                }
            }
        }
        protected void btnyenile_Click(object sender, EventArgs e)
        {
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.FillObj(ref GridView1, "sFileExtensions", "", false, new nsAlnovia.NewSqlParam[] { });
            }
        }
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                object lbltext = DataBinder.Eval(e.Row.DataItem, "FileExtension");

                HtmlImage hImg = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
                if (lbltext != null && hImg != null && isystemuser)
                {
                    // The detail handler receives the JavaScript-encoded extension and the Str2SHA
                    // value of the extension, the session id and a fixed suffix, which ties the
                    // link to this session.
                    hImg.Attributes.Add("onclick", "javascript:fileEx('?@=" + System.Web.HttpUtility.JavaScriptStringEncode(lbltext.ToString()) + "&@@=" + fscls.ixfx.Str2SHA(lbltext.ToString() + uinf.sesID + "+@W_M*x") + "')");
                }
                else
                {
                    // Rows for users without the system flag lose both the detail image in cell 0
                    // and the delete button in cell 1.
                    hImg.Visible=false;
                    ImageButton ibtn = e.Row.Cells[1].FindControl("lnkDel") as ImageButton;
                    ibtn.Visible = false;
                }
            }
        }
    }
}
