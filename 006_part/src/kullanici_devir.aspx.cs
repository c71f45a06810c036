/*
 * Hands one user's work and settings over to another user. Page_Load checks a signed query string
 * naming the source user and branch, and may swap in the branch manager's id. It then shows the
 * source user's details and the options that apply. Choosing a target takes two steps:
 * btnTamam_Click checks the target and stores its id, and btnTamam2_Click sends both ids and the
 * options to one stored procedure and reports its result code. The ids live in ViewState
 * properties, so they carry over between these postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using nsUser;
using nsTmpTbl;
using System.Data.SqlClient;
using fscls;
using System.Security.Cryptography;

public partial class kullanici_devir : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    UserInf uinf;

    #region PAGE EVENTS
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // Cleared on every request so an old message does not stay on screen after the next
        // postback.
        lblerrr.Text = "";
        if (!IsPostBack)
        {
            string mcrh = string.Empty;
            // Exactly three keys are needed: "@" source user id, "@@" hash, "@@@" branch id.
            // Redirect ends the request, so nothing below runs on failure.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); //user ID
                mcrh = Request.QueryString["@@"].ToString(); //check hash value
                subeID = Convert.ToInt32(Request.QueryString["@@@"].ToString());
            }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            if (mcrh == "") Response.Redirect("timeout.aspx?@=6");

            // The hash joins the branch id, then the user id, then the session id and a fixed
            // suffix. Example: branch 3 and user 42 start the string with "342". A link made in
            // another session fails this check.
            if (ixfx.Str2SHA(subeID.ToString() + mrid.ToString() + uinf.sesID + "Ux_D?=w*1") != mcrh)
                Response.Redirect("timeout.aspx?@=5");

            if (mrid == 0 && subeID != 0) //eger _id_32id = 0 geliyorsa demek ki girilen sube yoneticisi yok
            { //kontrol edilir ve dorudsa ilgili id alnr
                PgScrt _pgscrt = new PgScrt();
                PagePermission2User _pp2u = _pgscrt.getPagePermissions("kullanicilar.aspx", uinf.UserID, uinf.usrGropPermsId);

                // Swapping in the branch manager requires all four rights (enter, insert, edit,
                // delete) on the user management page.
                if (!_pp2u.idEnter || !_pp2u.idIns || !_pp2u.idEdt || !_pp2u.idDel)
                    Response.Redirect("timeout.aspx?@=4");

                nsAlnovia.ExType exT = new nsAlnovia.ExType();
                using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
                {
                    dba.NewParam("@sbid", subeID);
                    exT = dba.ExcQuery("ssbcnfYoneticiID", nsAlnovia.SQLReturnType.Integer01, 1);
                }

                // The procedure's integer result is taken as the manager's id, so a value below 1
                // means none was found.
                if (!exT.NoError || exT.ReturnVal < 1)
                    Response.Redirect("timeout.aspx?@=8");

                mrid = exT.ReturnVal;
            }

            object[] ao = new object[10];
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                // The branch list offered for handover is loaded for the source user (mrid).
                dba.FillObj<System.Web.UI.WebControls.DropDownList>(ref drpTeslimSube, "ssbcnf_subeler", "(Tümü)", false,
                    new nsAlnovia.NewSqlParam("@yoneticiID", System.Data.SqlDbType.Int, mrid));

                dba.NewParam("@rid", mrid);
                dba.GetValues("sUsers13", "namesurname, title, username, TValue, sbx, lckdocs, shr1, shr2, onyEvrak, onyHavale", ref ao);
            }

            // A result without exactly ten values ends the page, because the code below reads ao
            // by index.
            if (ao == null || ao.Length != 10)
            {
                Response.Redirect("timeout.aspx?@=8");
                return;
            }


            // Indexes follow the column list passed to GetValues: 0 namesurname, 1 title, 2
            // username, 3 TValue.
            Label0.Text = ao[2].ToString();
            Label1.Text = ao[0].ToString();
            Label2.Text = ao[1].ToString();
            Label3.Text = ao[3].ToString();

            // Each of the three choices and its label is shown only when the matching count
            // (lckdocs, shr1, shr2) is above zero. btnTamam2_Click sends -1 for a hidden one.
            drpDcms.Visible = Convert.ToInt32(ao[5]) > 0 ? true : false;
            Label5.Visible = drpDcms.Visible;
            drpDcmsx.Visible = Convert.ToInt32(ao[6]) > 0 ? true : false;
            Label5x.Visible = drpDcmsx.Visible;
            drpDcmsy.Visible = Convert.ToInt32(ao[7]) > 0 ? true : false;
            Label5y.Visible = drpDcmsy.Visible;

            latt.Text = "";
            // Counts of items waiting for the source user's approval get warnings with links; the
            // "Dikkat" heading is written only once even when both counts are above zero.
            if (Convert.ToInt32(ao[8]) > 0)
            {
                latt.Text = "<br><b>!!! Dikkat !!!</b><br>";
                LinkButton2.Visible = true;
                LinkButton2.Text = "Onayınızı bekleyen " + ao[8].ToString() + " adet GİDEN EVRAK var !";
                lnbsp.Text = "&nbsp;&nbsp;&nbsp;&nbsp;";
            }

            if (Convert.ToInt32(ao[9]) > 0)
            {
                if (latt.Text == "") latt.Text = "<br><b>!!! Dikkat !!!</b><br>";
                LinkButton3.Visible = true;
                LinkButton3.Text = "Onayınızı bekleyen " + ao[9].ToString() + " adet HAVALE EVRAK var !";
            }

            TextBox1.Focus();
        }
    }

    protected void btnVazgec_Click(object sender, EventArgs e)
    {
        Response.Redirect("mmenu.aspx");
    }

    /// <summary>
    /// Looks up the entered target user and shows their details without moving to the confirmation
    /// step.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        // Single quotes become spaces before the name is used as a query parameter.
        TextBox1.Text = TextBox1.Text.Replace('\'', ' ').Trim();

        if (TextBox1.Text == "")
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef kullanıcı adını giriniz";
            return;
        }

        object[] uo = new object[5];
        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            dba.NewParam("@username", TextBox1.Text);
            dba.GetValues("sUsers14", "urid, namesurname, title, sbx, username", ref uo);
        }

        // If GetValues does not return exactly five values, the user is treated as not found.
        if (uo == null || uo.Length != 5)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kullanıcı bilgileri bulunamadı.";
            return;
        }

        TextBox2.Text = uo[1].ToString();
        TextBox3.Text = uo[2].ToString();
        TextBox4.Text = uo[3].ToString();
        TextBox1.Focus();
    }


    /// <summary>
    /// First confirmation step: repeats the lookup, rejects a target that is the source user
    /// itself, and stores the target id in mrid2.
    /// </summary>
    protected void btnTamam_Click(object sender, EventArgs e)
    {
        TextBox1.Text = TextBox1.Text.Replace('\'', ' ').Trim();

        if (TextBox1.Text == "")
        {
            formstatus.Value = "1";
            lblerrr.Text = "Hedef kullanıcı adını giriniz";
            return;
        }

        object[] uo = new object[5];
        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            dba.NewParam("@username", TextBox1.Text);
            dba.GetValues("sUsers14", "urid, namesurname, title, sbx, username", ref uo);
        }

        if (uo == null || uo.Length != 5)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kullanıcı bilgileri bulunamadı.";
            return;
        }
        if (Convert.ToInt32(uo[0]) == mrid)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kaynak ve Hedef Kullanıcı aynı olamaz !";
            return;
        }

        mrid2 = Convert.ToInt32(uo[0]);
        // The exact stored username replaces the typed text in the read-only box shown next.
        TextBox1x.Text = uo[4].ToString();

        TextBox2.Text = uo[1].ToString();
        TextBox3.Text = uo[2].ToString();
        TextBox4.Text = uo[3].ToString();
        // Swaps the form to the second step: entry controls are hidden, and the final button,
        // option checkboxes and password prompt are shown.
        btnTamam.Visible = false;
        LinkButton1.Visible = false;
        TextBox1.Visible = false;
        btnTamam2.Visible = true;
        TextBox1x.Visible = true;
        LinkButton1x.Visible = true;
        CheckBox1.Visible = true;

        this.chkDisableSourceUser.Visible = true;
        this.chkPermsSource2Targer.Visible = true;
        this.chkDeleteAllRelations.Visible = true;

        lblpwd.Text = "Şifrenizi Giriniz (" + uinf.UserName + ")";
        lblpwd.Visible = true;
        lblpwd2.Visible = true;
        lblpwd3.Visible = true;
    }
    protected void btnTamam2_Click(object sender, EventArgs e)
    {
        // Both ids must be set and differ; they are -1 when missing or after a finished handover.
        // CheckBox1 must also be ticked.
        if (mrid > 0 && mrid2 > 0 && mrid2 != mrid)
            if (CheckBox1.Checked)
            {
                nsAlnovia.ExType exT = new nsAlnovia.ExType();
                using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
                {
                    dba.NewParam("@UserID", uinf.UserID);
                    dba.NewParam("@mrid", mrid);
                    dba.NewParam("@mrid2", mrid2);

                    if (!drpDcms.Visible)
                        dba.NewParam("@lckdcs", -1);
                    else
                        dba.NewParam("@lckdcs", Convert.ToInt16(drpDcms.SelectedValue));

                    if (!drpDcmsx.Visible)
                        dba.NewParam("@shr1", -1);
                    else
                        dba.NewParam("@shr1", Convert.ToInt16(drpDcmsx.SelectedValue));

                    if (!drpDcmsy.Visible)
                        dba.NewParam("@shr2", -1);
                    else
                        dba.NewParam("@shr2", Convert.ToInt16(drpDcmsy.SelectedValue));

                    dba.NewParam("@userIP", Request.UserHostAddress);

                    // The text of lblpwd3 is combined with ixfx.usrPass and hashed; only the hash
                    // goes to the procedure.
                    dba.NewParam("@mrid2pwd", ixfx.Str2SHA(lblpwd3.Text + ixfx.usrPass));
                    dba.NewParam("@chkDeleteAllRelations", this.chkDeleteAllRelations.Checked);
                    dba.NewParam("@DisableSourceUser", this.chkDisableSourceUser.Checked);
                    dba.NewParam("@PermsSource2Targer", this.chkPermsSource2Targer.Checked);
                    // Convert.ToInt32 throws if the selected branch value is not numeric.
                    dba.NewParam("@TeslimSubeId", Convert.ToInt32(this.drpTeslimSube.SelectedValue));
                    exT = dba.ExcQuery("uUsers2Users", nsAlnovia.SQLReturnType.Integer01, 1);
                }

                // Result codes: -1 or a call error is a general failure, 0 means the conditions
                // were not met, -2 to -4 name the specific reason, 1 is success, and anything else
                // is reported as unexpected.
                if (!exT.NoError || exT.ReturnVal == -1)
                {
                    // formstatus carries "1" for an error and "2" for success back to the page.
                    formstatus.Value = "1";
                    lblerrr.Text = "Hata oluştu";
                    return;
                }

                if (exT.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız. Şartlar sağlanamadı !";
                    return;
                }
                if (exT.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız. Hedef kullanıcısı Şube yetkilisi konumunda. Öncelikle bu kullanıcı yerine bir devir teslim yapınız. Sonra kaynak kullanıcı devir teslim işlemi için yeni bir kullanıcı açınız !";
                    return;
                }
                if (exT.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız. Kaynak kullanıcı daha tamamlanmamış evrak/evraklar zincirine dahil !";
                    return;
                }                
                if (exT.ReturnVal == -4)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız. Hedef kullanıcı daha tamamlanmamış evrak/evraklar zincirine dahil !";
                    return;
                }
                if (exT.ReturnVal == 1)
                {
                    // If the signed-in user is the target, the session is cleared and they are
                    // sent to logout.
                    if (uinf.UserID == mrid2) //eger girilen kullanici login olmus kisi ise zorla cikartilir
                    {
                        Session["UserInf"] = null;
                        Session.Abandon();
                        Session.RemoveAll();
                        Response.Redirect("logout.aspx");
                    }
                    else
                    {
                        formstatus.Value = "2";
                        lblerrr.Text = "İşlem tamamlandı.";
                        // Resetting both ids to -1 makes any repeat click fail the guard at the
                        // top of this handler.
                        mrid2 = -1;
                        mrid = -1;
                        btnTamam.Visible = false;

                        btnTamam2.Visible = false;
                        btnVazgec.Text = "Ana Sayfa";
                        btnVazgec.Width = 85;
                        return;
                    }
                }
                else
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Beklenmeyen değer döndü !";
                    return;
                }
            }
            else
            {
                formstatus.Value = "1";
                lblerrr.Text = "Şart sağlanamadı !";
            }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Şart sağlanamadı !";
        }

    }
    #endregion

    #region ViewState Variables
    private int mrid
    {
        // Source user id; -1 when none is stored, 0 when the link asks for the branch manager.
        get { return ViewState["mrid"] == null ? -1 : Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }

    private int mrid2
    {
        // Target user id, set only by btnTamam_Click once the target passes its checks.
        get { return ViewState["mrid2"] == null ? -1 : Convert.ToInt32(ViewState["mrid2"]); }
        set { ViewState["mrid2"] = value; }
    }

    private int subeID
    {
        // Branch id from the signed link; 0 when none is stored, which stops the manager lookup.
        get { return ViewState["subeID"] == null ? 0 : Convert.ToInt32(ViewState["subeID"]); }
        set { ViewState["subeID"] = value; }
    }
    #endregion
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        Response.Redirect("evrak_onaylayacaklarim.aspx");
    }
    protected void LinkButton3_Click(object sender, EventArgs e)
    {
        Response.Redirect("evrak_havale_onayla.aspx");
    }
}
