/*
 * Lists document templates by branch for users whose page permissions allow entry. The branch
 * drop-down and the grid are filled on the first load. The grid is reloaded from sEvrakSablonlari2
 * with the selected branch id whenever the branch changes, the refresh button is pressed or a
 * delete succeeds. Each data row gets an onclick that opens gie_sablonlar_yeni.aspx with the
 * template id and a hash tied to the current session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using nsTmpTbl;
using nsUser;
using fscls;
using nsAlnovia;
using nsStcCls;

public partial class gie_sablonlar : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;
    /// <summary>
    /// Format for the row's onclick script: {0} is the url, {1} the window name, and {2} and {3}
    /// the two numbers passed to OpenPageX; the trailing return false stops the click's default
    /// action.
    /// </summary>
    const string _pgpr = "OpenPageX('{0}','{1}',{2},{3}); return false;";

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        pp2u = (new PgScrt()).getPagePermissions("gie_sablonlar.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Permissions are loaded on every request, including postbacks, so pp2u is set before any
        // row command checks idDel.
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }

        if (!IsPostBack)
        {
            using (gdba dba = new gdba())
            {
                NewSqlParam[] np = { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), 
                                   new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false) };
                dba.FillObj<DropDownList>(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, np);
                // With more than one item, the second one is preselected before the grid is loaded
                // for that branch.
                if (DropDownList1.Items.Count > 1)
                {
                    DropDownList1.SelectedIndex = 1;
                }

                dba.FillObj<GridView>(ref GridView1, "sEvrakSablonlari2", "", false,
                    new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
            }
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object cmadrg = e.CommandArgument;

        if (cmadrg != null)
        {
            if (e.CommandName == "dlt")
            {
                // Without delete rights the row is kept, and only the error label and formstatus
                // are set.
                if (!pp2u.idDel) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yetersiz !"; return; }
                using (gdba dba = new gdba())
                {
                    dba.NewParam("@rid", Convert.ToInt32(cmadrg));
                    dba.NewParam("@UsrID", uinf.UserID);
                    dba.NewParam("@userIP", Request.UserHostAddress);
                    // The grid is reloaded only when the delete procedure reports no error; on
                    // failure the current rows stay as they are.
                    if (!dba.ExcQuery("dEvrakSablonlari", SQLReturnType.NoReturn).NoError)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem gerçekleştirilemedi!";
                    }
                    else
                    {
                        dba.FillObj<GridView>(ref GridView1, "sEvrakSablonlari2", "", false,
                       new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
                    }
                }
            }
        }
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {
            dba.FillObj<GridView>(ref GridView1, "sEvrakSablonlari2", "", false,
                new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object ojje = DataBinder.Eval(e.Row.DataItem, "stil_id");

            HtmlImage img = e.Row.Cells[0].FindControl("lnkSec") as HtmlImage;
            if (ojje != null && img != null)
            {
                // The second query value is Str2SHA over the template id, the session id and a
                // fixed suffix, so the link value changes with the session.
                string url = "gie_sablonlar_yeni.aspx?@=" + ojje.ToString() + "&@@=" + ixfx.Str2SHA(ojje.ToString() + uinf.sesID + "_Ux*");
                img.Attributes.Add("onclick", string.Format(_pgpr, url, "Sablon_Detaylari", "530", "1070"));
            }

        }
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        using (gdba dba = new gdba())
        {
            dba.FillObj<GridView>(ref GridView1, "sEvrakSablonlari2", "", false,
                new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }
    
}
