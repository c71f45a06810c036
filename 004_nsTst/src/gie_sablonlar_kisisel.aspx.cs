/*
 * Shows the current user's document templates in GridView1 from sUserDocumentTemplates, filtered
 * by a title pattern. The list loads unfiltered on first load, btnBul_Click filters by the text
 * box, and btnyenile_Click clears the filter and reloads. A "dlt" row command deletes a template
 * and then reloads with the current filter. RowDataBound gives each row's lnkSec image an onclick
 * that opens the template detail page with the id and a hash tied to the session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.Sql;
using System.Data.SqlClient;

using nsAlnovia;
using nsSecVar;
using nsUser;
using nsTmpTbl;
using fscls;

public partial class gie_sablonlar_kisisel : System.Web.UI.Page
{
    /// <summary>
    /// Placeholders take the URL, a window name and two numbers, filled in RowDataBound with 570
    /// and 900.
    /// </summary>
    const string _pgpr = "OpenPageX('{0}','{1}',{2},{3}); return false;";

    UserInf uinf = null;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            using (gdba grs = new gdba())
            {
                grs.FillObj<GridView>(ref GridView1, "sUserDocumentTemplates", "", false
                    , new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                    , new NewSqlParam("@rectitle", SqlDbType.VarChar, "%")
                );
            }

            txtSablon.Focus();
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object _itmID = e.CommandArgument;
        if (_itmID != null)
        {
            if (e.CommandName == "dlt")
            {
                // Not in a using block, so it is disposed explicitly after the delete and reload.
                gdba gRS = new gdba();
                gRS.NewParam("@urid", uinf.UserID);
                gRS.NewParam("@recID", System.Convert.ToInt32(_itmID));
                gRS.NewParam("@userIP", Request.UserHostAddress);
                if (!gRS.ExcQuery("dUserDocumentTemplates", SQLReturnType.ExecuteScalar, 1).NoError)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem gerçekleştirilemedi!";
                }
                else
                {
                    gRS.FillObj<GridView>(ref GridView1, "sUserDocumentTemplates", "", false
                        , new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                        , new NewSqlParam("@rectitle", SqlDbType.VarChar, txtSablon.Text == "" ? "%" : "%" + txtSablon.Text + "%")
                    );
                }
                gRS.Dispose();
            }
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object _itmID = DataBinder.Eval(e.Row.DataItem, "templateId");
            HtmlImage _img = (e.Row.Cells[0].FindControl("lnkSec") as HtmlImage);
            if (_itmID != null && _img != null)
            {
                // The @@ value hashes the id, the session id and a fixed suffix, so the link
                // depends on the current session.
                string _url = "gie_sablonlar_kisisel_yeni.aspx?@=" + _itmID.ToString() + "&@@=" + ixfx.Str2SHA(_itmID.ToString() + uinf.sesID + "*@u_T?x+");
                _img.Attributes.Add("onclick", String.Format(_pgpr, _url, "Kisisel_Sablon_Detaylari", "570", "900"));
            }
        }
    }

    protected void btnyenile_Click(object sender, EventArgs e)
    {
        // Clearing the box also makes later deletes, which read it, reload the full list.
        txtSablon.Text = "";
        using (gdba grs = new gdba())
        {
            grs.FillObj<GridView>(ref GridView1, "sUserDocumentTemplates", "", false
                , new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                , new NewSqlParam("@rectitle", SqlDbType.VarChar, "%")
            );
        }
        txtSablon.Focus();
    }
    protected void btnBul_Click(object sender, EventArgs e)
    {
        using (gdba grs = new gdba())
        {
            grs.FillObj<GridView>(ref GridView1, "sUserDocumentTemplates", "", false
                , new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID)
                , new NewSqlParam("@rectitle", SqlDbType.VarChar, "%" + txtSablon.Text + "%")
            );
            txtSablon.Focus();
        }
    }
}
