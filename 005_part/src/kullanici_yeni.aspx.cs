/*
 * Creates a new user account from a web form, then lets the operator open follow-up pages for that
 * user. Page_Load runs on every request: it loads the current user and the insert permission, and
 * it fills the lists on the first load only. btnguncelle_Click validates the form, gets a
 * reference id, stores it in mrid, inserts the user, adds document view rights for each chosen
 * document type, and then shows the temporary password or sends it by SMS. The redirect buttons
 * read mrid back from ViewState, so they work only after a successful save. Other handlers move
 * document types between ListBox1 and ListBox2, create place groups and reload branch-dependent
 * lists.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Security.Cryptography;
using nsStcCls;
using fscls;
using sendSms;

public partial class kullanici_yeni : System.Web.UI.Page
{

    /// <summary>
    /// Set in Page_Load on every request, so every click handler can read the session id and user
    /// type.
    /// </summary>
    nsUser.UserInf uinf;
    nsUser.PgScrt pg;
    /// <summary>
    /// Permission flags for the "kullanicilar.aspx" entry. btnana_Click checks idIns again from
    /// these flags.
    /// </summary>
    nsTmpTbl.PagePermission2User pp2u;
    /// <summary>
    /// Kept in ViewState so the new user's id survives postbacks; it reads as 0 until a reference
    /// id has been fetched, and btnparola_Click sets it back to 0.
    /// </summary>
    private int mrid
    {
        get
        {
            if (this.ViewState["mrid"] == null)
                return 0;

            return Convert.ToInt32(this.ViewState["mrid"]);
        }
        set
        {
            this.ViewState["mrid"] = value;
        }

    }

    /// <summary>
    /// Reads four bytes from the cryptographic generator as an unsigned int and maps it into
    /// [minValue, maxValue) by modulo. Example: 9999 and 99999 give a range of 90000, so val %
    /// 90000 is 0..89999 and the result is 9999..99998. maxValue must be greater than minValue,
    /// because equal values make the modulus zero.
    /// </summary>
    private static int secureNext(int minValue, int maxValue)
    {
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            byte[] buf = new byte[4];
            rng.GetBytes(buf);
            uint val = BitConverter.ToUInt32(buf, 0);
            return minValue + (int)(val % (uint)(maxValue - minValue));
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        pg = new nsUser.PgScrt();
        // Rights are looked up under the user list page, and both entering and inserting are
        // required to stay on this page.
        pp2u = pg.getPagePermissions("kullanicilar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        // Lists are filled only on the first request; on postbacks their items come back from view
        // state.
        if (!IsPostBack)
        {
            using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
            {
                // Users of type 1 get the sUserTypes list, and everyone else gets sUserTypes2.
                if (uinf.UserType == 1)
                    gd.FillObj<DropDownList>(ref DropDownList1, "sUserTypes", "Tür seçiniz",false);

                else
                    gd.FillObj<DropDownList>(ref DropDownList1, "sUserTypes2", "Tür seçiniz",false);

                gd.FillObj<ListBox>(ref ListBox1, "sEvrakTurleri", "",false);

            }

            TextBox1.Focus();
        }
        // Cleared on every request, so an error message is shown only in the response that set it.
        lblerrr.Text = "";
    }



    protected void btnguncelle_Click(object sender, EventArgs e)
    {
        long tcno = 0;
        int grupId = -1;
        
        string ygruplari = "";

        // Apostrophes become spaces. In name, title and username, commas and semicolons are also
        // removed, so "O'Neil, A" becomes "O Neil A". Phone, GSM and mail lose apostrophes only.
        TextBox1.Text = TextBox1.Text.Replace('\'', ' ').Replace(",", "").Replace(";", "").Trim();
        TextBox2.Text = TextBox2.Text.Replace('\'', ' ').Replace(",", "").Replace(";", "").Trim();
        TextBox3.Text = TextBox3.Text.Replace('\'', ' ').Trim();
        TextBox4.Text = TextBox4.Text.Replace('\'', ' ').Trim();
        TextBox5.Text = TextBox5.Text.Replace('\'', ' ').Trim();
        TextBox6.Text = TextBox6.Text.Replace('\'', ' ').Replace(",", "").Replace(";", "").Trim();


        // Every failed check adds its message with a <br>, so the user sees all problems at once.
        // Nothing reaches the database unless this stays empty.
        string hata = string.Empty;

        int usertyp = 0;
        if (!Int32.TryParse(DropDownList1.SelectedValue, out usertyp))
        {
            hata += "Geçersiz kullanıcı türü<br>";
        }

        // The group is checked only when drpGruplar has real entries and a non -1 choice.
        // Otherwise grupId stays -1, and the group parameters are skipped later.
        if (drpGruplar.Items.Count > 1 && drpGruplar.SelectedValue != "-1" && !Int32.TryParse(drpGruplar.SelectedValue, out grupId))
        {
            hata += "Grup geçersiz<br>";
        }

        if (TextBox7.Text != "")
        {
            // A failed parse leaves 0, whose text "0" fails the length test. A leading zero is
            // also lost: "01234567890" parses to a 10-digit number and is rejected.
            Int64.TryParse(TextBox7.Text, out tcno);
            if (tcno.ToString().Length != 11)
            {
                hata += "T.C. No Geçersiz<br>";
            }
        }



        // getHashID returns -1 when the hidden branch value does not resolve for this session.
        if (nsStcCls.StcCls.getHashID(idSube01.Value, uinf.sesID) == -1)
        {
            hata += "Şube seçiniz<br>";
        }


        // A value of 0 means the type did not parse. Type 1 can be created only by a user whose
        // own type is 1 or lower.
        if (usertyp == 0 || (usertyp == 1 && uinf.UserType > 1))
        {
            hata += "Seçtiğiniz kullanıcı türünde kullanıcı oluşturamazsınız<br>";
        }


        if (TextBox1.Text == string.Empty)
        {
            hata += "Ad Soyad belirtiniz<br>";
        }

        if (TextBox2.Text == string.Empty)
        {
            hata += "Ünvan belirtiniz<br>";
        }


        if (TextBox6.Text == string.Empty)
        {
            hata += "Kullanıcı adı belirtiniz<br>";
        }


        if (DropDownList1.SelectedValue == "-1")
        {
            hata += "Kullanıcı türü seçiniz<br>";
        }



        // An empty username triggers both this message and the one above.
        if (TextBox6.Text.Length < 4)
        {
            hata += "Kullanıcı adı en az 4 karakter olmalı<br>";
        }


        // Only the length is checked, so any 11 characters pass.
        if (TextBox4.Text != string.Empty && TextBox4.Text.Length != 11)
        {
            hata += "GSM no 11 karakter olmalı<br>";
        }


        if (TextBox5.Text != "" && !StcCls.isMatch1(TextBox5.Text))
        {
            hata += "E-Posta adresi geçersiz<br>";
        }


        if (permsIds.SelectedValue == "-1" || !StcCls.checkInt(permsIds.SelectedValue))
        {
            hata += "Varsayılan Yetki Şablonu seçimi yapınız<br>";
        }


        // Builds a comma-separated list with a trailing comma; selecting groups 3 and 7 gives
        // "3,7,". Values that are not integers are skipped by the empty catch, and so are -1
        // placeholders.
        if (CheckBoxList1.Items.Count > 0)
        {
            for (int i = 0; i < CheckBoxList1.Items.Count; i++)
            {
                if (CheckBoxList1.Items[i].Selected && CheckBoxList1.Items[i].Value != "-1")
                {
                    try
                    {
                        Convert.ToInt32(CheckBoxList1.Items[i].Value);
                        ygruplari += CheckBoxList1.Items[i].Value + ",";
                    }
                    catch
                    { }
                }
            }
        }

        if (ygruplari.Trim() == "")
        {
            hata += "En az bir kullanıcı grubu seçiniz<br>";
        }


        // If only one validity date is given, it is copied into the other, so both boxes are
        // either filled or empty from here on.
        if (TextBox3x.Text != "" && TextBox4x.Text == "")
        {
            TextBox4x.Text = TextBox3x.Text;
        }
        else if (TextBox3x.Text == "" && TextBox4x.Text != "")
        {
            TextBox3x.Text = TextBox4x.Text;
        }

        if (TextBox3x.Text != "" && TextBox4x.Text != "")
        {
            // Only checks that both dates parse; their order is not compared.
            try
            {
                DateTime dt = Convert.ToDateTime(TextBox3x.Text);
                DateTime dt2 = Convert.ToDateTime(TextBox4x.Text);
            }
            catch
            {
                hata += "*Geçerlilik tarihi geçersiz<br>";
            }
        }

        if (hata != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = hata;
            return;
        }

        // Not in a using block, so each return path below disposes it by hand.
        nsAlnovia.gdba drp = new nsAlnovia.gdba();

        // A scalar from getRef_Users becomes the new user's id. An error or -1 stops the save
        // before any insert.
        nsAlnovia.ExType r = drp.ExcQuery("getRef_Users", nsAlnovia.SQLReturnType.Scalar);

        if (r.NoError == false || r.ReturnVal == -1)
        {
            formstatus.Value = "1";
            drp.Dispose();
            lblerrr.Text = "Referans numarası alınamadı!";
            return;
        }
        // Stored before the insert so the document rights loop and the redirect buttons use the
        // same id.
        mrid = r.ReturnVal;

        // The temporary password is a 4- or 5-digit number. Only its Str2SHA hash, taken together
        // with ixfx.usrPass, is sent as @userpassword; the plain value is shown or sent by SMS
        // below.
        string newp = secureNext(9999, 99999).ToString();
        drp.NewParam("@urid", r.ReturnVal);

        drp.NewParam("@urid2", uinf.UserID);

        drp.NewParam("@sb_ID", StcCls.getHashID(idSube01.Value, uinf.sesID));
        drp.NewParam("@USRType", Convert.ToInt32(DropDownList1.SelectedValue));
        drp.NewParam("@namesurname", TextBox1.Text);
        drp.NewParam("@tcno", tcno);
        drp.NewParam("@title", TextBox2.Text);
        drp.NewParam("@phone", TextBox3.Text);
        drp.NewParam("@gsm", TextBox4.Text);
        drp.NewParam("@mail", TextBox5.Text);
        drp.NewParam("@username", TextBox6.Text);
        drp.NewParam("@userpassword", ixfx.Str2SHA(newp + ixfx.usrPass));
        drp.NewParam("@useron", CheckBox6.Checked);
        drp.NewParam("@userIP", Request.UserHostAddress);
        // The group and the notification flags are sent only when a place group was chosen. Each
        // flag also needs its address or number to be filled in.
        if (grupId != -1)
        {
            drp.NewParam("@grpId", grupId);
            if (TextBox5.Text != "" && chkeposta.Checked)
                drp.NewParam("@sndEml", true);
            if (TextBox4.Text != "" && chksms.Checked)
                drp.NewParam("@sndSms", true);
        }

        drp.NewParam("@permsId", Convert.ToInt32(permsIds.SelectedValue));
        drp.NewParam("@usrGrpIds", ygruplari);

        drp.NewParam("@list_only", chklist.Checked);

        drp.NewParam("@digiOn", chkDigitalSignature.Checked);

        // After the copy step above, the validity dates are either both present or both absent.
        if (TextBox3x.Text != "" && TextBox4x.Text != "")
        {
            drp.NewParam("@userExpration", Convert.ToDateTime(TextBox3x.Text));
            drp.NewParam("@userExprationEnd", Convert.ToDateTime(TextBox4x.Text));
        }

        // iUsers returns 0 on success; any other value is treated as a record that already exists.
        r = drp.ExcQuery("iUsers", nsAlnovia.SQLReturnType.Scalar);
        if (r.NoError == false)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt başarısız!";
            drp.Dispose();
            return;
        }

        if (r.ReturnVal != 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt tanımlı!";
            drp.Dispose();
            return;
        }


        // For each document type in ListBox2, four iDocViewPerms calls are made with @geevr 0, 1,
        // 3 and 2. The parameters are cleared before each call because the same drp is reused. The
        // results of these calls are not checked.
        if (ListBox2.Items.Count > 0)
        {
            for (int h = 0; h < ListBox2.Items.Count; h++)
            {
                //k.0 default 1 gorsun, 2 amir, 3 destek 

                drp.ClearParams();
                // evraksahibi 
                drp.NewParam("@urid", mrid);


                drp.NewParam("@doctp", Convert.ToInt16(ListBox2.Items[h].Value));


                // @topicvw is added only when drpCondom is "2"; otherwise the parameter is left
                // out.
                if (drpCondom.SelectedValue == "2") // konu bazinda yetki verilecekse
                    drp.NewParam("@topicvw", true);

                drp.NewParam("@geevr", 0); // 0 olusturan
                drp.ExcQuery("iDocViewPerms", nsAlnovia.SQLReturnType.Scalar);


                drp.ClearParams();

                drp.NewParam("@urid", mrid);

                drp.NewParam("@doctp", Convert.ToInt16(ListBox2.Items[h].Value));

                if (drpCondom.SelectedValue == "2") // konu bazinda yetki verilecekse
                    drp.NewParam("@topicvw", true);

                drp.NewParam("@geevr", 1); // 1 gorsun
                drp.ExcQuery("iDocViewPerms", nsAlnovia.SQLReturnType.Scalar);


                drp.ClearParams();
                drp.NewParam("@urid", mrid);

                drp.NewParam("@doctp", Convert.ToInt16(ListBox2.Items[h].Value));

                if (drpCondom.SelectedValue == "2") // konu bazinda yetki verilecekse
                    drp.NewParam("@topicvw", true);

                drp.NewParam("@geevr", 3); // 3 destek
                drp.ExcQuery("iDocViewPerms", nsAlnovia.SQLReturnType.Scalar);



                drp.ClearParams();

                drp.NewParam("@urid", mrid);

                drp.NewParam("@doctp", Convert.ToInt16(ListBox2.Items[h].Value));

                if (drpCondom.SelectedValue == "2") // konu bazinda yetki verilecekse
                    drp.NewParam("@topicvw", true);

                drp.NewParam("@geevr", 2); // 2 amir
                drp.ExcQuery("iDocViewPerms", nsAlnovia.SQLReturnType.Scalar);

            }
        }



        // The SMS path depends on CheckBox4 and a GSM number, separately from the chksms flag
        // passed to iUsers.
        if (CheckBox4.Checked && TextBox4.Text != string.Empty)
        {
            object[] sms = new object[7];
            drp.ClearParams();
            drp.NewParam("@usrid", mrid);
            // Values come back in the order of the column list: index 4 is the template, 5 is the
            // on/off flag, and 6 is the originator.
            drp.GetValues("sSmsEmailCnf2", "Smsusername, Smsuserpwd, Smspostadress, Smsminamount, Smstemplate2, SendSmsOn2, Orginator", ref sms, nsAlnovia.SQLObjectType.StoredProcedure);
            if (sms == null || sms.Length != 7)
            {
                formstatus.Value = "1";
                lblerrr.Text = "SMS ayarları okunamadı ! Kullanıcının geçici parolası: " + newp;
            }
            else if (!Convert.ToBoolean(sms[5]))
            {
                formstatus.Value = "1";
                lblerrr.Text = "SMS gönderi sistemi kapalı ! Kullanıcının geçici parolası: " + newp;

            }
            else
            {
                string smsresp = string.Empty;
                string smstemplate = sms[4].ToString();
                // %adisoyadi is replaced with the name and %yenisifre with the temporary password.
                smstemplate = smstemplate.Replace("%adisoyadi", TextBox1.Text).Replace("%yenisifre", newp.ToString());
                smsresp = smsFnc.sndSMS(TextBox4.Text, smstemplate,
                                        sms[0].ToString(), sms[1].ToString(),
                                        sms[2].ToString(), sms[6].ToString());

                // An empty response, or one containing '#', counts as a failed send; any other
                // response is shown as the SMS id.
                if (smsresp == string.Empty || smsresp.IndexOf('#') > -1)
                {
                    formstatus.Value = "2";
                    lblerrr.Text = "Geçici parola SMS olarak gönderilemedi ! Kullanıcının geçici parolası: " + newp;
                }
                else
                {
                    formstatus.Value = "2";
                    lblerrr.Text = "Kullanıcı kaydı yapıldı ve Parola SMS olarak gönderildi. SMS ID: " + smsresp;
                }
            }
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kullanıcı kaydı yapıldı. Kullanıcının geçici parolası: " + newp;

        }
        // After a save, the save button is disabled and the follow-up buttons that need mrid are
        // shown.
        drp.Dispose();
        btnguncelle.Enabled = false;
        btnbirim.Visible = true;
        btnyetki.Visible = true;
        btnkonuperms.Visible = true;

    }



    /// <summary>
    /// Prepares the form for another user: mrid goes back to 0 and the text boxes are cleared.
    /// Lists, dates and checkboxes other than CheckBox4 keep their values.
    /// </summary>
    protected void btnparola_Click(object sender, EventArgs e)
    {
        mrid = 0;
        TextBox1.Text = "";
        TextBox2.Text = "";
        TextBox3.Text = "";
        TextBox4.Text = "";
        TextBox5.Text = "";
        TextBox6.Text = "";
        CheckBox4.Checked = false;
        TextBox1.Focus();
        btnguncelle.Enabled = true;
        btnbirim.Visible = false;
        btnyetki.Visible = false;
        btnkonuperms.Visible = false;
    }

    protected void btnyetki_Click(object sender, EventArgs e)
    {
        // The query carries mrid and a Str2SHA of mrid, the session id and a suffix. Each target
        // page uses its own suffix.
        Response.Redirect("pp2user.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "p2P_?"));
    }
    protected void btnbirim_Click(object sender, EventArgs e)
    {
        Response.Redirect("kullanici2birim.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "u2U?"));
    }


    // KULLANICIYA KONU BAZINDA IZINLER
    protected void btnkonuperms_Click(object sender, EventArgs e)
    {
        Response.Redirect("topicperms.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "T*9p?"));
    }





    /// <summary>
    /// Empties the chosen document types.
    /// </summary>
    protected void ImageButton2_Click(object sender, ImageClickEventArgs e)
    {
        ListBox2.Items.Clear();
    }

    /// <summary>
    /// Removes only the selected document type, if one is selected.
    /// </summary>
    protected void ImageButton4_Click(object sender, ImageClickEventArgs e)
    {
        if (ListBox2.SelectedIndex != -1)
            ListBox2.Items.RemoveAt(ListBox2.SelectedIndex);
    }

    /// <summary>
    /// Replaces the chosen list with every available document type.
    /// </summary>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        ListBox2.Items.Clear();
        for (int i = 0; i < ListBox1.Items.Count; i++)
        {
            ListBox2.Items.Add(ListBox1.Items[i]);
        }
    }

    /// <summary>
    /// Adds the selected type only if its value is not already in ListBox2, so duplicates never
    /// appear.
    /// </summary>
    protected void ImageButton3_Click(object sender, ImageClickEventArgs e)
    {
        if (ListBox1.SelectedIndex != -1)
        {
            if (ListBox2.Items.Count == 0)
            {
                ListBox2.Items.Add(new ListItem(ListBox1.SelectedItem.Text, ListBox1.SelectedItem.Value));
            }
            else
            {
                bool found = false;
                for (int i = 0; i < ListBox2.Items.Count; i++)
                {
                    if (ListBox2.Items[i].Value == ListBox1.SelectedItem.Value)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    ListBox2.Items.Add(new ListItem(ListBox1.SelectedItem.Text, ListBox1.SelectedItem.Value));

            }
        }

    }

    // YER GRUBU OLUSTUR
    protected void btnana_Click(object sender, EventArgs e)
    {
        // Errors are collected the same way as in btnguncelle_Click. All apostrophes are removed
        // from the group name.
        string hdt = string.Empty;

        int sb_id = StcCls.getHashID(idSube01.Value, uinf.sesID);
        txt2x.Text = txt2x.Text.Trim().Replace("'", "").Trim();


        if (sb_id == -1)
        {
            hdt += "Şube belirtiniz<br>";
        }

        if (txt2x.Text == string.Empty)
        {
            hdt += "Grup adı belirtiniz<br>";
        }

        if (!pp2u.idIns)
        {
            hdt += "Yetkiniz yok<br>";
        }

        if (hdt != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = hdt;
            return;
        }

        nsAlnovia.ExType ex;
        using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
        {
            gd.NewParam("@sb_id", sb_id);
            gd.NewParam("@grupadi", txt2x.Text);
            ex = gd.ExcQuery("iYerGruplari", nsAlnovia.SQLReturnType.Scalar);
        }


        // An error or -1 means failure, a positive value means the group exists, and 0 means it
        // was created. Only then are the branch lists reloaded, with null arguments that the
        // refresh handler does not read.
        if (ex.NoError == false || ex.ReturnVal == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt başarısız!";
        }
        else
        {
            if (ex.ReturnVal > 0)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Grup tanımlı!";
            }
            else
            {
                btnSubeRefresh_Click(null, null);
            }


        }

        // The group name box is cleared whatever the outcome.
        txt2x.Text = "";


    }

    /// <summary>
    /// Rebuilds the template list from the checked user groups, using the same list format as the
    /// save handler. When no group is checked, only a -1 placeholder is shown, which fails
    /// validation.
    /// </summary>
    protected void CheckBoxList1_SelectedIndexChanged(object sender, EventArgs e)
    {

        string ygruplari = "";
        permsIds.Items.Clear();



        if (CheckBoxList1.Items.Count > 0)
        {
            for (int i = 0; i < CheckBoxList1.Items.Count; i++)
            {
                if (CheckBoxList1.Items[i].Selected && CheckBoxList1.Items[i].Value != "-1")
                {
                    try
                    {
                        Convert.ToInt32(CheckBoxList1.Items[i].Value);
                        ygruplari += CheckBoxList1.Items[i].Value + ",";
                    }
                    catch
                    {

                    }
                }
            }
        }

        if (ygruplari == "")
        {
            permsIds.Items.Add(new ListItem("(Kullanıcı Grubu Seçiniz)", "-1"));
        }
        else
        {

            using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
            {
                gd.FillObj<DropDownList>(ref permsIds, "sPermissionTemplates5", "Yetki Şablonları",false, new nsAlnovia.NewSqlParam("@groupIds", SqlDbType.VarChar, ygruplari));

            }

        }
        // When exactly two entries remain, the second is selected, so a single real template needs
        // no click.
        if (permsIds.Items.Count == 2)
            permsIds.SelectedIndex = 1;


    }


    //Seçili şubeye tanımlı yer gruplarını ve kullanıcı gruplarını yükle
    protected void btnSubeRefresh_Click(object sender, ImageClickEventArgs e)
    {
        // Reloads the place groups into drpGruplar and the user groups into CheckBoxList1 for the
        // chosen branch. Column 0 becomes the value and column 1 the text.
        int sb_id = StcCls.getHashID(idSube01.Value, uinf.sesID);

        CheckBoxList1.Items.Clear();

        using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
        {
            gd.FillObj<DropDownList>(ref drpGruplar, "sYerGruplari", "Grup Seçiniz",false,new nsAlnovia.NewSqlParam ("@sb_id",SqlDbType.Int,sb_id));

            DataTable dt = new DataTable();
            gd.FillObj<DataTable>(ref dt, "sUserGroups3","",false, new nsAlnovia.NewSqlParam("@sbId", SqlDbType.Int, sb_id));

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    CheckBoxList1.Items.Add(new ListItem(dr[1].ToString(), dr[0].ToString()));

                }

                dt.Dispose();
            }
            else
            {
                // The -1 placeholder is skipped by both group loops, so saving then fails with the
                // group message.
                CheckBoxList1.Items.Add(new ListItem("(Grup bulunamadı)", "-1"));
            }
        }
    }
}
