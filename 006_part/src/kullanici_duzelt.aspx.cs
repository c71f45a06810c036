/*
 * Edits one existing user in a Web Forms page. On first load it checks the caller's rights and a
 * hashed query-string token, runs an access call, reads the user's 17 stored columns, and fills
 * the form, the type and branch dropdowns, and both group list boxes. The target user id travels
 * across postbacks in view state through mrid. Every handler sends it to stored procedures
 * together with the signed-in user's id and the client IP. The update handler validates input and
 * saves the basic fields. It then optionally changes type, branch and username, in that order,
 * stopping at the first failure, and re-reads the record. Other handlers toggle editors, delete
 * the user, add or remove group memberships, or redirect to the password reset page with a newly
 * computed token.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsAlnovia;
using fscls;

public partial class kullanici_duzelt : System.Web.UI.Page
{
    /// <summary>
    /// Both fields are assigned in Page_Load on every request, which runs before any click handler,
    /// so handlers can use them without reloading.
    /// </summary>
    UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// The edited user's id is kept in view state so postbacks still know it; it reads as 0 until
    /// Page_Load sets it from the "@" query key on first load.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null) return 0;
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }

    /// <summary>
    /// The user and permission checks sit outside the IsPostBack test, so they guard every postback
    /// handler as well as the first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Response.Redirect with one argument ends the response, so nothing below runs for an
            // unknown session.
            Response.Redirect("ivldusr.aspx");
        }
        // Rights are looked up for the user list page rather than this one, and both the enter and
        // edit flags must be set.
        pp2u = new nsUser.PgScrt().getPagePermissions("kullanicilar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if ((!pp2u.idEnter) || (!pp2u.idEdt)) Response.Redirect("timeout.aspx?@=4");

        lblerrr.Text = "";

        if (!IsPostBack)
        {
            // The query string must have exactly two keys: "@" holds the numeric id and "@@" holds
            // the token checked below.
            string[] qrs = Request.QueryString.AllKeys;
            if (qrs == null || qrs.Length != 2) Response.Redirect("timeout.aspx?@=6");
            try { mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }
            string ss = "";
            try
            {
                ss = Request.QueryString["@@"].ToString();
                if (ss == "") Response.Redirect("timeout.aspx?@=6");
            }
            catch { Response.Redirect("timeout.aspx?@=6"); }
            // The expected token is ixfx.Str2SHA of the id, the session id and a fixed suffix.
            // Because uinf.sesID is part of the input, the expected value changes with the
            // session.
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "2e*") != ss) Response.Redirect("timeout.aspx?@=5");

            // One slot per column named in the GetValues call, in the same order: index 0 is
            // USRType, 7 is username, 9 is TValue, 11 is tcno, 14 and 15 are the validity dates,
            // and 16 is proxyUsr.
            object[] vls = new object[17];

            using (nsAlnovia.gdba oDba = new nsAlnovia.gdba())
            {
                // Runs ipgx with the target id, the viewer's id, this page's name, the client IP
                // and @tbltp 4, before any user data is read.
                oDba.NewParam("@DetailID", mrid, "");
                oDba.NewParam("@usrID", uinf.UserID, "");
                oDba.NewParam("@aciklama", "kullanici_duzelt.aspx", "");
                oDba.NewParam("@userIP", Request.UserHostAddress, "");
                oDba.NewParam("@tbltp", 4, "");
                oDba.ExcQuery("ipgx", nsAlnovia.SQLReturnType.ExecuteNonQuery);

                oDba.ClearParams();
                oDba.NewParam("@urid", mrid, "");
                oDba.GetValues("sUsers12", "USRType,izinliyim,namesurname,title,phone,gsm,mail,username,useron,TValue, usrSbInf, tcno, list_only, digiOn, userExpration, userExprationEnd, proxyUsr", ref vls);
                // A viewer whose UserType is 1 gets the type list from sUserTypes; every other
                // viewer gets sUserTypes2.
                if( uinf.UserType == (short)1)
                    oDba.FillObj(ref drpNewKTuru, "sUserTypes", "Tür seçiniz");
                else
                    oDba.FillObj(ref drpNewKTuru, "sUserTypes2", "Tür seçiniz");
                oDba.FillObj(ref drpNewSube, "sdfTree1", "Şube Seçiniz", false, new nsAlnovia.NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));

                // ListBox1 and ListBox2 are both filled for the target id. Button1 adds the group
                // selected in ListBox1, Button2 removes the one selected in ListBox2, and both
                // handlers refill both lists afterwards.
                oDba.FillObj(ref ListBox1, "sUserGroups6", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                oDba.FillObj(ref ListBox2, "sUserGroups7", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
            }
            if (vls == null || vls.Length != 17) Response.Redirect("timeout.aspx?@=17");
            // A record whose stored USRType is 1 can be opened only by that same user; anyone else
            // is redirected.
            if (Convert.ToInt32(vls[0]) == (int)1  && mrid != uinf.UserID) Response.Redirect("timeout.aspx?@=30");

            if (Convert.ToBoolean(vls[1])) Label2.Text = "İzinli";
            else Label2.Text = "İzinli Değil";

            // DBNull.ToString returns an empty string, so a missing proxyUsr clears the deputy
            // label instead of failing.
            if (vls[16].ToString() != "")
             Label2x.Text = " >> Vekili: " + vls[16].ToString();
            else
             Label2x.Text = "";

            // LinkButton1 shows the stored type text and LinkButton2 the branch text. Clicking
            // either one reveals its dropdown for a change.
            LinkButton1.Text = vls[9].ToString();
            TextBox1.Text = vls[2].ToString();
            TextBox2.Text = vls[3].ToString();            
            TextBox3.Text = vls[4].ToString();
            TextBox4.Text = vls[5].ToString();
            TextBox5.Text = vls[6].ToString();
            // TextBox6 holds the current username. TextBox7, the new-name box, is not filled here;
            // TextBox6_Click fills it.
            TextBox6.Text = vls[7].ToString();
            
            TextBox8.Text = vls[11].ToString();
            LinkButton2.Text = vls[10].ToString();
            chklist.Checked = Convert.ToBoolean( vls[12]);
            chkDigitalSignature.Checked = Convert.ToBoolean(vls[13]);
            if (Convert.ToBoolean(vls[8])) Label1.Text = "Kullanıcı Aktif";
            else Label1.Text = "Kullanıcı Kapalı";

            // Both dates must be present for either one to be shown. If one is missing, both boxes
            // are emptied.
            if ( vls[14] == DBNull.Value ||  vls[15] == DBNull.Value )
            {
                 TextBox3x.Text = "";
                 TextBox4x.Text = "";
            }
            else
            {
                TextBox3x.Text = Convert.ToDateTime(vls[14]).ToString("dd.MM.yyyy");
                TextBox4x.Text = Convert.ToDateTime(vls[15]).ToString("dd.MM.yyyy");
            }

            string ptrnYtk = @"privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
            // The branch-link page gets its own token, built the same way as this page's check but
            // with a different suffix. btnReset_Click builds a third one.
            string adr = "kullanici2Sube.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "*[r#_t9?x.");
           
            // The script opens a dialog 530 wide, with a height computed from the user agent, on
            // the address above. The trailing return false stops the browser from posting back.
            btnUsr2Sb.OnClientClick = string.Format(ptrnYtk, "Şube Bağıntıları",530, nsStcCls.StcCls.calculateHeight(Request.UserAgent, 315,false), adr,"");

        }
    }
    /// <summary>
    /// Validates and saves the edited fields. It then applies the optional type, branch and
    /// username changes one after another and refreshes the form from the database. Any failure
    /// shows a message, sets formstatus to "1" and stops.
    /// </summary>
    protected void btnguncelle_Click(object sender, EventArgs e)
    {
        long value = 0;
        object[] vls=new object[17];
        string errMsg = string.Empty;
        lblerrr.Text = "";
        // Name and title lose quotes, commas and semicolons entirely, while the other boxes only
        // turn quotes into spaces: "O'Neil, Jr" becomes "ONeil Jr". The cleaned text is written
        // back so the user sees it.
        TextBox1.Text = TextBox1.Text.Replace("'", "").Replace(",", "").Replace(";", "").Trim();
        TextBox2.Text = TextBox2.Text.Replace("'", "").Replace(",", "").Replace(";", "").Trim();
        TextBox3.Text = TextBox3.Text.Replace('\'', ' ').Trim();
        TextBox4.Text = TextBox4.Text.Replace('\'', ' ').Trim();
        TextBox5.Text = TextBox5.Text.Replace('\'', ' ').Trim();
        TextBox6.Text = TextBox6.Text.Replace('\'', ' ').Trim();
        // An empty or "0" number skips the check, and @tcno is sent as 0. A non-numeric entry
        // leaves value at 0, length 1, and is rejected. "01234567890" parses to 1234567890, which
        // has 10 digits and is also rejected.
        if (TextBox8.Text != "" && TextBox8.Text != "0")
        {
            Int64.TryParse(TextBox8.Text, out value);
            if (value.ToString().Length != 11) errMsg += "T.C. No Geçersiz<br>";
        }

        if (TextBox1.Text == string.Empty) errMsg += "Ad Soyad belirtiniz<br>";
        if (TextBox2.Text == string.Empty) errMsg += "Kullanıcı ünvanı belirtiniz<br>";        
        // An empty username adds both this message and the minimum-length one below.
        if (TextBox6.Text == string.Empty) errMsg += "Kullanıcı adı belirtiniz<br>";
        if (TextBox6.Text.Length < 4) errMsg += "Kullanıcı adı en az 4 karakter olmalı<br>";
        // The new name is checked only when its box is shown. The rename step further down uses a
        // separate trimmed length test of more than 2.
        if (TextBox7.Visible && TextBox7.Text != "" && TextBox7.Text.Length < 4) errMsg += "Yeni Kullanıcı adı en az 4 karakter olmalı<br>";
        // The GSM length must be exactly 11 characters; the characters themselves are not checked
        // here.
        if (TextBox4.Text != string.Empty && TextBox4.Text.Length != 11) errMsg += "GSM no 11 karakter olmalı<br>";
        if (TextBox5.Text != "" && (!nsStcCls.StcCls.isMatch1(TextBox5.Text))) errMsg += "E-Posta adresi geçersiz<br>";

        // If only a start date is given, the end becomes 31.12.2099. If only an end date is given,
        // the start copies it. So both dates are set or both are empty before parsing.
        if (TextBox3x.Text != "" && TextBox4x.Text == "")
            TextBox4x.Text = "31.12.2099";
        else if (TextBox3x.Text == "" && TextBox4x.Text != "")
            TextBox3x.Text = TextBox4x.Text;
        if (TextBox3x.Text != "" && TextBox4x.Text != "")
        {
            try
            {
                // Convert.ToDateTime parses with the thread's current culture, so whether
                // dd.MM.yyyy text parses depends on it.
                Convert.ToDateTime(TextBox3x.Text);
                Convert.ToDateTime(TextBox4x.Text);
            }
            catch { errMsg += "*Geçerlilik tarihi geçersiz<br>"; }
        }

        // formstatus carries a status code back to the page: "1" after an error here, and "2"
        // after a successful branch change below.
        if (errMsg != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = errMsg;
            return;
        }

        using (gdba oDba = new gdba())
        {
            oDba.NewParam("@urid", mrid, "");
            oDba.NewParam("@urid2", uinf.UserID, "");
            oDba.NewParam("@namesurname", TextBox1.Text, "");
            oDba.NewParam("@tcno", value, "");
            oDba.NewParam("@title", TextBox2.Text, "");
            oDba.NewParam("@phone", TextBox3.Text, "");
            oDba.NewParam("@gsm", TextBox4.Text, "");
            oDba.NewParam("@mail", TextBox5.Text, "");
            oDba.NewParam("@list_only", chklist.Checked, "");
            oDba.NewParam("@digiOn", chkDigitalSignature.Checked, "");
            oDba.NewParam("@userIP", Request.UserHostAddress, "");

            // The date parameters are added only when both boxes are filled; otherwise uUsers4 is
            // called without them.
            if (TextBox3x.Text != "" && TextBox4x.Text != "")
            {
                oDba.NewParam("@userExpration", Convert.ToDateTime(TextBox3x.Text), "");
                oDba.NewParam("@userExprationEnd", Convert.ToDateTime(TextBox4x.Text), "");
            }

            // uUsers4 return codes: -2 means the T.C. number is already defined, and 1 means
            // success. Any other value is reported as record not found.
            ExType retV = oDba.ExcQuery("uUsers4", SQLReturnType.ExecuteNonQuery);

            if (!retV.NoError)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt başarısız!";
                oDba.Dispose();
                return;
            }
            if (retV.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "T.C. No Tanımlı !";
                oDba.Dispose();
                return;
            }
            if (retV.ReturnVal != 1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt bulunamadı!";
                oDba.Dispose();
                return;
            }

            errMsg = "";

            // The type change runs only while the dropdown is shown through LinkButton1 and holds
            // a value other than -1. A return of 1 updates the link text and hides the dropdown. A
            // value other than -1, -2 or 1 passes without a message.
            if (drpNewKTuru.Visible && drpNewKTuru.SelectedValue != "-1")
            {
                oDba.ClearParams();
                oDba.NewParam("@urid", mrid, "");
                oDba.NewParam("@urid2", uinf.UserID, "");
                oDba.NewParam("@usrtpID", Convert.ToInt16(drpNewKTuru.SelectedValue), "");
                oDba.NewParam("@userIP", Request.UserHostAddress, "");
                retV = oDba.ExcQuery("uUserTypes", SQLReturnType.ExecuteNonQuery);
                if (!retV.NoError || retV.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız!";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yetkiniz yetersiz!";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == 1)
                {
                    LinkButton1.Text = drpNewKTuru.SelectedItem.Text;
                    drpNewKTuru.Visible = false;
                }
            }


            // Branch changes follow the same pattern as type changes. On success, formstatus
            // becomes "2" and the message asks for unit and approver assignments to be redone.
            // That message stays unless the rename step below fails.
            if (drpNewSube.Visible && drpNewSube.SelectedValue != "-1")
            {
                oDba.ClearParams();
                oDba.NewParam("@urid", mrid, "");
                oDba.NewParam("@urid2", uinf.UserID, "");
                oDba.NewParam("@usrsbID", Convert.ToInt32(drpNewSube.SelectedValue), "");
                oDba.NewParam("@userIP", Request.UserHostAddress, "");
                retV = oDba.ExcQuery("uUserSb", SQLReturnType.ExecuteNonQuery);
                if (!retV.NoError || retV.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız!";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yetkiniz yetersiz!";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == 1)
                {
                    LinkButton2.Text = drpNewSube.SelectedItem.Text;
                    drpNewSube.Visible = false;
                    formstatus.Value = "2"; //onaycıları eklemek için knt tipini yollama
                    lblerrr.Text = "Şube değiştirildi. Birim ve Onaycı atamalarını yeniden yapınız !!! ";
                }
            }

            

            // The rename runs only while TextBox7 is shown, differs from the current name and is
            // longer than 2 characters after trimming. The old name, new name and both user ids go
            // to uUsers8.
            if (TextBox7.Visible && TextBox7.Text != TextBox6.Text && TextBox7.Text.Trim().Length > 2)
            {
                oDba.ClearParams();
                oDba.NewParam("@ousername", TextBox6.Text , "");
                oDba.NewParam("@nusername", TextBox7.Text.Trim(), "");
                oDba.NewParam("@urid", mrid, "");
                oDba.NewParam("@urid2", uinf.UserID, "");
                oDba.NewParam("@userIP", Request.UserHostAddress, "");
                retV = oDba.ExcQuery("uUsers8", SQLReturnType.ExecuteNonQuery);
                if (!retV.NoError || retV.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız!";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yetkiniz yetersiz !";
                    oDba.Dispose();
                    return;
                }
                // uUsers8 codes: -1 failure, -2 insufficient rights, -3 name already in use, -4
                // inconsistent data, -5 invalid length, and 1 success, which copies the new name
                // into TextBox6.
                if (retV.ReturnVal == -4)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Bilgiler tutarsız !";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanıcı adı tanımlı !";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == -5)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kullanıcı adı uzunluğu geçersiz (minimum 3 karakter) !";
                    oDba.Dispose();
                    return;
                }
                if (retV.ReturnVal == 1)
                {
                    TextBox6.Text = TextBox7.Text.Trim();  
                    TextBox7.Visible = false;
                }
            }
            // The record is re-read so the boxes show what the database stored. The type and
            // branch links, TextBox6 and the status labels are not refreshed from this read.
            oDba.ClearParams();
            oDba.NewParam("@urid", mrid, "");
            oDba.GetValues("sUsers12", "USRType,izinliyim,namesurname,title,phone,gsm,mail,username,useron,TValue, usrSbInf, tcno, list_only, digiOn, userExpration, userExprationEnd, proxyUsr", ref vls);
            if (vls == null || vls.Length != 17)
            {
                oDba.Dispose();
                Response.Redirect("timeout.aspx?@=17");
            }

            TextBox1.Text = vls[2].ToString();
            TextBox2.Text = vls[3].ToString();
            TextBox3.Text = vls[4].ToString();
            TextBox4.Text = vls[5].ToString();
            TextBox5.Text = vls[6].ToString();
            TextBox8.Text = vls[11].ToString();
            chklist.Checked = Convert.ToBoolean(vls[12]);
            chkDigitalSignature.Checked = Convert.ToBoolean(vls[13]);
            if (vls[14] == DBNull.Value || vls[15] == DBNull.Value)
            {
                TextBox3x.Text = "";
                TextBox4x.Text = "";
            }
            else
            {
                TextBox3x.Text = Convert.ToDateTime(vls[14]).ToString("dd.MM.yyyy");
                TextBox4x.Text = Convert.ToDateTime(vls[15]).ToString("dd.MM.yyyy");
            }

            oDba.Dispose();
        }
    }
    /// <summary>
    /// Visibility is kept in view state, so the dropdown stays open across postbacks until clicked
    /// again or hidden after a successful change.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        drpNewKTuru.Visible = !drpNewKTuru.Visible;
    }

    protected void btnReset_Click(object sender, EventArgs e)
    {
        // The reset page receives the id and a token computed the same way as the other page
        // links, but with its own suffix.
        Response.Redirect("kullanici_parola_sifirla.aspx?@=" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "p_R1*"));
    }
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        drpNewSube.Visible = !drpNewSube.Visible;
    }
    /// <summary>
    /// Showing the new-name box fills it with the current name. Hiding it clears the box, so the
    /// update handler skips the rename.
    /// </summary>
    protected void TextBox6_Click(object sender, EventArgs e)
    {
        TextBox7.Visible = !TextBox7.Visible;
        if (TextBox7.Visible)
        {
            TextBox7.Text = TextBox6.Text;
            TextBox7.Focus();
        }
        else
        {
            TextBox7.Text = "";
        }
}
    /// <summary>
    /// Sends the target id, the viewer's id, the viewer's sb_ID and the IP to dusers2. A return of
    /// 0 goes back to the user list. -1, -2 and -3 have their own messages, and any other value is
    /// reported as related data blocking the delete.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        using (gdba oDba = new gdba())
        {
            oDba.NewParam("@id", mrid, "");
            oDba.NewParam("@DeletedUsrId", uinf.UserID, "");
            oDba.NewParam("@sb_ID", uinf.sb_ID, "");
            oDba.NewParam("@userIP", Request.UserHostAddress, "");
            ExType retV = oDba.ExcQuery("dusers2", SQLReturnType.ExecuteNonQuery);

            if (!retV.NoError || retV.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız!";
                oDba.Dispose();
                return;
            }
            if (retV.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kullanıcı kaydına erişilemedi !";
                oDba.Dispose();
                return;
            }
            if (retV.ReturnVal == -3)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kendi kendinizi silemezsiniz !";
                oDba.Dispose();
                return;
            }
            if (retV.ReturnVal == 0)
            {
                oDba.Dispose();
                // The redirect ends the response, so the related-data message below is not shown
                // after a successful delete.
                Response.Redirect("kullanicilar.aspx");
            }
            formstatus.Value = "1";
            lblerrr.Text = "bağıntılı veriler var. Silme işlemi başarısız !";
            oDba.Dispose();
        }
    }
    /// <summary>
    /// Runs only when ListBox1 has a real selection, meaning an index above -1 and a value other
    /// than -1. Both lists are refilled unless the call errors or returns -1.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (ListBox1.Items.Count > 0 && ListBox1.SelectedValue != "-1" && ListBox1.SelectedIndex>-1)
        {
            using (gdba oDba = new gdba())
            {
                oDba.NewParam("@grpId", Convert.ToInt32(ListBox1.SelectedValue), "");
                oDba.NewParam("@usrId", mrid, "");
                oDba.NewParam("@urid2", uinf.UserID, "");
                oDba.NewParam("@userIP", Request.UserHostAddress, "");
                ExType retV = oDba.ExcQuery("iUser2UserGroups", SQLReturnType.ExecuteNonQuery);

                if (!retV.NoError || retV.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız!";
                    oDba.Dispose();
                    return;
                }
                oDba.FillObj(ref ListBox1, "sUserGroups6", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                oDba.FillObj(ref ListBox2, "sUserGroups7", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));

            }
        }
    }
    /// <summary>
    /// Mirrors Button1_Click, but removes the membership selected in ListBox2 through
    /// dUser2UserGroups, then refills both lists.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        if (ListBox2.Items.Count > 0 && ListBox2.SelectedValue != "-1" && ListBox2.SelectedIndex > -1)
        {
            using (gdba oDba = new gdba())
            {
                oDba.NewParam("@grpId", Convert.ToInt32(ListBox2.SelectedValue), "");
                oDba.NewParam("@usrId", mrid, "");
                oDba.NewParam("@urid2", uinf.UserID, "");
                oDba.NewParam("@userIP", Request.UserHostAddress, "");
                ExType retV = oDba.ExcQuery("dUser2UserGroups", SQLReturnType.ExecuteNonQuery);

                if (!retV.NoError || retV.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız!";
                    oDba.Dispose();
                    return;
                }
                oDba.FillObj(ref ListBox1, "sUserGroups6", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));
                oDba.FillObj(ref ListBox2, "sUserGroups7", "", false, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, mrid));

            }
        }
    }
    protected void btnUsr2Sb_Click(object sender, EventArgs e)
    {

    }
}
