/*
 * Lets a logged-in user with enter and insert rights on the notices page publish a notice.
 * Page_Load checks the session user and permissions and seeds the editor. btnkaydet_Click
 * validates the title and body, takes a reference number from the database, writes the body to
 * disk under a salted-hash file name, and inserts the notice row. It then inserts one target row
 * per selected branch or user entry, or a single -1 row when none were chosen. The save button
 * stays hidden after that until btnkaydetyeni_Click resets the form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;
using nsStcCls;
using fscls;
using System.Text;
using nsUser;
using nsTmpTbl;

public partial class duyuru_yeni : System.Web.UI.Page
{
    /// <summary>
    /// Session user, loaded on every request in Page_Load; btnkaydet_Click relies on it for IDs and
    /// the session key.
    /// </summary>
    private UserInf uinf;
    private PagePermission2User pp2u;


    protected void Page_Load(object sender, EventArgs e)
    {
        // ziyaretçi kabul etmeyen
        uinf = GetUserInf.GetUsrInf();        
        // Response.Redirect(string) ends the response, so the permission lookup below never runs
        // with a null user.
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }           // you are not logged in ! session anında görmüş ise yine basın bakalım
        // ------------------ yetkiler 1/2
        pp2u = new PgScrt().getPagePermissions("duyurular.aspx"                    // [string], dosyanın adı
            , uinf.UserID, uinf.usrGropPermsId);

        // erişme yetkisi yoksa bye...
        if (!pp2u.idEnter || !pp2u.idIns) { Response.Redirect("timeout.aspx?@=4"); }
        // ------------------ yetkiler 1/2
        
        if (!IsPostBack)
        {
            TextBox1.Focus();
            // Seeds the editor with an empty 12pt serif paragraph only on the first request, so
            // postbacks keep what the user typed.
            htmlEditor1.Text = "<p><span style=\"font-size: 12pt\"><span style=\"font-family:times new roman, times, serif\">&nbsp;</span></span></p>";
        }
        // Cleared on every load so a message from an earlier postback does not linger; click
        // handlers run after this and set it again.
        lblerrr.Text = "";
        
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Single quotes become spaces before the emptiness check, so a title made only of quotes
        // and spaces counts as empty.
        TextBox1.Text = TextBox1.Text.Replace('\'', ' ').Trim();
        
        String err = "";
        if (TextBox1.Text == "") { err += "-Duyuru başlığı<br>"; }
        if (htmlEditor1.Text == "") { err += "-Duyuru detayı<br>"; }
        // Both missing fields are collected before returning, so one message lists every empty
        // field; formstatus "1" marks an error and "2" below marks success.
        if (err != "") { formstatus.Value = "1"; lblerrr.Text = "Alanlar boş bırakılamaz :<br>" + err; return; }

        bool oker = false;

        String cur_usr = idtxtusers.Value;
        String[] curuserArr = cur_usr.Split(';');
        // Split never returns null; Length > 1 only when the value holds a ';', e.g. "5;#7;" gives
        // three parts, while a lone "5" gives one part and does not count as a target.
        if (curuserArr != null && curuserArr.Length > 1) { oker = true; } 

        String conusers = idSube01.Value;
        String[] conusersArr = conusers.Split(';');
        if (conusersArr != null && conusersArr.Length > 1) { oker = true; }

        
        // ADIM 1 - referans numarası alınacak
        gdba dbins = new gdba();
        Int32 ref_val = -1;
        ExType exs = dbins.ExcQuery("getRef_duyurular", SQLReturnType.Whoami, 1);
        // A returned reference of -1 is treated as a failure just like an error, and the
        // connection is disposed on this and every later early return.
        if (!exs.NoError || exs.ReturnVal == -1) { dbins.Dispose(); formstatus.Value = "1"; lblerrr.Text = "Referans numarası alınamadı!"; return; }
        
        // ADIM 2  - sayfayi diske kaydet
        ref_val = exs.ReturnVal;
        // E.g. reference 42 gives "42" followed by the SHA-1 of "42" plus the fixed salt, then
        // ".hx"; the same name is stored in the notice row below.
        String dosyaAdiMD5 = ref_val.ToString() + ixfx.Str2SHA1(ref_val.ToString() + "<NOTICE_FILE_SALT>") + ".hx";
        // The NtfDir setting is joined without adding a separator, so it must end with one.
        String aspFileFullPath = StcCls.getWebConfigValue("NtfDir") + dosyaAdiMD5;
        // Written with code page 28599 (ISO-8859-9) before the database insert, so a failed write
        // leaves no notice row.
        try { System.IO.File.WriteAllText(aspFileFullPath, htmlEditor1.Text, Encoding.GetEncoding(28599)); }
        catch (Exception e1) { DbaException.WriteExc("duyuru_kaydet", -1, "Duyuru dosyası diske kayıt yapılamadı", e1.Message, ExRecordType.Arb); dbins.Dispose(); formstatus.Value = "1"; lblerrr.Text = "Dosya kaydı yapılamadı!"; return; }

        // ADIM 3 - kaydet
        dbins.NewParam("@rid"                // [int,4]
                                  , ref_val);                                           // [local_tmp_pars]
        dbins.NewParam("@kurum_ID"                // [int,4]
                          , uinf.KurumID);                                              // [local_tmp_pars]
        dbins.NewParam("@kayitUsrID"                // [int,4]
                          , uinf.UserID);                                              // [local_tmp_pars]
        dbins.NewParam("@baslik"
                          , TextBox1.Text);                                              // [local_tmp_pars]
        dbins.NewParam("@dosyaAdiMD5"
                                          , dosyaAdiMD5);                                              // [local_tmp_pars]
        dbins.NewParam("@userIP"
                                        , Request.UserHostAddress);                  // [local_tmp_pars]
        exs = dbins.ExcQuery("iduyurular"                               // sp adı
                               , SQLReturnType.What, 1);
        if (!exs.NoError) { formstatus.Value = "1"; lblerrr.Text = "Duyuru kaydı başarısız!"; dbins.Dispose(); return; }
        // ADIM 4 iduyurular2x kayıt   - Yayinlanmasini istedigi birimler 2x (Hazırlayan harici)
        if (oker)
        {
            #region kurum bazlı
            // Record type 3: each non-blank branch entry is mapped through StcCls.getHashID with
            // the session ID, and entries that map to -1 are skipped. Parameters left from the
            // earlier insert are cleared before each call.
            if (conusersArr != null && conusersArr.Length > 1)
            {
                foreach (String ccu in conusersArr)
                {
                    if (ccu.Trim() != "")
                    {
                        Int32 xhs = StcCls.getHashID(ccu, uinf.sesID);
                        if (xhs > -1) { dbins.ClearParams(); dbins.NewParam("@masterID", ref_val); dbins.NewParam("@recordType", 3); dbins.NewParam("@recordID", xhs); dbins.ExcQuery("iduyurular2x", SQLReturnType.What, 1); }
                    }
                }
            }
            #endregion
            #region kul - bas
            if (curuserArr != null && curuserArr.Length > 1)
            {
                foreach (String ccu in curuserArr)
                {
                    if (ccu.Trim().Length > 0)
                    {
                        // Entries starting with '#' are stored as record type 2 with the '#'
                        // removed; other entries are parsed directly and stored as type 1.
                        if (ccu.Trim()[0] == '#')
                        {
                            dbins.ClearParams(); dbins.NewParam("@masterID", ref_val); dbins.NewParam("@recordType", 2); dbins.NewParam("@recordID", Convert.ToInt32(ccu.Substring(1))); dbins.ExcQuery("iduyurular2x", SQLReturnType.What, 1);
                        }
                        else
                        {
                            dbins.ClearParams(); dbins.NewParam("@masterID", ref_val); dbins.NewParam("@recordType", 1); dbins.NewParam("@recordID", Convert.ToInt32(ccu)); dbins.ExcQuery("iduyurular2x", SQLReturnType.What, 1);
                        }
                    }
                }
            }
            #endregion
        }
        else
        {
            // With no targets chosen, a single row is written with both record type and record ID
            // set to -1.
            dbins.ClearParams(); dbins.NewParam("@masterID", ref_val); dbins.NewParam("@recordType", -1); dbins.NewParam("@recordID", -1); dbins.ExcQuery("iduyurular2x", SQLReturnType.What, 1);  // -1
        }

        // Hiding the button stops a second save of the same form until btnkaydetyeni_Click shows
        // it again.
        btnkaydet.Visible = false;
        formstatus.Value = "2";
        lblerrr.Text = "Duyuru yayınlandı.";
        htmlEditor1.Text = "";
        idSube01.Value = ""; txtSube01.Value = "";
        txtusers.Value = "";
        idtxtusers.Value = "";
        TextBox1.Text = "";
        TextBox1.Focus();

        dbins.Dispose();
    }
    protected void btnkaydetyeni_Click(object sender, EventArgs e)
    {
        // Resets the title, body and message for another notice, but leaves the branch and user
        // selections as they are.
        lblerrr.Text = "&nbsp;";
        TextBox1.Text = "";
        htmlEditor1.Text = "";
        btnkaydet.Visible = true;
        TextBox1.Focus();
    }
}
