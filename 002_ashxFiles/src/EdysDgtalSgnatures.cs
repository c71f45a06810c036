/*
 * An ASMX web service that runs a document e-signing workflow. getXFls hands a signing client the
 * document files and their stored signatures, and setXFls takes the signed results back, checks
 * them, writes signature files and updates status rows through stored procedures. getXLs2 checks a
 * signature over a text and returns a login link, while getXFlsAuto and getXFlsAuto2 issue and
 * then redeem an encrypted token for a single-record request. Many values are guarded by day-bound
 * tokens: Str2SHA over an id plus today's date, so a token issued on one day fails on the next.
 * Signature checks go over TCP to a local service on jPort, and every exchange is framed by
 * sendMessage.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using esgntr;
using nsStcCls;
using nsAlnovia;
using fscls;
using System.Net.Sockets;

[WebService(Namespace = "http://webservices.example/webserv1/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class EdysDgtalSgnatures : System.Web.Services.WebService {
    /// <summary>
    /// The port of the local signature service, used by getXLs2 and CheckSingnature. Because it is
    /// static, it is shared by every instance, and each constructor call overwrites it.
    /// </summary>
    static int jPort { get; set; }
    /// <summary>
    /// Logging switch shared by all instances. Only the value 1 turns on the DbaException log
    /// lines; any other value silences them.
    /// </summary>
    static int Signature_Log_On { get; set; } 

    /// <summary>
    /// ASMX creates a service instance for each request, so both settings are read again from
    /// configuration on every call.
    /// </summary>
    public EdysDgtalSgnatures () {
        // A non-numeric setting makes Convert throw. The catch then resets both values to 2811 and
        // 0, even if the port had already parsed successfully.
        try
        {
            jPort = Convert.ToInt32(StcCls.getWebConfigValue("Port1"));
            Signature_Log_On = Convert.ToInt32(StcCls.getWebConfigValue("Signature_Log_On"));
        }
        catch
        {
            jPort = 2811;
            Signature_Log_On = 0;
        }
    }

    /// <summary>
    /// Always returns null. The token check below only decides whether one extra log line is
    /// written, and that happens only when logging is on and SignatureOn is "1".
    /// </summary>
    [WebMethod]
    public byte[] getXLs(string _px2, string _px4) //HASH,TXT
    {
        if(Signature_Log_On == 1) DbaException.WriteLog("getXLs", "begin: _px2=" + _px2 + " ; _px4=" + _px4);
        byte[] _return = null;

        string sm = StcCls.getWebConfigValue("SignatureOn");
        // The expected token is Str2SHA of today's date formatted as two-digit day, dot, two-digit
        // month, comma, two-digit year, then "#" and the text. A token computed on another day
        // therefore never matches.
        if (_px2 == ixfx.Str2SHA(DateTime.Today.ToString("dd.MM,yy") + "#" + _px4) && sm == "1" && Signature_Log_On == 1)
        {
            DbaException.WriteLog("getXLs", "Lisans dosyasi alimi icin servise istek gonderildi.");
        }

        if (Signature_Log_On == 1) DbaException.WriteLog("getXLs", "end.");
        return _return;
    }

    /// <summary>
    /// Verifies a signature over _px4 in two TCP round trips and, on success, returns a login URL
    /// in RETURNMESSAGE with RETURNID 1. A bad token or an empty signature gives -2. An invalid
    /// signature gives -1. A valid token while SignatureOn is not "1" also gives -1, with an empty
    /// message, because no branch changes the defaults.
    /// </summary>
    [WebMethod]
    public EDYSXFILESRETURN getXLs2(byte[] _sig, string _px2, string _px4)  //SIGNATURE,HASH,TXT
    {
        if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "begin: _px2=" + _px2 + " ; _px4=" + _px4 + " ; _sig_len:" + (_sig == null ? 0 : _sig.Length).ToString());
        // The UTF-8 bytes of the text become the signed content passed to CheckSingnature in the
        // second round trip.
        byte[] _p2 = System.Text.Encoding.UTF8.GetBytes(_px4);

        EDYSXFILESRETURN _return = new EDYSXFILESRETURN();
        // These defaults are what the caller receives when the token is valid but the signature
        // module is switched off.
        _return.RETURNID = -1;
        _return.RETURNMESSAGE = "";

        string sm = StcCls.getWebConfigValue("SignatureOn");
        // The same day-bound token as getXLs, computed from the text. The signature must also be
        // non-empty before any connection is made.
        if(_sig != null && _sig.Length > 0 && _px2 == ixfx.Str2SHA(DateTime.Today.ToString("dd.MM,yy") + "#" + _px4))
        {
            if (sm == "1")
            {
                string cevap = "";
                string tc = "";
                if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "TcpClient client = new TcpClient");
                try
                {
                    // Each call opens its own connection to localhost on jPort. Sends and receives
                    // time out after 15 seconds, and a timeout lands in the catch below.
                    using (TcpClient client = new TcpClient())
                    {
                        client.ReceiveTimeout = 15000;
                        client.SendTimeout = 15000;
                        client.Connect("localhost", jPort);

                        // Protocol type 2 carries only the signature as payload. The reply's msg
                        // must be "+OK", and its tcKimlikNo is kept for the second check.
                        MsgPackage m1 = sendMessage(client.GetStream(), new MsgPackage(2,_sig));
                        if (Signature_Log_On == 1 && m1 != null)
                        {
                            DbaException.WriteLog("getXLs2", "Paket sonucu:  " +
                               (m1.bytes == null ? "bytes=null" : "bytes:" + m1.bytes.Length.ToString()) + " ; " +
                               (m1.bytes2 == null ? "bytes2=null" : "bytes2:" + m1.bytes2.Length.ToString()) + " ; " +
                               "msg:" + m1.msg + " ; " +
                               "protoType:" + m1.protoType.ToString() + " ; " +
                               "tcKimlikNo:" + m1.tcKimlikNo
                            );
                        }

                        // If sendMessage returned null (malformed header or closed stream),
                        // reading m1.msg throws. The catch below then leaves cevap empty, so the
                        // signature is reported invalid.
                        cevap = m1.msg;
                        tc = m1.tcKimlikNo;
                    }

                    // The first reply alone is not enough. CheckSingnature must also confirm the
                    // signature over the UTF-8 text and report the same tcKimlikNo; otherwise
                    // cevap is cleared.
                    if (cevap == "+OK")
                    {
                        if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "cevap==+OK (1); tcKimlikNo=" + tc);
                        bool _isresult = CheckSingnature(_sig, _p2, Convert.ToInt64(tc));
                        if (_isresult == false)
                        {
                            if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "imzalanan text ve imza uyumsuz. tcKimlikNo=" + tc);
                            cevap = "";
                        }
                    }
                    else
                    {
                        cevap = "";
                    }

                }
                catch(Exception _ex)
                {
                    if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "using (TcpClient client = new..... Exception:" + _ex.Message);
                }

                // On success, "tc;current time" is encrypted with ixfx.dsg. Parameter @ is
                // Str2SHA(text + encrypted value + today) joined by "_" to the Base64 of the
                // encrypted value, and @@ is the text itself.
                if (cevap == "+OK")
                {
                    string eih = ixfx.EncryptString(tc + ";" + DateTime.Now.ToString(), ixfx.dsg);

                    _return.RETURNID = 1;
                    _return.RETURNMESSAGE = String.Format("elogin.aspx?@={0}&@@={1}", (ixfx.Str2SHA(_px4 + eih + DateTime.Today.ToString("dd.MM,yy"))) + "_" + ixfx.StrToBase64String(eih), _px4);
                    if(Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "cevap==+OK (2); tcKimlikNo=" + tc + "; RETURNID=-1");
                }
                else
                {
                    if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "RETURNID=-1; RETURNMESSAGE=Imza Geçersiz.");
                    _return.RETURNID = -1;
                    _return.RETURNMESSAGE = "Imza Geçersiz.";
                }
            }
        }
        else
        {
            // -2 with the bare login page covers both a token mismatch and a null or empty
            // signature.
            _return.RETURNID = -2;
            _return.RETURNMESSAGE = "elogin.aspx";

            if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "RETURNID=-2; RETURNMESSAGE=elogin.aspx");
        }

        if (Signature_Log_On == 1) DbaException.WriteLog("getXLs2", "end.");
        return _return;
    }

    /// <summary>
    /// Sends protocol type 1 with signedFile as the first payload and the signature as the second.
    /// The result is true only when the reply's tcKimlikNo equals tcno in decimal text and its msg
    /// is "+OK". Any exception, including a null reply, yields false.
    /// </summary>
    private bool CheckSingnature(byte[] _singnature, byte[] signedFile, long tcno)
    {
        if (Signature_Log_On == 1) DbaException.WriteLog("CheckSingnature", "Begin: tcno:" + tcno.ToString());

        bool _return = false;
        string _tcno = "";
        try
        {
            using (TcpClient client = new TcpClient())
            {
                client.ReceiveTimeout = 15000;
                client.SendTimeout = 15000;
                client.Connect("localhost", jPort);

                MsgPackage m1 = sendMessage(client.GetStream(), new MsgPackage(1, signedFile, _singnature));
                if (Signature_Log_On == 1 && m1 != null)
                {
                    DbaException.WriteLog("getXLs2", "Paket sonucu:  " +
                       (m1.bytes == null ? "bytes=null" : "bytes:" + m1.bytes.Length.ToString()) + " ; " +
                       (m1.bytes2 == null ? "bytes2=null" : "bytes2:" + m1.bytes2.Length.ToString()) + " ; " +
                       "msg:" + m1.msg + " ; " +
                       "protoType:" + m1.protoType.ToString() + " ; " +
                       "tcKimlikNo:" + m1.tcKimlikNo
                    );
                }

                // A null reply throws here, and the catch turns that into false.
                _tcno = m1.tcKimlikNo;
                // The comparison is on strings. tcno.ToString() has no leading zeros, so a reply
                // of "0123" would not match a tcno of 123.
                if (tcno.ToString() == _tcno)
                {
                    _return = (m1.msg == "+OK") ? true : false;
                }
                else
                {
                    if (Signature_Log_On == 1) DbaException.WriteLog("CheckSingnature", "_return=false; tcno != tcKimlikNo");
                    _return = false;
                }
            }
        }
        catch (Exception _ex)
        {
            if (Signature_Log_On == 1) DbaException.WriteLog("CheckSingnature", "Exception:" + _ex.Message);
        }

        if (Signature_Log_On == 1) DbaException.WriteLog("CheckSingnature", "end.");
        return _return;
    }

    /// <summary>
    /// Appends the value plus CRLF to a fixed file path, creating the file if it does not exist.
    /// </summary>
    private void writeTestLog(string valx)
    {
        File.AppendAllText("C:/AFiles/SignatureStore/tmp.txt",valx + "\r\n");
    }

    /// <summary>
    /// Accepts only decrypted parameters that hold exactly one GXIDS entry equal to 0, a non-empty
    /// UNIQUEIDENTIFIER and RECORDTYPE 3. It records the request through ies_xdocuments_auto and
    /// returns RETURNID 1 with an encrypted token. Any other input, or SignatureOn not "1", returns
    /// RETURNID 0 with an empty message.
    /// </summary>
    [WebMethod]
    public EDYSPACKAGE1 getXFlsAuto(string _p1, string _p2)
    {
        EDYSPACKAGE1 _return = new EDYSPACKAGE1();
        _return.RETURNID = 0;
        _return.RETURNMESSAGE = "";

        string sm = StcCls.getWebConfigValue("SignatureOn");
        if (sm == "1")
        {
            DECRYPTEDCLASS dc = esig_global.aspx2applet_decrypted_text(_p1);
            if (dc.GXIDS != null && dc.GXIDS.Length > 0 && dc.UNIQUEIDENTIFIER != "" && dc.GXIDS.Length == 1 && dc.GXIDS[0] == 0 && dc.RECORDTYPE == 3)
            {
                //İşlenin kaydediliyor.
                ExType ext = new ExType();
                gdba ugdba = new gdba();
                ugdba.NewParam("@rgx", dc.UNIQUEIDENTIFIER);
                ugdba.NewParam("@userId", dc.USERID);
                ugdba.NewParam("@uha2", _p2);
                // The procedure's return value is not read; success is reported whatever it
                // returns.
                ugdba.ExcQuery("ies_xdocuments_auto", SQLReturnType.RETURN_VALUE_INT, 1);
                ugdba.Dispose();

                // The token encrypts "p2;userId;date", using the day format with dots and a
                // four-digit year. getXFlsAuto2 splits it on ';' and expects exactly these three
                // parts.
                string _t = ixfx.EncryptString(_p2 + ";" + dc.USERID.ToString() + ";" + DateTime.Today.ToString("dd.MM.yyyy"), ixfx.dsg);
                _return.RETURNID = 1;
                _return.RETURNMESSAGE = _t;

                _return.ID1 = 1;
                // ID1HASH is Str2SHA of the token plus today's date. getXFlsAuto2 recomputes this,
                // so the token must be redeemed on the day it was issued.
                _return.ID1HASH = ixfx.Str2SHA(_t + DateTime.Today.ToString("dd.MM.yyyy"));
            }
        }

        return _return;
    }

    /// <summary>
    /// Redeems a token from getXFlsAuto. _p0 is the encrypted token, _p1 its day-bound hash, and
    /// _p2 must equal the token's first part. On success it returns encrypted applet text for the
    /// user's single pending record; on any mismatch it returns an empty string.
    /// </summary>
    [WebMethod]
    public string getXFlsAuto2(string _p0, string _p1, string _p2)
    {
        string _return = "";

        if (_p1 == ixfx.Str2SHA(_p0 + DateTime.Today.ToString("dd.MM.yyyy")))
        {
            // Decryption happens only after the hash check, so a token from another day never
            // reaches it.
            string _t = ixfx.DecryptString(_p0, ixfx.dsg);
            string[] _ta = _t.Split(';');
            // Exactly three ';'-separated parts are required. If the first part was itself written
            // with a ';', the count differs and the request is rejected.
            if (_ta != null && _ta.Length == 3 && _ta[0] == _p2)
            {
                //KAYIT BILGILERINI OKU.
                int _userId = Convert.ToInt32(_ta[1]);
                DataTable _dt = new DataTable();

                ExType ext = new ExType();
                gdba ugdba = new gdba();
                ugdba.FillObj(ref _dt, "ses_xdocuments_tmp", "", false, new NewSqlParam("@urid", System.Data.SqlDbType.Int, _userId));
                ugdba.Dispose();
                // Zero rows or several rows both leave the result empty. Column 0 is taken as the
                // temporary record id and column 1 as the document id.
                if (_dt != null && _dt.Rows.Count == 1)
                {
                    int es_xdocuments_tmp_id = Convert.ToInt32(_dt.Rows[0][0]);
                    int[] gxEvrakId = { Convert.ToInt32(_dt.Rows[0][1]) };
                    // Record type 3 and the single document id rebuild the parameters in the same
                    // shape getXFlsAuto accepts.
                    _return = esig_global.aspx2applet_encrypted_text(_userId, (int)3, gxEvrakId, _p2, es_xdocuments_tmp_id);
                }
            }
        }

        return _return;
    }

    /// <summary>
    /// Builds the package a signing client works on: each document from ies_xdocuments, its files
    /// from ses_xfiles read from disk, and each file's existing signatures from ses_xfiles_detail.
    /// Missing data aborts with a negative RETURNID. The error codes run from -2 (module off) down
    /// to -7 (signature file missing).
    /// </summary>
    [WebMethod]
    public EDYSPACKAGE1 getXFls(string _p1, string _p2)
    {
        EDYSPACKAGE1 _return = new EDYSPACKAGE1();
        _return.RETURNID = 0;
        _return.RETURNMESSAGE = "";

        // File paths are built by plain concatenation of these settings with stored relative
        // paths. The separator must come from one side or the other.
        string ssl = StcCls.getWebConfigValue("Signatures");
        string edr = StcCls.getWebConfigValue("EDir");
        string sm = StcCls.getWebConfigValue("SignatureOn");
        if (sm == "1")
        {
            DECRYPTEDCLASS dc = esig_global.aspx2applet_decrypted_text(_p1);
            if (dc.GXIDS != null && dc.GXIDS.Length > 0 && dc.UNIQUEIDENTIFIER != "")
            {
                string gxevIds = "";
                // Joins the ids with a trailing comma; for example, GXIDS {4, 7} becomes "4,7,".
                foreach (int _i in dc.GXIDS) { gxevIds += _i.ToString() + ","; }

                DataTable _masterDt = new DataTable();
                ExType ext = new ExType();
                gdba ugdba = new gdba();
                // The finally block disposes ugdba on every path, including the early returns
                // inside the loops.
                try {
                ugdba.FillObj(ref _masterDt, "ies_xdocuments", "", false,
                    new NewSqlParam("@rgx", System.Data.SqlDbType.VarChar, dc.UNIQUEIDENTIFIER), 
                    new NewSqlParam("@firstId", System.Data.SqlDbType.Int, dc.GXIDS[0]), 
                    new NewSqlParam("@gxEvrakIds", System.Data.SqlDbType.VarChar, gxevIds), 
                    new NewSqlParam("@record_type", System.Data.SqlDbType.SmallInt, dc.RECORDTYPE),
                    new NewSqlParam("@userId", System.Data.SqlDbType.Int, dc.USERID), 
                    new NewSqlParam("@uha2", System.Data.SqlDbType.VarChar, _p2),
                    new NewSqlParam("@es_xdocuments_tmp_id", System.Data.SqlDbType.Int, dc.ES_XDOCUMENTS_TMP_ID));

                if (_masterDt != null && _masterDt.Rows.Count > 0)
                {
                    _return.ID1 = dc.USERID;
                    // ID1HASH is the user id plus today's date in the "dd.MM,yy" form. setXFls
                    // recomputes exactly this value to accept the returned package.
                    _return.ID1HASH = ixfx.Str2SHA(dc.USERID.ToString() + DateTime.Today.ToString("dd.MM,yy")); ;
                    _return.LICENCEXML = null;
                    // Arrays are sized from row counts and filled in row order. After an early
                    // return, the caller still receives the partially filled arrays alongside the
                    // error code.
                    _return.XDOCUMENTS = new EDYSXDOCUMENTS[_masterDt.Rows.Count]; 
                    
                    int count1 = 0;
                    foreach (DataRow _masterDr in _masterDt.Rows)
                    {
                        DataTable _xfilesDt = new DataTable();
                        // Column 0 of each master row is the document id. It is paired with a
                        // day-bound hash that setXFls checks against MASTERID1.
                        int _id = Convert.ToInt32(_masterDr[0]);
                        _return.XDOCUMENTS[count1] = new EDYSXDOCUMENTS();
                        _return.XDOCUMENTS[count1].MASTERID1 = _id;
                        _return.XDOCUMENTS[count1].MASTERID1HASH = ixfx.Str2SHA(_id.ToString() + DateTime.Today.ToString("dd.MM,yy"));
                        ugdba.FillObj(ref _xfilesDt, "ses_xfiles", "", false, new NewSqlParam("@masterID1", System.Data.SqlDbType.Int, _id));
                        // One document with no file rows aborts the whole response with -5, even
                        // if earlier documents were complete.
                        if (_xfilesDt != null && _xfilesDt.Rows.Count > 0)
                        {
                            int count2 = 0;
                            _return.XDOCUMENTS[count1].XFILES = new EDYSXFILES[_xfilesDt.Rows.Count];

                            foreach (DataRow _xfilesDr in _xfilesDt.Rows)
                            {
                                int _id2 = Convert.ToInt32(_xfilesDr[0]);
                                // Column 1 of the file row is the path relative to EDir.
                                string _filePath = edr + _xfilesDr[1].ToString();
                                if (File.Exists(_filePath))
                                {
                                    byte[] _xFileContent = File.ReadAllBytes(_filePath);
                                    // The content is passed by reference to ixfx.ixd before it is
                                    // sent. setXFls applies the same call to the stored file
                                    // before comparing signatures, so both sides see the same
                                    // bytes.
                                    ixfx.ixd(ref _xFileContent);
                                    _return.XDOCUMENTS[count1].XFILES[count2] = new EDYSXFILES();
                                    _return.XDOCUMENTS[count1].XFILES[count2].MASTERID2 = _id2;
                                    _return.XDOCUMENTS[count1].XFILES[count2].MASTERID2HASH = ixfx.Str2SHA(_id2.ToString() + DateTime.Today.ToString("dd.MM,yy"));
                                    _return.XDOCUMENTS[count1].XFILES[count2].XFILE = _xFileContent;

                                    DataTable _sigDt = new DataTable();
                                    // Column 0 of each signature row is a path relative to the
                                    // Signatures setting, and column 1 is its status, stored as
                                    // RECORDSTATUS.
                                    ugdba.FillObj(ref _sigDt, "ses_xfiles_detail", "", false, new NewSqlParam("@masterID2", System.Data.SqlDbType.Int, _id2));
                                    if (_sigDt != null && _sigDt.Rows.Count > 0)
                                    {
                                        //SIGRANUTES
                                        _return.XDOCUMENTS[count1].XFILES[count2].XSIGRANUTES = new XFILESIGRANUTES[_sigDt.Rows.Count];
                                        int count3 = 0;
                                        foreach (DataRow _sigDr in _sigDt.Rows)
                                        {
                                            string _filePath2 = ssl + _sigDr[0].ToString();
                                            if (File.Exists(_filePath2))
                                            {
                                                _return.XDOCUMENTS[count1].XFILES[count2].XSIGRANUTES[count3] = new XFILESIGRANUTES();
                                                _return.XDOCUMENTS[count1].XFILES[count2].XSIGRANUTES[count3].SIGRANUTES = File.ReadAllBytes(_filePath2);
                                                _return.XDOCUMENTS[count1].XFILES[count2].XSIGRANUTES[count3].RECORDSTATUS = Convert.ToInt16(_sigDr[1]);
                                            }
                                            else
                                            {
                                                // A missing signature file stops everything with -7.
                                                // A missing document file, below, stops everything
                                                // with -6.
                                                _return.RETURNID = -7;
                                                _return.RETURNMESSAGE = "imza dosyası fiziksel olarak bulunamadı";
                                                return _return;
                                            }
                                            count3++;
                                        }
                                    }
                                }
                                else
                                {
                                    _return.RETURNID = -6;
                                    _return.RETURNMESSAGE = "imzalanacak dosya fiziksel olarak bulunamadı";
                                    return _return;
                                }
                                count2++;
                            }


                        }
                        else
                        {
                            _return.RETURNID = -5;
                            _return.RETURNMESSAGE = "imzalanacak hiçbir dosya bulunamadı";
                            return _return;
                        }
                        count1++;
                    }
                }
                else
                {
                    // -4 means the query returned no documents. -3 means the decrypted parameters
                    // lacked ids or a unique identifier. -2 means SignatureOn is not "1".
                    _return.RETURNID = -4;
                    _return.RETURNMESSAGE = "imzalanacak doküman bulunamadı";
                }
                } finally { ugdba.Dispose(); }
            }
            else
            {
                _return.RETURNID = -3;
                _return.RETURNMESSAGE = "Gönderilen parametre geçersiz.";
            }
        }
        else
        {
            _return.RETURNID = -2;
            _return.RETURNMESSAGE = "Olası iki hata: 1.XML Dosyası Bulunamadı 2.imza modülü kapalı";
        }

        return _return;
    }

    /// <summary>
    /// Accepts the signed package in two phases. First, every document and file hash is checked
    /// and, optionally, every signature is re-verified. Only if all pass are signature files
    /// written and status rows updated. A null package, a RETURNID other than 1, an empty
    /// RETURNMESSAGE or invalid decrypted ids return RETURNID 0 with an empty message.
    /// </summary>
    [WebMethod]
    public EDYSXFILESRETURN setXFls(EDYSPACKAGE1 xEdysPackage1)
    {
        EDYSXFILESRETURN _return = new EDYSXFILESRETURN();
        _return.RETURNID = 0;
        _return.RETURNMESSAGE = "";

        string ssl = StcCls.getWebConfigValue("Signatures");
        string ssl_store = StcCls.getWebConfigValue("SignatureStore");
        string edr = StcCls.getWebConfigValue("EDir");
        string sm = StcCls.getWebConfigValue("SignatureOn");
        string licXML_path = ssl_store + "lisans.xml";
        // When this setting is 1, each returned signature is re-checked against the original file
        // through CheckSingnature. A non-numeric value throws before any work is done.
        Int16 cs_setXFls = Convert.ToInt16(StcCls.getWebConfigValue("CheckSingnature_setXFls"));

        // Replaced by the identity number that ces_xdocuments returns. It is then compared with
        // what the TCP service reports for each signature.
        long userTC = -1;

        if (xEdysPackage1 != null && xEdysPackage1.RETURNID == 1 && xEdysPackage1.RETURNMESSAGE != "")
        {
            DECRYPTEDCLASS dc = esig_global.aspx2applet_decrypted_text(xEdysPackage1.RETURNMESSAGE);
            if (dc.GXIDS != null && dc.GXIDS.Length > 0 && dc.UNIQUEIDENTIFIER != "")
            {
                string gxevIds = "";
                foreach (int _i in dc.GXIDS) { gxevIds += _i.ToString() + ","; }

                ExType ext = new ExType();
                gdba ugdba = new gdba();

                ugdba.NewParam("@rgx", dc.UNIQUEIDENTIFIER);
                ugdba.NewParam("@gxLen", dc.GXIDS.Length);
                ugdba.NewParam("@gxEvrakIds", gxevIds);
                ugdba.NewParam("@record_type", dc.RECORDTYPE);
                ugdba.NewParam("@userId", dc.USERID);
                // The procedure returns a bigint. The values -2, -3, -4 and -5 are passed through
                // as the same RETURNID; for example, "-3" yields RETURNID -3. Any other non-null
                // value is taken as the user's identity number.
                ext = ugdba.ExcQuery("ces_xdocuments", SQLReturnType.RETURN_VALUE_BIGINT, 1);
                if (!ext.NoError || ext.ReturnVal2 == System.DBNull.Value || ext.ReturnVal2 == null)
                {
                    _return.RETURNID = -1;
                    _return.RETURNMESSAGE = "Veri kontrol başarısız";
                }
                else if (ext.ReturnVal2.ToString() == "-2")
                {
                    _return.RETURNID = -2;
                    _return.RETURNMESSAGE = "Doğrulama parametresine erişilemedi. Kapalı olabilir !";
                }
                else if (ext.ReturnVal2.ToString() == "-3")
                {
                    _return.RETURNID = -3;
                    _return.RETURNMESSAGE = "Kullanıcı geçersiz !";
                }
                else if (ext.ReturnVal2.ToString() == "-4")
                {
                    _return.RETURNID = -4;
                    _return.RETURNMESSAGE = "Gönderilen ve Beklenen kayıt sayıları eşit değil !";
                }
                else if (ext.ReturnVal2.ToString() == "-5")
                {
                    _return.RETURNID = -5;
                    _return.RETURNMESSAGE = "TC No geçersiz !";
                }
                else
                {
                    userTC = Convert.ToInt64(ext.ReturnVal2);
                    // The package must echo the decrypted user id, and ID1HASH must match today's
                    // value. A package fetched through getXFls on an earlier day is therefore
                    // rejected with -7.
                    if (xEdysPackage1.ID1 == dc.USERID)
                    {
                        if (xEdysPackage1.ID1HASH == ixfx.Str2SHA(dc.USERID.ToString() + DateTime.Today.ToString("dd.MM,yy")))
                        {
                            //Kullanıcı dogrulandı.

                            if (xEdysPackage1.XDOCUMENTS != null && xEdysPackage1.XDOCUMENTS.Length > 0)
                            {
                                // Validation result: -1 document hash mismatch, -2 document
                                // without files, -3 file hash mismatch, -4 empty signature, -5 no
                                // stored path, -6 original file missing, -7 signature check
                                // failed. Any non-zero value becomes RETURNID -9.
                                short _result = 0;
                                foreach (EDYSXDOCUMENTS _doc in xEdysPackage1.XDOCUMENTS)
                                {
                                    // A break leaves only the inner file loop. This flag carries
                                    // that exit out of the document loop as well.
                                    bool break1 = false;
                                    if (_doc.MASTERID1HASH == ixfx.Str2SHA(_doc.MASTERID1.ToString() + DateTime.Today.ToString("dd.MM,yy")))
                                    {
                                        //Dokümanlar dogrulandı.
                                        if (_doc.XFILES != null && _doc.XFILES.Length > 0)
                                        {
                                            foreach (EDYSXFILES _xfile in _doc.XFILES)
                                            {
                                                if (_xfile.MASTERID2HASH == ixfx.Str2SHA(_xfile.MASTERID2.ToString() + DateTime.Today.ToString("dd.MM,yy")))
                                                {
                                                    //XFile dogrulandı.
                                                    if (_xfile.XFILE == null || _xfile.XFILE.Length == 0)
                                                    {
                                                        // An empty signature is rejected before any database
                                                        // call.
                                                        _result = -4;
                                                        break1 = true;
                                                        break;
                                                    }

                                                    // Parameters from the previous query are cleared
                                                    // first, so each procedure receives only its own.
                                                    ugdba.ClearParams();
                                                    ugdba.NewParam("@masterID2", _xfile.MASTERID2);
                                                    // ses_xfiles2 returns the file's stored relative
                                                    // path, up to 70 characters. An empty or null result
                                                    // rejects the package with -5.
                                                    ext = ugdba.ExcQuery("ses_xfiles2", SQLReturnType.RETURN_VALUE_VARCHAR, 70);
                                                    if (!ext.NoError || ext.ReturnVal2 == System.DBNull.Value || ext.ReturnVal2 == null || ext.ReturnVal2.ToString() == "")
                                                    {
                                                        _result = -5;
                                                        break1 = true;
                                                        break;
                                                    }

                                                    if (cs_setXFls == 1)
                                                    {
                                                        // Re-creates exactly the bytes getXFls sent: the
                                                        // original file read from EDir and passed through
                                                        // ixfx.ixd. It then asks the TCP service whether the
                                                        // returned XFILE is a valid signature over them for
                                                        // userTC.
                                                        string filePath = edr + ext.ReturnVal2.ToString();
                                                        if (File.Exists(filePath))
                                                        {
                                                            byte[] _fileContent = File.ReadAllBytes(filePath);
                                                            ixfx.ixd(ref _fileContent);

                                                            if (CheckSingnature(_xfile.XFILE, _fileContent, userTC) == false)
                                                            {
                                                                _result = -7;
                                                                break1 = true;
                                                                break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            _result = -6;
                                                            break1 = true;
                                                            break;
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                    _result = -3;
                                                    break1 = true;
                                                    break;
                                                }
                                            }
                                            if (break1 == true)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            _result = -2;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        _result = -1;
                                        break;
                                    }
                                }

                                // Writing starts only after every file has passed validation. It
                                // stops at the first failure and records that file's MASTERID2 in
                                // fileId.
                                if (_result == 0)
                                {
                                    //Kayıtlar kaydedilir.

                                    int fileId = -1;
                                    // fileId stays -1 only if every signature file was written.
                                    foreach (EDYSXDOCUMENTS _xdoc in xEdysPackage1.XDOCUMENTS)
                                    {
                                        foreach(EDYSXFILES _xFiles in _xdoc.XFILES)
                                        {
                                            {
                                                ugdba.ClearParams();
                                                ugdba.NewParam("@masterID2", _xFiles.MASTERID2);
                                                ugdba.NewParam("@urid", xEdysPackage1.ID1);
                                                // ies_xfiles_detail returns the new signature file
                                                // name, up to 40 characters, for this file and user.
                                                // The bytes are saved under the Signatures setting.
                                                ext = ugdba.ExcQuery("ies_xfiles_detail", SQLReturnType.RETURN_VALUE_VARCHAR, 40);
                                                if (!ext.NoError || ext.ReturnVal2 == System.DBNull.Value)
                                                {
                                                    fileId = _xFiles.MASTERID2;
                                                    break;
                                                }
                                                string fileNameTMP = ssl + ext.ReturnVal2.ToString();

                                                // An existing file is never overwritten; it counts
                                                // as a failure. Files already written before a
                                                // failure remain on disk.
                                                if (File.Exists(fileNameTMP))
                                                {
                                                    fileId = _xFiles.MASTERID2;
                                                    break;
                                                }

                                                try
                                                {
                                                    File.WriteAllBytes(fileNameTMP, _xFiles.XFILE);
                                                }
                                                catch
                                                {
                                                    fileId = _xFiles.MASTERID2;
                                                    break;
                                                }
                                            }
                                        }
                                        // Carries the inner break out to the outer document loop.
                                        if (fileId != -1) break;
                                    }

                                    // Full success marks each document through
                                    // ues_xdocuments_and_gx and then sets the parameter row to
                                    // status 4. A failure instead sets status 3 and records the
                                    // failing MASTERID2.
                                    if (fileId == -1)
                                    {
                                        foreach (EDYSXDOCUMENTS _xdoc in xEdysPackage1.XDOCUMENTS)
                                        {
                                            ugdba.ClearParams();
                                            ugdba.NewParam("@masterID1", _xdoc.MASTERID1);
                                            ext = ugdba.ExcQuery("ues_xdocuments_and_gx", SQLReturnType.RETURN_VALUE_NO, 1);
                                        }

                                        ugdba.ClearParams();
                                        ugdba.NewParam("@rowguid", dc.UNIQUEIDENTIFIER);
                                        ugdba.NewParam("@rstatus", 4);
                                        ugdba.NewParam("@es_xdocuments_tmp_recId", dc.ES_XDOCUMENTS_TMP_ID);
                                        ugdba.ExcQuery("ues_xParameters", SQLReturnType.RETURN_VALUE_NO, 1);

                                        _return.RETURNID = 1;
                                        _return.RETURNMESSAGE = "işlem tamamlandı.";
                                    }
                                    else
                                    {
                                        ugdba.ClearParams();
                                        ugdba.NewParam("@rowguid", dc.UNIQUEIDENTIFIER);
                                        ugdba.NewParam("@rstatus", 3);
                                        ugdba.NewParam("@urid", xEdysPackage1.ID1);
                                        ugdba.NewParam("@masterID2", fileId);
                                        ugdba.ExcQuery("ues_xParameters", SQLReturnType.RETURN_VALUE_NO, 1);

                                        _return.RETURNID = -10;
                                        _return.RETURNMESSAGE = "işlem başarısız";
                                    }

                                }
                                else
                                {
                                    _return.RETURNID = -9;
                                    _return.RETURNMESSAGE = "Paket doğrulanamadı !";
                                }
                            }
                            else
                            {
                                _return.RETURNID = -8;
                                _return.RETURNMESSAGE = "Doküman bekleniyordu !";
                            }

                        }
                        else
                        {
                            _return.RETURNID = -7;
                            _return.RETURNMESSAGE = "Kullanıcı bilgileri doğrulama bilgisi eşleşmiyor !";
                        }
                    }
                    else
                    {
                        _return.RETURNID = -6;
                        _return.RETURNMESSAGE = "Kullanıcı bilgileri bilgileri eşleşmiyor !";
                    }
                }
                ugdba.Dispose();

            }
        }

        return _return;
    }

    /// <summary>
    /// Frames one request and reads one reply on the stream. The header is the ASCII text
    /// "protoType|msg|tcKimlikNo|len1|len2#", followed by the first payload and then the second.
    /// For example, a type 2 request with empty strings and a 300-byte signature sends "2|||300|0#"
    /// and then those 300 bytes. It returns null when the stream ends early or the reply header
    /// does not have five fields.
    /// </summary>
    MsgPackage sendMessage(NetworkStream networkStream,MsgPackage msgPackage)
    {
        // '|' and '#' are stripped from msg and tcKimlikNo because they delimit the header. ASCII
        // encoding turns any non-ASCII character into '?'.
        byte[] _localheader = System.Text.Encoding.ASCII.GetBytes(msgPackage.protoType + "|" + msgPackage.msg.Replace("|", "").Replace("#", "") + "|" + msgPackage.tcKimlikNo.Replace("|", "").Replace("#", "") + "|" + (msgPackage.bytes == null ? 0 : msgPackage.bytes.Length) + "|" + (msgPackage.bytes2 == null ? 0 : msgPackage.bytes2.Length) + "#");
        byte[] sendbytes = null;
        using (MemoryStream memstr = new MemoryStream())
        {
            memstr.Write(_localheader, 0, _localheader.Length);
            if (msgPackage.bytes != null && msgPackage.bytes.Length > 0)
            {
                memstr.Write(msgPackage.bytes, 0, msgPackage.bytes.Length);
            }
            if (msgPackage.bytes2 != null && msgPackage.bytes2.Length > 0)
            {
                memstr.Write(msgPackage.bytes2, 0, msgPackage.bytes2.Length);
            }
            sendbytes = memstr.ToArray();
        }

        networkStream.Write(sendbytes, 0, sendbytes.Length);

        int databuf;
        string _msg = "";
        // Each byte of the reply header is read one at a time as a char until '#'. If the stream
        // ends first, ReadByte returns -1 and the method returns null.
        while ((databuf = networkStream.ReadByte()) != '#')
        {
            if (databuf == -1) return null;
            _msg = _msg + (char)databuf;
        }
        string[] _strArr = _msg.Split('|');
        if (_strArr.Length != 5)
        {
            return null;
        }
        // int.Parse throws on a non-numeric field. Both callers catch this inside their try
        // blocks.
        int _protoType = int.Parse(_strArr[0]);
        int _intBytes = int.Parse(_strArr[3]);
        int _intBytes2 = int.Parse(_strArr[4]);
        byte[] _buffer = null;
        byte[] _buffer2 = null;
        if (_intBytes > 0)
        {
            _buffer = new byte[_intBytes];
            int _totalLen = 0;
            int _sssReadLen = 0;

            do
            {
                // Requests at most 1024 bytes per read and only the remainder near the end. For
                // example, a 2500-byte payload asks for 1024, then 1024, then 452. Short reads
                // simply repeat the loop until the buffer is exactly full.
                _sssReadLen = networkStream.Read(_buffer, _totalLen, _totalLen + 1024 >= _buffer.Length ? _buffer.Length - _totalLen : 1024);
                // A zero-byte read means the peer closed the connection before sending the full
                // payload.
                if (_sssReadLen == 0) return null;
                _totalLen += _sssReadLen;
            }
            while (_totalLen != _buffer.Length);
        }
        if (_intBytes2 > 0)
        {
            _buffer2 = new byte[_intBytes2];
            int _totalLen = 0;
            int _sssReadLen = 0;

            do
            {
                _sssReadLen = networkStream.Read(_buffer2, _totalLen, _totalLen + 1024 >= _buffer2.Length ? _buffer2.Length - _totalLen : 1024);
                if (_sssReadLen == 0) return null;
                _totalLen += _sssReadLen;
            }
            while (_totalLen != _buffer2.Length);
        }

        // A length of 0 leaves that payload null in the returned package.
        return new MsgPackage(_protoType, _strArr[1], _strArr[2], _buffer, _buffer2);
    }
}
