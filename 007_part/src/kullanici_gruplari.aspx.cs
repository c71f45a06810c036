/*
 * Lists user groups in a grid and lets permitted users add, edit, delete or open each group.
 * Page_Load loads the current user, checks this page's permissions and fills the grid on the first
 * request. Row events then reuse those permissions to delete groups or jump to a group's users.
 * RowDataBound wires the per-row dialog links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;
using nsTmpTbl;

public partial class kullanici_gruplari : System.Web.UI.Page
{
    /// <summary>
    /// Client call for the shared dialog. The arguments are title, width, height, target page, and
    /// the refresh button's id, which is empty for the template detail dialog.
    /// </summary>
    private const string _pgpr = "privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
    /// <summary>
    /// Set at the start of every request in Page_Load, which runs before the grid's postback
    /// events, so the handlers below can read these fields.
    /// </summary>
    private nsUser.UserInf uinf;
    private PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so the uinf dereference below is not
        // reached when no user is found.
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        pp2u = new nsUser.PgScrt().getPagePermissions("kullanici_gruplari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        // The message is reset on every request, so an error shows only on the postback that set
        // it.
        this.lblerrr.Text = "&nbsp;";

        if (!this.IsPostBack)
        {
            this.btnyeni.Visible = pp2u.idIns;

            String f = "kullanici_gruplariyeni.aspx";
            // The height comes from the user agent with a base of 390.
            this.btnyeni.OnClientClick = String.Format(_pgpr, "Yeni Kullanıcı Grubu", "590", nsStcCls.StcCls.calculateHeight(Request.UserAgent,390,true), f, "btnyenile");
            using (gdba mydba = new gdba())
            {
                mydba.FillObj(ref this.GridView1, "sUserGroups", "", false);
            }
        }
    }
    
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        Object uid = e.CommandArgument;
        if (uid != null)
        {
            if (e.CommandName == "dlt")
            {
                // Without delete permission, the hidden status is set to "1" and the message is
                // shown, and nothing is deleted.
                if (!pp2u.idDel) { this.formstatus.Value = "1"; this.lblerrr.Text = "Yetkiniz yetersiz !"; return; }
                using (nsAlnovia.gdba mydba = new gdba())
                {
                    mydba.NewParam("@rid", Convert.ToInt32(uid),"");
                    mydba.NewParam("@usrid", uinf.UserID, "");

                    // Reading the single value returned: an error or -1 means failure, and above 0
                    // means linked records block the delete (for example 3). Only 0 counts as
                    // success and refills the grid.
                    ExType xc = mydba.ExcQuery("dUserGroups", SQLReturnType.OneVal, 1);
                    if (!xc.NoError || xc.ReturnVal == -1)
                    {
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "İşlem başarısız";
                    }
                    else if (xc.ReturnVal > 0)
                    {
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Bağlı kayıtlar var!";
                    }
                    else
                    {
                        mydba.FillObj(ref this.GridView1, "sUserGroups", "", false);
                    }
                }
            }
            else if (e.CommandName == "gox")
            {
                // Opens the user list filtered by this group id.
                Response.Redirect("kullanicilar.aspx?@=" + uid.ToString());
            }
        }
    }
    //-------------------------------------------------------------------------------
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba mydba = new gdba())
        {
            mydba.FillObj(ref this.GridView1, "sUserGroups", "", false);
        }
    }
    //-------------------------------------------------------------------------------
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object rid = DataBinder.Eval(e.Row.DataItem, "groupId");
            object yaid = DataBinder.Eval(e.Row.DataItem, "perms_template_id");
            // The edit image sits in cell 0 and the template image sits in cell 2.
            HtmlImage mycn = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
            HtmlImage mycn2 = e.Row.Cells[2].FindControl("btndetail2") as HtmlImage;
            if (rid != null && mycn != null)
            {
                // The second query value hashes the id with the current session id and a fixed
                // suffix, so the link is tied to this session.
                String ss = "kullanici_gruplariyeni.aspx?@=" + rid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(rid.ToString() + uinf.sesID + "*@r_t?x.");
                mycn.Attributes.Add("onclick", String.Format(_pgpr, "Kullanıcı Grup Bilgileri", "590", nsStcCls.StcCls.calculateHeight(Request.UserAgent, 390, true), ss, "btnyenile"));
            }
            else
                mycn.Disabled = true;

            // The template dialog is wider (880) and uses a base height of 550. It names no
            // refresh button.
            if(yaid!=null && mycn2!=null)
            {
                String ss = "yetki_sablonlari_detay.aspx?@="+yaid.ToString()+"&@@="+ fscls.ixfx.Str2SHA( yaid.ToString()+uinf.sesID+"_@r_t?x");
                mycn2.Attributes.Add("onclick", String.Format(_pgpr, "Kullanıcı Grubu, Yetki Şablonu Detayları", "880", nsStcCls.StcCls.calculateHeight(Request.UserAgent,550,true), ss, ""));
            }else
                mycn2.Disabled = true;
        }
    }
    protected void btnToplu_Click(object sender, EventArgs e)
    {
        Response.Redirect("kullanici_gruplari_toplu.aspx");
    }
}
