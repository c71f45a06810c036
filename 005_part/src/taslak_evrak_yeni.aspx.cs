/*
 * Edits one draft document, or starts a new one. With exactly two query keys, "@" (draft id) and
 * "@@" (a hash of the id, the session id and a fixed suffix), Page_Load logs the visit and loads
 * the draft row. It reads the stored body file into the editor and limits the buttons by draft
 * state and the user's edit right. ViewState carries mrid, upFolder and the related ids across
 * postbacks. btnkaydet inserts a new draft when mrid is 0 and otherwise rewrites the file and
 * updates the row. btnCopy sets mrid back to 0, so the next save inserts a copy linked to its
 * source. The other handlers cancel the draft, redirect with hashed links or message the creator.
 */
using fscls;
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.IO;
using System.Data;
using nsUser;
using nsAlnovia;
using nsTmpTbl;
using nsStcCls;
using System.Text;

public partial class taslak_evrak_yeni : System.Web.UI.Page
{
    private UserInf uinf;
    PagePermission2User pp2u;

    #region pform
    /// <summary>
    /// Id of the draft's creator (osa[6]); btnkyapan sends its message to this user, and 0 blocks
    /// sending.
    /// </summary>
    private Int32 iurid
    {
        get { return ViewState["iurid"] == null ? Convert.ToInt32(0) : Convert.ToInt32(ViewState["iurid"]); }
        set { ViewState["iurid"] = value; }
    }
    /// <summary>
    /// Draft id; 0 means not yet stored, which makes btnkaydet take the insert path.
    /// </summary>
    private Int32 mrid
    {
        get { return ViewState["mrid"] == null ? Convert.ToInt32(0) : Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }
    private Int32 mrid_copy
    {
        get { return ViewState["mridc"] == null ? Convert.ToInt32(-1) : Convert.ToInt32(ViewState["mridc"]); }
        set { ViewState["mridc"] = value; }
    }
    /// <summary>
    /// Id of the linked draft that btnReletedRec opens; -1 means none.
    /// </summary>
    private Int32 ReletedRec
    {
        get { return ViewState["ReletedRec"] == null ? Convert.ToInt32(-1) : Convert.ToInt32(ViewState["ReletedRec"]); }
        set { ViewState["ReletedRec"] = value; }
    }
    /// <summary>
    /// Full path of the body file, built from the EDir setting plus the stored file name; the
    /// update path in btnkaydet writes to whatever this holds.
    /// </summary>
    private string upFolder
    {
        get { return ViewState["upFolder"] == null ? string.Empty : ViewState["upFolder"].ToString(); }
        set { ViewState["upFolder"] = value; }
    }
    #endregion pform 

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        pp2u = new PgScrt().getPagePermissions("taslak_evrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Both enter and insert rights are required, looked up under taslak_evrak.aspx.
        if (!pp2u.idEnter || !pp2u.idIns) { Response.Redirect("timeout.aspx?@=4"); }     
      
        if (!IsPostBack)
        { 
            // Any key count other than two, including none, opens a blank new draft.
            if (Request.QueryString.AllKeys != null && Request.QueryString.AllKeys.Length == 2)
            {
                try { mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
                catch { Response.Redirect("timeout.aspx?@=7"); }
                string kStr = string.Empty;
                try { kStr =Request.QueryString["@@"].ToString(); }
                catch { Response.Redirect("timeout.aspx?@=6"); }
                if (kStr == "") { Response.Redirect("timeout.aspx?@=6"); }
                // The hash ties the link to the current session id, so a link made in another
                // session fails this check.
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "t=E*8") != kStr) { Response.Redirect("timeout.aspx?@=5"); }

                // Each popup link carries its own hash built with a different suffix, matching the
                // check done by its target page.
                btnShare2.OnClientClick = "javascript:OpenPageX('taslak_evrak_pdetay.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "s7?E_") + "','teShare',400,750); return false;";
                btnHareket.OnClientClick = "javascript:OpenPageX('x_evrak_hareket.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1a;_Px93") + "&@@@=3','x_evrak_hareket',400,950); return false;";
                object[] osa = new object[10];
                object[] obj = new object[1];
                object[] cRole = new object[1];
                using (gdba g = new gdba())
                {
                    g.NewParam("@DetailID", mrid);
                    g.NewParam("@usrID", uinf.UserID);
                    g.NewParam("@aciklama", "taslak_evrak_yeni.aspx");
                    g.NewParam("@userIP", Request.UserHostAddress);
                    g.NewParam("@tbltp", 3);
                    // The visit is recorded before the draft is read, with table type 3 and this
                    // page name.
                    g.ExcQuery("ipgx", SQLReturnType.Null, 1);
                    g.ClearParams();
                    // Fills osa with the ten listed columns in order: 0 file name, 1 subject, 2
                    // plan id, 3 description, 4 date, 5 time, 6 creator, 7 state, 8 masterID, 9
                    // extended subject.
                    g.NewParam("@ekID", mrid); g.GetValues("sTaslakEvrak4", "dosyaAdiMD5,gEvrakKonusu,konuID,Aciklama,EvrakKayitTarihi,EvrakKayitSaati,ekleyenKullaniciID,TaslakDrm, masterID, gEvrakKonusu_Ex", ref osa);
                    g.ClearParams();
                    g.NewParam("@u_rid", uinf.UserID);
                    g.NewParam("@ekID", mrid); g.GetValues("sTaslak2User", "usrEdt", ref obj);
                    g.ClearParams();
                    // Reads the creator's name and title through the function getUserNameTitle2
                    // into cRole[0].
                    g.NewParam("@urid", Convert.ToInt32(osa[6])); g.GetValues("getUserNameTitle2", "", ref cRole, SQLObjectType.fn);
                }
                if (osa == null || osa.Length != 10) { Response.Redirect("timeout.aspx?@=8"); }
                // A non-null masterID of 0 or more shows the related-record button.
                if (osa[8] != DBNull.Value && Convert.ToInt32(osa[8]) > -1)
                {
                    btnReletedRec.Visible = true;
                    ReletedRec = Convert.ToInt32(osa[8]);
                }
                else { btnReletedRec.Visible = false; }
                iurid = Convert.ToInt32(osa[6]);
                txtkonusu.Value = osa[1].ToString();
                txtkonusu_ex.Text = osa[9].ToString();
                txtAciklama.Text = osa[3].ToString();
                idkonusu.Value = osa[2].ToString();
                lbltarih.Text = "Kayıt Tarihi : " + Convert.ToDateTime(osa[4]).ToString("dd.MM.yyyy") + " " + osa[5].ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;Kayıt Yapan Kullanıcı : ";
                if (cRole != null && cRole.Length == 1) { btnkyapan.Text = cRole[0].ToString(); }
                // A plan id of "0" means no plan chosen, so the subject box shows a prompt
                // instead.
                if (idkonusu.Value == "0") { txtkonusu.Value = "Dosya Planı seçimi için tıklayınız..."; }
                upFolder = StcCls.getWebConfigValue("EDir") + osa[0].ToString();
                if (File.Exists(upFolder))
                {
                    byte[] FileData = File.ReadAllBytes(upFolder);
                    #region fdec
                    // The bytes pass through ixfx.ixd in place and are then decoded with code page
                    // 28599; btnkaydet writes with ixfx.ixe and the same code page.
                    ixfx.ixd(ref FileData);
                    FCKeditor1.Text = Encoding.GetEncoding(28599).GetString(FileData);
                    #endregion
                }
                else
                {
                    // Without a body file, saving is hidden and the error is shown.
                    btnkaydet.Visible = false;
                    formstatus.Value = "1";
                    lblerrr.Text = "Taslak evrak dosyası bulunamadı !";      
                }
                // State 2 means cancelled and locks editing; state 1 and any other value change
                // nothing here.
                if (Convert.ToInt16(osa[7]) != 1)
                {
                    if (Convert.ToInt16(osa[7]) == 2)
                    {
                        btnShare.Visible = false;
                        btnkaydet.Visible = false;
                        btnekle.Visible = false;
                        formstatus.Value = "1";
                        lblerrr.Text = "Aktif taslak evrak iptal edilmiş.";      
                    }   
                }
                // The page turns read-only when someone other than the creator lacks usrEdt; if
                // usrEdt could not be read, the page stays editable.
                if (obj != null && obj.Length == 1 && Convert.ToInt32(osa[6]) != uinf.UserID && !Convert.ToBoolean(obj[0]))
                {
                    btnkaydet.Visible = false;
                    btnShare.Visible = false;
                    btnDonustur.Visible = false;
                    txtAciklama.Enabled = false;
                    txtkonusu.Disabled = false;
                    txtkonusu_ex.Enabled = false;
                    btnekle.Visible = false;

                    // formstatus is "1" alongside errors and "2" alongside notices throughout this
                    // page.
                    formstatus.Value = "2";
                    lblerrr.Text = "Kayıt görüntüleme konumundasınız";
                }
                taslakFls.Visible = true;
                // When adding is hidden, the file-list frame gets an extra @@@@=0 parameter and a
                // hash built with another suffix.
                if (!btnekle.Visible) { tmpFile.Attributes["src"] = "multifileTmp.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1=Wq?") + "&@@@=4&@@@@=0"; }
                else { tmpFile.Attributes["src"] = "multifileTmp.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1_@X*") + "&@@@=4"; }
                btnekle.Attributes.Add("onclick", "javascript:OPageWJvz('multifileUpload.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "O4#X1") + "&@@@=4'); return false;");
            }
            else
            {
                lblerrr.Text = "";
                btnDonustur.Visible = false;
                btnShare.Visible = false;
                btnShare2.Visible = false;
                btnHareket.Visible = false;
                btnCopy.Visible = false;
                lbltarih.Visible = false;
                btnkyapan.Visible = false;
                Label1.Visible = false;
                taslakFls.Visible = false;
                btnReletedRec.Visible = false;
                // Controls tied to a stored record are hidden, and the editor starts with one
                // empty justified paragraph.
                FCKeditor1.Text = "<p style=\"text-align: justify;\"> </p>";
            }
            txtAciklama.Focus();
        }
    }
    /// <summary>
    /// With cnf true, CreateNew fails if the file exists; with false, Create overwrites it. Any
    /// failure is logged and returns false, and the stream is closed on both the error and the
    /// success path.
    /// </summary>
    private bool SaveFile(ref byte[] FileData, string fileName, bool cnf)
    {
        FileStream fs;
        try
        {
            if (cnf)
            {
                fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write);
            }
            else { fs = new FileStream(fileName, FileMode.Create, FileAccess.Write); }
        }
        catch (Exception ex)
        {
            DbaException.WriteExc("SaveFile", -1, "Taslak evrak dosya kayıt başarısız (1)", ex.Message, ExRecordType.InsertingError);
            return false;
        }
        try { fs.Write(FileData, 0, FileData.Length); }
        catch (Exception ex)
        {
            if (fs != null) { fs.Close(); }
            DbaException.WriteExc("SaveFile", -1, "Taslak evrak dosya kayıt başarısız (2)", ex.Message, ExRecordType.InsertingError);
            return false;
        }
        fs.Close();
        return true;
    }

    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // A non-numeric plan id leaves 0, which fails validation below.
        int selEkID = 0; int.TryParse(idkonusu.Value, out selEkID);
        // Single quotes in all three text fields become spaces before validation and storage.
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtAciklama.Text = txtAciklama.Text.Replace('\'', ' ').Trim();
        txtkonusu_ex.Text = txtkonusu_ex.Text.Replace('\'', ' ').Trim();
        string valid_str = "";
        if (selEkID < 1) { valid_str += "Dosya Planı belirtilmemiş<br>"; }
        if (txtAciklama.Text == "") { valid_str += "Taslak evrak için açıklama giriniz<br>"; }
        if (FCKeditor1.Text == "") { valid_str += "Taslak evrak için içerik giriniz<br>"; }
        if (valid_str != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = valid_str;
            return;
        }
        // An empty extended subject takes the subject text.
        if (txtkonusu_ex.Text == "") { txtkonusu_ex.Text = txtkonusu.Value; }
        using (gdba g = new gdba())
        {
            // New-draft path: reserve an id, write the body file under a name derived from that
            // id, then insert the row. If the insert fails, the file stays on disk and mrid is
            // reset to 0, so the next Save takes the insert path again.
            if (mrid == 0)
            {
                ExType ex;
                // Reserves the new draft id; -1 or an error stops the save before any file is
                // written.
                ex = g.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.ReturnVal, 1);
                if (!ex.NoError || ex.ReturnVal == -1) { formstatus.Value = "1"; lblerrr.Text = "Yazı için referans numarası alınamadı!"; return; }
                mrid = ex.ReturnVal;
                // The file name is the id, then a SHA1 of the id plus a fixed suffix, then ".ix";
                // it is stored as dosyaAdiMD5 and read back on load.
                string upName = ex.ReturnVal.ToString() + ixfx.Str2SHA1(mrid.ToString() + "*u0dcm;") + ".ix";
                upFolder = StcCls.getWebConfigValue("EDir") + upName;
                byte[] FileData;
                FileData = Encoding.GetEncoding(28599).GetBytes(FCKeditor1.Text);
                // An empty byte array writes no file, yet the row is still inserted with size 0.
                if (FileData.Length > 0)
                {
                    ixfx.ixe(ref FileData);
                    if (!SaveFile(ref FileData, upFolder, true)) { mrid = 0; formstatus.Value = "1"; lblerrr.Text = "Yazı gövdesi kayıt edilemedi!"; FileData = null;  return; }
                }
                g.ClearParams();
                g.NewParam("@ekID", mrid);
                // The recorded size is the length after ixfx.ixe has run on the bytes.
                g.NewParam("@dosyaBoyut", FileData.Length);
                g.NewParam("@dosyaAdiMD5", upName);
                if (selEkID > 0) { g.NewParam("@gEvrakKonusu", txtkonusu.Value); } else { g.NewParam("@gEvrakKonusu", ""); }
                g.NewParam("@konuID", selEkID);
                g.NewParam("@Aciklama", txtAciklama.Text);
                g.NewParam("@insUsrID", uinf.UserID);
                g.NewParam("@masterID", mrid_copy);
                g.NewParam("@userIP", Request.UserHostAddress);
                g.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text);
                FileData = null;
                if (!g.ExcQuery("iTaslakEvrak", SQLReturnType.Null, 1).NoError) { mrid = 0; formstatus.Value = "1"; lblerrr.Text = "Yazı gövdesi için dosya tablo kaydı başarısız!"; return; }
                g.Dispose();
                // After the insert, the record-bound controls appear and the links are rebuilt
                // with the new mrid.
                btnDonustur.Visible = true;
                btnShare.Visible = true;
                btnShare2.Visible = true;
                btnHareket.Visible = true;
                btnCopy.Visible = true;

                // A copy links back to its source through ReletedRec.
                if (mrid_copy > 0)
                {
                    ReletedRec = mrid_copy;
                    btnReletedRec.Visible = true;
                }
                mrid_copy = -1;
                btnHareket.OnClientClick = "javascript:OpenPageX('x_evrak_hareket.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1a;_Px93") + "&@@@=3','x_evrak_hareket',400,950); return false;";
                taslakFls.Visible = true;
                tmpFile.Attributes["src"] = "multifileTmp.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1_@X*") + "&@@@=4";
                btnekle.Attributes.Add("onclick", "javascript:OPageWJvz('multifileUpload.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "O4#X1") + "&@@@=4'); return false;");
                return;
            }
            // The update path overwrites the file at upFolder, which Page_Load or an earlier
            // insert set.
            byte[] FileData2;
            FileData2 = Encoding.GetEncoding(28599).GetBytes(FCKeditor1.Text);
            if (FileData2.Length > 0)
            {
                ixfx.ixe(ref FileData2);
                if (!SaveFile(ref FileData2, upFolder, false)) { formstatus.Value = "1"; lblerrr.Text = "Yazı gövdesi kayıt edilemedi!"; FileData2 = null; return; }
            }
            g.ClearParams();
            g.NewParam("@ekID", mrid);
            g.NewParam("@dosyaBoyut", FileData2.Length);
            if (selEkID > 0) { g.NewParam("@gEvrakKonusu", txtkonusu.Value); } else { g.NewParam("@gEvrakKonusu", ""); }
            g.NewParam("@konuID", selEkID);
            g.NewParam("@Aciklama", txtAciklama.Text);
            g.NewParam("@insUsrID", uinf.UserID);
            g.NewParam("@userIP", Request.UserHostAddress);
            g.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text);
            FileData2 = null;
            if (!g.ExcQuery("uTaslakEvrak", SQLReturnType.Null, 1).NoError) { formstatus.Value = "1"; lblerrr.Text = "Kayıt düzeltme işlemi başarısız !"; return; }
            g.Dispose();
            // Clearing formstatus on success drops any earlier error state.
            formstatus.Value = "";
        }
    }
    protected void btnDonustur_Click(object sender, EventArgs e)
    {
        // Option 0 moves the draft to the outgoing-document page with its own hash; option 1
        // cancels it by setting TaslakDrm to 2.
        if (RadioButtonList1.SelectedIndex == 0)
        {
            Response.Redirect("gidenevrak_yeni.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "c75(X"));
            return;
        }
        if (RadioButtonList1.SelectedIndex == 1)
        {
            ExType ex;
            using (gdba g = new gdba())
            {
                g.NewParam("@ekID", mrid);
                g.NewParam("@aciklama", "Taslak evrak iptal edildi");
                g.NewParam("@insUsrID", uinf.UserID);
                g.NewParam("@TaslakDrm", 2);
                g.NewParam("@userIP", Request.UserHostAddress);
                ex = g.ExcQuery("uTaslakEvrak2", SQLReturnType.Null, 1);
            }
            // Failure is judged by the error flag or by ReturnVal being -1.
            if (!ex.NoError || ex.ReturnVal == -1) { formstatus.Value = "1"; lblerrr.Text = "İşlem başarısız !"; return; }
            // After cancelling, the same edit controls are hidden as when a draft loads with state
            // 2.
            formstatus.Value = "2";
            lblerrr.Text = "Taslak evrak iptal edildi !";
            btnShare.Visible = false;
            btnDonustur.Visible = false;
            btnkaydet.Visible = false;
            btnekle.Visible = false;
        }
    }
    protected void btnShare_Click(object sender, EventArgs e)
    {
        Response.Redirect("taslak_evrak_paylas.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "T2s#R"));
    }
    /// <summary>
    /// Sends the text in TextBox3 to the creator. It reserves a message id, inserts the message
    /// with mrid as yanitID and then links it to iurid. For example, extended subject "A" and
    /// description "B" give the title "A - B".
    /// </summary>
    protected void btnkyapan_Click(object sender, EventArgs e)
    {
        if (TextBox3.Text != string.Empty && iurid > 0)
        {
            int mKeyID = -1; string ttl = string.Empty;
            if (txtkonusu_ex.Text != string.Empty) { ttl = txtkonusu_ex.Text + " - "; }
            if (txtAciklama.Text != string.Empty) { ttl += txtAciklama.Text; }
            // Only a title that is empty after trimming is rejected, so "A - " with no description
            // still passes.
            if (ttl.Trim() == string.Empty) { formstatus.Value = "1"; lblerrr.Text = "Konu belirtiniz!"; return; }
            ExType ex;
            gdba g = new gdba();
            g.ClearParams();
            ex = g.ExcQuery("getRef_usrmsg", SQLReturnType.ReturnVal, 1);
            if (!ex.NoError || ex.ReturnVal == -1) { formstatus.Value = "1"; g.Dispose(); lblerrr.Text = "Referans numarası alınamadı!"; return; }
            mKeyID = ex.ReturnVal;
            g.NewParam("@msgID", mKeyID);
            g.NewParam("@baslik", ttl);
            g.NewParam("@detay", TextBox3.Text);
            g.NewParam("@ekleneUsrID", uinf.UserID);
            if (mrid != -1) { g.NewParam("@yanitID", mrid); }
            g.NewParam("@cmd_tp", 1);
            ex = g.ExcQuery("iusrmsg", SQLReturnType.Null, 1);
            if (!ex.NoError || ex.ReturnVal == -1) { formstatus.Value = "1"; g.Dispose(); lblerrr.Text = "Mesaj kaydı başarısız!"; return; }
            g.ClearParams();
            g.NewParam("@msgID", mKeyID);
            g.NewParam("@usrID", iurid);
            ex = g.ExcQuery("imsg2usr", SQLReturnType.Null, 1);
            if (!ex.NoError) { formstatus.Value = "1"; lblerrr.Text = "Mesaj kaydı başarısız!"; }
            else { formstatus.Value = "2"; lblerrr.Text = "Mesaj gönderildi."; }
            TextBox3.Text = "";
            g.Dispose();
        }
    }
    /// <summary>
    /// Keeps the editor and field contents but forgets the record: mrid becomes 0, so the next save
    /// inserts a new draft whose masterID is the old id and whose file path is built anew.
    /// </summary>
    protected void btnCopy_Click(object sender, EventArgs e)
    {
        lblerrr.Text = "";
        btnDonustur.Visible = false;
        btnShare.Visible = false;
        btnShare2.Visible = false;
        btnHareket.Visible = false;
        btnCopy.Visible = false;
        lbltarih.Visible = false;
        btnkyapan.Visible = false;
        Label1.Visible = false;
        taslakFls.Visible = false;
        btnReletedRec.Visible = false;
        mrid_copy = mrid;
        mrid = 0;
        ReletedRec = -1;
    }
    protected void btnReletedRec_Click(object sender, EventArgs e)
    {
        // Reopens this page for the linked draft, hashed with the same suffix that Page_Load
        // checks.
        if(ReletedRec>0){Response.Redirect("taslak_evrak_yeni.aspx?@=" + ReletedRec.ToString() + "&@@=" + ixfx.Str2SHA(ReletedRec.ToString() + uinf.sesID + "t=E*8"));}
    }
}
