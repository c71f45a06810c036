/*
 * Applies one set of page permission flags for a user group to a branch, or to every listed branch
 * at once. Page_Load requires entry and edit permission on kullanicilar.aspx. On first load it
 * fills the branch, group and page lists, and adds an all-branches entry with value 0 when the
 * branch list has more than two items, recording that in _tumsb. btnSave_Click checks the three
 * selections and then calls uUsersPerms, either once per listed branch id or once for the selected
 * branch, and reports the result through lblerrr and formstatus.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;
using Splitter;
using fscls;

public partial class kullanicilar_topluyetki : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Set only when the all-branches entry was added, and read back on postbacks, so a branch
    /// value of 0 is expanded only if that entry exists.
    /// </summary>
    bool _tumsb
    {
        get
        {
            if (ViewState["tumsb"] == null)
                return false;
            else
                return Convert.ToBoolean(ViewState["tumsb"]);
        }
        set { ViewState["tumsb"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        { Response.Redirect("ivldusr.aspx"); }

        //pagepermision
        nsUser.PgScrt pagevalidation = new nsUser.PgScrt();
        pp2u = pagevalidation.getPagePermissions("kullanicilar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idEdt)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            nsAlnovia.gdba dbx = new nsAlnovia.gdba();

            dbx.FillObj<DropDownList>(ref drpSube, "sSube", "Şube Seçiniz", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            dbx.FillObj<DropDownList>(ref drpGrup, "sUserTypes", "Kullanıcı Grubu Seçiniz", false, new NewSqlParam("@prvt", SqlDbType.Bit, true));
            dbx.FillObj<DropDownList>(ref drpSayfa, "spagePerms", "Sayfa Seçiniz", false);

            // The lists are filled through one gdba that is disposed explicitly here.
            dbx.Dispose();

            if (drpSube.Items.Count > 2)
            {
                drpSube.Items.Add(new ListItem("[Tüm Şubelere Uygula]", "0"));
                _tumsb = true;
            }
        }

    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        Int32 sb = -1;
        Int32 tp = -1;
        string page = "";
        IList<Int32> _sbArr = new List<Int32>();

        // Conversions run in order, so a failure on the branch leaves page as "" and tp as -1, and
        // the check below rejects the save.
        try
        {
            sb = Convert.ToInt32(drpSube.SelectedValue);
            page = drpSayfa.SelectedValue;
            tp = Convert.ToInt32(drpGrup.SelectedValue);
        }
        catch 
        { }

        if (sb == -1 || page == "" || tp == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Seçimlerinizi kontrol ediniz !";
            return;
        }

        // Every list item whose value converts to a number above 0 becomes a target branch, which
        // leaves out the value-0 entry itself; for example, values 3, 5 and 0 give branches 3 and
        // 5.
        if (_tumsb && sb == 0)
        {
            for (int i = 0; i < drpSube.Items.Count; i++)
            {
                Int32 zz = -1;
                try
                {
                    zz = Convert.ToInt32(drpSube.Items[i].Value);
                }
                catch
                { zz = -1; }

                if (zz > 0)
                { _sbArr.Add(zz); }
            }

            if (_sbArr.Count > 0)
            {
                bool err = false;
                using (var cmd = new gdba())
                {
                    // One gdba is reused for every branch, and ClearParams is called before each
                    // branch's parameter set is added.
                    foreach (var item in _sbArr)
                    {
                        cmd.ClearParams();
                        cmd.NewParam("@usrID", uinf.UserID, "");
                        cmd.NewParam("@userIP", Request.UserHostAddress, "");

                        cmd.NewParam("@PageName", page, "");
                        cmd.NewParam("@subeId", item, "");
                        cmd.NewParam("@USRType", tp, "");
                        cmd.NewParam("@idEnter", chkEnter.Checked, "");
                        cmd.NewParam("@idDetail", chkDetail.Checked, "");
                        cmd.NewParam("@idReport", chkReport.Checked, "");
                        cmd.NewParam("@idIns", chkIns.Checked, "");
                        cmd.NewParam("@idEdt", chkEdt.Checked, "");
                        cmd.NewParam("@idDel", chkDel.Checked, "");
                        cmd.NewParam("@idSearch", chkSearch.Checked, "");
                        cmd.NewParam("@idPageLog", chkPageLog.Checked, "");
                        nsAlnovia.ExType x = cmd.ExcQuery("uUsersPerms", SQLReturnType.RowCount, 1);

                        // The first failed branch stops the loop, and this method does not undo
                        // updates already made for earlier branches. Unlike the single-branch
                        // path, -2 counts as a failure here and 0 counts as success.
                        if (!x.NoError || x.ReturnVal == -1 || x.ReturnVal == -2)
                        {
                            err = true;
                            break;
                        }
                    }
                }

                if (err)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Güncelleme işlemi başarısız !";
                    return;
                }

                formstatus.Value = "2";
                lblerrr.Text = "İşlem tamamlandı !";
                return;
            }

            // When no numeric branch was found, nothing is updated, yet success is still reported.
            formstatus.Value = "2";
            lblerrr.Text = "İşlem tamamlandı !";
            return;
        }

        using (var cmd = new gdba())
        {
            try
            {
                cmd.NewParam("@usrID", uinf.UserID, "");
                cmd.NewParam("@userIP", Request.UserHostAddress, "");

                cmd.NewParam("@PageName", page, "");
                cmd.NewParam("@subeId", sb, "");
                cmd.NewParam("@USRType", tp, "");
                cmd.NewParam("@idEnter", chkEnter.Checked, "");
                cmd.NewParam("@idDetail", chkDetail.Checked, "");
                cmd.NewParam("@idReport", chkReport.Checked, "");
                cmd.NewParam("@idIns", chkIns.Checked, "");
                cmd.NewParam("@idEdt", chkEdt.Checked, "");
                cmd.NewParam("@idDel", chkDel.Checked, "");
                cmd.NewParam("@idSearch", chkSearch.Checked, "");
                cmd.NewParam("@idPageLog", chkPageLog.Checked, "");
                // Result codes: a failed call or -1 is a general failure, -2 points at the
                // selections, 0 means no matching record, and any other value is success.
                ExType x = cmd.ExcQuery("uUsersPerms", SQLReturnType.RowCount, 1);

                if (!x.NoError || x.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız !";
                }
                else if (x.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız ! Seçimleriniiz kontrol ediniz.";
                    return;
                }
                else if (x.ReturnVal == 0)
                {
                    formstatus.Value = "2";
                    lblerrr.Text = "Kayıt bulunamadı.";
                }
                else
                {
                    formstatus.Value = "2";
                    lblerrr.Text = "İşlem tamamlandı !";
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
