/*
 * Shows the liquidation plans of one unit in a grid and lets the user delete a plan or open its
 * detail and report pages. Page_Load resolves the user and loads the page permissions into pp2u,
 * which the row command and row binding handlers read later in the same request. On the first
 * request it fills the unit list and, when units exist, binds the grid for the user's own unit.
 * Every later refresh reruns the same listing procedure for the unit selected in drpBirim, whether
 * it follows a delete, a refresh click or a unit change.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using fscls;
using nsAlnovia;
using nsUser;
using nsStcCls;
using nsTmpTbl;
public partial class TasfiyePlanlari : System.Web.UI.Page
{
    UserInf uinf;
    /// <summary>
    /// Permissions for this page and user, loaded on every request in Page_Load; RowCommand and
    /// RowDataBound read it, so it must be set before they run.
    /// </summary>
    PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        

        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        PgScrt PgScty = new PgScrt();
        pp2u = PgScty.getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        lblerrr.Text = "&nbsp;";

        if (!IsPostBack)
        {
            btnyeni.Visible = pp2u.idIns;
            using (gdba edbs = new gdba())
            {
                edbs.FillObj<DropDownList>(ref drpBirim,
                       "sEvrakCikisKalemi3",
                       "Birim seçiniz",
                       false,
                       new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                // More than one item means the list holds at least one unit besides the "Birim
                // seçiniz" prompt; otherwise the grid is left unbound.
                if (drpBirim.Items.Count > 1)
                {
                    drpBirim.SelectedValue = uinf.sb_ID.ToString();

                    edbs.FillObj<GridView>(ref GridView1,
                        "sTasfiyePlanlari",
                        "",
                        false,
                       new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(drpBirim.SelectedValue)));
                }
            }
        }
    }
    protected void GridView1_RowCommand(Object sender, GridViewCommandEventArgs e)
    {
        object oid = e.CommandArgument;

        // Deletion needs the "dlt" command and delete permission, checked here on the server
        // whether or not the button was shown.
        if (oid != null && e.CommandName == "dlt" && pp2u.idDel)
        {
            using (gdba edbs = new gdba())
            {
                edbs.NewParam("@tasfiyeID", Convert.ToInt32(oid));
                // The delete sends the user's own unit id from uinf, while the reload below lists
                // the unit selected in drpBirim.
                edbs.NewParam("@sbId", uinf.sb_ID);
                edbs.NewParam("@usrid", uinf.UserID);
                edbs.NewParam("@userIP", Request.UserHostAddress);
                ExType extp = edbs.ExcQuery("dTasfiyePlanlari", SQLReturnType.Integer);

                // Return codes: a query error or -1 is a failure and -4 means no such record, and
                // neither reloads the grid. With -3 the plan has dependent detail rows, so its
                // status was changed instead and formstatus becomes 2 rather than 1. Any other
                // value counts as success and reloads the grid.
                if (!extp.NoError || extp.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                }
                else
                {
                    if (extp.ReturnVal == -4)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt bulunamadı";
                    }
                    else
                    {
                        if (extp.ReturnVal == -3)
                        {
                            formstatus.Value = "2";
                            lblerrr.Text = "Silmeye çalıştığınız tasfiye kaydına bağlı detay kayıtlar bulunduğu için kayıt durumu değiştirildi.";
                        }
                        edbs.FillObj<GridView>(ref GridView1,
                            "sTasfiyePlanlari",
                            "",
                            false,
                            new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(drpBirim.SelectedValue)));
                    }
                }
            }
        }
    }

    protected void btnyenile_Click(object sender, EventArgs e)
    {
        using (gdba edbs = new gdba())
        {
            edbs.FillObj<GridView>(ref GridView1,
                        "sTasfiyePlanlari",
                        "",
                        false,
                        new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(drpBirim.SelectedValue)));
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object oDetail = DataBinder.Eval(e.Row.DataItem, "tasfiyeID");
            HtmlImage hrdetail = e.Row.Cells[2].FindControl("btndetail") as HtmlImage;
            HtmlImage hrdetail2 = e.Row.Cells[3].FindControl("btndetail2") as HtmlImage;
            HtmlImage hrdetail3 = e.Row.Cells[4].FindControl("btnReport") as HtmlImage;

            // Each link carries the plan id and a hash of the id, the session id and a fixed
            // suffix. The three links use different suffixes, so a hash made for one target does
            // not match another. Edit permission gates the two detail links and report permission
            // gates the report link.
            if (oDetail != null && hrdetail != null && pp2u.idEdt)
                hrdetail.Attributes.Add("onclick", "javascript:tsfd1(\'?@=" + oDetail.ToString() + "&@@=" + ixfx.Str2SHA(oDetail.ToString() + uinf.sesID + "!:+@r_M*x") + "')");

            if (oDetail != null && hrdetail2 != null && pp2u.idEdt)
                hrdetail2.Attributes.Add("onclick", "javascript:tsfd2(\'?@=" + oDetail.ToString() + "&@@=" + ixfx.Str2SHA(oDetail.ToString() + uinf.sesID + "!:+@r_M*x;") + "')");

            if (oDetail != null && hrdetail3 != null && pp2u.idReport)
                hrdetail3.Attributes.Add("onclick", "javascript:tsfd3(\'?@=" + oDetail.ToString() + "&@@=" + ixfx.Str2SHA(oDetail.ToString() + uinf.sesID + "?!:+@r_M*x;") + "')");

            // Without the matching permission the delete and report controls are hidden, while the
            // detail images stay visible with no click handler.
            if (!pp2u.idDel)
                (e.Row.Cells[5].FindControl("lnkDel") as ImageButton).Visible = false;
            if (!pp2u.idReport)
                (e.Row.Cells[4].FindControl("btnReport") as HtmlImage).Visible = false;
        }
    }
    protected void btnPrivate_Click(object sender, EventArgs e)
    {
        Response.Redirect("TasfiyeDisiEvraklar.aspx");
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (gdba edbs = new gdba())
        {
            edbs.FillObj<GridView>(ref GridView1,
                        "sTasfiyePlanlari",
                        "",
                        false,
                        new NewSqlParam("@sbId", SqlDbType.Int, Convert.ToInt32(drpBirim.SelectedValue)));
        }
    }
    protected void btnTasfiye_Click(object sender, EventArgs e)
    {
        Response.Redirect("TasfiyeIslemleri.aspx");
    }
}
