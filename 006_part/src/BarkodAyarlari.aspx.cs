/*
 * Lists barcode configuration records for a chosen branch in GridView1, and lets permitted users
 * delete a record or open an add or edit dialog. Page_Load checks the session user and page
 * permissions on every request, and on first load fills the branch list and the grid. The branch
 * list, the refresh button and a successful delete all reload the grid with the same sBarcodeCnf2
 * query, keyed by DropDownList1's value. The add and edit links open BarkodAyarlari_edit.aspx in a
 * client dialog, with the record id, a hash and btnYenile's id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Splitter;
using fscls;
using nsAlnovia;
using nsUser;

public partial class BarkodAyarlari : System.Web.UI.Page
{
    private UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Client onclick template: {0} is the title, {1} the width, {2} the height, {3} the edit page
    /// URL and {4} the button id passed to the dialog; the trailing return false stops the
    /// control's own postback.
    /// </summary>
    private const String _pgpr = "privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect ends the request, so uinf is non-null from here on.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        { Response.Redirect("ivldusr.aspx"); }

        //pagepermision
        nsUser.PgScrt pagevalidation = new nsUser.PgScrt();
        pp2u = pagevalidation.getPagePermissions("BarkodAyarlari.aspx", uinf.UserID, uinf.usrGropPermsId);

        // pp2u is rebuilt on every request before the event handlers run, and those handlers read
        // its idDel and idEdt flags.
        if (!pp2u.idEnter)
        { Response.Redirect("timeout.aspx?@=4"); }

        lblerrr.Text = "";

        if (!IsPostBack)
        {

            using (var db = new gdba())
            {
                NewSqlParam[] par;
                par = new NewSqlParam[] { 
                    new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                    new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false)
                    };

                db.FillObj<DropDownList>(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, par);

                // Index 1 is chosen when the list holds more than one item, so the first grid load
                // uses the first listed branch rather than the index-0 entry.
                if (DropDownList1.Items.Count > 1)
                { DropDownList1.SelectedIndex = 1; }

                db.FillObj<GridView>(ref GridView1, "sBarcodeCnf2", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
            }


            // Without insert permission the method returns here, which leaves btnYeni hidden and
            // without a client click handler.
            if (!pp2u.idIns)
            { btnYeni.Visible = false; return; }
            else
            { btnYeni.Visible = true; }

            // The new-record link uses id -1; the hash input is the id, the session id and a fixed
            // suffix, the same recipe used for row edits below.
            string pad = "BarkodAyarlari_edit.aspx?@=-1&@@=" + fscls.ixfx.Str2SHA("-1" + uinf.sesID + "+i?H1*0x");
            btnYeni.OnClientClick = string.Format(
                _pgpr,
                "Yeni Tanım",
                "550",
                nsStcCls.StcCls.calculateHeight(Request.UserAgent, 575),
                pad,
                "btnYenile");
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object id = e.CommandArgument;

        if (id != null)
        {
            // Any command other than dlt, and dlt without delete permission, both end up in the
            // insufficient-permission branch below.
            if (e.CommandName == "dlt" && pp2u.idDel)
            {
                using (var db = new gdba())
                {
                    nsAlnovia.ExType ex = new ExType();

                    db.NewParam("@rid", Convert.ToInt32(id), "");
                    db.NewParam("@UsrID", uinf.UserID, "");
                    db.NewParam("@subeID", uinf.sb_ID, "");
                    db.NewParam("@userIP", Request.UserHostAddress, "");
                    // A failed call or -1 is reported as a failure and -2 as record not found; any
                    // other value reloads the grid for the current branch.
                    ex = db.ExcQuery("dBarcodeCnf2", SQLReturnType.RowCount, 1);

                    if (!ex.NoError || ex.ReturnVal == -1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem gerçekleştirilemedi!";
                    }
                    else if (ex.ReturnVal == -2)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt bulunamadı !";
                    }
                    else
                    {
                        db.FillObj<GridView>(ref GridView1, "sBarcodeCnf2", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
                    }
                }
            }
            else
            {
                formstatus.Value = "1";
                lblerrr.Text = "Yetkiniz yetersiz !";
            }
        }
    }

    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (var db = new gdba())
        {
            db.FillObj<GridView>(ref GridView1, "sBarcodeCnf2", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows are wired, and only when the user has edit permission; otherwise lnkEdit
        // gets no onclick handler here.
        if (e.Row.RowType == DataControlRowType.DataRow && pp2u.idEdt)
        {
            Int32 o = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "rid"));

            HtmlImage lnkEdit = e.Row.Cells[1].FindControl("lnkEdit") as HtmlImage;
            if (lnkEdit != null)
            {
                // For rid 42 the URL is BarkodAyarlari_edit.aspx?@=42&@@= followed by the hash of
                // "42" plus the session id and the fixed suffix.
                string pad = "BarkodAyarlari_edit.aspx?@=" + o.ToString() + "&@@=" + fscls.ixfx.Str2SHA(o.ToString() + uinf.sesID + "+i?H1*0x");
                lnkEdit.Attributes.Add("onclick", string.Format(
                    _pgpr,
                    "Barkod Ayar Düzelt",
                    "550",
                    nsStcCls.StcCls.calculateHeight(Request.UserAgent, 575),
                    pad,
                    "btnYenile"));
            }
        }
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (var db = new gdba())
        {
            db.FillObj<GridView>(ref GridView1, "sBarcodeCnf2", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }
}
