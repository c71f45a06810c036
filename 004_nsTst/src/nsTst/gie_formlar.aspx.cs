/*
 * Lists the document forms of a branch the user picks, lets them be filtered by title or deleted,
 * and gives each row a popup link to the edit page. Page_Load checks the session user and this
 * page's permissions on every request. On the first load it also fills the branch list and the
 * grid. Each handler builds the same sDocumentForms query from DropDownList1 and txtSablon and
 * rebinds GridView1, so they all depend on uinf and pp2u having been set in Page_Load.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using nsUser;
using System.Data;
using nsAlnovia;
using System.Data.SqlClient;
using nsTmpTbl;
using nsStcCls;
using fscls;

namespace nsTst
{
    public partial class gie_formlar : System.Web.UI.Page
    {
        /// <summary>
        /// Client onclick template: {0} is the URL, {1} the window name, and {2} and {3} are the
        /// two numbers that RowDataBound fills with 570 and 900. The trailing "return false"
        /// cancels the image's default click.
        /// </summary>
        const String _pgpr = "OpenPageX('{0}','{1}',{2},{3}); return false;";
        protected new DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected new HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
        /// <summary>
        /// Set again in Page_Load on every request, postbacks included, because page fields do not
        /// survive between requests.
        /// </summary>
        UserInf uinf = null;
        PagePermission2User pp2u = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = GetUserInf.GetUsrInf();
            if (uinf == null)
            {
                // Response.Redirect(string) ends the response, so the permission lookup below runs
                // only when a user was found.
                Response.Redirect("ivldusr.aspx");
            }
            // Permissions are looked up under this page's own name. idEnter gates viewing the
            // page, and idDel is checked again in GridView1_RowCommand.
            pp2u = new PgScrt().getPagePermissions("gie_formlar.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!pp2u.idEnter)
            {
                Response.Redirect("timeout.aspx?@=4");
            }
            if (!IsPostBack)
            {
                using (gdba db = new gdba())
                {
                    NewSqlParam[] prm =
                    {
                        new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                        new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false)
                    };
                    // The list gets a "Şube seçiniz" prompt item at index 0. Selecting index 1
                    // preselects the first real branch when one exists; otherwise the prompt stays
                    // selected and its value is what goes to @sbID.
                    db.FillObj(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, prm);
                    if (DropDownList1.Items.Count > 1) { DropDownList1.SelectedIndex = 1; }

                    NewSqlParam[] prm1 =
                    {
                        new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)),
                        new NewSqlParam("@FormTitle", SqlDbType.VarChar, "%")
                    };
                    // On first load the title filter is just "%", with no search text around it.
                    db.FillObj(ref GridView1, "sDocumentForms", "", false, prm1);
                }
                txtSablon.Focus();
            }
        }

        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (gdba db = new gdba())
            {
                // The title filter is the search text wrapped in "%": "izin" becomes "%izin%", and
                // an empty box becomes "%".
                NewSqlParam[] prm1 =
                {
                    new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)),
                    new NewSqlParam("@FormTitle", SqlDbType.VarChar, txtSablon.Text == "" ? "%" : "%" + txtSablon.Text + "%")
                };
                db.FillObj(ref GridView1, "sDocumentForms", "", false, prm1);
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // CommandArgument is converted with Convert.ToInt32 below, so it must hold a numeric
            // form id.
            object prm_ID = e.CommandArgument;
            if (prm_ID != null && e.CommandName == "dlt")
            {
                // The delete right is checked on the server here, whatever the markup shows to the
                // user.
                if (!pp2u.idDel)
                {
                    // In this page formstatus is set to "1" whenever lblerrr carries an error
                    // message.
                    formstatus.Value = "1";
                    lblerrr.Text = "Yetkiniz yetersiz !";
                    return;
                }
                using (gdba db = new gdba())
                {
                    // The delete call also receives the acting user id and the client IP.
                    db.NewParam("@sbID", Convert.ToInt32(DropDownList1.SelectedValue));
                    db.NewParam("@FormId", Convert.ToInt32(prm_ID));
                    db.NewParam("@urid", uinf.UserID);
                    db.NewParam("@userIP", Request.UserHostAddress);
                    if (!db.ExcQuery("dDocumentForms").NoError)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem gerçekleştirilemedi!";
                    }
                    else
                    {
                        // After a successful delete the grid is reloaded with the same branch and
                        // filter, so the removed row drops out.
                        NewSqlParam[] prm1 =
                        {
                            new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)),
                            new NewSqlParam("@FormTitle", SqlDbType.VarChar, txtSablon.Text == "" ? "%" : "%" + txtSablon.Text + "%")
                        };
                        db.FillObj(ref GridView1, "sDocumentForms", "", false, prm1);
                    }
                }
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                object prm_ID = DataBinder.Eval(e.Row.DataItem, "FormId");
                HtmlImage lnkDetay = e.Row.Cells[0].FindControl("lnkSec") as HtmlImage;
                if (prm_ID != null && lnkDetay != null)
                {
                    // For FormId 42 and session value S, the link is
                    // "gie_formlar_yeni.aspx?@=42&@@=" followed by Str2SHA("42" + S + the fixed
                    // suffix), which ties the id to the current session value.
                    String pr = "gie_formlar_yeni.aspx?@=" + prm_ID.ToString() + "&@@=" + (prm_ID.ToString() + uinf.sesID + "-*@G_f?*+").Str2SHA();
                    lnkDetay.Attributes.Add("onclick", String.Format(_pgpr, pr, "formlar_yeni", 570, 900));
                }
            }
        }

        protected void btnyenile_Click(object sender, EventArgs e)
        {
            // Clears the search text, so the reload below shows every form of the branch.
            txtSablon.Text = "";
            using (gdba db = new gdba())
            {
                NewSqlParam[] prm =
                {
                    new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)),
                    new NewSqlParam("@FormTitle", SqlDbType.VarChar, "%")
                };
                db.FillObj(ref GridView1, "sDocumentForms", "", false, prm);
            }
            txtSablon.Focus();
        }

        protected void btnBul_Click(object sender, EventArgs e)
        {
            using (gdba db = new gdba())
            {
                NewSqlParam[] prm =
                {
                    new NewSqlParam("@sbID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)),
                    new NewSqlParam("@FormTitle", SqlDbType.VarChar, txtSablon.Text == "" ? "%" : "%" + txtSablon.Text + "%")
                };
                db.FillObj(ref GridView1, "sDocumentForms", "", false, prm);
            }

        }
    }
}
