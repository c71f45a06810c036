/*
 * Lists the document groups the signed-in user follows in GridView1 and lets the user delete them.
 * Page_Load resolves the user into uinf, and every handler relies on it. The list comes from
 * stored procedure sTakipEttigimEvrGruplari, keyed by user id. It is loaded on the first request,
 * on refresh, and after a delete that succeeds. Each data row gets a detail link carrying the row
 * id and a hash bound to the current session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class evrakGruplarim : System.Web.UI.Page
{
    private nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so no code below runs with a null uinf.
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // The label is reset on every request, so a message from an earlier postback does not stay
        // on screen.
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            // The grid is bound only on the first load; on postbacks the rows come back from the
            // grid's view state.
            using (nsAlnovia.gdba db = new nsAlnovia.gdba())
            {
                db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sTakipEttigimEvrGruplari", "", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object arg = e.CommandArgument;
        if (arg != null && e.CommandName == "dlt")
        {
            using (nsAlnovia.gdba db = new nsAlnovia.gdba())
            {
                db.NewParam("@rid", Convert.ToInt32(arg), "");
                db.NewParam("@usrid", uinf.UserID, "");
                nsAlnovia.ExType rt = db.ExcQuery("dTakipEttigimEvrGruplari", nsAlnovia.SQLReturnType._SqlInt, 1);
                // The delete procedure's integer result decides the outcome: -1 or a call error
                // means "operation failed" and a positive value means linked records exist. Both
                // set formstatus to "1".
                if (rt.NoError == false || rt.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                }
                else
                {
                    if (rt.ReturnVal > 0)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Bağlı kayıtlar var!";
                    }
                    else
                    {
                        // A result of zero means the row was removed, so the grid is reloaded to
                        // drop it.
                        db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sTakipEttigimEvrGruplari", "", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
                    }
                }
            }
        }
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            db.FillObj<System.Web.UI.WebControls.GridView>(ref GridView1, "sTakipEttigimEvrGruplari", "", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Object rida = DataBinder.Eval(e.Row.DataItem, "rid");
            HtmlImage htmIm = (e.Row.Cells[0].FindControl("btndetail") as HtmlImage);
            if (rida != null && htmIm != null)
            {
                // The link passes the rid and a hash of rid, session id and a fixed suffix. For
                // rid 7 the hash input is "7" + sesID + suffix, so the link only matches within
                // this session.
                htmIm.Attributes.Add("onclick", "javascript:egrup('?@=" + rida.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rida.ToString() + uinf.sesID + "@r_t*x") + "')");
            }
            else
                htmIm.Disabled = true;
        }
    }
}
