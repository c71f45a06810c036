/*
 * Lets a user pick a branch in DropDownList1 and then one of its groups in drpGruplar. The user
 * can add, rename, deactivate or delete groups, and can add or remove the group's entries listed
 * in GridView1 in pages of 20 rows. Permission flags from getPagePermissions gate page entry and
 * each action. grpID, start and max live in ViewState: rcc recounts the entries for grpID and
 * shows the first page, FillDBGrid loads one page from an offset, and objstatus enables the paging
 * buttons from start and max. A first load may preselect a group from the query string, checked
 * against a hash.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace nvms
{
    public partial class grup_tanimlari : System.Web.UI.Page
    {
        nsUser.UserInf uinf;
        nsTmpTbl.PagePermission2User pp2u;
        private short prm { get { if (ViewState["prm"] == null) return -1; else return Convert.ToInt16(ViewState["prm"]); } set { ViewState["prm"] = value; } }
        /// <summary>
        /// Total entry count for the selected group, set by rcc. A value of -1 means not counted,
        /// and Page_Load then calls rcc.
        /// </summary>
        private int max { get { if (ViewState["max"] == null) return -1; else return Convert.ToInt32(ViewState["max"]); } set { ViewState["max"] = value; } }
        /// <summary>
        /// Zero-based offset of the first row on the current page, normally a multiple of 20.
        /// </summary>
        private int start { get { if (ViewState["start"] == null) return 0; else return Convert.ToInt32(ViewState["start"]); } set { ViewState["start"] = value; } }
        /// <summary>
        /// A value of -1 means no group is selected; rcc then clears the grid instead of querying.
        /// </summary>
        private int grpID { get { if (ViewState["grpID"] == null) return -1; else return Convert.ToInt32(ViewState["grpID"]); } set { ViewState["grpID"] = value; } }

        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = nsUser.GetUserInf.GetUsrInf();
            if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

            pp2u = new nsUser.PgScrt().getPagePermissions("grup_tanimlari.aspx", uinf.UserID, uinf.usrGropPermsId);
            // Without enter permission the user is redirected before any control is filled.
            if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");

            lblerrr.Text = "";
            if (!IsPostBack)
            {
                // A preselected group is read only when there are exactly two query keys. "@"
                // holds the group id, with any '#' removed, and "@@" holds its hash. A missing key
                // or a non-numeric id throws and redirects with code 7.
                if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
                {
                    string str = "";
                    try
                    {
                        grpID = System.Convert.ToInt32(Request.QueryString["@"].ToString().Replace("#", ""));
                        str = Request.QueryString["@@"].ToString();
                    }
                    catch { Response.Redirect("timeout.aspx?@=7"); }

                    // The hash is recomputed from the group id, the session id and a fixed suffix,
                    // so an id altered by hand or taken from another session redirects with code
                    // 5.
                    if (fscls.ixfx.Str2SHA(grpID.ToString() + uinf.sesID + "*2X?Px7") != str) Response.Redirect("timeout.aspx?@=5");
                }

                btnsil.Enabled = pp2u.idDel;
                btnana.Enabled = pp2u.idIns;
                
                if (!pp2u.idIns)
                {
                    txtRecipients.Visible = false;
                    btnKaydet2.Visible = false;
                    Label1.Visible = false;
                }

                btnedit.Enabled = pp2u.idEdt;


                using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
                {
                    nsAlnovia.NewSqlParam[] parms = new nsAlnovia.NewSqlParam[] { 
                        new nsAlnovia.NewSqlParam("@urid",System.Data.SqlDbType.Int,uinf.UserID),
                        new nsAlnovia.NewSqlParam("@kalemIdmi",System.Data.SqlDbType.Bit,false)};

                    // FillObj adds a prompt item, so index 0 is the prompt and index 1 is the
                    // first real branch, which is selected when one exists.
                    ent.FillObj(ref DropDownList1, "sUsers2Dep4", "Şube Seçiniz", false, parms);

                    if (DropDownList1.Items.Count > 1) DropDownList1.SelectedIndex = 1;
                    // The groups are loaded for whichever branch is now selected.
                    ent.FillObj(ref drpGruplar, "sYerGruplari5","Grup Seçiniz",false,new nsAlnovia.NewSqlParam[] 
                    { new nsAlnovia.NewSqlParam("@sb_id",System.Data.SqlDbType.Int,System.Convert.ToInt32(DropDownList1.SelectedValue))} );
                }

                // A verified query-string group wins. Otherwise the first real group is selected
                // and its value is stored in grpID.
                if (grpID != -1) { drpGruplar.SelectedValue = grpID.ToString(); }
                else
                {
                    if (drpGruplar.Items.Count > 1) drpGruplar.SelectedIndex = 1;
                    grpID = System.Convert.ToInt32(drpGruplar.SelectedValue);
                }


                string test = drpGruplar.SelectedItem.Text;

                // A leading '*' marks a passive group. The first two characters are dropped for
                // the edit box, so "* Depo" becomes "Depo" and chkPasif is checked.
                if (test[0]=='*')
                {
                    txtbirimedit.Text = test.Substring(2);
                    chkPasif.Checked = true;
                }
                else
                {
                    txtbirimedit.Text = test;
                    chkPasif.Checked = false;
                }
                prepare_txtRecipients_OnClick();
            }
            // This runs on every request while max is -1, which covers the first load and any
            // state where rcc found no group.
            if (max == -1) rcc();
        }
        /// <summary>
        /// Builds the recipient picker's onclick from the branch's value returned by
        /// getSubeKalemID. When no branch is chosen the handler is cleared, so the picker cannot
        /// open.
        /// </summary>
        private void prepare_txtRecipients_OnClick()
        {
            if (DropDownList1.Items.Count == 0 || DropDownList1.SelectedValue == "-1") { txtRecipients.Attributes["onclick"] = ""; return; }

            nsAlnovia.ExType extval = new nsAlnovia.ExType();
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.NewParam("@sbid",Convert.ToInt32(DropDownList1.SelectedValue),"");
                extval = ent.ExcQuery("getSubeKalemID", nsAlnovia.SQLReturnType.ReturnValue,1);
            }

            // _spicker gets an empty first argument and the e_vcx form of the returned value as
            // its second.
            txtRecipients.Attributes["onclick"] = string.Format(_spicker,"",nsStcCls.StcCls.e_vcx(extval.ReturnVal.ToString()));
        }
        /// <summary>
        /// Changing the branch reloads its groups, selects the first real group, rebuilds the
        /// picker for the new branch and recounts the entries.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.FillObj(ref drpGruplar, "sYerGruplari5", "Grup Seçiniz", false, new nsAlnovia.NewSqlParam[] 
                { new nsAlnovia.NewSqlParam("@sb_id",System.Data.SqlDbType.Int,System.Convert.ToInt32(DropDownList1.SelectedValue))} );
            }
            if (drpGruplar.Items.Count > 1) drpGruplar.SelectedIndex = 1;
            grpID = System.Convert.ToInt32(drpGruplar.SelectedValue);
            prepare_txtRecipients_OnClick();
            rcc();
        }

        protected void btnana_Click(object sender, EventArgs e)
        {
            string errx = string.Empty;
            // Single quotes are stripped and the text is trimmed before the empty check, so a name
            // made only of quotes counts as empty.
            txt2x.Text = txt2x.Text.Trim().Replace("'", "").Trim();
            if (txt2x.Text == string.Empty) errx = "Grup adı belirtiniz<br>";
            if (!pp2u.idIns) errx += "Yetkiniz yok<br>";
            
            if (DropDownList1.Items.Count == 0 || DropDownList1.SelectedValue == "-1") errx += "Şube seçiniz<br>";

            // Every failed check adds its message to errx, so all problems show at once.
            if (errx != string.Empty) { formstatus.Value = "1"; lblerrr.Text = errx; return; }

            nsAlnovia.ExType extval;

            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.NewParam("@sb_id", Convert.ToInt32(DropDownList1.SelectedValue),"");
                ent.NewParam("@grupadi",txt2x.Text,"");

                extval = ent.ExcQuery("iYerGruplari", nsAlnovia.SQLReturnType.ReturnValue,1);
            }

            // An error or -1 means failure, and a positive value means the group name already
            // exists. Only any other result reloads the group list. The input is cleared in every
            // case that reaches this point.
            if (!extval.NoError || extval.ReturnVal == -1) { formstatus.Value = "1"; lblerrr.Text = "Kayıt başarısız!"; }
            else if (extval.ReturnVal > 0) { formstatus.Value = "1"; lblerrr.Text = "Grup tanımlı!"; }

            else
                btnyenile_Click(btnyenile, null);

            txt2x.Text = "";
        }
        protected void drpGruplar_SelectedIndexChanged(object sender, EventArgs e)
        {
            // grpID is reset first, so a failed conversion or an empty item text leaves no group
            // selected and rcc clears the grid.
            grpID = -1;
            try
            {
                grpID = System.Convert.ToInt32(drpGruplar.SelectedValue);
                string test = drpGruplar.SelectedItem.Text;

                if (test[0]=='*')
                {
                    txtbirimedit.Text = test.Substring(2);
                    chkPasif.Checked = true;
                }
                else
                {
                    txtbirimedit.Text = test;
                    chkPasif.Checked = false;
                }
            }
            catch { grpID = -1; }


            rcc();
        }
        protected void btnyenile_Click(object sender, EventArgs e)
        {
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.FillObj(ref drpGruplar, "sYerGruplari5", "Grup Seçiniz", false, new nsAlnovia.NewSqlParam[] 
                { new nsAlnovia.NewSqlParam("@sb_id",System.Data.SqlDbType.Int,System.Convert.ToInt32(DropDownList1.SelectedValue))} );

                // After a reload the first real group is selected again, not the one that was
                // acted on.
                if (drpGruplar.Items.Count > 1) drpGruplar.SelectedIndex = 1;
            }
            grpID = System.Convert.ToInt32(drpGruplar.SelectedValue);
            rcc();
        }
        protected void btnsil_Click(object sender, EventArgs e)
        {
            // Deletion needs both a selected group and the confirmation box chk1.
            if (grpID < 0 || !chk1.Checked) { formstatus.Value = "1"; lblerrr.Text = "Grup seçiniz. "; return; }
            if(!pp2u.idDel) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok !"; return; }
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.NewParam("@grp_id", grpID,"");
                // The procedure's return value is not inspected; the list reloads either way.
                ent.ExcQuery("dYerGruplari", nsAlnovia.SQLReturnType.ReturnValue,1);
            }
            chk1.Checked = false;
            btnyenile_Click(btnyenile, null);
        }
        protected void btnedit_Click(object sender, EventArgs e)
        {
            string errx = string.Empty;
            txtbirimedit.Text = txtbirimedit.Text.Trim().Replace("'", "").Trim();
            if (txtbirimedit.Text == string.Empty) errx = "Yeni grup adı belirtiniz<br>";
            if (!pp2u.idEdt) errx += "Yetkiniz yok<br>";
            if(errx!=string.Empty){ formstatus.Value = "1"; lblerrr.Text = errx; return; }

            
            // A missing group is reported only after the name and permission checks pass.
            if (grpID < 0) { formstatus.Value = "1"; lblerrr.Text = "Grup seçiniz. "; return; }

            nsAlnovia.ExType extz;
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.NewParam("@grp_id", grpID,"");
                ent.NewParam("@grupadi", txtbirimedit.Text,"");
                ent.NewParam("@pasif", chkPasif.Checked,"");
                // The procedure is run with a Void return type, so only NoError decides success.
                extz = ent.ExcQuery("uYerGruplari", nsAlnovia.SQLReturnType.Void,1);
            }

            if (!extz.NoError) { formstatus.Value = "1"; lblerrr.Text = "Kayıt düzeltme işlemi başarısız!"; return; }
            
            formstatus.Value = "2"; lblerrr.Text = "Kayıt düzeltme işlemi tamamlandı.";
            txtbirimedit.Text = "";
            btnyenile_Click(btnyenile, null);
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The "sec" command removes one entry, passing the row's command argument as @grp_id
            // to dYerGrupDetay. It requires delete permission and recounts after success.
            if(e.CommandName =="sec")
            {
                if (!pp2u.idDel) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok !"; return; }
                Object o = e.CommandArgument;
                if (o != null)
                {
                    bool s = false;
                    using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
                    {
                        ent.NewParam("@grp_id", Convert.ToInt32(o),"");
                        s = ent.ExcQuery("dYerGrupDetay", nsAlnovia.SQLReturnType.Void,1).NoError;
                    }
                    if (!s) { formstatus.Value = "1"; lblerrr.Text = "Kayıt silinemedi. Hata oluştu!"; return; }
                    formstatus.Value = "2"; lblerrr.Text = "Kayıt listeden silindi.";
                    rcc();
                }
            }
        }
        /// <summary>
        /// Recounts the entries for grpID and shows the first page. It also resets formstatus, so
        /// callers that set a status afterwards must do so after calling it.
        /// </summary>
        private void rcc()
        {
            formstatus.Value = "";
            // With no group the grid is emptied, paging is disabled, and max goes back to -1.
            if (grpID == -1)
            {
                GridView1.DataSource = null;
                GridView1.DataBind();
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
                btnnext.Enabled = false;
                btnlast.Enabled = false;
                start = 0;
                max = -1;
                return;
            }
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                max = -1;
                start = 0;
                ent.ClearParams();
                ent.NewParam("@grp_id", grpID,"");
                nsAlnovia.ExType xxx = ent.ExcQuery("rcsYerGrupDetay", nsAlnovia.SQLReturnType.ReturnValue, 1);
                // The count comes from the procedure's return value and becomes the paging limit.
                max = xxx.ReturnVal;
            }

            FillDBGrid(0);
            objstatus();

            // When every entry fits on one page, this overrides objstatus and turns off all
            // navigation, including the go button.
            if (max <= 20) { btnfirst.Enabled = false; btnprior.Enabled = false; btnnext.Enabled = false; btnlast.Enabled = false; btngo.Enabled = false; }
        }
        private void FillDBGrid(int iprm)
        {
            using (nsAlnovia.gdba ent = new nsAlnovia.gdba())
            {
                ent.FillObj(ref GridView1, "sYerGrupDetay", "", false, new nsAlnovia.NewSqlParam[] { 
                    new nsAlnovia.NewSqlParam("@grp_id",System.Data.SqlDbType.Int,grpID),
                    new nsAlnovia.NewSqlParam("@srec",System.Data.SqlDbType.Int,iprm) });
            }
            // Shows the total and the page range. For example, max 45 and iprm 20 give "45 [21 -
            // 40]". The upper bound is always iprm + 20, so iprm 40 shows [41 - 60].
            status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
        }
        #region # # # # #
        protected void btnfirst_Click(object sender, ImageClickEventArgs e)
        {
            start = 0;
            FillDBGrid(0);
            objstatus();
        }
        protected void btnprior_Click(object sender, ImageClickEventArgs e)
        {
            // Stepping back stops at offset 0 instead of going negative.
            if (start - 20 < 0)
            {
                start = 0;
                FillDBGrid(0);
            }
            else
            {
                FillDBGrid(start - 20);
                start -= 20;
            }
            objstatus();
        }
        protected void btnnext_Click(object sender, ImageClickEventArgs e)
        {
            // When the next page would pass max, the offset becomes max - 20. With max 45, start
            // 20 moves to 40 and start 40 moves to 25.
            if (start + 20 + 1 > max)
            {
                start = max - 20;
                FillDBGrid(start);
            }
            else
            {
                start += 20;
                FillDBGrid(start);
            }
            objstatus();
        }
        protected void btnlast_Click(object sender, ImageClickEventArgs e)
        {
            // The last page starts at max minus its remainder. For example, max 45 gives mm 5 and
            // start 40, and max 40 gives mm 0 and start 20.
            int mm = max % 20;
            if (mm == 0) mm = max - 20;
            else mm = max - mm;

            start = mm;
            FillDBGrid(start);
            objstatus();
        }
        private void objstatus()
        {
            txtGo.Text = "";
            btnfirst.Enabled = true;
            btnprior.Enabled = true;
            btnnext.Enabled = true;
            btnlast.Enabled = true;
            btngo.Enabled = true;

            // First and previous turn off at offset 0; otherwise next and last turn off once start
            // + 20 reaches max. Because this is else-if, only one pair is disabled.
            if (start == 0)
            {
                btnfirst.Enabled = false;
                btnprior.Enabled = false;
            }
            else if (start + 20 >= max)
            {
                btnnext.Enabled = false;
                btnlast.Enabled = false;
            }
        }
        protected void btngo_Click(object sender, ImageClickEventArgs e)
        {
            int go = -1;
            try { go = Convert.ToInt32(txtGo.Text); }
            catch { }

            // The number entered is a 1-based page. Page 3 becomes offset 40, an offset above max
            // jumps to the last page, and non-numeric or non-positive input goes to the first
            // page.
            if (go - 1 > -1)
            {
                go = 20 * (go - 1);
                if (go > max) { btnlast_Click(btnlast, null); return; }
                else { start = go; FillDBGrid(go); objstatus(); }
            }
            else { txtGo.Text = ""; btnfirst_Click(btnfirst, null); }
        }
        protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
        {
            rcc();
        }
        #endregion

        /// <summary>
        /// Template for the picker's onclick; {0} and {1} are filled by
        /// prepare_txtRecipients_OnClick.
        /// </summary>
        private string _spicker = "sPicker(1,this,'{0}',null,null,'{1}')";
        protected void btnKaydet2_Click(object sender, EventArgs e)
        {
            if (grpID < 0) { formstatus.Value = "1"; lblerrr.Text = "Grup seçiniz. "; return; }
            if (!pp2u.idIns) { formstatus.Value = "1"; lblerrr.Text = "Yetkiniz yok !"; return; }

            // idRecipients and txtRecipients are parallel ';'-separated lists, so entry i of one
            // matches entry i of the other, and their counts must agree.
            string[] s1 = idRecipients.Value.Split(';');
            string[] s2 = txtRecipients.Value.Split(';');
            if (s1 == null || s2 == null) { formstatus.Value = "1"; lblerrr.Text = "Beklenmeyen değer [Null]  "; return; }
            if (s1.Length != s2.Length) { formstatus.Value = "1"; lblerrr.Text = "Beklenmeyen değer [!=]  "; return; }
            if (s1.Length == 0 || s2.Length == 0) { formstatus.Value = "1"; lblerrr.Text = "Beklenmeyen değer [0]  "; return; }

            // Any id containing '#' rejects the whole save before anything is written.
            foreach (string sss in s1) if (sss.IndexOf('#') > -1) { formstatus.Value = "1"; lblerrr.Text = "Grup seçimi yapamazsınız !  "; return; }

            nsAlnovia.ExType extx = new nsAlnovia.ExType();
            using (nsAlnovia.gdba dbx = new nsAlnovia.gdba())
            {
                // The last split segment is skipped. For example, "a;b;" splits into three items
                // and only "a" and "b" are saved.
                for (int i = 0; i < s1.Length-1; i++ )
                {
                    string[] ret = new string[3];
                    string picker1_val = "";
                    System.Nullable<int> picker1TIPI = new System.Nullable<int>();
                    // JSsPicker1ID parses the id into a value and a nullable type; entries without
                    // a type are skipped.
                    nsStcCls.StcCls.JSsPicker1ID(s1[i].Trim(), ref picker1_val, ref picker1TIPI);

                    if (picker1TIPI.HasValue)
                    {
                        // SmsEposta returns three strings: [0] and [1] are the SMS and e-mail
                        // flags ("1" means on), and [2] is the value saved as @gyer.
                        ret = nsStcCls.StcCls.SmsEposta(s2[i].Trim(), picker1_val);
                        dbx.ClearParams();
                        dbx.NewParam("@grp_id", grpID,"");
                        dbx.NewParam("@gyer", ret[2],"");
                        // @gTipi is chosen from the parsed value. "?" gives 3 with the type as
                        // @sici_id, a type of 0 gives 2 with @sici_id 0, a negative type gives 1,
                        // and a positive type gives 0.
                        if (picker1_val=="?")
                        {
                            dbx.NewParam("@gTipi", 3,"");
                            dbx.NewParam("@sici_id", picker1TIPI.Value,"");
                        }
                        else if (picker1TIPI.Value == 0)
                        {
                            dbx.NewParam("@gTipi",2,"");
                            dbx.NewParam("@sici_id", 0,"");
                        }
                        else if (picker1TIPI.Value < 0)
                        {
                            dbx.NewParam("@gTipi",1,"");
                            dbx.NewParam("@sici_id", picker1TIPI.Value,"");
                        }
                        else
                        {
                            dbx.NewParam("@gTipi", 0,"");
                            dbx.NewParam("@sici_id", picker1TIPI.Value,"");
                        }
                        dbx.NewParam("@sndSms", ret[0] == "1" ? true : false, "");
                        dbx.NewParam("@sndEml", ret[1] == "1" ? true : false, "");

                        extx = dbx.ExcQuery("iYerGrupDetay", nsAlnovia.SQLReturnType.Void,1);
                        // The loop stops at the first failed insert; rows inserted before it stay
                        // saved.
                        if (!extx.NoError) break;
                    }
                }
            }

            if (!extx.NoError) { formstatus.Value = "1"; lblerrr.Text = "Kayıt yapılamadı !"; return; }

            formstatus.Value = "2"; lblerrr.Text = "Kayıt işlemi tamamlandı !";
            txtRecipients.Value = "";
            idRecipients.Value = "";
            idtxtusers.Value = "";
            // The picker fields are cleared and the count and first page are reloaded to show the
            // new entries.
            rcc();
        }
    }
}
