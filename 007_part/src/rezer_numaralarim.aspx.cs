/*
 * Lists the current user's reserved outgoing document numbers in GridView1 from sgiEvraknoRezerv
 * and lets the user act on them. A "renew" row command sends the row's id to ugiEvraknoRezerv,
 * maps its negative return codes to messages and reloads the grid, while btnSon shows the next
 * outgoing number for the user's branch. formstatus is set to "1" alongside error messages and to
 * "2" alongside the next-number message, and each row's barcode image opens a print dialog.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class rezer_numaralarim : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf is null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        pp2u = new nsUser.PgScrt().getPagePermissions("rezer_numaralarim.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Only the enter permission for this page is required here.
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }


        // The message label is cleared on each request, so a message shows only on the postback
        // that set it.
        lblerrr.Text = "";

        if (!IsPostBack)
        {
            using (nsAlnovia.gdba bs = new nsAlnovia.gdba())
            {
                bs.FillObj(ref GridView1, "sgiEvraknoRezerv", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            }
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        Object cnmd = e.CommandArgument;
        // Only the "renew" command is handled; CommandArgument is converted to an int and sent as
        // @rid along with the user id and IP.
        if (cnmd != null && e.CommandName == "renew")
        {
            using (nsAlnovia.gdba bs = new nsAlnovia.gdba())
            {
                bs.ClearParams();
                bs.NewParam("@rid", Convert.ToInt32(cnmd));
                bs.NewParam("@usrid", uinf.UserID);
                bs.NewParam("@userIP", Request.UserHostAddress);

                nsAlnovia.ExType ex = bs.ExcQuery("ugiEvraknoRezerv", nsAlnovia.SQLReturnType.Integer);
                // Return values -1 to -7 each set formstatus to "1" with their own message; any
                // other value is taken as success and leaves the label empty.
                if (!ex.NoError || ex.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yenileme işlemi başarısız";
                }
                else if (ex.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı.";
                }
                else if (ex.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Bağıntı kurulmuş giden evrak kaydı bulunamadı.";
                }
                else if (ex.ReturnVal == -4)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlemi devam eden bağıntılı rezerv numarası geriye döndürülemez.";
                }
                else if (ex.ReturnVal == -5)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Onaydan geçmiş evrak kaydına ait rezerv numarası geriye döndürülemez.";
                }
                else if (ex.ReturnVal == -6)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Giden evrak bağıntılı kayıt bekleniyordu !";
                }
                else if (ex.ReturnVal == -7)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanılmış rezerv numarası geriye döndürülemez.";
                }

                // The grid is reloaded whatever the outcome, so it shows the records as they stand
                // after the call.
                bs.ClearParams();
                bs.FillObj(ref GridView1, "sgiEvraknoRezerv", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

            }
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba bs = new nsAlnovia.gdba())
        {
            bs.FillObj(ref GridView1, "sgiEvraknoRezerv", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
        }
    }
    protected void btnSon_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba bs = new nsAlnovia.gdba())
        {
            // getLGINoTest runs as a scalar query for the user's sb_ID; an error or -1 shows a
            // read failure, and any other value is shown in bold as the next number.
            bs.NewParam("@subeID", uinf.sb_ID);
            nsAlnovia.ExType ex = bs.ExcQuery("getLGINoTest", nsAlnovia.SQLReturnType.Scalar);
            if (!ex.NoError || ex.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Değer okunamadı !";
            }
            else
            {
                formstatus.Value = "2";
                lblerrr.Text = "Sıradaki Giden Evrak Numarası : <b>" + ex.ReturnVal.ToString()+"</b>";
            }
        }
    }
    protected void btnYeniNo_Click(object sender, EventArgs e)
    {
        Response.Redirect("ex_gidenevrak_yenino.aspx?@=1");
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {

            // Year, unit and reservation number from the row are combined by prepareBarxFromRezerv
            // into the barcode value.
            int yil = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "yil"));
            int brim = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "cikisbrm"));
            int rezrvno = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "rezerv_evrak_no"));

            HtmlImage barx = e.Row.Cells[0].FindControl("btnBar1") as HtmlImage;
            string kbar = nsStcCls.StcCls.prepareBarxFromRezerv(yil.ToString(), brim.ToString(), rezrvno.ToString());
            // Only bar carries a value in the dialog URL; evrakno, tarih, saat and dosyano are
            // passed empty.
            barx.Attributes.Add("onclick", string.Format("privateDialogTop('Barkod Yazdır',450,170,'BarkodAyarlari_yazdir3.aspx?bar={0}&evrakno={1}&tarih={2}&saat={3}&dosyano={4}','');", kbar,"","","",""));
        }
    }
}
