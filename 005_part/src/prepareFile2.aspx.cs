/*
 * Serves a stored attachment for download after checking that its five query-string values were
 * signed for the current session. Unless accTp is 1, the visit is logged through ugxDosyaEkleri3.
 * For accTp 2 or 3, the attachment row is read. Rows with both geEvrak and evrakID set are
 * redirected to a preview page. Other rows are read from the EDir folder, passed through ixfx.ixd
 * and sent as an attachment.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;
using System.IO;
using nsUser;
using nsStcCls;
using fscls;

public partial class prepareFile2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        String b64X =  String.Empty;

        short accTp           = -1; // -1,1,2,3  -1=Yok 1=teknik, 2=GE, 3=Gİ
        Int32 gxEvrakID       = -1;
        Int32 ekID            = -1;

        // ==== params ====
        // @      : evrak tipi (-1,1,2,3)
        // @@     : gxEvrakID
        // @@@    : dosya ID
        // @@@@   : hash data(64 base)
        // @@@@@  : kilit cevabı
        String answerToLockQueryString =              "?";

        // Exactly five keys are required, so any extra or missing key ends the request before
        // parsing.
        if (!Request.QueryString.HasKeys() ||
             Request.QueryString.Count != 5)
        {
            Response.Write("Gelen parametreler geçersiz.");
            return;
        }
        // A missing key makes ToString throw on null, and a non-numeric or out-of-range value
        // makes Convert throw; both land in the catch below.
        try
        {
            accTp = Convert.ToInt16(Request.QueryString["@"].ToString());
            gxEvrakID = Convert.ToInt32(Request.QueryString["@@"].ToString());
            ekID = Convert.ToInt32(Request.QueryString["@@@"].ToString());
            answerToLockQueryString = Request.QueryString["@@@@@"].ToString();
            b64X = Request.QueryString["@@@@"].ToString();
        }
        catch
        {
            Response.Write("Parametre geçersiz değer içeriyor."); return;
        }

        // tip String
        if (String.IsNullOrEmpty(answerToLockQueryString)) { Response.Write("Parametre geçersiz değer içeriyor."); return; }
        if (b64X == String.Empty) { Response.Write("Parametre geçersiz değer içeriyor."); return; }

        // The hash covers every parameter plus the session ID, so a link verifies only within the
        // session it was made for. Changing any value or the order changes the joined string, and
        // the check fails.
        String[] testLock = { accTp.ToString(), gxEvrakID.ToString(), ekID.ToString(), Session.SessionID, "fl#*dl1g_" + fscls.ixfx.lnk, answerToLockQueryString };
        if (fscls.ixfx.Str2SHA(string.Join("|", testLock)) != b64X) { Response.Write("Parametreler doğrulanamadı."); return; }
        // ==== params ====
        object[] val = new object[4];
        
        using (gdba dbins = new gdba()) 
        {
            if (accTp != 1)
            {
                dbins.NewParam("@svtp"              // [int,4]
                    , accTp);                                              // [local_tmp_pars]
                dbins.NewParam("@gxEvrakID"        // [int,4]
                    , gxEvrakID);                                              // [local_tmp_pars]
                dbins.NewParam("@ekID"
                    , ekID);                  // [local_tmp_pars]
                dbins.NewParam("@usrID"
                    , -1);                  // Ziyaretçi
                dbins.NewParam("@userIP"
                    , Request.UserHostAddress);                  

                dbins.ExcQuery("ugxDosyaEkleri3"                               // sp adı
                    , SQLReturnType.What, 1);

            }
            // Clearing drops the logging parameters, so the lookup procedures receive only @ekID.
            dbins.ClearParams();
            dbins.NewParam("@ekID"
                    , ekID);                  // [local_tmp_pars]
             if (accTp == 2) { 
                 dbins.GetValues("sgeDosyaEkleri1"                                  // sp adı
                         , "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID"                // Kolonlar
                         , ref val                                                  // Degerler, Dışarı Hazırlanmış Array
                         , SQLObjectType.SPr);
                 
             }
             if (accTp == 3) { 
                 dbins.GetValues("sgiDosyaEkleri1"                                  // sp adı
                        , "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID"                // Kolonlar
                        , ref val                                                  // Degerler, Dışarı Hazırlanmış Array
                        , SQLObjectType.SPr);
             }
        }
        // The slots follow the column list: 0 is the file name, 1 the stored name, 2 geEvrak and 3
        // evrakID.
        if (val == null || val.Length != 4) { Response.Write("Dosya bilgileri okunamadı!"); return; }
        // When accTp is neither 2 nor 3, val keeps its four nulls. Null is not DBNull.Value, so
        // this branch runs, and Convert.ToBoolean(null) gives false.
        if (val[2] != DBNull.Value && val[3] != DBNull.Value)
        {
            bool genv = Convert.ToBoolean(val[2]);

            // The target page receives evrakID and a hash of it joined with the session ID, a
            // fixed string, ixfx.lnk and the lock answer, so it can check the link the way this
            // page checks its own.
            if (genv) { Response.Redirect("sdisi_evrak_onizle.aspx?" + "@" + "=" + val[3].ToString() + "&" + "@@" + "=" + ixfx.Str2SHA(val[3].ToString() + Session.SessionID + "Ge=o7+" + fscls.ixfx.lnk + answerToLockQueryString) + "&" + "@@@" + "=" + "1" + "&" + "@@@@" + "=" + answerToLockQueryString); return; }
            else { Response.Write("Beklenmeyen değer! Giden evrak beklenmiyordu !"); return; }
        }
        
        // The stored name from slot 1 is appended to the EDir setting with no separator added.
        string aspFileFullPath = StcCls.getWebConfigValue("EDir") + val[1].ToString();
        if (!File.Exists(aspFileFullPath)) { Response.Write("Dosya bulunamadı!"); return; }
        byte[] fileData = null;
        try
        {
            fileData = File.ReadAllBytes(aspFileFullPath);
        }
        catch (Exception e1)
        {
            Response.Write("Dosya açma işlemi başarısız");
            // The exception message goes only to the log; the user sees a generic message.
            DbaException.WriteExc("prepareFile_FileStream", -1, "prepareFile2.aspx:Dosya acilamadi (1)", e1.Message, ExRecordType.Arb);
            return; 
        }
        
        // ixd works on the array by reference, and a null result is treated as failure.
        ixfx.ixd(ref fileData);
        if (fileData == null) { Response.Write("Dosya çözümlenemedi!"); return; }
        // Clearing content and headers discards anything written earlier, so only the file bytes
        // are sent.
        Response.ClearContent();
        Response.ClearHeaders();
        Response.Clear();
        Response.Buffer = true;
        Response.ContentType = "octet/stream";
        Response.AddHeader("Content-Disposition", "attachment;filename=" + val[0].ToString());
        Response.BinaryWrite(fileData);
        Response.End();
        fileData = null;
    }
}
