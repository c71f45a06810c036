/*
 * Lists the e-mail configuration records of one branch and lets a user with page permissions
 * delete, add or edit them. Page_Load rejects a missing user or one without enter and detail
 * rights, and on first load fills the branch list, selects its first real entry and binds the grid
 * to that branch. Delete commands, the refresh button and branch changes all rebind the grid the
 * same way, through the stored procedure "sEmailCnf" with the selected branch id. Add and edit
 * links open client-side dialogs whose URLs carry a token built from the record id and the session
 * id.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

public partial class EmailCnf : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Client script template; its placeholders are title, width, height, target URL and the id of
    /// the button passed to the dialog, and the trailing "return false" keeps the click from
    /// posting back.
    /// </summary>
    const string _pgpr = "privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
    /// <summary>
    /// Set in every Page_Load before any event handler runs, so the handlers below can rely on it.
    /// </summary>
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Response.Redirect(string) ends the response, so the null user is never dereferenced
            // below.
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("SmsEmailCnf.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idDetail)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack)
        {
            using (nsAlnovia.gdba db = new nsAlnovia.gdba())
            {
                nsAlnovia.NewSqlParam[] sp =
                {
                    new nsAlnovia.NewSqlParam("@urid",System.Data.SqlDbType.Int,uinf.UserID),
                    new nsAlnovia.NewSqlParam("@kalemIdmi",System.Data.SqlDbType.Bit,false)
                };
                db.FillObj<DropDownList>(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, sp);
                // Index 0 holds the "Şube seçiniz" prompt, so index 1 is the first real branch.
                if (DropDownList1.Items.Count > 1)
                {
                    DropDownList1.SelectedIndex = 1;
                }
                db.FillObj<GridView>(ref GridView1, "sEmailCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", System.Data.SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
            }
            if (!pp2u.idIns)
            {
                btnYeni.Visible = false;
            }
            else
            {
                btnYeni.Visible = true;
                // A new record is opened with id -1; the token pairs that id with the session id
                // so the edit page receives both.
                string newLnk = "Eml_Cnf_edit.aspx?@=-1&@@=" + fscls.ixfx.Str2SHA("-1" + uinf.sesID + ";i?1@0x");
                // "btnYenile" is handed to the dialog as its last argument, naming the button
                // whose click rebinds the grid.
                btnYeni.OnClientClick = string.Format(_pgpr, "Yeni E-Posta Tanımı", "550", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 545, false), newLnk, "btnYenile");
            }
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        var cmndArgs = e.CommandArgument;
        // Commands without an argument carry no record id and are ignored.
        if (cmndArgs == null)
            return;

        // Any other command name, or a delete without delete rights, falls to the permission error
        // below.
        if (e.CommandName == "dlt" && pp2u.idDel)
        {
            using (nsAlnovia.gdba db = new nsAlnovia.gdba())
            {
                nsAlnovia.ExType my_ret = new nsAlnovia.ExType();
                db.NewParam("@rid", Convert.ToInt32(cmndArgs), "");
                db.NewParam("@UsrID", uinf.UserID, "");
                db.NewParam("@userIP", Request.UserHostAddress, "");
                my_ret = db.ExcQuery("dEmailCnf", nsAlnovia.SQLReturnType.RETURN_VALUE, 1);
                // Return codes: -1 or a database error means failure, -2 a default record, -3
                // dependent unprocessed records; any other value is success and the grid is
                // rebound.
                if (my_ret.NoError == false || my_ret.ReturnVal == -1)
                {
                    // formstatus "1" flags the error for the page's client side.
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem gerçekleştirilemedi!";
                }
                else if (my_ret.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Varsayılan kayıt silinemez !";
                }
                else if (my_ret.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Silmek istediğiniz kayıt'a bağlı işlem görmemiş kayıt/kayıtlar mevcut";
                }
                else
                {
                    db.FillObj<GridView>(ref GridView1, "sEmailCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", System.Data.SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
                }
            }
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz yetersiz !";
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            db.FillObj<GridView>(ref GridView1, "sEmailCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", System.Data.SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Without edit rights the row images get no click handler at all.
        if (e.Row.RowType == DataControlRowType.DataRow && pp2u.idEdt)
        {
            // Cells 1 and 2 must hold the templates with the edit and filter images.
            int rwid = Convert.ToInt32(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "rid"));
            var lnkEdit = e.Row.Cells[1].FindControl("lnkEdit") as HtmlImage;
            var lnkCnf = e.Row.Cells[2].FindControl("lnkCnf") as HtmlImage;

            if (lnkEdit != null)
            {
                // For rid 7 this builds "Eml_Cnf_edit.aspx?@=7&@@=" plus Str2SHA of "7", the
                // session id and a fixed suffix.
                string lnkLink = "Eml_Cnf_edit.aspx?@=" + rwid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rwid.ToString() + uinf.sesID + ";i?1@0x");
                lnkEdit.Attributes.Add("onclick", string.Format(_pgpr, "E-Posta Ayar Düzelt", "550", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 545, false), lnkLink, "btnYenile"));
            }

            if (lnkCnf != null)
            {
                // The filter page uses a different suffix, so its token differs from the edit
                // token for the same row.
                string lnkLink = "Eml_Filter_edit.aspx?@=" + rwid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rwid.ToString() + uinf.sesID + "+W?1*0x");
                lnkCnf.Attributes.Add("onclick", string.Format(_pgpr, "E-Posta Filtre", "750", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 550, false), lnkLink, "btnYenile"));
            }
        }
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            // Rebinds with the newly selected branch id, as on first load.
            db.FillObj<GridView>(ref GridView1, "sEmailCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", System.Data.SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }
}
