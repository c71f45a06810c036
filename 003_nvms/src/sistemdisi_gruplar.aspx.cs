/*
 * Manages the groups that belong to a branch picked in DropDownList1. Page_Load loads this user's
 * permissions for the page, redirects when entry is not allowed, and shows the new, edit and
 * delete buttons according to the insert, edit and delete flags; each handler checks its flag
 * again. On first load the branch list is filled and a branch preselected, and the grid then lists
 * that branch's groups. Each change runs a stored procedure, treats a failed call or a non-zero
 * return value as a rejection shown in lblerrr, and refreshes the grid only on success.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsAlnovia;
using fscls;

public partial class sistemdisi_gruplar : System.Web.UI.Page {
    #region members
    private UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    #endregion
    protected void Page_Load(object sender, EventArgs e) {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        pp2u = new PgScrt().getPagePermissions("sistemdisi_gruplar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }
        lblerrr.Text = "";
        if (!IsPostBack) {
            btnyeni.Visible = pp2u.idIns; btnduzelt.Visible = pp2u.idEdt; btnsil.Visible = pp2u.idDel;
            using (gdba dba = new gdba()) {
                NewSqlParam[] prs = new NewSqlParam[2];
                prs[0] = new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID);
                prs[1] = new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false);
                dba.FillObj(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, prs);
                // Index 0 is the "Şube seçiniz" entry added by FillObj, so index 1 preselects the
                // first real branch when one exists.
                if (DropDownList1.Items.Count > 1) { DropDownList1.SelectedIndex = 1; }
            }
            FillDBGrid();
        }
    }
    #region db isims
    private void FillDBGrid() {
        // Clears the selection so a row index from the old list is not reused after the reload.
        gw1.SelectedIndex = -1;
        using (gdba dba = new gdba()) {
            NewSqlParam[] prs = new NewSqlParam[1];
            prs[0] = new NewSqlParam("@sb_ID",SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue));
            dba.FillObj(ref gw1, "ssDisiBirim4", "", false, prs);
        }
    }
    #endregion

    #region buttons and others
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e) { FillDBGrid(); }
    protected void btnduzelt_Click(object sender, EventArgs e) {
        // An empty list or the value "-1" counts as no branch chosen.
        if (DropDownList1.Items.Count == 0 || DropDownList1.SelectedValue == "-1") { formstatus.Value = "1"; lblerrr.Text = "Şube seçiniz !"; return; }
        if (!pp2u.idEdt) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok!"; return; }
        // Single quotes become spaces before trimming, so "O'Brien " is stored as "O Brien".
        txt4.Text = txt4.Text.Replace('\'', ' ').Trim();
        if (gw1.SelectedIndex == -1 || gw1.SelectedValue == null)
        { formstatus.Value = "1"; lblerrr.Text = "Düzeltme yapılacak kayıt seçimi yapınız"; return; }
        if (txt4.Text == String.Empty) { formstatus.Value = "1"; lblerrr.Text = "Grup adı boş geçilemez!"; return; }

        int supergrupid = 0;
        // The grid key of the selected row is the id of the group being renamed.
        if (!int.TryParse(gw1.SelectedValue.ToString(), out supergrupid)) { formstatus.Value = "1"; lblerrr.Text = "Tip dönüşüm hatası."; return; }
        gdba dba = new gdba(); dba.NewParam("@sdisiBirimID", supergrupid); dba.NewParam("@GrupAdi", txt4.Text);
        // No using block here, so each exit path below disposes dba itself; a non-zero return
        // value is reported as an already defined name.
        ExType res = dba.ExcQuery("usDisiBirim", SQLReturnType.ReturnValue, 1);
        if (!res.NoError) { formstatus.Value = "1"; lblerrr.Text = "Kayıt başarısız!"; dba.Dispose(); return; }
        if (res.ReturnVal != 0) { formstatus.Value = "1"; lblerrr.Text = "Kayıt tanımlı!"; dba.Dispose(); return; }
        dba.Dispose(); txt4.Text = ""; FillDBGrid();
    }
    /// <summary>
    /// Copies the name in the row's second cell into the edit box, HTML-decoding it first because
    /// grid cell text comes back encoded.
    /// </summary>
    protected void gw1_SelectedIndexChanged(object sender, EventArgs e) { txt4.Text = HttpUtility.HtmlDecode(gw1.SelectedRow.Cells[1].Text); }
    protected void btnsil_Click(object sender, EventArgs e) {
        if (DropDownList1.Items.Count == 0 || DropDownList1.SelectedValue == "-1") { formstatus.Value = "1"; lblerrr.Text = "Şube seçiniz !"; return; }
        if (!pp2u.idDel) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok!"; return; }
        if (gw1.SelectedIndex == -1 || gw1.SelectedValue == null)
        { formstatus.Value = "1"; lblerrr.Text = "Kayıt seçimi yapınız"; return; }
        // Deletion goes ahead only when chk1 is ticked; otherwise it returns with no message.
        if (!chk1.Checked) { return; }
        int supergrupid = 0;
        if (!int.TryParse(gw1.SelectedValue.ToString(), out supergrupid)) { formstatus.Value = "1"; lblerrr.Text = "Tip dönüşüm hatası."; return; }
        gdba dba = new gdba(); dba.NewParam("@rid", supergrupid);
        ExType res = dba.ExcQuery("dsDisiBirim", SQLReturnType.ReturnValue, 1);
        if (!res.NoError) { formstatus.Value = "1"; lblerrr.Text = "Kayıt silme işlemi başarısız!"; dba.Dispose(); return; }
        // A non-zero return value means linked records exist and the group was kept.
        if (res.ReturnVal != 0) { formstatus.Value = "1"; lblerrr.Text = "Kayıt silinemedi. Bağlı kayıtlar bulundu!"; dba.Dispose(); return; }
        dba.Dispose(); txt4.Text = ""; chk1.Checked = false; FillDBGrid();
    }
    protected void btnyeni_Click(object sender, EventArgs e) {
        if (!pp2u.idIns) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok!"; return; }
        if (DropDownList1.Items.Count == 0 || DropDownList1.SelectedValue == "-1") { formstatus.Value = "1"; lblerrr.Text = "Şube seçiniz !"; return; }
        txt2.Text = txt2.Text.Replace('\'', ' ').Trim();
        if (txt2.Text == String.Empty) { formstatus.Value = "1"; lblerrr.Text = "Grup adı boş geçilemez!"; return; }
        // The new group is tied to the branch currently selected in the dropdown.
        gdba dba = new gdba(); dba.NewParam("@brmID", Convert.ToInt32(DropDownList1.SelectedValue)); dba.NewParam("@GrupAdi", txt2.Text);
        ExType res = dba.ExcQuery("isDisiBirim", SQLReturnType.ReturnValue, 1);
        if (!res.NoError) { formstatus.Value = "1"; lblerrr.Text = "Kayıt başarısız!"; dba.Dispose(); return; }
        if (res.ReturnVal != 0) { formstatus.Value = "1"; lblerrr.Text = "Kayıt tanımlı!"; dba.Dispose(); return; }
        dba.Dispose(); txt2.Text = ""; FillDBGrid();
    }
    protected void btnRefresh_Click(object sender, EventArgs e) { FillDBGrid(); }
    #endregion
}
