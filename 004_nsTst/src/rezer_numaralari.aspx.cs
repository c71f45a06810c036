/*
 * Lists numbers for the user's branch in GridView1 and lets a row be renewed through a stored
 * procedure. Page_Load checks the user and page permission, then fills the grid on first load. The
 * Yenile button refills it, and the "renew" row command calls ugiEvraknoRezerv and maps its
 * negative return codes to messages. btnSon reads the next outgoing document number and shows it.
 * formstatus is set to "1" with each error message and to "2" with the next-number result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;
using nsStcCls;
using nsTmpTbl;
using nsUser;

public class rezer_numaralari : System.Web.UI.Page

{
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnYenile;
    protected Button btnSon;
    protected GridView GridView1;
    protected HtmlForm form1;

    private nsUser.UserInf uinf = null;
    /// <summary>
    /// Only its idEnter flag is consulted, in Page_Load.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("rezer_numaralari.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Users without the enter permission for this page are redirected, and the return stops
        // the rest of the load.
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
            return;
        }
        // Cleared on every request, so a message set by an event handler appears only on the
        // response that produced it.
        lblerrr.Text = "";

        if (!IsPostBack)
        {
            using (gdba alnovia = new gdba())
            {
                alnovia.FillObj(ref GridView1, "sgiEvraknoRezerv2", "", false
                    , new NewSqlParam("@sbid", SqlDbType.Int, uinf.sb_ID));
            }
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object oo = e.CommandArgument;

        if (oo == null) return;

        if (e.CommandName == "renew")
        {
            // The command argument is converted to the row id and sent with the user id and client
            // IP. A database error or -1 gives a generic failure, -2 to -7 give specific messages,
            // and any other value counts as success with no message.
            using (gdba alnovia = new gdba())
            {
                alnovia.ClearParams();
                alnovia.NewParam("@rid", Convert.ToInt32(oo));
                alnovia.NewParam("@usrid", uinf.UserID);
                alnovia.NewParam("@userIP", Request.UserHostAddress);
                ExType et = alnovia.ExcQuery("ugiEvraknoRezerv", nsAlnovia.SQLReturnType.ExecScalar, 1);

                if (!et.NoError || et.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yenileme işlemi başarısız";
                }
                else if (et.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı.";
                }
                else if (et.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Bağıntı kurulmuş giden evrak kaydı bulunamadı.";
                }
                else if (et.ReturnVal == -4)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlemi devam eden bağıntılı rezerv numarası geriye döndürülemez.";
                }
                else if (et.ReturnVal == -5)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Onaydan geçmiş evrak kaydına ait rezerv numarası geriye döndürülemez.";
                }
                else if (et.ReturnVal == -6)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Giden evrak bağıntılı kayıt bekleniyordu !";
                }
                else if (et.ReturnVal == -7)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanılmış rezerv numarası geriye döndürülemez.";
                }

                // The grid is reloaded after every renew attempt, whether it succeeded or not.
                alnovia.ClearParams();
                alnovia.FillObj(ref GridView1, "sgiEvraknoRezerv2", "", false
                    , new NewSqlParam("@sbid", SqlDbType.Int, uinf.sb_ID));
            }
        }
    }

    protected void btnYenile_Click(object sender, EventArgs e)
    {
        using (gdba alnovia = new gdba())
        {
            alnovia.FillObj(ref GridView1, "sgiEvraknoRezerv2", "", false
                , new NewSqlParam("@sbid", SqlDbType.Int, uinf.sb_ID));
        }
    }

    protected void btnSon_Click(object sender, EventArgs e)
    {
        using (gdba alnovia = new gdba())
        {
            alnovia.NewParam("@subeID", uinf.sb_ID);
            // A scalar of -1 or a database error shows the read failure; any other value is shown
            // in bold as the next number.
            ExType et = alnovia.ExcQuery("getLGINoTest", nsAlnovia.SQLReturnType.ExecScalar, 1);

            if (!et.NoError || et.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Değer okunamadı !";
            }
            else
            {
                formstatus.Value = "2";
                lblerrr.Text = "Sıradaki Giden Evrak Numarası : <b>" + et.ReturnVal.ToString() + "</b>";
            }
        }
    }
}
