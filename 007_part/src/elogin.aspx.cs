/*
 * Serves the login page. On every request it adds a fixed footer, applies configuration switches
 * and a client address prefix allow list, and decides whether this client must pass the image
 * check. On a first visit it prepares the form: the LDAP option, the e-signature button and the
 * image check. When three query keys carry a signed, time-limited token, it resolves a user name
 * and submits the login itself. btnLogin_Click runs its checks in order (image code, empty fields,
 * optional LDAP bind, then the iLoginLog procedure) and branches on the return code. A user id
 * loads a nsUser.UserInf into Session before the redirect, and the fields _showImageValidator,
 * _xp1, _xp2 and _passx carry state from Page_Load into that handler within one request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class elogin : System.Web.UI.Page
{
    /// <summary>
    /// Recomputed in every Page_Load, postbacks included, because a page field does not survive
    /// between requests; btnLogin_Click runs after Page_Load in the same request and reads it. It
    /// stays false when the exemption list is empty.
    /// </summary>
    private bool _showImageValidator;

    protected void Page_Load(object sender, EventArgs e)
    {
        Title = "EDYS v3.0210";

        // Rebuilt and appended on every request, since dynamically added controls are not restored
        // from view state. Two absolutely positioned bands share the bottom 48 pixels: the text
        // band at z-index 4 sits over a white band at z-index 3 with 11 percent opacity.
        Controls.Add(new LiteralControl(@"<div style =""z-index:4; color:Black;overflow:hidden;display:block;text-align:center;position:absolute;" + @"left:0px;" + @"bottom:0px;height: 48px;width:100%;font-weight:bolder;""><div style =""padding-top:5px;color:gray;"">" + @"EDYS, 6 Ocak 2005 Tarih ve 25692 Sayılı resmi gazetede yayınlanan, Elektronik İmza Kanununun uygulanmasına" + @" ilişkin usül ve esaslar hakkındaki yönetmeliğe göre hazırlanmıştır.</div><div style =""" + @"padding-top:8px;color:#514444;"">EDYS v3.0210&nbsp;&nbsp;|" + @"&nbsp;&nbsp;<a href =" + @"""http://www.product-site.example" + @""">" + @"www.product-site.example" + @"</a>&nbsp;&nbsp;|&nbsp;&nbsp;<a href =""http://www.vendor-site.example" + @""">www.vendor-site.example</a></div></div>" +

@"<div style =""z-index:3; background-color:White; filter:alpha(opacity=11); opacity:0.11; color:Black;overflow:hidden;	display:block;text-align:center;position:absolute;left:0px" + @";bottom:0px;height: 48px;width:100%;font-weight:bolder;"">&nbsp;</div>"));

        // Response.Redirect with one argument ends the response, so the rest of this method does
        // not run for a redirected request.
        if (nsStcCls.StcCls.getWebConfigValue("login_on") == "0")
        {
            Response.Redirect("timeout2.aspx?@=LOFF");
        }

        if (nsStcCls.StcCls.getWebConfigValue("show_company_logo") == "1")
        {
            CompanyLogo.Visible = true;
        }

        // Both settings are semicolon separated lists of address prefixes, and an empty setting
        // turns the matching check off.
        String allow_ips = nsStcCls.StcCls.getWebConfigValue("allow_begin_IP_with_x").Trim();
        String imgValidatorLogin = nsStcCls.StcCls.getWebConfigValue("imgValidator_not_begin_IP_with_x").Trim();
        String myIP = System.Web.HttpContext.Current.Request.UserHostName;

        if (allow_ips != "")
        {
            String[] arrParts2 = allow_ips.Split(';');
            bool a_ip_ok = false;
            foreach (String st in arrParts2)
            {
                // Matching is by prefix: an entry must appear at position 0 of the client host
                // string, so it accepts any client whose address begins with it. Empty entries,
                // such as the one a trailing semicolon produces, are skipped.
                if (st != "" && myIP.IndexOf(st) == 0)
                {
                    a_ip_ok = true;
                    break;
                }
            }

            if (!a_ip_ok)
            {
                Response.Redirect("timeout2.aspx?@=IPNA");
            }
        }

        if (imgValidatorLogin != "")
        {
            // Starts true and is cleared when the client matches an exempt prefix, so clients
            // outside the listed ranges must pass the image check.
            _showImageValidator = true;
            String[] arrParts3 = imgValidatorLogin.Split(';');
            foreach (String st in arrParts3)
            {
                if (st != "" && myIP.IndexOf(st) == 0)
                {
                    _showImageValidator = false;
                    break;
                }
            }
        }



        if (IsPostBack == false)
        {
            Literal1.Text = nsStcCls.StcCls.getWebConfigValue("company");
            try
            {
                // When the cookie is absent the indexer yields null and reading Value throws; the
                // empty catch leaves the box unchecked. btnLogin_Click writes this cookie.
                if (Request.Cookies["edys_chkLDAP"].Value != null && Request.Cookies["edys_chkLDAP"].Value == "1")
                {
                    _lgn03.Checked = true;
                }
            }
            catch
            {
            }

            String ldapPath = nsStcCls.StcCls.getWebConfigValue("LDAP_PATH");
            String SignatureOn = nsStcCls.StcCls.getWebConfigValue("SignatureOn");

            // The image check is shown when the global switch is on or this client was not
            // exempted; btnLogin_Click tests the same condition, so the shown form and the server
            // check agree.
            if (nsStcCls.StcCls.getWebConfigValue("imgValidator") == "1" || _showImageValidator == true)
            {
                loginvalidator.Visible = true;
                img1.ImageUrl = "ImageValidator.ashx";
            }
            else
            {
                loginvalidator.Visible = false;
            }

            // Opening the login page without a postback drops any existing user profile from the
            // session.
            if (Session["UserInf"] != null)
            {
                Session["UserInf"] = null;
            }

            if (SignatureOn == "1")
            {
                btndigi.Visible = true;
            }

            kullaniciadi.Text = "";
            kullanicisifresi.Text = "";
            // Token login needs SignatureOn and exactly three query keys. "@" holds a hash and a
            // Base64 payload joined by the first underscore, "@@" holds a second encrypted value,
            // and "@@@" is kept as the signing PIN.
            if (SignatureOn == "1" && Request.QueryString.HasKeys() == true && Request.QueryString.Count == 3)
            {
                try
                {
                    String __qx = Request.QueryString["@"].ToString();
                    String __qx1 = Request.QueryString["@@"].ToString();
                    _passx = Request.QueryString["@@@"].ToString();

                    // If "@" has no underscore, IndexOf gives -1 and Substring throws; the outer
                    // catch then marks the user name field as invalid.
                    int f1 = __qx.IndexOf('_');
                    String rspx = __qx.Substring(0, f1);
                    String enqx = fscls.ixfx.Base64StringToStr(__qx.Substring(f1 + 1));

                    // The hash is recomputed from the "@@" value, the decoded payload and today's
                    // date, so a token made on another day fails the comparison. The code then
                    // falls through with an empty form.
                    String rsp = fscls.ixfx.Str2SHA(__qx1 + enqx + System.DateTime.Today.ToString("dd.MM,yy"));

                    if (rspx == rsp)
                    {
                        String enx = fscls.ixfx.DecryptString(enqx, fscls.ixfx.dsg);
                        // The decrypted payload must have exactly two semicolon separated parts: a
                        // numeric user id and a timestamp parsed by Convert.ToDateTime.
                        String[] correct = enx.Split(';');
                        if (correct != null && correct.Length == 2)
                        {
                            System.DateTime _date_to = System.DateTime.Now;
                            System.DateTime _date_from = System.Convert.ToDateTime(correct[1]);
                            System.TimeSpan TimeSpan = _date_to - _date_from;

                            // The token is accepted only if its time lies within 40 seconds of now,
                            // either way: on the absolute difference, Days, Hours and Minutes must
                            // all be zero and Seconds at most 40. For
                            // example, 0:00:41 is rejected, and so is 0:01:05 because of its
                            // Minutes part.
                            System.TimeSpan absSpan = TimeSpan.Duration();
                            if (absSpan.Days > 0 || absSpan.Hours > 0 || absSpan.Minutes > 0 || absSpan.Seconds > 40)
                            {
                                kullaniciadi.Text = "#Geçersiz";
                            }
                            else
                            {
                                // A non-numeric id becomes -2 instead of aborting, and the lookup
                                // below receives -2.
                                long uid = -1;
                                try
                                {
                                    uid = System.Convert.ToInt64(correct[0]);
                                }
                                catch
                                {
                                    uid = -2;
                                }

                                // Decrypted with a key that appends today's date, in a different
                                // format from the one used for the hash above.
                                String _tckimlikno_ =
                                    fscls.ixfx.DecryptString(fscls.ixfx.Base64StringToStr(__qx1),
                                                             fscls.ixfx.dsg + System.DateTime.Today.ToString("dd.MM.yy"));
                                
                                nsAlnovia.ExType ExRt = new nsAlnovia.ExType();
                                using (nsAlnovia.gdba db = new nsAlnovia.gdba())
                                {
                                    db.NewParam("@tcno", uid);
                                    db.NewParam("@rgx", _tckimlikno_);
                                    // ReturnVal2 from cUsersTcno becomes the user name. A failed
                                    // call, null, DBNull or empty text counts as no match.
                                    ExRt = db.ExcQuery("cUsersTcno", nsAlnovia.SQLReturnType.SQLExDecValue, 0x32);
                                }

                                if (ExRt.NoError == false || ExRt.ReturnVal2 == null || ExRt.ReturnVal2 == System.DBNull.Value || ExRt.ReturnVal2.ToString() == "")
                                {
                                    kullaniciadi.Text = "#Geçersiz (1)";
                                }
                                else
                                {
                                    kullaniciadi.Text = ExRt.ReturnVal2.ToString();
                                    // A random GUID fills the password box only so that the
                                    // empty-password check in btnLogin_Click passes. For this path
                                    // the token values _xp1 and _xp2 are what the login procedure
                                    // receives.
                                    kullanicisifresi.Text = System.Guid.NewGuid().ToString();
                                    _xp1 = uid;
                                    _xp2 = fscls.ixfx.Str2SHA1(_xp1.ToString() + System.DateTime.Today.ToString("d-yyyy_M")).ToUpper();
                                    // Called directly with null arguments, which the handler never
                                    // reads, so the full login runs within this same request.
                                    btnLogin_Click(null, null);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    kullaniciadi.Text = "#Geçersiz";
                }
            }
            else if (ldapPath != "" && nsStcCls.StcCls.getWebConfigValue("LDAP_ON") == "1")
            {
                // LDAP_PATH must have exactly four parts separated by '|'. Any other count leaves
                // the LDAP box hidden, and btnLogin_Click then skips LDAP because it requires the
                // box to be visible.
                String[] arrparts = ldapPath.Split('|');
                if (arrparts != null && arrparts.Length == 4)
                {
                    _lgn03.Text = arrparts[3];
                    _lgn03.Visible = true;
                    String ONLY_LDAP_LOGIN =
                        nsStcCls.StcCls.getWebConfigValue("ONLY_LDAP_LOGIN");
                    // ONLY_LDAP_LOGIN locks the box in the checked state, so the user cannot
                    // choose the local password check.
                    if (ONLY_LDAP_LOGIN == "1")
                    {
                        _lgn03.Enabled = false;
                        _lgn03.Checked = true;
                    }
                }
            }

            kullaniciadi.Focus();
        }
    }

    /// <summary>
    /// Enables or disables the credential fields and buttons together; every call here passes true,
    /// which gives the form back after a failed attempt.
    /// </summary>
    private void dispass(bool value)
    {
        kullaniciadi.Enabled = value;
        kullanicisifresi.Enabled = value;
        btnLogin.Enabled = value;
        btnCancel.Enabled = value;
        Button5.Enabled = value;
    }

    /// <summary>
    /// Set only by the token path in Page_Load and read by btnLogin_Click in the same request. _xp1
    /// is the user id and _xp2 is the upper-cased SHA1 of that id plus today's date; -1 and empty
    /// mean no token.
    /// </summary>
    private long _xp1 = -1;
    private string _xp2 = "";
    /// <summary>
    /// Holds the "@@@" query value; a non-empty value marks the session as an e-signature login.
    /// </summary>
    private string _passx = "";

    protected void btnLogin_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            // Remembers the LDAP box state for 90 days so that Page_Load can preselect it next
            // time.
            HttpCookie myCookie = new HttpCookie("edys_chkLDAP", (_lgn03.Checked == true) ? "1" : "0");
            myCookie.Expires = System.DateTime.Now.AddDays(90);
            Response.Cookies.Add(myCookie);
        }
        catch
        {
        }

        bool LDAP_LOGIN_OK = false;
        // Single quotes become spaces before further cleanup, and the result replaces the box
        // text, so LDAP, the procedures and the session all see the same name.
        kullaniciadi.Text = nsStcCls.StcCls.ReplaceExSQL(kullaniciadi.Text.Replace("'", " "));

        if (nsStcCls.StcCls.getWebConfigValue("imgValidator") == "1" || _showImageValidator == true)
        {
            try
            {
                // The expected code comes from Session["vld"]. A missing value throws and the
                // catch returns, as a mismatch does. The comparison ignores case, so "aB3" matches
                // "Ab3". The entry box is cleared first, so a failed attempt needs a fresh code.
                String val1 = Session["vld"].ToString();
                String val2 = txtvalidator.Text;

                txtvalidator.Text = "";

                int result = string.Compare(val1, val2, true);
                if (result != 0)
                {
                    return;
                }
            }
            catch
            {
                return;
            }
        }

        if (kullaniciadi.Text.Trim() == "")
        {
            kullaniciadi.Focus();
            return;
        }
        if (kullanicisifresi.Text == "")
        {
            kullaniciadi.Focus();
            return;
        }

        // LDAP is consulted only when the box is both visible and checked. Its result only gates
        // the flow and adds the @ldap parameter below.
        if (_lgn03.Visible == true && _lgn03.Checked == true)
        {
            String ldapPath = nsStcCls.StcCls.getWebConfigValue("LDAP_PATH");
            String[] arrparts = ldapPath.Split('|');
            if (arrparts == null || arrparts.Length != 4)
            {
                return;
            }

            //LDAP SERVER|DOMAIN|KULLANICI ADI|LDAP ŞİFRESİ YAZISI  

            try
            {
                FormsAuth.LdapAuthentication admin =
                    new FormsAuth.LdapAuthentication();
                // In the third part, "%usr" is replaced by the typed user name before the bind.
                LDAP_LOGIN_OK =
                        admin.IsAuthenticated(
                                arrparts[0],
                                arrparts[1],
                                arrparts[2].Replace("%usr",kullaniciadi.Text),
                kullanicisifresi.Text,
                nsStcCls.StcCls.getWebConfigValue("LDAP_USESSL") == "1");
            }
            catch (Exception ex)
            {
                // Any exception from the bind is logged and treated as failure, and the method
                // returns without feedback to the form.
                nsAlnovia.DbaException.WriteExc("elogin.aspx", -1, "LDAP giriş kontrol başarısız. Hata oluştu", ex.Message, nsAlnovia.ExRecordType.Max1record);
                LDAP_LOGIN_OK = false;
                return;
            }

            if (LDAP_LOGIN_OK == false)
            {
                nsAlnovia.DbaException.WriteExc("elogin.aspx", -1, "LDAP kullanıcı bilgileri geçersiz.", "Domain: " + arrparts[1], nsAlnovia.ExRecordType.Max1record);
                return;
            }
        }

        // The typed password is hashed together with a fixed value before it reaches the database,
        // and the same hash is reused for uUsers7.
        String ky = fscls.ixfx.Str2SHA(kullanicisifresi.Text + fscls.ixfx.usrPass);

        nsAlnovia.gdba db2 = new nsAlnovia.gdba();

        nsAlnovia.ExType et = new nsAlnovia.ExType();

        db2.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);
        db2.NewParam("@userName", kullaniciadi.Text);
        db2.NewParam("@userPass", ky);

        // The token pair is sent only when it looks complete. The id must have at least five
        // digits (12345 passes, 1234 does not), and the hash must be longer than ten characters,
        // which a 40-character hex SHA1 satisfies.
        if (_xp1 != -1 && _xp2.Length > 10 && _xp1.ToString().Length >= 5)
        {
            db2.NewParam("@xp1", _xp1);
            db2.NewParam("@xp2", _xp2);
        }

        if (LDAP_LOGIN_OK == true)
        {
            // A day-bound hash of the user name lets the procedure tell that LDAP accepted this
            // user today.
            String xldap_edys_ok =
                fscls.ixfx.Str2SHA1(kullaniciadi.Text + System.DateTime.Today.ToString("d-yyyy_M")).ToUpper();

            String ldap_edys_pwd = nsStcCls.StcCls.getWebConfigValue("LDAP_PW_EQ_EDYS_PW");
            db2.NewParam("@ldap", xldap_edys_ok);
            //                                     ^--- ldap sonucu
            if (ldap_edys_pwd == "1")
            {
                db2.NewParam("@ldap_edys_pwd", true);
            }
        }

        // If the call throws, the error is logged and et keeps the fresh ExType created above,
        // which the branches below then read.
        try
        {
            //       -2: kullaniciadi[@userName] ve ip adresi[userIP] eşleşmedi,
            //           bu ip ile bu kullanıcı adı yasak
            //
            //       -3:  bekleyen kullanýcý, sistem giriş yasak
            //       -4:  (eski şifresi yok, geçici bir süre sistem giriş yasak)
            //        0:  giriş 1.aşama ok
            //       >0:  kullanıcı, şifre doğru ise, @urid dönüyor

            et = db2.ExcQuery("iLoginLog", nsAlnovia.SQLReturnType.FieldValue);
        }
        catch (Exception ex)
        {
            nsAlnovia.DbaException.WriteExc("login.aspx", 0, "Sisteme giriş kayıt altına alınamadı.", ex.Message, nsAlnovia.ExRecordType.Max1record);
        }
        // Codes -2, -4 and -3 send the user to the message page with codes 41, 46 and 48. A code
        // of -1 or a failed call keeps the user on the form. A code of 0 stops after filling the
        // hidden fields. Any other value is taken as the user id.
        if (et.ReturnVal == -2)
        {
            db2.Dispose();
            Response.Redirect("timeout2.aspx?@=41");
            return;
        } if (et.ReturnVal == -4)
        {
            db2.Dispose();
            Response.Redirect("timeout2.aspx?@=46");
            return;
        }
        else if (et.ReturnVal == -3)
        {
            db2.Dispose();
            Response.Redirect("timeout2.aspx?@=48");
            return;
        }
        else if (et.ReturnVal == -1 || (et.NoError == false))
        {
            dispass(true);
            db2.Dispose();
            kullanicisifresi.Focus();
            return;
        }
        else if (et.ReturnVal == 0)
        {
            hf1.Value = kullaniciadi.Text;
            // hf2 hashes the user name, the current date and hour, and a fixed suffix, so it
            // changes every hour.
            hf2.Value = fscls.ixfx.Str2SHA(kullaniciadi.Text + System.DateTime.Now.ToString("dd.MM.yy HH") + "*f_L1?)Ix");
            hfx.Value = "1";
            db2.Dispose();
            return;
        }

        object[] obj_array2 = new object[1];
        bool HasUserGroupOk = false;
        db2.ClearParams();
        db2.NewParam("@UserID", et.ReturnVal);
        // To count as having several groups, chkUserGroups2Many must yield exactly one value that
        // converts to true. That decides both the group ids stored and the final redirect.
        db2.GetValues("chkUserGroups2Many", "", ref obj_array2, nsAlnovia.SQLObjectType.Regular);
        if (obj_array2 != null && obj_array2.Length == 1 && Convert.ToBoolean(obj_array2[0]) == true)
        {
            HasUserGroupOk = true;
        }


        // getusrBlg returns 20 columns in the listed order, and the indexes below rely on it: 0 is
        // urid, 10 is izinliyim, 11 is vrsbrm and 19 is autoPreviewOn.
        object[] obj_array = new object[20];
        db2.ClearParams();
        db2.NewParam("@urid", et.ReturnVal);
        db2.GetValues("getusrBlg",
                       "urid, kurum_ID, sb_ID, USRType, namesurname, utitle, anaKalemUyesi, anakalemID, subekalemID, LastLoginDt, izinliyim, vrsbrm" +
                       ", gievrnos, menuStyle, list_only, digiOn, digiSignCheck, sndMsgAfterChk, digiSignPopupOn, autoPreviewOn",
                       ref obj_array);
        if (obj_array == null || obj_array.Length != 20)
        {
            dispass(true);
            db2.Dispose();
            return;
        }

        // The loaded row must belong to the id the login procedure returned; otherwise the attempt
        // stops.
        if (et.ReturnVal != Convert.ToInt32(obj_array[0]))
        {
            dispass(true);
            db2.Dispose();
            return;
        }

        // When column 10 is true, the first submission only reveals chk1x and returns. chk1x keeps
        // its visibility across the postback, so the next submission reaches the block below.
        if (Convert.ToBoolean(obj_array[10]) == true &&
            chk1x.Visible == false)
        {
            dispass(true);
            db2.Dispose();
            chk1x.Visible = true;
            kullanicisifresi.Focus();
            return;
        }

        if (Convert.ToBoolean(obj_array[10]) == true &&
            chk1x.Visible == true)
        {
            // Checking the box runs uUsers7 with the same name, password hash and address, then
            // continues the login. Leaving it unchecked hides the box again and stops, so the
            // confirmation starts over.
            if (chk1x.Checked)
            {
                db2.ClearParams();
                db2.NewParam("@username", kullaniciadi.Text);
                db2.NewParam("@userpwd", ky);
                db2.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);
                db2.ExcQuery("uUsers7", nsAlnovia.SQLReturnType.SQLNonExc, 1);
                chk1x.Visible = false;
            }
            else
            {
                dispass(true);
                chk1x.Visible = false;
                kullanicisifresi.Focus();
                return;
            }

        }

        nsUser.UserInf UsrInf = new nsUser.UserInf();
        UsrInf.autoPreviewOn = Convert.ToBoolean(obj_array[19]);
        UsrInf.digiSignPopupOn = false;

        UsrInf.UserName = kullaniciadi.Text;
        UsrInf.UserID = Convert.ToInt32(obj_array[0]);
        UsrInf.KurumID = Convert.ToInt32(obj_array[1]);
        UsrInf.sb_ID = Convert.ToInt32(obj_array[2]);
        UsrInf.UserType = Convert.ToInt32(obj_array[3]);
        UsrInf.NameSurname = obj_array[4].ToString();
        UsrInf.UTitle = obj_array[5].ToString();
        UsrInf.anaKalemUyesi = Convert.ToBoolean(obj_array[6]);
        UsrInf.anakalemID = Convert.ToInt32(obj_array[7]);
        UsrInf.subekalemID = Convert.ToInt32(obj_array[8]);
        // A DBNull last login becomes an empty string; otherwise it shows day, full month name,
        // year, weekday name and time in the current culture.
        UsrInf.LastLoginDt = obj_array[9] == System.DBNull.Value ? "" : Convert.ToDateTime(obj_array[9]).ToString("dd MMMM yyyy dddd HH:mm");
        UsrInf.vrsbrm = Convert.ToInt32(obj_array[11]);
        UsrInf.sesID = Session.SessionID;
        // SHAVL ties the profile to this session: a SHA hash of the session id followed by the
        // user type.
        UsrInf.SHAVL = fscls.ixfx.Str2SHA(UsrInf.sesID + UsrInf.UserType.ToString());
        UsrInf.gievrnos = Convert.ToInt16(obj_array[12]);
        UsrInf.menuStyle = Convert.ToInt16(obj_array[13]);
        UsrInf.list_only = Convert.ToBoolean(obj_array[14]);
        UsrInf.UsrESigOn = Convert.ToBoolean(obj_array[15]);
        UsrInf.digiCheck = Convert.ToBoolean(obj_array[16]);
        UsrInf.digiPIN = _passx;

        if (_passx != "")
        {
            UsrInf.UsrLoginWithESign = true;
        }
        else
        {
            UsrInf.UsrLoginWithESign = false;
        }

        // The value -1 marks a user with several groups, who picks one on SelectUserGroups.aspx;
        // other users get 0.
        if (HasUserGroupOk)
        {
            UsrInf.usrGropId = -1;
            UsrInf.usrGropPermsId = -1;
        }
        else
        {
            UsrInf.usrGropId = 0;
            UsrInf.usrGropPermsId = 0;
        }

        db2.ClearParams();
        db2.NewParam("@urid", et.ReturnVal);
        db2.ExcQuery("uLastLogin", nsAlnovia.SQLReturnType.SQLNonExc);

        db2.Dispose();
        // Removing the image code stops another submission in this session from reusing it.
        Session.Remove("vld");
        Session["UserInf"] = UsrInf;
        // LSIG records when this login was stored.
        Session["LSIG"] = System.DateTime.Now;
        UsrInf = null;

        if (HasUserGroupOk)
        {
            Response.Redirect("SelectUserGroups.aspx");
            return;
        }

        Response.Redirect("emenu.aspx");

    }

    protected void btnCancel_Click(object sender, ImageClickEventArgs e)
    {
        // Like btn_ebul_Click, this clears the pending image code before leaving the page.
        Session.Remove("vld");
        Response.Redirect("http://www.product-site.example");
    }

    protected void btn_ebul_Click(object sender, ImageClickEventArgs e)
    {
        Session.Remove("vld");
        Response.Redirect("ebul.aspx");
    }

    protected void btndigi_Click(object sender, ImageClickEventArgs e)
    {
        Response.Redirect("elogin_applet.aspx");
    }
}
