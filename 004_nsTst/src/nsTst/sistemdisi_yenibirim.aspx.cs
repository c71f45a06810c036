/*
 * Creates, edits and deletes a record made up of unvan, vergiDairesi, telefon, eposta, adres and
 * related fields under a branch and group. Page_Load requires the enter, insert and edit rights of
 * sistemdisi_birimler.aspx and fills the branch list. It then either loads the record named by
 * query key "@" after checking the "@@" digest, or prepares an empty insert form. The
 * ViewState-backed recid carries the mode across postbacks: -1 means insert, and any other value
 * is the id being edited. btnkaydet_Click inserts or updates to match, and btnSil_Click deletes
 * and then resets to insert mode through btnyeni_Click. DropDownList1_SelectedIndexChanged refills
 * the group lists for the chosen branch and is also called directly while loading.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsUser;
using nsTmpTbl;
using System.Data.SqlClient;
using nsAlnovia;
using fscls;
using nsStcCls;

namespace nsTst
{
    public partial class sistemdisi_yenibirim : System.Web.UI.Page
    {
        /// <summary>
        /// Both fields are set in Page_Load on every request, and every handler reads them.
        /// </summary>
        PagePermission2User pp2u = null;
        UserInf uinf = null;

        /// <summary>
        /// Stored in ViewState so the mode survives postbacks; a missing entry reads as -1. For
        /// example, a successful insert returning 57 stores 57 here, and the next save takes the
        /// update path.
        /// </summary>
        private int recid
        {
            get { if (ViewState["recid"] == null) { return -1; } else { return Convert.ToInt32(ViewState["recid"]); } }
            set { ViewState["recid"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = GetUserInf.GetUsrInf();
            if (uinf == null)
            {
                Response.Redirect("ivldusr.aspx");
            }
            // All three rights (enter, insert and edit) are required together before anything else
            // on the page runs.
            pp2u = new PgScrt().getPagePermissions("sistemdisi_birimler.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!pp2u.idEnter || !pp2u.idIns || !pp2u.idEdt)
            {
                Response.Redirect("timeout.aspx?@=4");
            }
            if (!IsPostBack)
            {
                // Exactly two query keys ("@" and "@@") select edit mode; any other count,
                // including none, selects insert mode.
                String[] keylar = Request.QueryString.AllKeys;

                using (gdba db = new gdba())
                {
                    NewSqlParam[] prm =
                    {
                        new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                        new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false)                        
                    };
                    db.FillObj(ref DropDownList1, "sUsers2Dep4", "Şube seçiniz", false, prm);
                    if (DropDownList1.Items.Count > 1) { DropDownList1.SelectedIndex = 1; }
                }
                // The New button is enabled only for users with the insert right.
                btnyeni.Enabled = pp2u.idIns;

                if (keylar != null && keylar.Length == 2)
                {
                    if (!pp2u.idEdt)
                    {
                        Response.Redirect("timeout.aspx?@=4");
                    }

                    // The group picker and the two notification checkboxes apply only to new
                    // records. btnkaydet_Click reads drpGruplar.Visible to decide whether to send
                    // @grpId, @sndEml and @sndSms.
                    lblGrup.Visible = false;
                    drpGruplar.Visible = false;
                    chksms.Visible = false;
                    chkeposta.Visible = false;

                    try
                    {
                        // A missing or non-numeric "@" redirects with code 7. A missing or empty
                        // "@@" gives code 6 (ToString on a missing key throws), and a digest
                        // mismatch gives code 5.
                        recid = Convert.ToInt32(Request.QueryString["@"].ToString());
                    }
                    catch
                    {
                        Response.Redirect("timeout.aspx?@=7");
                    }
                    String recid1 = String.Empty;
                    try { recid1 = Request.QueryString["@@"].ToString(); }
                    catch { Response.Redirect("timeout.aspx?@=6"); }
                    if (recid1 == "")
                    {
                        Response.Redirect("timeout.aspx?@=6");
                    }
                    // The digest is Str2SHA of the id text, the session value and a fixed suffix.
                    // For id 12 and session S it is Str2SHA("12" + S + suffix), and it must equal
                    // "@@" exactly.
                    if ((recid.ToString() + uinf.sesID + "g0x_Y?*1").Str2SHA() != recid1)
                    {
                        Response.Redirect("timeout.aspx?@=5");
                    }
                    // The delete button appears only in edit mode and only for users with the
                    // delete right.
                    if (pp2u.idDel)
                    {
                        btnSil.Visible = true;
                        btnSil.Enabled = true;
                    }
                    else { btnSil.Visible = false; }
                    using (gdba db = new gdba())
                    {
                        db.NewParam("@sdbID", recid);
                        // Array positions follow the column list: 0 goes to DropDownList2, 1 to 11
                        // go to the text boxes (11 is gsmno for TextBox4x), and 12 (brmID) goes to
                        // DropDownList1.
                        Object[] prm1 = new Object[13];
                        db.GetValues("ssDisiBirimDetay3", "sdisiBirim_ID, unvan, vergiDairesi, vergiNumarasi, telefon, fax, eposta, adres, yetkiliKisi, alt_bilgi, kayit_no, gsmno, brmID", ref prm1);
                        if (prm1 == null || prm1.Length != 13)
                        {
                            Response.Redirect("timeout.aspx?@=8");
                        }
                        // The branch is set first and the change handler is called so
                        // DropDownList2 is refilled for that branch before its value is set.
                        // Setting a value missing from the list throws. Because recid is already
                        // set, drpGruplar is not filled here.
                        DropDownList1.SelectedValue = prm1[12].ToString();
                        DropDownList1_SelectedIndexChanged(null, null);
                        DropDownList2.SelectedValue = prm1[0].ToString();
                        TextBox1.Text = prm1[1].ToString();
                        TextBox2.Text = prm1[2].ToString();
                        TextBox3.Text = prm1[3].ToString();
                        TextBox4.Text = prm1[4].ToString();
                        TextBox5.Text = prm1[5].ToString();
                        TextBox6.Text = prm1[6].ToString();
                        TextBox7.Text = prm1[7].ToString();
                        TextBox8.Text = prm1[8].ToString();
                        TextBox9.Text = prm1[9].ToString();
                        TextBox10.Text = prm1[10].ToString();
                        TextBox4x.Text = prm1[11].ToString();
                    }
                }
                else
                {
                    if (!pp2u.idIns)
                    {
                        Response.Redirect("timeout.aspx?@=4");
                    }
                    // In insert mode the group lists are filled for the preselected branch. If
                    // DropDownList2 holds only the prompt and one group, that group is
                    // preselected.
                    DropDownList1_SelectedIndexChanged(null, null);
                    if (DropDownList2.Items.Count == 2) { DropDownList2.SelectedIndex = 1; }
                }
                DropDownList2.Focus();
            }
        }

        /// <summary>
        /// Enables or disables every edit control at once, and hides btnSil whatever the argument
        /// is.
        /// </summary>
        private void ControlEn(Boolean ends)
        {
            TextBox1.Enabled = ends;
            TextBox2.Enabled = ends;
            TextBox3.Enabled = ends;
            TextBox4.Enabled = ends;
            TextBox4x.Enabled = ends;
            TextBox5.Enabled = ends;
            TextBox6.Enabled = ends;
            TextBox7.Enabled = ends;
            TextBox8.Enabled = ends;
            TextBox9.Enabled = ends;
            TextBox10.Enabled = ends;
            DropDownList2.Enabled = ends;
            DropDownList1.Enabled = ends;
            btnkaydet.Enabled = ends;
            btnSil.Visible = false;
        }

        protected void btnkaydet_Click(object sender, EventArgs e)
        {
            int intgrp = -1;

            // Apostrophes become spaces, values are trimmed, and the results are written back so
            // the user sees what was saved. TextBox4x has apostrophes and all spaces removed, so
            // "0555 123 45 67" becomes "05551234567".
            TextBox1.Text = TextBox1.Text.Replace('\'', ' ').Trim();
            TextBox2.Text = TextBox2.Text.Replace('\'', ' ').Trim();
            TextBox3.Text = TextBox3.Text.Replace('\'', ' ').Trim();
            TextBox4.Text = TextBox4.Text.Replace('\'', ' ').Trim();
            TextBox4x.Text = TextBox4x.Text.Replace("'", "").Replace(" ", "").Trim();
            TextBox5.Text = TextBox5.Text.Replace('\'', ' ').Trim();
            TextBox6.Text = TextBox6.Text.Replace('\'', ' ').Trim();
            TextBox7.Text = TextBox7.Text.Replace('\'', ' ').Trim();
            TextBox8.Text = TextBox8.Text.Replace('\'', ' ').Trim();
            TextBox9.Text = TextBox9.Text.Replace('\'', ' ').Trim();
            TextBox10.Text = TextBox10.Text.Replace('\'', ' ').Trim();

            // Messages accumulate, each ending in "<br>", and are shown together; any message
            // stops the save.
            String m = String.Empty;
            if (DropDownList1.SelectedItem.Value == "-1") { m += "Şube seçimi yapınız<br>"; }
            if (DropDownList2.SelectedItem.Value == "-1") { m += "Grup seçimi yapınız<br>"; }
            // The access number needs at least 10 characters; ImageButton1 can fill it
            // automatically.
            if (TextBox10.Text.Length < 10) { m += "Kayıt Erişim Numarası en az 10 karakter olmalı<br>"; }
            // GSM and e-mail are optional, but when given they need at least 5 characters. The
            // e-mail must also pass StcCls.isMatch1.
            if (TextBox4x.Text != "" && TextBox4x.Text.Length < 5) { m += "GSM no geçersiz<br>"; }
            if (TextBox6.Text != "" && TextBox6.Text.Length < 5) { m += "E-Posta adresi uzunluğu yetersiz<br>"; }
            if (TextBox1.Text == String.Empty) { m += "Unvan giriniz<br>"; }
            // intgrp stays -1 unless a group other than "-1" is chosen and parses as an integer.
            // With the prompt selected, -1 is what goes to @grpId.
            if (drpGruplar.Visible && drpGruplar.Items.Count > 1 && drpGruplar.SelectedValue != "-1" &&
                !Int32.TryParse(drpGruplar.SelectedValue, out intgrp))
            {
                m += "Grup geçersiz<br>";
            }
            if (TextBox6.Text != "" && !StcCls.isMatch1(TextBox6.Text)) { m += "E-Posta adresi geçersiz<br>"; }
            if (m != String.Empty)
            {
                formstatus.Value = "1"; lblerrr.Text = m;
                return;
            }

            // recid -1 takes the insert path; any other value updates that record.
            if (recid == -1)
            {
                gdba db = new gdba();
                db.NewParam("@sdisiBirim_ID", Convert.ToInt32(DropDownList2.SelectedValue));
                db.NewParam("@unvan", TextBox1.Text);
                db.NewParam("@vergiDairesi", TextBox2.Text);
                db.NewParam("@vergiNumarasi", TextBox3.Text);
                db.NewParam("@telefon", TextBox4.Text);
                db.NewParam("@fax", TextBox5.Text);
                db.NewParam("@eposta", TextBox6.Text);
                db.NewParam("@adres", TextBox7.Text);
                db.NewParam("@yetkiliKisi", TextBox8.Text);
                db.NewParam("@alt_bilgi", TextBox9.Text);
                db.NewParam("@kayit_no", TextBox10.Text);
                db.NewParam("@kalemID", uinf.subekalemID);
                db.NewParam("@gsmno", TextBox4x.Text);
                // Group and notification parameters are sent only while drpGruplar is visible.
                // @sndEml and @sndSms are added only when their checkbox is checked and the
                // matching e-mail or GSM value is non-empty.
                if (drpGruplar.Visible)
                {
                    db.NewParam("@grpId", intgrp);
                    if (TextBox6.Text != "" && chkeposta.Checked) { db.NewParam("@sndEml", true); }
                    if (TextBox4x.Text != "" && chksms.Checked) { db.NewParam("@sndSms", true); }
                }

                // The scalar result decides the outcome: an error, -1 or 0 means failure, -2 means
                // the record already exists, -3 means the access number is taken, and any other
                // value is the new record id.
                ExType xt = db.ExcQuery("isDisiBirimDetay", SQLReturnType.toSingle, 1);

                if (!xt.NoError || xt.ReturnVal == -1 || xt.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız!";
                    db.Dispose();
                    return;
                }
                else if (xt.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı!";
                    db.Dispose();
                    return;
                }
                else if (xt.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt erişim numarası tanımlı!";
                    db.Dispose();
                    return;
                }
                else
                {
                    // Keeping the new id switches the page to edit mode. The insert-only group
                    // controls are then hidden, and delete is offered if the user has the right.
                    recid = xt.ReturnVal;
                    db.Dispose();

                    lblGrup.Visible = false;
                    drpGruplar.Visible = false;
                    chksms.Visible = false;
                    chkeposta.Visible = false;

                    if (pp2u.idDel)
                    {
                        btnSil.Visible = true;
                        btnSil.Enabled = true;
                    }
                    else { btnSil.Visible = false; }
                }
            }
            else
            {
                // The update sends @sdbID but no group or notification parameters, and it reads
                // the same scalar codes as the insert.
                gdba db = new gdba();
                db.NewParam("@sdbID", recid);
                db.NewParam("@sdisiBirim_ID", Convert.ToInt32(DropDownList2.SelectedValue));
                db.NewParam("@unvan", TextBox1.Text);
                db.NewParam("@vergiDairesi", TextBox2.Text);
                db.NewParam("@vergiNumarasi", TextBox3.Text);
                db.NewParam("@telefon", TextBox4.Text);
                db.NewParam("@fax", TextBox5.Text);
                db.NewParam("@eposta", TextBox6.Text);
                db.NewParam("@adres", TextBox7.Text);
                db.NewParam("@yetkiliKisi", TextBox8.Text);
                db.NewParam("@alt_bilgi", TextBox9.Text);
                db.NewParam("@kayit_no", TextBox10.Text);
                db.NewParam("@kalemID", uinf.subekalemID);
                db.NewParam("@gsmno", TextBox4x.Text);
                
                ExType xt = db.ExcQuery("usDisiBirimDetay", SQLReturnType.toSingle, 1);

                if (!xt.NoError || xt.ReturnVal == -1 || xt.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt başarısız!";
                    db.Dispose();
                    return;
                }
                else if (xt.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı!";
                    db.Dispose();
                    return;
                }
                else if (xt.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt erişim numarası tanımlı!";
                    db.Dispose();
                    return;
                }
                else
                {
                    // On success the form is left as it is, with recid unchanged.
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the page to insert mode: enables the controls, hides delete, clears the fields,
        /// shows the group controls and refills drpGruplar for the current branch.
        /// </summary>
        protected void btnyeni_Click(object sender, EventArgs e)
        {
            ControlEn(true);
            recid = -1;
            TextBox1.Text = String.Empty;
            TextBox2.Text = String.Empty;
            TextBox3.Text = String.Empty;
            TextBox4.Text = String.Empty;
            TextBox4x.Text = String.Empty;
            TextBox5.Text = String.Empty;
            TextBox6.Text = String.Empty;
            TextBox7.Text = String.Empty;
            TextBox8.Text = String.Empty;
            TextBox9.Text = String.Empty;
            TextBox10.Text = String.Empty;
            TextBox1.Focus();
            lblGrup.Visible = true;
            drpGruplar.Visible = true;
            chksms.Visible = true;
            chkeposta.Visible = true;

            using (gdba db = new gdba())
            {
                NewSqlParam[] prm =
                    {
                        new NewSqlParam("@sb_id", SqlDbType.Int, Convert.ToInt32(DropDownList1.SelectedValue))
                    };
                db.FillObj(ref drpGruplar, "sYerGruplari", "Grup Seçiniz", false, prm);
            }
        }

        protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
        {
            // Fills the access number with a value from StcCls.getNewGUID().
            TextBox10.Text = StcCls.getNewGUID();
        }

        protected void btnSil_Click(object sender, EventArgs e)
        {
            // The delete right is checked again on the server before deleting.
            if (!pp2u.idDel)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Yetkiniz yetersiz !";
                return;
            }

            using (gdba db = new gdba())
            {
                db.NewParam("@rid", recid);
                // The result decides the outcome: an error or -1 means failure, any other non-zero
                // value means related records exist, and 0 means deleted.
                ExType xt = db.ExcQuery("dsDisiBirimDetay", SQLReturnType.toSingle, 1);

                if (!xt.NoError || xt.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt silinemedi!";
                }
                else if (xt.ReturnVal != 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt Silinemedi. Bağıntılı kayıtlar bulundu !";
                }
                else
                {
                    // formstatus "2" marks a successful delete. The message is set after the
                    // reset, and btnyeni_Click does not touch lblerrr.
                    formstatus.Value = "2";
                    // Called with a null EventArgs, which btnyeni_Click never reads.
                    btnyeni_Click(btnyeni, null);
                    lblerrr.Text = "Kayıt silindi";
                }
            }
        }

        /// <summary>
        /// Refills DropDownList2 for the selected branch, and refills drpGruplar only in insert
        /// mode (recid -1). That is why Page_Load sets recid before calling this method in edit
        /// mode.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int32 intsbi = Convert.ToInt32(DropDownList1.SelectedValue);

            using (gdba db = new gdba())
            {
                NewSqlParam[] prm =
                {
                    new NewSqlParam("@sb_ID", SqlDbType.Int, intsbi)
                };
                db.FillObj(ref DropDownList2, "ssDisiBirim4", "Grup Seçiniz", false, prm);

                if (recid == -1)
                {
                    NewSqlParam[] prm1 =
                    {
                        new NewSqlParam("@sb_id", SqlDbType.Int, intsbi)
                    };
                    db.FillObj(ref drpGruplar, "sYerGruplari", "Grup Seçiniz", false, prm1);
                }
            }
        }

        /// <summary>
        /// Typed accessors for the request's profile and application instance.
        /// </summary>
        protected new DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected new HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    }
}
