/*
 * Lists the permission templates in a grid and lets the user delete them or open them in other
 * pages, depending on the current user's rights for "yetki_sablonlari.aspx". Page_Load resolves
 * the user and those rights on every request and redirects when either is missing. The grid is
 * filled from sPermissionTemplates on first load, on the refresh click and after a successful
 * delete. RowDataBound gives each row's images onclick calls that carry the row's PermsId and an
 * Str2SHA value of that id, the session id and a fixed string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using iTextSharp.text;
using iTextSharp.text.pdf;
using evohtmltopdf;

public partial class yetki_sablonlari : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
       
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        // Loaded on postbacks too, because RowCommand reads idDel from it.
        pp2u = new nsUser.PgScrt().getPagePermissions("yetki_sablonlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }

        // Reset on each request so a message shows only on the postback that set it.
        lblerrr.Text = "&nbsp;";

        if (!IsPostBack)
        {
           
            btnyeni.Visible = pp2u.idIns;

            using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
            {
                dba_.FillObj<GridView>(ref GridView1, "sPermissionTemplates");
            }
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object ap = e.CommandArgument;
        if (ap != null && e.CommandName == "dlt")
        {
            if (!pp2u.idDel) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yetersiz !"; return; }

            using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
            {
                dba_.NewParam("@rid", Convert.ToInt32(ap));
                dba_.NewParam("@usrid", uinf.UserID);

                nsAlnovia.ExType e_ = dba_.ExcQuery("dPermissionTemplates", nsAlnovia.SQLReturnType.ReturnValue, 1);
                // A failed call or -1 means failure, a positive value means linked records stop
                // the delete, and zero reloads the grid.
                if (!e_.NoError || e_.ReturnVal == -1) { formstatus.Value = "1"; lblerrr.Text = "İşlem başarısız"; }
                else
                {
                    if (e_.ReturnVal > 0) { formstatus.Value = "1"; lblerrr.Text = "Bağlı kayıtlar var!"; }
                    else { dba_.FillObj<GridView>(ref GridView1, "sPermissionTemplates"); }
                }
            }
        }
    }

    protected void btnyenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
        {
            dba_.FillObj<GridView>(ref GridView1, "sPermissionTemplates");
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object rid = DataBinder.Eval(e.Row.DataItem, "PermsId");

            HtmlImage m1 = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
            HtmlImage m2 = e.Row.Cells[1].FindControl("btndetail2") as HtmlImage;
            if (rid != null && m1 != null)
            {
                // The edit page recomputes Str2SHA over the id, sesID and this same string and
                // redirects when its @@ value differs. A link made in another session therefore
                // fails there.
                m1.Attributes.Add("onclick", "javascript:egrup('?@=" + rid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rid.ToString() + uinf.sesID + "SALT_TEMPLATE_EDIT") + "')");
            }
            else { m1.Disabled = true; }

            if (rid != null && m2 != null)
            {
                m2.Attributes.Add("onclick", "javascript:egrup2('?@=" + rid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rid.ToString() + uinf.sesID + "_@r_t?x") + "')");
            }
            else { m2.Disabled = true; }
        }
    }

}
