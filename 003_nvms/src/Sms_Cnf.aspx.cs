/*
 * Lists SMS configuration rows for a branch in GridView1, where users with the right permissions
 * can add, edit and delete them. Access requires the enter and detail rights stored under
 * "SmsEmailCnf.aspx". The branch list is filled once per user, and the grid is always reloaded
 * from sSmsCnf using the selected branch id. That reload runs after a branch change, on btnYenile
 * and after a successful delete. New and edit actions open Sms_Cnf_edit.aspx through the client
 * script built from _pgpr. The url carries a record id plus a session-bound hash, and btnYenile's
 * id is passed as the last argument.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class Sms_Cnf : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    /// <summary>
    /// The placeholders are, in order: title, width, height, url and button id. The trailing
    /// "return false;" stops the clicked control from posting back, so only the dialog opens.
    /// </summary>
    private string _pgpr = "privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnYenile;
    protected Button btnYeni;
    protected DropDownList DropDownList1;
    protected GridView GridView1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        nsUser.PgScrt pg = new nsUser.PgScrt();
        pp2u = pg.getPagePermissions("SmsEmailCnf.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idDetail)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
            {
                alnovia.FillObj<DropDownList>(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new nsAlnovia.NewSqlParam("@kalemIdmi", SqlDbType.Bit, false));
                // The second item is preselected only when it exists, so the first grid load uses
                // that branch.
                if (DropDownList1.Items.Count > 1)
                    DropDownList1.SelectedIndex = 1;

                alnovia.FillObj<GridView>(ref GridView1, "sSmsCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
            }

            // The New button is shown only to users with the insert right. Edit links depend on
            // idEdt in RowDataBound, and deletes depend on idDel in RowCommand.
            if (pp2u.idIns)
                btnYeni.Visible = true;
            else
                btnYeni.Visible = false;

            // A new record is requested with id -1 and hashed the same way as the edit links. For
            // example, the hashed text is "-1" followed by the session id and the suffix.
            string xparam = "Sms_Cnf_edit.aspx?@=-1&@@=" + fscls.ixfx.Str2SHA("-1" + uinf.sesID + "Xi?1@0x");
            // The dialog is 550 wide. Its height comes from calculateHeight, using the browser's
            // user agent and a base of 490.
            btnYeni.OnClientClick = string.Format(_pgpr, "Yeni SMS Ayar Kaydı", "550", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 490), xparam, "btnYenile");
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // CommandArgument carries the row's record id, which is converted to int for the delete
        // call.
        object rec = e.CommandArgument;
        if (rec != null)
        {
            // Any command other than "dlt", and a "dlt" without delete rights, ends in the
            // insufficient-rights message.
            if (e.CommandName == "dlt" && pp2u.idDel)
            {
                using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
                {
                    nsAlnovia.ExType cmdx = new nsAlnovia.ExType();
                    alnovia.NewParam("@rid", Convert.ToInt32(rec));
                    alnovia.NewParam("@UsrID", uinf.UserID);
                    alnovia.NewParam("@userIP", Request.UserHostAddress);
                    // The delete's return code chooses the outcome. -1 or an error gives a generic
                    // failure, -2 refuses the default record, and -3 reports linked records that
                    // have not been processed. Any other value counts as success and the grid is
                    // rebuilt.
                    cmdx = alnovia.ExcQuery("dSmsCnf", nsAlnovia.SQLReturnType.returnInteger, 1);
                    if (!cmdx.NoError || cmdx.ReturnVal == -1)
                    {
                        // Every failure path sets formstatus to "1" together with a message in
                        // lblerrr.
                        formstatus.Value = "1";
                        lblerrr.Text = "İşlem gerçekleştirilemedi!";
                    }
                    else if (cmdx.ReturnVal == -2)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Varsayılan kayıt silinemez !";
                    }
                    else if (cmdx.ReturnVal == -3)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Silmek istediğiniz kayıt'a bağlı işlem görmemiş kayıt/kayıtlar mevcut";
                    }
                    else
                        alnovia.FillObj<GridView>(ref GridView1, "sSmsCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
                }
            }
            else
            {
                lblerrr.Text = "Yetkiniz yetersiz !";
                formstatus.Value = "1";
            }
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
        {
            alnovia.FillObj<GridView>(ref GridView1, "sSmsCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Edit links are wired only on data rows and only for users with the edit right. Without
        // that right, lnkEdit gets no onclick handler.
        if (e.Row.RowType == DataControlRowType.DataRow && pp2u.idEdt)
        {
            int irecid = Convert.ToInt32(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "rid"));
            // The image is searched for in the second cell. The null check skips rows whose
            // template has no lnkEdit.
            HtmlImage lnkEdit = e.Row.Cells[1].FindControl("lnkEdit") as HtmlImage;
            if (lnkEdit != null)
            {
                // The hash covers the row id and the session id, so each link works only for that
                // record in the current session.
                string sprm = @"Sms_Cnf_edit.aspx?@=" + irecid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(irecid.ToString() + uinf.sesID + "Xi?1@0x");
                lnkEdit.Attributes.Add("onclick", string.Format(_pgpr, "SMS Ayar Düzelt", "550", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 490), sprm, "btnYenile"));
            }
        }
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba())
        {
            alnovia.FillObj<GridView>(ref GridView1, "sSmsCnf", "", false, new nsAlnovia.NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));
        }
    }
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
}
