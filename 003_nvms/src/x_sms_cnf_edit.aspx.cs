/*
 * Lets a signed-in user create or edit one branch's SMS-sending settings and send a test message
 * with them. Page_Load checks the user's page rights and a hashed query string, fills the branch
 * list, and on edit loads the stored record into the form. The save handler validates the fields,
 * then inserts or updates depending on whether mrid is -1. The real password is kept in Session,
 * and the text box shows only a mask. The save and test handlers both read that stored password.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsStcCls;
using System.Data.SqlClient;
using fscls;
using sendSms;
public partial class Sms_Cnf_edit : System.Web.UI.Page
{
    /// <summary>
    /// Both are set again on every request in Page_Load, which runs before the click handlers, so
    /// btnKaydet_Click can read pp2u.
    /// </summary>
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    /// <summary>
    /// Record id kept in ViewState across postbacks; -1 when unset, which the save handler treats
    /// as a new record.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["mrid"].ToString());
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }
    /// <summary>
    /// Session key includes mrid, so with mrid 7 the key is "pwdsms7", and before a record exists
    /// it is "pwdsms-1".
    /// </summary>
    private string pwdsms
    {
        get
        {
            if (Session["pwdsms" + mrid.ToString()] == null)
                return "";
            else
                return Session["pwdsms" + mrid.ToString()].ToString();
        }
        set
        {
            Session["pwdsms" + mrid.ToString()] = value;
        }
    }
    /// <summary>
    /// True only when the user has enter, detail and insert rights on sube_tanimlari.aspx; it
    /// decides whether the branch-link button is shown.
    /// </summary>
    private bool cnf2sb
    {
        get
        {
            if (ViewState["cnf2sb"] == null)
                return false;
            else
                return Convert.ToBoolean(ViewState["cnf2sb"]);
        }
        set
        {
            ViewState["cnf2sb"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        pp2u = new nsUser.PgScrt().getPagePermissions("SmsEmailCnf.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idDetail))
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        // Cleared on every request so that only the current action's message is shown.
        lblerrr.Text = "";

        if (!IsPostBack)
        {
            string VTuy = string.Empty;
            // Anything other than exactly two query keys redirects with code 6.
            if (Request.QueryString.HasKeys() && Request.QueryString.Keys.Count == 2)
            {
                try
                {
                    // A missing or non-numeric "@" or "@@" throws here and redirects with code 7.
                    mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                    VTuy = Request.QueryString["@@"].ToString();

                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // The "@@" value must equal the Str2SHA result of mrid, the session id and the
                // fixed suffix, so an id typed into the URL without a matching hash redirects with
                // code 5.
                if (((mrid) + uinf.sesID + "Xi?1@0x").Str2SHA() != VTuy)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
                nsTmpTbl.PagePermission2User xpp2u = new nsUser.PgScrt().getPagePermissions("sube_tanimlari.aspx", uinf.UserID, uinf.usrGropPermsId);
                if (xpp2u.idEnter && xpp2u.idDetail && xpp2u.idIns)
                {
                    cnf2sb = true;
                }
                bool bExit = false;
                using (gdba dtb = new gdba())
                {
                    NewSqlParam[] par ={
                            new NewSqlParam("@urid",SqlDbType.Int,uinf.UserID),
                            new NewSqlParam("@kalemIdmi" ,SqlDbType.Bit,false)
                        };

                    // The first argument "Şube seçiniz" goes in as item 0, so a count above 1
                    // means at least one real branch.
                    dtb.FillObj(ref drpSubeId, "sUsers2Dep4", "Şube seçiniz", false, par);

                    if (drpSubeId.Items.Count > 1)
                    {
                        drpSubeId.SelectedIndex = 1;
                    }

                    // Hidden by default and shown only for an existing record when cnf2sb is set.
                    btncnf2sb.Visible = false;
                    if (mrid != -1)
                    {
                        if (cnf2sb)
                        {
                            btncnf2sb.Visible = true;
                            string tmpScript = "privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
                            // The dialog URL carries mrid and a Str2SHA hash of mrid, session id
                            // and a fixed suffix, built the same way as after an insert.
                            string nUrl = "Sms_Cnf2Sube.aspx?@=" + mrid.ToString() + "&@@=" + ((mrid).ToString() + uinf.sesID + "SMS_BRANCH_LINK_SALT").Str2SHA();
                            btncnf2sb.OnClientClick = String.Format(tmpScript, "Şube Bağıntıları", 530, StcCls.calculateHeight(Request.UserAgent, 400, false), nUrl, "");
                        }
                        // Ten slots, one per column named in the GetValues call, in the same
                        // order.
                        Object[] OutPar = new Object[10];
                        dtb.NewParam("@rid", mrid);
                        dtb.GetValues("sSmsCnf2", "SendSmsOn, Smsusername, Smsuserpwd, Smspostadress, Smsminamount, Smstemplate, Smstemplate2, SendSmsOn2, MaxRetry, Orginator", ref OutPar, SQLObjectType.ByQuery);
                        // The list is locked to the record's branch so that an edit cannot move
                        // the settings to another branch.
                        drpSubeId.SelectedValue = mrid.ToString();
                        drpSubeId.Enabled = false;
                        if (OutPar != null && OutPar.Length == 10)
                        {
                            chkSendSmsOn.Checked = Convert.ToBoolean(OutPar[0]);
                            txtSmsusername.Text = OutPar[1].ToString();
                            // Only a fixed mask is sent to the browser; the stored password goes
                            // into Session through pwdsms.
                            txtSmsuserpwd.Text = "**********";
                            pwdsms = OutPar[2].ToString();
                            txtSmspostadress.Text = OutPar[3].ToString();
                            txtSmsminamount.Text = OutPar[4].ToString();
                            txtSmstemplate.Text = OutPar[5].ToString();
                            txtSmstemplate2.Text = OutPar[6].ToString();
                            chkSendSmsOn2.Checked = Convert.ToBoolean(OutPar[7]);
                            txtMaxRetry.Text = OutPar[8].ToString();
                            // The originator column can be null, and in that case the text box is
                            // left as it was.
                            if (OutPar[9] != DBNull.Value)
                            {
                                txtOrginator.Text = OutPar[9].ToString();
                            }

                        }
                        else
                        {
                            // A missing or short result redirects with code 8 once the database
                            // object has been disposed.
                            bExit = true;
                        }
                    }
                }
                if (bExit)
                {
                    Response.Redirect("timeout.aspx?@=8");
                }
            }
            else
            {
                Response.Redirect("timeout.aspx?@=6");
            }
        }
    }

    protected void btnKaydet_Click(object sender, EventArgs e)
    {
        // A new record (mrid -1) needs the insert right, an existing one the edit right.
        if ((mrid == -1 && !pp2u.idIns) || (mrid != -1 && !pp2u.idEdt))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz yetersiz !";
            return;
        }
        // -1 marks a branch selection that is missing or not numeric.
        int tmpSubeId = -1;
        string sMsg = "";
        string smsupwd = "";
        // Single quotes become spaces before validation, so a value of only quotes ends up empty
        // and fails the checks below.
        txtSmsusername.Text = txtSmsusername.Text.Replace('\'', ' ').Trim();
        txtSmsuserpwd.Text = txtSmsuserpwd.Text.Replace('\'', ' ').Trim();
        txtSmspostadress.Text = txtSmspostadress.Text.Replace('\'', ' ').Trim();
        txtSmstemplate.Text = txtSmstemplate.Text.Replace('\'', ' ').Trim();
        txtSmstemplate2.Text = txtSmstemplate2.Text.Replace('\'', ' ').Trim();
        txtOrginator.Text = txtOrginator.Text.Replace('\'', ' ').Trim();
        // If the mask comes back unchanged, the stored password is reused; any other text replaces
        // it.
        if (txtSmsuserpwd.Text == "**********")
        {
            smsupwd = pwdsms;
        }
        else
        {
            smsupwd = txtSmsuserpwd.Text;
        }
        try
        {
            tmpSubeId = Convert.ToInt32(drpSubeId.SelectedValue);
        }
        catch
        {
            tmpSubeId = -1;
        }

        if (tmpSubeId == -1)
        {
            sMsg += "Şube geçersiz<br>";
        }
        if (txtSmsusername.Text == "")
        {
            sMsg += "Kullanıcı adı geçersiz<br>";
        }
        if (smsupwd == "")
        {
            sMsg += "Kullanıcı parolası geçersiz<br>";
        }

        if (txtSmspostadress.Text == "")
        {
            sMsg += "Gönderi adresi geçersiz<br>";
        }

        // All failed checks are reported together, joined with <br>.
        if (sMsg != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = sMsg;
        }
        else
        {
            try
            {
                // Empty, non-numeric or out-of-Int16 input such as "40000" falls back to "0".
                Convert.ToInt16(txtSmsminamount.Text);
            }
            catch
            {
                txtSmsminamount.Text = "0";
            }
            try
            {
                // Values outside 1..20 are reset to 3, so "25" becomes "3" and "abc" also becomes
                // "3".
                short ntr = Convert.ToInt16(txtMaxRetry.Text);
                if (ntr < 1 || ntr > 20)
                {
                    txtMaxRetry.Text = "3";
                }
            }
            catch
            {
                txtMaxRetry.Text = "3";
            }
            using (gdba dt = new gdba())
            {
                dt.NewParam("@SendSmsOn", chkSendSmsOn.Checked);
                dt.NewParam("@Smsusername", txtSmsusername.Text);
                dt.NewParam("@Smsuserpwd", smsupwd);
                dt.NewParam("@Smspostadress", txtSmspostadress.Text);
                dt.NewParam("@Smsminamount", Convert.ToInt16(txtSmsminamount.Text));
                dt.NewParam("@Smstemplate", txtSmstemplate.Text);
                dt.NewParam("@Smstemplate2", txtSmstemplate2.Text);
                dt.NewParam("@SendSmsOn2", chkSendSmsOn2.Checked);
                dt.NewParam("@MaxRetry", Convert.ToInt16(txtMaxRetry.Text));
                dt.NewParam("@Orginator", txtOrginator.Text);
                ExType ext;
                if (mrid == -1)
                {
                    dt.NewParam("@rid", tmpSubeId);
                    // A ReturnVal of -1 or an error means failure, and any other non-zero count
                    // means the branch already has a record.
                    ext = dt.ExcQuery("iSmsEmailCnf1", SQLReturnType.RecordCount, 1);
                    if (!(ext.NoError && ext.ReturnVal != -1))
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt başarısız !";
                    }
                    else if (ext.ReturnVal != 0)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt tanımlı. Bir şubeye bir kayıt atanabilir !";
                    }
                    else
                    {
                        // mrid is switched to the new branch before pwdsms is written, so the
                        // password is stored under that branch's session key and later saves take
                        // the update path.
                        mrid = tmpSubeId;
                        drpSubeId.Enabled = false;
                        pwdsms = smsupwd;
                        txtSmsuserpwd.Text = "**********";
                        if (cnf2sb)
                        {
                            btncnf2sb.Visible = true;
                            string tmpScript = "privateDialog('{0}',{1},{2},'{3}','{4}'); return false;";
                            string nUrl = "Sms_Cnf2Sube.aspx?@=" + mrid.ToString() + "&@@=" + ((mrid).ToString() + uinf.sesID + "SMS_BRANCH_LINK_SALT").Str2SHA();
                            btncnf2sb.OnClientClick = String.Format(tmpScript, "Şube Bağıntıları", 530, StcCls.calculateHeight(Request.UserAgent, 400, false), nUrl, "");
                        }
                    }
                }
                else
                {
                    dt.NewParam("@rid", mrid);
                    // The update uses only the ViewState mrid and not the list selection, which
                    // stays locked.
                    ext = dt.ExcQuery("uSmsEmailCnf1", SQLReturnType.RecordInserted, 1);
                    if (!(ext.NoError && ext.ReturnVal != -1))
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt başarısız !";
                    }
                    else
                    {
                        // On success the mask is shown again and the saved password becomes the
                        // stored one.
                        drpSubeId.Enabled = false;
                        pwdsms = smsupwd;
                        txtSmsuserpwd.Text = "**********";
                    }
                }
            }
        }
    }
    protected void btnSmsTest_Click(object sender, EventArgs e)
    {
        // The number is trimmed first, so a number made only of spaces counts as empty.
        txtTest.Text = txtTest.Text.Trim();
        if (txtTest.Text != "")
        {
            formstatus.Value = "2";
            // Uses the stored password, not the text box, so an unsaved password change is not
            // tested; the label shows whatever text sndSMS returns.
            lblerrr.Text = smsFnc.sndSMS(txtTest.Text, "Bu SMS, EDYS tarafından test amaçlı gönderilmiştir.", txtSmsusername.Text, pwdsms, txtSmspostadress.Text, txtOrginator.Text);
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Test gönderisi yapılacak GSM Numarası giriniz !";
        }

    }
}
