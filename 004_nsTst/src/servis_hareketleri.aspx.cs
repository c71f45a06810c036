/*
 * Lists service backup records after the login check and the enter-permission check. On the first
 * load, and again on refresh or a list-type change, it shows the service's current status text
 * from an EServices1 State_Get command. It then binds the sEdysBackup rows to GridView1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsAlnovia;
using EdysServices;

public partial class servis_hareketleri_backup : System.Web.UI.Page
{
    UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        pp2u = new PgScrt().getPagePermissions("servis_hareketleri_backup.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        lblerrr.Text = "";

        if (!IsPostBack)
        {
            get_Status();
            FillDgGrid();
        }

        
    }

    private void get_Status()
    {
        var EdysRpc = new EServices1("", "");
        lblStatus.Text = EdysRpc.setCommand(EdysServices.ServiceName.Edys, EdysServices.CommandName.State_Get).getStatusText();
    }

    private void FillDgGrid()
    {
        get_Status();

        using (gdba cs = new gdba())
        {
            cs.FillObj(ref GridView1, "sEdysBackup");
        }
    }
    protected void drpListeTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        FillDgGrid();
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        FillDgGrid();
    }
    /// <summary>
    /// For data rows with a non-empty logText, the hidden log button in the seventh cell is shown
    /// and opens the text through jAlert1. JavaScriptStringEncode escapes quotes and line breaks so
    /// the text stays inside the single-quoted argument. The trailing return false stops the button
    /// from posting back.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string logs = HttpUtility.JavaScriptStringEncode(DataBinder.Eval(e.Row.DataItem, "logText").ToString());
            if (logs != "")
            {
                ImageButton btn = e.Row.Cells[6].FindControl("btnlog1") as ImageButton;
                btn.Visible = true;
                btn.OnClientClick = "jAlert1('" + logs + "'); return false;";
            }
        }
    }
}
