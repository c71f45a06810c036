/*
 * Copies the group chosen in DropDownList2 from the DropDownList1 entry to the DropDownList1x
 * entry. Access needs the enter right of sistemdisi_gruplar.aspx. On first load both lists are
 * filled from the same procedure for the current user, and the group list is loaded for the source
 * entry. btnTransfer_Click rechecks the insert right and the three selections, calls
 * isDisiBirimCopy and maps its return codes to messages.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;

using nsStcCls;
using nsTmpTbl;
using nsUser;
using nsAlnovia;
using fscls;

public partial class sistemdisi_gruplar_kopyala : System.Web.UI.Page
{
    private UserInf uinf;
    private PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        pp2u = new PgScrt().getPagePermissions("sistemdisi_gruplar.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        lblerrr.Text = "";

        if (!IsPostBack)
        {

            // Only users with insert rights see the copy button; the click handler also
            // re-checks this.
            btnTransfer.Visible = pp2u.idIns;

            using (gdba maest = new gdba())
            {
                maest.FillObj<DropDownList>(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false));

                maest.FillObj<DropDownList>(ref DropDownList1x, "sUsers2Dep4", "Şube seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false));


                // Selects the second entry only when there are at least two items. With one item
                // or none, the default selection stays.
                if (DropDownList1.Items.Count > 1)
                    DropDownList1.SelectedIndex = 1;

                if (DropDownList1x.Items.Count > 1)
                    DropDownList1x.SelectedIndex = 1;
            }

            // Called directly so the group list matches the preselected source. The handler
            // ignores its null sender and e.
            DropDownList1_SelectedIndexChanged(null, null);
        }
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        using (gdba maest = new gdba())
        {
            maest.FillObj<DropDownList>(ref DropDownList2, "ssDisiBirim4", "Grup Seçiniz", false, new NewSqlParam("@sb_ID", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue)));

        }
    }
    protected void btnTransfer_Click(object sender, EventArgs e)
    {
        // Rechecked on the server, because hiding the button does not stop a postback that names
        // it.
        if (!pp2u.idIns)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Bu işlem için yetkiniz bulunmamaktadır!";
            return;
        }

        // An empty list, or a value of -1 in any of the three lists, stops the copy.
        if (DropDownList1.Items.Count == 0 || DropDownList1.SelectedValue == "-1" || DropDownList1x.Items.Count == 0 || DropDownList1x.SelectedValue == "-1" || DropDownList2.Items.Count == 0 || DropDownList2.SelectedValue == "-1")
        {
            formstatus.Value = "1";
            lblerrr.Text = "Seçimlerinizi kontrol ediniz!";
            return;
        }

        ExType exx = new ExType();
        using (gdba maest = new gdba())
        {
            maest.NewParam("@subeKaynakId", Convert.ToInt32(DropDownList1.SelectedValue));
            maest.NewParam("@subeHedefId", Convert.ToInt32(DropDownList1x.SelectedValue));
            maest.NewParam("@grupId", Convert.ToInt32(DropDownList2.SelectedValue));
            exx = maest.ExcQuery("isDisiBirimCopy", SQLReturnType.ReturnVal);
        }

        // formstatus is set to 1 on every outcome of the click, success included, so it records
        // that a submit happened rather than what it produced.
        if (!exx.NoError)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Grup kopyalama işlemi başarısız!";
            return;
        }

        // The procedure returns -2 when the group already exists in the target and -3 when it is
        // missing from the source. Any other return value with no error counts as completed.
        if ( exx.ReturnVal == -2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef şubede grup tanımlı !";
            return;
        }

        if (exx.ReturnVal == -3)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak şubede grup tanımı bulunamadı !";
            return;
        }

        formstatus.Value = "1";
        lblerrr.Text = "Aktarım işlemi tamamlandı.";
    }
}
