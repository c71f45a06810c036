/*
 * Lists stored index text for a document id. Page_Load requires enter, detail and page-log rights
 * on three separate pages, and redirects with code 4 at the first one missing. btnIndex_Click
 * reads rows from sindex_tbl for the chosen record type and id, and writes them into Literal1 one
 * line per row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class gxevrak_index : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
    protected TextBox txtId;
    protected DropDownList drpType;
    protected Button btnIndex;
    protected Literal Literal1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        // Response.Redirect ends the request, so a later check runs only if the earlier ones
        // passed; each lookup overwrites pp2u.
        pp2u = new nsUser.PgScrt().getPagePermissions("servis_hareketleri_index.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idDetail && pp2u.idPageLog))
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idDetail && pp2u.idPageLog))
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idDetail && pp2u.idPageLog))
        {
            Response.Redirect("timeout.aspx?@=4");
        }
    }

    protected void btnIndex_Click(object sender, EventArgs e)
    {
        Literal1.Text = "";

        int gxEvrakId;
        // Input that is not a number stops here, before any query runs.
        if (!int.TryParse(txtId.Text, out gxEvrakId))
        {
            Literal1.Text = "Geçersiz ID !";
            return;
        }

        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
        {
            System.Data.DataTable dt1 = new System.Data.DataTable();
            alnovia.FillObj<DataTable>(ref dt1, "sindex_tbl", "indexdata", false, new nsAlnovia.NewSqlParam("@rc_type", System.Data.SqlDbType.TinyInt, Convert.ToInt16(drpType.SelectedValue)),
                new nsAlnovia.NewSqlParam("@gxEvrakId", System.Data.SqlDbType.Int, gxEvrakId));
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                foreach (DataRow dr in dt1.Rows)
                {
                    // Rows with a null text column are skipped. Literal1 writes its text as
                    // markup, so in the others '<' becomes a space and '>' is removed, and each
                    // entry ends with <br>. For example, row 3 holding "a<b>" gives "ID: 3 : a
                    // b<br>".
                    if (dr[1] != DBNull.Value)
                    {
                        Literal1.Text += "ID: " + dr[0].ToString() + " : " + dr[1].ToString().Replace("<", " ").Replace(">", "") +"<br>";
                    }

                }

                dt1.Dispose();
            }
            else
            {
                Literal1.Text = "Index verisi bulunamadı !";
            }
        }
    }
}
