using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.DirectoryServices.Protocols;
using fscls;
using nsAlnovia;
using nsStcCls;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;
using PdfSharp.Drawing.BarCodes;
using System.Drawing.Imaging;
using System.Drawing.Printing;



/// <summary>
/// The service keeps no fields. Each web method builds its own ExWebservReturn or string, and opens
/// its own gdba: in a using block everywhere except Fax2Edys, which disposes its instance by hand.
/// Nothing carries over between calls except what the database and the file folders hold.
/// </summary>
[WebService(Namespace = "http://docservice.example/webserv3/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class ExEdysWebService : System.Web.Services.WebService
    {
    public ExEdysWebService()
        {
        }

    #region app functions
    /// <summary>
    /// Stamps a Code 128 barcode onto the first page of a PDF and returns the document saved again
    /// as a new byte array. Position and size are fractions of the page. For a 600 x 800 point page
    /// the bar is 120 wide and 24 high, drawn at x = 600 * 0.77 = 462 and y = 800 * 0.02 = 16. A
    /// PDF with no pages is saved back unchanged. A stream PdfSharp cannot parse makes
    /// PdfReader.Open throw to the caller.
    /// </summary>
    private byte[] insertBarcode(byte[] pdfFile, string barcode)
        {
        // Stays null only if an exception leaves the method; on a normal return it always holds
        // the complete saved document.
        byte[] r = null;

        using (MemoryStream Instream = new MemoryStream(pdfFile))
            {
            // Opens the document from an in-memory copy of the input. The result is written to a
            // separate stream below, so the caller's array is not modified here.
            PdfDocument document = PdfReader.Open(Instream);

            PdfPage firstPage = null;
            XGraphics gfx = null;
            double pageWidth;
            double pageHeight;
            double xx, yy, xx1, yy1;

            // Only the first page is touched. With zero pages no graphics object is created and
            // the save below just re-serialises the document.
            if (document.Pages.Count > 0)
                {

                firstPage = document.Pages[0];
                gfx = XGraphics.FromPdfPage(firstPage);
                pageWidth = firstPage.Width.Value;
                pageHeight = firstPage.Height.Value;
                // The names are crossed: xx is the vertical offset (2% of the height) and yy the
                // horizontal one (77% of the width). This matches the XPoint(yy, xx) call below,
                // which takes x first.
                xx = pageHeight * 0.02;
                yy = pageWidth * 0.77;

                // Because both dimensions are fractions of the page, the bar keeps the same
                // proportions on A4, Letter or any other page size.
                xx1 = pageWidth * 0.20; //code gen size
                yy1 = pageHeight * 0.03;

                // Code set B covers printable ASCII, so the digits and letters produced by
                // getNWBarcode can be encoded. The XSize given here is the bar's overall size on
                // the page.
                Code128  Code128 = new Code128(barcode, new XSize(xx1, yy1), CodeDirection.LeftToRight, Code_128_Code_Types.CodeB);
                
                
                // Drawn at the top right of the page, starting at 77% of the width.
                gfx.DrawBarCode(Code128, new XPoint(yy, xx));
                // Saves the graphics state. The page content itself is written when the document
                // is saved into OutStream.
                gfx.Save();
                }

            using (MemoryStream OutStream = new MemoryStream())
                {
                OutStream.Seek(0, SeekOrigin.Begin);
                // Serialises the whole document, including the new barcode, into a fresh stream;
                // ToArray copies it out before the stream is disposed.
                document.Save(OutStream);
                r = OutStream.ToArray();
                }
            }
        return r;
        }
    /// <summary>
    /// Public wrapper over ixfx.Str2SHA. Because it only forwards the call, digests built through
    /// it and through ixfx.Str2SHA directly are the same for the same text, so the two spellings
    /// can be mixed across methods.
    /// </summary>
    [WebMethod]
    public string Str2SHA256(string sValue)
        {
        return fscls.ixfx.Str2SHA(sValue);
        }
    /// <summary>
    /// SaveFile
    /// </summary>
    /// <param name="FileData">Dosya Byte Array</param>
    /// <param name="fileName">Dosya Tam Adı</param>
    bool SaveFile(ref byte[] FileData, string fileName)
        {
        // The data goes through ixfx.ixe by reference before anything else. After the call, the
        // caller's variable holds whatever ixe left in it, and the emptiness test below looks at
        // that result, not at the raw upload. The read path in arsivGelenEvrakDosyaGetir applies
        // ixfx.ixd after ReadAllBytes.
        ixfx.ixe(ref FileData);

        // Null or empty data returns false without writing a log entry, unlike the two failure
        // cases below.
        if (FileData == null || FileData.Length == 0)
            {
            //evraka herhangi bir dosya yüklenmemiş.
            return false;
            }

        FileStream fs = null;
        // FileMode.CreateNew throws when the target already exists, so an existing physical file
        // is never overwritten. That case, a missing folder and an access error are all logged
        // through DbaException and reported as false.
        try
            {
            //NOT: File: anahtar sözcüğü olmamalı...
            fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write);
            }
        catch (Exception exc1)
            {
            DbaException.WriteExc("ExEdysWebService:SaveFile", -1, "Dosya kayıt işlemi başlatılamadı", exc1.Message, ExRecordType.Hata);
            return false;
            }

        try
            {
            // A single Write call for the whole array. On an exception the stream is closed and
            // disposed, the message is logged and false is returned; the callers then delete the
            // database row they created.
            fs.Write(FileData, 0, FileData.Length);
            }
        catch (Exception exc1)
            {
            if (fs != null)
                {
                fs.Close();
                fs.Dispose();
                }
            DbaException.WriteExc("ExEdysWebService:SaveFile", -1, "Dosya diske yazılamadı", exc1.Message, ExRecordType.Hata);
            return false;
            }

        // On the success path the stream is closed and disposed explicitly. True means Write
        // accepted the full array without throwing.
        fs.Close();
        fs.Dispose();

        return true;
        }
    /// <summary>
    /// checkInt
    /// </summary>
    bool _checkInt(string valx)
        {
        // Returns true when Convert.ToInt32 accepts the text. " 42 " passes because surrounding
        // white space is allowed. "12a" fails with a format error, and "2147483648" fails with an
        // overflow. A null string passes, because Convert.ToInt32 maps null to 0.
        bool r = false;
        try
            {
            int x = Convert.ToInt32(valx);
            r = true;
            }
        catch
            {
            r = false;
            }
        return r;
        }
    /// <summary>
    /// _clearText
    /// </summary>
    string _clearText(string _valx)
        {
        // Replaces each angle bracket with a space instead of removing it, so the length stays the
        // same: "<b>note</b>" becomes " b note /b ". A null argument throws
        // NullReferenceException, and no caller catches it.
        return _valx.Replace('<', ' ').Replace('>', ' ');
        }

    #endregion

    #region Arşiv Gelen Evrak
    /// <summary>
    /// Returns one stored attachment of an archived incoming document. Two checks run in order.
    /// First, _hash must equal the digest of ekID + gxEvrakID + today's date, which is the hash
    /// arsivGelenEvrakDosyaListesi emits for each row. Second, obj1x must cover the encrypted
    /// password, user name, both IDs, _hash and the date. Then sa_geDosyaEkleri2 checks the user
    /// and returns either a negative code or a "storedName;displayName" pair. The file body goes
    /// into returnVariable2 and the display text into returnVariable1.
    /// </summary>
    [WebMethod]
    public ExWebservReturn arsivGelenEvrakDosyaGetir(string _username,
                                string _userpassword,
                                int ekID,
                                int gxEvrakID,
                                string _hash,
                                string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();

        string _onlypassword = _userpassword;
        // The key is today's dd-MM-yy string followed by the user name, so text encrypted by the
        // client on one day no longer decrypts on the next. DecryptString is not inside a try
        // here; a bad value reaches the caller as an exception, not as a return code. The plain
        // value is used only in digested form for the procedure.
        string _usrPassword = fscls.ixfx.DecryptString(_onlypassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);

        #region ust kaydı doğrula
        // Checked before obj1x, and answered with code -2. For ekID 123 and gxEvrakID 45 the
        // digested text is "12345" followed by the date string.
        if (_hash != Str2SHA256(ekID.ToString() + gxEvrakID.ToString() + System.DateTime.Today.ToString("dd-MM-yy")))
            {
            r.returnText = "Dosya üst bilgileri için doğrulama geçersiz !";
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnCode = -2;
            return r;
            }
        #endregion

        // obj1x is built from the password as sent, still encrypted, not from the decrypted value.
        // A mismatch sets only the text and the error type; returnCode is not assigned on this
        // path.
        if (Str2SHA256(_userpassword + _username + ekID.ToString() + gxEvrakID.ToString() + _hash + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            ExType exType = new ExType();
            using (gdba Dba = new gdba())
                {
                Dba.NewParam("@Insusername", _username);
                // The procedure receives the digest of the plain password plus ixfx.usrPass, never
                // the plain text. The same transformation is used by every archive method, so the
                // stored value must have been produced the same way.
                Dba.NewParam("@Insuserpassword", Str2SHA256(_usrPassword + fscls.ixfx.usrPass));
                Dba.NewParam("@ekID", ekID);
                Dba.NewParam("@gxEvrakID", gxEvrakID);
                Dba.NewParam("@userIP", "");

                // RETURN_VALUE_VARCHAR with length 95 reads a text return. Status codes therefore
                // arrive as strings such as "-3" and are compared as text below.
                exType = Dba.ExcQuery("sa_geDosyaEkleri2", SQLReturnType.RETURN_VALUE_VARCHAR, 95);
                }

            // A database error, DBNull or an empty string all map to -1. ReturnVal2.ToString() is
            // compared and split only after this test has passed.
            if (!exType.NoError || exType.ReturnVal2 == System.DBNull.Value || exType.ReturnVal2.ToString() == "")
                {
                r.returnText = "Hata oluştu. Kayıt kontrol işlemi başarısız. Sistem hareketlerine bakınız !";
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnCode = -1;
                }
            else
                {
                if (exType.ReturnVal2.ToString() == "-3")
                    {
                    r.returnText = "Kullanıcı bilgileri geçersiz !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -3;
                    }
                else if (exType.ReturnVal2.ToString() == "-4")
                    {
                    r.returnText = "Evrak kaydı bulunamadı !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -4;
                    }
                else if (exType.ReturnVal2.ToString() == "-5")
                    {
                    r.returnText = "Yetkiniz yetersiz !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -5;
                    }
                else
                    {
                    // Any value other than the three status codes is taken as
                    // "storedName;displayName". A name containing an extra ';' gives three parts
                    // and is rejected here with -5, the same code as the permission case, so only
                    // returnText tells the two apart.
                    string[] dzp = exType.ReturnVal2.ToString().Split(new char[] { ';' });
                    if (dzp == null || dzp.Length != 2)
                        {
                        r.returnText = "Dosya bilgileri geçersiz !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        r.returnCode = -5;
                        }
                    else
                        {
                        // dzp[0] is appended to the EDir setting by plain string concatenation.
                        // The upload methods build their target paths the same way, so the
                        // separator convention must agree on both sides.
                        string filePath = StcCls.getWebConfigValue("EDir") + dzp[0];
                        if (System.IO.File.Exists(filePath))
                            {
                            // Loads the whole file into memory and passes it through ixfx.ixd by
                            // reference before returning it. SaveFile applies ixfx.ixe on the way
                            // in.
                            byte[] fl = System.IO.File.ReadAllBytes(filePath);
                            ixfx.ixd(ref fl);

                            r.returnVariable2 = fl;
                            r.returnVariable1 = dzp[1];
                            r.returnText = "";
                            r.returnType = ExWebReturnType._Ex_NoProblem;
                            r.returnCode = 1;
                            }
                        else
                            {
                            r.returnText = "Dosya bulunamadı !";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -6;
                            }
                        }
                    }
                }
            }
        else
            {
            r.returnText = "Veriler doğrulanamadı !";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        return r;
        }
    /// <summary>
    /// Lists the attachments of one archived incoming document as an XML string in returnVariable1.
    /// _hash must be the digest of geEvrakID + EvrakKayitNo + date, which arsivGelenEvrakKontrol
    /// emits for each record; obj1x additionally covers the encrypted password and the user name.
    /// An empty result is not an error: it comes back as code 0 with type _Ex_NoProblem.
    /// </summary>
    [WebMethod]
    public ExWebservReturn arsivGelenEvrakDosyaListesi(string _username,
                                string _userpassword,
                                int geEvrakID,
                                int EvrakKayitNo,
                                string _hash,
                                bool _Compress,
                                string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();

        string _onlypassword = _userpassword;
        // Same date-plus-user-name key as the other archive methods. The result is only used after
        // digesting with ixfx.usrPass.
        string _usrPassword = fscls.ixfx.DecryptString(_onlypassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);

        #region ust kaydı doğrula
        // A _hash from an earlier day fails here, because the date string is part of the digested
        // text.
        if (_hash != Str2SHA256(geEvrakID.ToString() + EvrakKayitNo.ToString() + System.DateTime.Today.ToString("dd-MM-yy")))
            {
            r.returnText = "Evrak üst bilgileri için doğrulama geçersiz !";
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnCode = -2;
            return r;
            }
        #endregion

        if (Str2SHA256(_userpassword + _username + geEvrakID.ToString() + EvrakKayitNo.ToString() + _hash + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            System.Text.StringBuilder result = new System.Text.StringBuilder(@"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>");
            DataTable tbl = new DataTable();
            using (gdba Dba = new gdba())
                {
                NewSqlParam[] sqlParams = new NewSqlParam[]
                    {
                    new NewSqlParam("@Insusername", System.Data.SqlDbType.VarChar, _username),
                    new NewSqlParam("@Insuserpassword", System.Data.SqlDbType.VarChar, 
                        Str2SHA256(_usrPassword + fscls.ixfx.usrPass)),
                    new NewSqlParam("@geEvrakID", System.Data.SqlDbType.Int, geEvrakID),
                    new NewSqlParam("@EvrakKayitNo", System.Data.SqlDbType.Int, EvrakKayitNo)
                    };
                // FillObj fills tbl through ref. A null table afterwards is treated as a database
                // failure. A status code arrives as the first cell of the first row instead of as
                // a return value.
                Dba.FillObj(ref tbl, "sa_geDosyaEkleri", "", false, sqlParams);
                }

            if (tbl == null)
                {
                r.returnText = "Hata oluştu. Kayıt kontrol işlemi başarısız. Sistem hareketlerine bakınız !";
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnCode = -1;
                }
            else if (tbl.Rows.Count == 0)
                {
                r.returnText = "Kayıt bulunamadı !";
                r.returnType = ExWebReturnType._Ex_NoProblem;
                r.returnCode = 0;
                }
            else if (tbl.Rows[0][0].ToString() == "-3")
                {
                r.returnText = "Kullanıcı bilgileri geçersiz !";
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnCode = -3;
                }
            else if (tbl.Rows[0][0].ToString() == "-4")
                {
                r.returnText = "Evrak kaydı bulunamadı !";
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnCode = -4;
                }
            else if (tbl.Rows[0][0].ToString() == "-5")
                {
                r.returnText = "Yetkiniz yetersiz !";
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnCode = -5;
                }
            else
                {
                // Each <dosya> element carries ekID, gxEvrakID, file name and description from the
                // first four columns. It also carries a hash over ekID + gxEvrakID + today's date,
                // which the client passes back as _hash to arsivGelenEvrakDosyaGetir.
                string bdyFormat = @"<dosya><ekID>{0}</ekID><gxEvrakID>{1}</gxEvrakID><dosyaAdi>{2}</dosyaAdi><dosyaAciklama>{3}</dosyaAciklama><hash>{4}</hash></dosya>";
                foreach (DataRow drx in tbl.Rows)
                    {
                    // Each element is followed by CR LF, so an uncompressed result has one
                    // attachment per line.
                    result.Append(string.Format(bdyFormat, new object[] { drx[0].ToString(), drx[1].ToString(), drx[2].ToString(), drx[3].ToString(), Str2SHA256(drx[0].ToString() + drx[1].ToString() + System.DateTime.Today.ToString("dd-MM-yy")) }) + "\r\n");
                    }
                string cmpstr = "";
                result.Append(@"</DocumentElement>");
                // _Compress is not part of the obj1x digest, so the same signature serves both
                // forms. Only the finished document, closing tag included, is compressed.
                if (_Compress)
                    {
                    cmpstr = fscls.ixfx.CompressString(result.ToString());
                    }
                else
                    {
                    cmpstr = result.ToString();
                    }
                r.returnText = "";
                r.returnCode = 1;
                r.returnType = ExWebReturnType._Ex_NoProblem;
                r.returnVariable1 = cmpstr;
                }
            }
        else
            {
            r.returnText = "Veriler doğrulanamadı !";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        return r;
        }
    /// <summary>
    /// arsivGelenEvrak_DosyaEkle
    /// </summary>
    [WebMethod]
    public ExWebservReturn arsivGelenEvrakDosyaEkle(string _username,
                                string _userpassword,
                                int geEvrakID,
                                int EvrakKayitNo,
                                string gEvrakNo,
                                string _hash,
                                string dosyaAdi,
                                string dosyaAciklama,
                                string _kelimeler,
                                byte[] _Dosya1,
                                byte[] _Dosya2,
                                string dosya_gEvrakNo,
                                DateTime? dosya_gEvrakTarihi,
                                int? gEvrakGrubu,
                                string obj1x)
        {
        // Adds one or two files to an archived incoming document: _Dosya1 is recorded as a PDF and
        // the optional _Dosya2 with extension gz. After the _hash and obj1x checks, each file gets
        // a reference number from getRef_gxDosyaEkleri, ia_geDosyaEkleri records the attachment,
        // and only then are the bytes written. If a write fails, da_geDosyaEkleri removes the row
        // by the reference number of the failed file.
        ExWebservReturn r = new ExWebservReturn();

        string _onlypassword = _userpassword;
        string _usrPassword = fscls.ixfx.DecryptString(_onlypassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);

        #region ust kaydı doğrula
        if (_hash != Str2SHA256(geEvrakID.ToString() + EvrakKayitNo.ToString() + System.DateTime.Today.ToString("dd-MM-yy")))
            {
            r.returnText = "Evrak üst bilgileri için doğrulama geçersiz !";
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnCode = -2;
            return r;
            }
        #endregion
        // The digest order is password, user name, geEvrakID, EvrakKayitNo, gEvrakNo, _hash,
        // dosyaAdi, dosyaAciklama, date. A client must concatenate in exactly this order.
        if (Str2SHA256(_userpassword + _username + geEvrakID.ToString() + EvrakKayitNo.ToString() + gEvrakNo + _hash + dosyaAdi + dosyaAciklama + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            {
            // sb wraps _kelimeler unchanged and is passed as @index_val. A null _kelimeler gives
            // an empty builder.
            StringBuilder sb = new StringBuilder(_kelimeler);
            // The values -1 and "" mean "no second file". The later steps test oid2 > 0 and oname2
            // != "".
            int oid1 = -1; int oid2 = -1; string oname1 = ""; string oname2 = "";
            string filex_path = StcCls.getWebConfigValue("EDir");

            // An empty first file stops the call before any reference number is taken. Neither
            // returnCode nor any database state is changed.
            if (_Dosya1 == null || _Dosya1.Length == 0)
                {
                r.returnText = "Dosya boyutu geçersiz.";
                r.returnType = ExWebReturnType._Ex_Error;
                }
            else
                {
                using (gdba Dba = new gdba())
                    {
                    // getRef_gxDosyaEkleri returns the next reference number as an int. -1 or a
                    // database error ends the call before anything is stored.
                    ExType exx = Dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                    if (!exx.NoError || exx.ReturnVal == -1)
                        {
                        r.returnText = "Dosya kayıt için referans numarası alınamadı! (1)";
                        r.returnType = ExWebReturnType._Ex_Error;
                        }
                    else
                        {
                        oid1 = exx.ReturnVal;
                        // The physical name is the reference number, then the ixfx.Str2SHA1 digest
                        // of that number plus a fixed suffix, then ".ix". Reference 1234 gives
                        // "1234" + digest + ".ix". sistemDisiEvrakKayit and Word2Edys use the same
                        // scheme, while Fax2Edys digests the file name instead.
                        oname1 = oid1.ToString() + fscls.ixfx.Str2SHA1(oid1.ToString() + "*u0dcm;") + ".ix";
                        // ClearParams runs before each new procedure call on the same Dba, so
                        // parameters added for one call are not sent to the next.
                        Dba.ClearParams();
                        // A second reference number is taken only when a second file was sent. If
                        // that request fails, the method returns at once and the first number is
                        // left without a row.
                        if (_Dosya2 != null && _Dosya2.Length > 0)
                            {
                            Dba.ClearParams();
                            exx = Dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                            if (!exx.NoError || exx.ReturnVal == -1)
                                {
                                r.returnText = "Dosya kayıt için referans numarası alınamadı! (2)";
                                r.returnType = ExWebReturnType._Ex_Error;
                                return r;
                                }
                            oid2 = exx.ReturnVal;
                            oname2 = oid2.ToString() + fscls.ixfx.Str2SHA1(oid2.ToString() + "*u0dcm;") + ".ix";
                            }
                        Dba.ClearParams();
                        Dba.NewParam("@Insusername", _username);
                        Dba.NewParam("@Insuserpassword", Str2SHA256(_usrPassword + fscls.ixfx.usrPass));
                        Dba.NewParam("@geEvrakID", geEvrakID);
                        Dba.NewParam("@EvrakKayitNo", EvrakKayitNo);
                        Dba.NewParam("@gEvrakNo", gEvrakNo);
                        Dba.NewParam("@index_val", sb);
                        // ".pdf" is always appended to the display name, so the client sends
                        // dosyaAdi without an extension.
                        Dba.NewParam("@DispFileName", dosyaAdi + ".pdf");
                        // _clearText throws if dosyaAciklama is null. In the obj1x concatenation
                        // above, a null value simply adds nothing.
                        Dba.NewParam("@dosya_aciklama", _clearText(dosyaAciklama));
                        Dba.NewParam("@OrjFileName", oname1);
                        Dba.NewParam("@OrjFileId", oid1);
                        Dba.NewParam("@OrjFileSize", _Dosya1.Length);
                        Dba.NewParam("@OrjFileExt", "pdf");

                        // The second-file parameters are added only when a second reference
                        // exists, so the procedure is called both with and without them.
                        if (oid2 > 0)
                            {
                            Dba.NewParam("@OrjFileName2", oname2);
                            Dba.NewParam("@OrjFileId2", oid2);
                            Dba.NewParam("@OrjFileSize2", _Dosya2.Length);
                            Dba.NewParam("@OrjFileExt2", "gz");
                            }
                        Dba.NewParam("@userIP", "");
                        // An empty dosya_gEvrakNo leaves the parameter out. A null value is not
                        // equal to "" and is still added.
                        if (dosya_gEvrakNo != "")
                            {
                            Dba.NewParam("@dosya_gEvrakNo", dosya_gEvrakNo);
                            }
                        if (dosya_gEvrakTarihi.HasValue)
                            {
                            Dba.NewParam("@dosya_gEvrakTarihi", dosya_gEvrakTarihi.Value);
                            }
                        if (gEvrakGrubu.HasValue)
                            {
                            Dba.NewParam("@gEvrakGrubu", gEvrakGrubu.Value);
                            }
                        // The integer return decides the path. -1 or an error ends the call with
                        // -1, and -3 to -5 become warnings. Any other value is treated as success
                        // and leads to the disk writes.
                        exx = Dba.ExcQuery("ia_geDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                        if (!exx.NoError || exx.ReturnVal == -1)
                            {
                            r.returnText = "Hata oluştu. Tablo kayıt işlem başarısız. Sistem hareketlerine bakınız !";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -1;
                            return r;
                            }
                        else if (exx.ReturnVal == -3)
                            {
                            r.returnText = "Kullanıcı bilgileri geçersiz.";
                            r.returnType = ExWebReturnType._Ex_Warning;
                            r.returnCode = -3;
                            }
                        else if (exx.ReturnVal == -4)
                            {
                            r.returnText = "Firma kaydı tanımsız !";
                            r.returnType = ExWebReturnType._Ex_Warning;
                            r.returnCode = -4;
                            }
                        else if (exx.ReturnVal == -5)
                            {
                            r.returnText = "Yetkiniz yetersiz !";
                            r.returnType = ExWebReturnType._Ex_Warning;
                            r.returnCode = -5;
                            }
                        else
                            {

                            Dba.ClearParams();
                            #region dosya ekleme işlemleri
                            // A file already present under the new physical name is reported as an
                            // error. No bytes are written, and no delete procedure is called in
                            // this branch.
                            if (System.IO.File.Exists(filex_path + oname1))
                                {
                                r.returnText = "Bu olmamalıydı! Dosya adı diskte mevcut !!! Tekrar deneyin. Dosya: " + dosyaAdi;
                                r.returnType = ExWebReturnType._Ex_Error;
                                }
                            else
                                {
                                // _Dosya1 is passed by ref and goes through ixfx.ixe inside
                                // SaveFile. @OrjFileSize above was taken from its length before
                                // this call.
                                if (!SaveFile(ref _Dosya1, filex_path + oname1))
                                    {
                                    Dba.ClearParams();
                                    Dba.NewParam("@recID", oid1);
                                    // Removes the attachment row by oid1. The procedure's result
                                    // is not read, so the reported error is the same whether the
                                    // delete worked or not.
                                    Dba.ExcQuery("da_geDosyaEkleri", SQLReturnType.RETURN_VALUE_NO, 1);

                                    r.returnText = "Dosya diske kayıt edilemedi (1). Dosya: " + dosyaAdi;
                                    r.returnType = ExWebReturnType._Ex_Error;
                                    }
                                else
                                    {
                                    if (oname2 != "")
                                        {
                                        // Reached only after the first file is on disk. A failure
                                        // here deletes the row keyed by oid2.
                                        if (!SaveFile(ref _Dosya2, filex_path + oname2))
                                            {
                                            Dba.ClearParams();
                                            Dba.NewParam("@recID", oid2);
                                            Dba.ExcQuery("da_geDosyaEkleri", SQLReturnType.RETURN_VALUE_NO, 1);

                                            r.returnText = "Dosya diske kayıt edilemedi (2). Dosya: " + dosyaAdi;
                                            r.returnType = ExWebReturnType._Ex_Error;
                                            }
                                        else
                                            {
                                            r.returnText = "Kayıt işlemi başarı ile tamamlandı. Dosya: " + dosyaAdi;
                                            r.returnType = ExWebReturnType._Ex_NoProblem;
                                            // returnVariable1 echoes the display name without the
                                            // ".pdf" that was added for the database. returnCode
                                            // is not set on either success path.
                                            r.returnVariable1 = dosyaAdi;
                                            }
                                        }
                                    else
                                        {
                                        r.returnText = "Kayıt işlemi başarı ile tamamlandı. Dosya: " + dosyaAdi;
                                        r.returnType = ExWebReturnType._Ex_NoProblem;
                                        r.returnVariable1 = dosyaAdi;
                                        }
                                    }
                                }
                            #endregion dosya ekleme işlemleri
                            }
                        }
                    }
                }
            }
            }
        else
            {
            r.returnText = "Veriler doğrulanamadı !";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        return r;
        }
    /// <summary>
    /// Searches archived incoming documents by record number, sender document number and origin. At
    /// least one criterion must be given, and EvrakKayitNo 0 counts as not given. Each match
    /// becomes an &lt;sirket&gt; element with six columns and a hash of geEvrakID + EvrakKayitNo +
    /// today's date. That hash is exactly the _hash that arsivGelenEvrakDosyaListesi and
    /// arsivGelenEvrakDosyaEkle check, so those calls must be made on the same day.
    /// </summary>
    [WebMethod]
    public ExWebservReturn arsivGelenEvrakKontrol(string _username,
                                string _userpassword,
                                int EvrakKayitNo,
                                string gEvrakNo,
                                string gYer,
                                bool _Compress,
                                string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();

        System.Text.StringBuilder result = new System.Text.StringBuilder(@"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>");

        string _onlypassword = _userpassword;
        string _usrPassword = fscls.ixfx.DecryptString(_onlypassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);

        // No _hash step here. obj1x alone covers the encrypted password, user name, the three
        // criteria and the date, in that order.
        if (Str2SHA256(_userpassword + _username + EvrakKayitNo.ToString() + gEvrakNo + gYer + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            // A null gEvrakNo or gYer is not equal to "" and so counts as a given criterion.
            if (EvrakKayitNo == 0 && gEvrakNo == "" && gYer == "")
                {
                r.returnText = "Arama kriterlerinden en az birtanesini giriniz !";
                r.returnType = ExWebReturnType._Ex_Warning;
                r.returnCode = -3;
                }
            else
                {

                DataTable tbl = new DataTable();
                using (gdba Dba = new gdba())
                    {
                    NewSqlParam[] sqlParams = new NewSqlParam[]
                    {
                    new NewSqlParam("@Insusername", System.Data.SqlDbType.VarChar, _username),
                    new NewSqlParam("@Insuserpassword", 
                        System.Data.SqlDbType.VarChar, Str2SHA256(_usrPassword + fscls.ixfx.usrPass)),
                    new NewSqlParam("@EvrakKayitNo", System.Data.SqlDbType.Int, EvrakKayitNo),
                    new NewSqlParam("@gEvrakNo", System.Data.SqlDbType.VarChar, gEvrakNo),
                    new NewSqlParam("@gYer", System.Data.SqlDbType.VarChar, gYer)
                    };
                    // The criteria are passed with the same hashed password as the other archive
                    // methods. Status codes again come back as the first cell of the first row.
                    Dba.FillObj(ref tbl, "ca_GelenEvrak", "", false, sqlParams);
                    }

                if (tbl == null)
                    {
                    r.returnText = "Hata oluştu. Kayıt kontrol işlemi başarısız. Sistem hareketlerine bakınız !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -1;
                    }
                else if (tbl.Rows.Count == 0)
                    {
                    r.returnText = "Kayıt bulunamadı !";
                    r.returnType = ExWebReturnType._Ex_NoProblem;
                    r.returnCode = 0;
                    }
                else if (tbl.Rows[0][0].ToString() == "-3")
                    {
                    r.returnText = "Kullanıcı bilgileri geçersiz !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -3;
                    }
                else if (tbl.Rows[0][0].ToString() == "-4")
                    {
                    r.returnText = "Yetkiniz yetersiz !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -4;
                    }
                else
                    {
                    // Clients read the rows by the <sirket> tag and these seven child names, so
                    // renaming any of them changes what they parse.
                    string bdyFormat = @"<sirket><geEvrakID>{0}</geEvrakID><EvrakKayitNo>{1}</EvrakKayitNo><gEvrakNo>{2}</gEvrakNo><gYer>{3}</gYer><gEvrakKonusu>{4}</gEvrakKonusu><saklamablg>{5}</saklamablg><hash>{6}</hash></sirket>";
                    foreach (DataRow drx in tbl.Rows)
                        {
                        // The hash uses the first two columns, geEvrakID and EvrakKayitNo, in that
                        // order. Swapping the columns in the procedure would break the checks in
                        // the file methods.
                        result.Append(string.Format(bdyFormat, new object[] { drx[0].ToString(), drx[1].ToString(), drx[2].ToString(), drx[3].ToString(), drx[4].ToString(), drx[5].ToString(), Str2SHA256(drx[0].ToString() + drx[1].ToString() + System.DateTime.Today.ToString("dd-MM-yy")) }) + "\r\n");
                        }
                    string cmpstr = "";
                    result.Append(@"</DocumentElement>");
                    if (_Compress)
                        {
                        cmpstr = fscls.ixfx.CompressString(result.ToString());
                        }
                    else
                        {
                        cmpstr = result.ToString();
                        }
                    r.returnText = "";
                    r.returnCode = 1;
                    r.returnType = ExWebReturnType._Ex_NoProblem;
                    r.returnVariable1 = cmpstr;
                    }
                }
            }
        else
            {
            r.returnText = "Veriler doğrulanamadı !";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        return r;
        }
    /// <summary>
    /// Creates an archived incoming document record through ia_GelenEvrak. obj1x covers every text
    /// and number argument in parameter order, starting with _subeId and ending with today's date.
    /// Codes -2 to -6 come back as warnings with the texts below. Any other value except -1 is
    /// returned as returnCode.
    /// </summary>
    [WebMethod]
    public ExWebservReturn arsivGelenEvrakKayit(int _subeId,
                                string _username,
                                string _userpassword,
                                int EvrakKayitNo,
                                string gEvrakNo,
                                string gYer,
                                int konuID,
                                string aciklama,
                                string ekler,
                                int bolumId,
                                string saklamaBolumAciklama,
                                string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();

        string _onlypassword = _userpassword;
        string _usrPassword = fscls.ixfx.DecryptString(_onlypassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);

        if (Str2SHA256(_subeId.ToString() + _userpassword + _username + EvrakKayitNo.ToString() + gEvrakNo + gYer + konuID.ToString() + aciklama + ekler + bolumId.ToString() + saklamaBolumAciklama + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            using (gdba Dba = new gdba())
                {
                Dba.NewParam("@subeId", _subeId);
                Dba.NewParam("@Insusername", _username);
                // As in the other archive methods, the procedure receives only the digest of the
                // decrypted password plus ixfx.usrPass.
                Dba.NewParam("@Insuserpassword", Str2SHA256(_usrPassword + fscls.ixfx.usrPass));
                Dba.NewParam("@EvrakKayitNo", EvrakKayitNo);
                Dba.NewParam("@gEvrakNo", gEvrakNo);
                Dba.NewParam("@gYer", gYer);
                Dba.NewParam("@konuID", konuID);
                Dba.NewParam("@aciklama", aciklama);
                Dba.NewParam("@ekler", ekler);
                // The service names differ from the procedure's: bolumId goes to @saklamaBolumu
                // and saklamaBolumAciklama to @saklamaBolumuAck.
                Dba.NewParam("@saklamaBolumu", bolumId);
                Dba.NewParam("@saklamaBolumuAck", saklamaBolumAciklama);
                Dba.NewParam("@userIP", "");
                ExType exx = Dba.ExcQuery("ia_GelenEvrak", SQLReturnType.RETURN_VALUE_INT, 1);

                if (!exx.NoError || exx.ReturnVal == -1)
                    {
                    r.returnText = "Hata oluştu. Tablo kayıt işlem başarısız. Sistem hareketlerine bakınız !";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -1;
                    }
                else if (exx.ReturnVal == -2)
                    {
                    r.returnText = "Şube kaydı bulunamadı !";
                    r.returnType = ExWebReturnType._Ex_Warning;
                    r.returnCode = -2;
                    }
                else if (exx.ReturnVal == -3)
                    {
                    r.returnText = "Kullanıcı geçersiz !";
                    r.returnType = ExWebReturnType._Ex_Warning;
                    r.returnCode = -3;
                    }
                else if (exx.ReturnVal == -4)
                    {
                    r.returnText = "Firma kaydı tanımlı !";
                    r.returnType = ExWebReturnType._Ex_Warning;
                    r.returnCode = -4;
                    }
                else if (exx.ReturnVal == -5)
                    {
                    r.returnText = "Klasör kaydı bulunamadı !";
                    r.returnType = ExWebReturnType._Ex_Warning;
                    r.returnCode = -5;
                    }
                else if (exx.ReturnVal == -6)
                    {
                    r.returnText = "Yetkiniz yetersiz !";
                    r.returnType = ExWebReturnType._Ex_Warning;
                    r.returnCode = -6;
                    }
                else
                    {
                    r.returnText = "Firma kayıt işlemi tamamlandı.";
                    r.returnType = ExWebReturnType._Ex_NoProblem;
                    // Every value outside -1 to -6 counts as success and is passed through
                    // unchanged, so the caller reads the procedure's result from returnCode.
                    r.returnCode = exx.ReturnVal;
                    }
                }
            }
        else
            {
            r.returnText = "Veriler doğrulanamadı !";
            r.returnType = ExWebReturnType._Ex_Error;
            }

        return r;
        }
    #endregion Arşiv Gelen Evrak

    #region Yeni Evrak Kaydı Fonksiyonu
    /// <summary>
    /// sistemDisiEvrakKayit: Yeni evrak kaydı fonksiyonu
    /// </summary>
    [WebMethod]
    public ExWebservReturn sistemDisiEvrakKayit(byte[] _Dosya1, byte[] _Dosya2, string _DosyaAdi, 
                                                string _Barkod, int _konuId, string _konu, string _ilgi, string _gxEvrakNo, DateTime _gxEvrakTarihi,
                                                string _neredenGeldi, string _nereyeGidiyor, string _aciklama, string _dosyaAciklama, string _ekler, string _kayitErisimNo, short _gelisSekliId,
                                                short _evrakTuruId, int _kalemId, string _username, string _userpassword, string _kelimeler,
                                                short _evrakTipi, bool _SeriGonderi, string _toUsrNm, string _onayciKullanici, string obj1x, int _saklamaBolumu = -1, int vklId = 0, int _neredenGeldiID=0, int _nereyeGidiyorID = 0,
                                                string _konu_ex = "")
        {
        // Registers a new document with its scanned file, for document types 0 to 3: types 0 and 3
        // go to iScan2GelenEvrak, types 1 and 2 to iScan2GelenEvrak_a. Checks run in a fixed
        // order: subject plan, numeric document number for types 2 and 3, type range, barcode,
        // access number, the P or * prefix for type 0, file presence, the obj1x digest, then
        // required fields per type. A barcode of "*" asks the database for a new one and renames
        // the file after it. If a disk write fails, dScan2GelenEvrak removes the new record.
        ExWebservReturn r = new ExWebservReturn();

        // anaUsrID and onayUsrID stay -1 unless an approver name is given and resolved. While
        // onayUsrID is -1, the approver parameters are not sent.
        int anaUsrID = -1; int onayUsrID = -1; int oid1 = -1; int oid2 = -1; int geEvrakID = -1; string oname1 = ""; string oname2 = "";

        System.Text.StringBuilder sb = new StringBuilder(_kelimeler);

        string filex_path = StcCls.getWebConfigValue("EDir");
        // _Barkod and _DosyaAdi are trimmed once here. A null value for either throws
        // NullReferenceException before any check runs.
        string _barcode = _Barkod.Trim();
        string dosyaAdi = _DosyaAdi.Trim();
        // Not inside a try. The plain value is used only in digested form, for @Insuserpassword.
        string _usrPassword = fscls.ixfx.DecryptString(_userpassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);

        // Rejects subject plans that StcCls.chkEvrakKayitDosyaPlaniOK refuses for new records.
        // This runs before any other check, the digest included.
        if (!StcCls.chkEvrakKayitDosyaPlaniOK(_konuId.ToString()))
            {
            r.returnText = "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz !";
            r.returnType = ExWebReturnType._Ex_Error;
            return r;
            }
        // Runs before the type range check, so type 2 or 3 with a non-numeric document number is
        // rejected here. _checkInt accepts null and digits with surrounding blanks.
        if (_evrakTipi == 2 || _evrakTipi == 3)
            {
            if (!this._checkInt(_gxEvrakNo))
                {
                r.returnText = "Giden Evrak için, Evrak No sayısal değer olmalı !";
                r.returnType = ExWebReturnType._Ex_Error;
                return r;
                }
            }
        // Valid types are 0 to 3. None of the failures in this chain sets returnCode.
        if (_evrakTipi < 0 || _evrakTipi > 3)
            {
            r.returnText = "Evrak tipi geçersiz.";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        else if (_barcode == "")
            {
            r.returnText = "Barkod numarası geçersiz.";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        else if (_kayitErisimNo.Trim() != "" && _kayitErisimNo.Trim().Length < 10)
            {
            r.returnText = "Kayıt erişim numarası en az 10 hane olmalıdır.";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        else
            {
            if (_evrakTipi == 0)
                {
                // For type 0 the first character must be "*" or "P", in either case, so "p123"
                // passes because of ToUpper. Only a barcode of exactly "*" triggers generation
                // below; "*123" passes this test but is sent as a literal barcode.
                if (!(_barcode[0].ToString().ToUpper() == "*" || _barcode[0].ToString().ToUpper() == "P"))
                    {
                    r.returnText = "Gelen evrak barkod numarası P ile başlamalıdır veya yıldız olmalıdır :" + _barcode;
                    r.returnType = ExWebReturnType._Ex_Error;
                    return r;
                    }
                }
            // An empty file fails here, before the digest is even computed.
            if (_Dosya1 == null || _Dosya1.Length == 0)
                {
                r.returnText = "Dosya boyutu geçersiz.";
                r.returnType = ExWebReturnType._Ex_Error;
                }
            else if (ixfx.Str2SHA(_onayciKullanici + _barcode + _konu + _gxEvrakNo + _dosyaAciklama + _kayitErisimNo + _userpassword + _username + _toUsrNm + _konu_ex + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
                {
                // Reached only when obj1x equals the digest of approver, barcode, subject,
                // document number, file description, access number, encrypted password, user name,
                // recipient, extra subject and date, in that order. The trimmed barcode is used,
                // so the client must digest it without surrounding blanks. Type 1 then needs
                // subject, number and origin, and type 3 needs subject, number and destination.
                if (_evrakTipi == 1)
                    {
                    if (_konu.Trim() == "" || _gxEvrakNo.Trim() == "" || _neredenGeldi.Trim() == "")
                        {
                        r.returnText = "Arşiv evrak için Konu, Evrak No, Nereden Geldiği ve Tarih alanları zorunludur !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        return r;
                        }
                    }
                if (_evrakTipi == 3)
                    {
                    if (_konu.Trim() == "" || _gxEvrakNo.Trim() == "" || _nereyeGidiyor.Trim() == "")
                        {
                        r.returnText = "Giden evrak için Konu, Evrak No, Nereye Gittiği ve Tarih alanları zorunludur !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        return r;
                        }
                    }

                //try get scanner operator transaction user from approval consultant
                if (_onayciKullanici != null && _onayciKullanici != "")
                    {
                    // Fills onayUsrID and anaUsrID by ref. If the name does not resolve and
                    // onayUsrID is left at -1, the approver parameters are simply not sent.
                    StcCls.getIDs2(_onayciKullanici, ref onayUsrID, ref anaUsrID, -1, true);
                    }

                using (gdba Dba = new gdba())
                    {
                    ExType exx;
                    //***get barcode part of code
                    if (_barcode == "*")
                        {
                        // getNWBarcode returns the new barcode as text of at most 15 characters.
                        // On success the display file name becomes that barcode plus ".pdf",
                        // replacing _DosyaAdi, so the extension logic below yields pdf.
                        exx = Dba.ExcQuery("getNWBarcode", SQLReturnType.RETURN_VALUE_VARCHAR, 15);
                        if (exx.NoError && exx.ReturnVal2 != null)
                            {
                            _barcode = exx.ReturnVal2.ToString();
                            dosyaAdi = _barcode + ".pdf";
                            }
                        else
                            {
                            // An empty barcode marks a failed generation. A DBNull result cannot
                            // pass the null test, but DBNull.ToString would give "" anyway. The
                            // check right after turns this into an error before any reference
                            // number is taken.
                            _barcode = "";
                            }
                        }
                    //***end get barcode part of code

                    if (_barcode == "")
                        {
                        r.returnText = "Barkod numrası üretilemedi !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        }
                    else
                        {
                        Dba.ClearParams();
                        exx = Dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                        if (!exx.NoError || exx.ReturnVal == -1)
                            {
                            r.returnText = "Dosya kayıt için referans numarası alınamadı! (1)";
                            r.returnType = ExWebReturnType._Ex_Error;
                            }
                        else
                            {
                            //***split the section to get extension for file
                            int uzs = dosyaAdi.LastIndexOf('.');
                            // The extension rules, traced: "Scan.PDF" gives "pdf"; "scan" (no dot)
                            // and ".pdf" (dot at index 0) fall back to pdf; "a." gives an empty
                            // extension and "a.archives" gives one longer than six characters, and
                            // both are replaced by pdf. A kept extension is lower case and at most
                            // six characters long.
                            string fileExt = "";
                            if (uzs > 0)
                                {
                                fileExt = dosyaAdi.Substring(uzs + 1).ToLower();
                                }
                            else
                                {
                                fileExt = "pdf"; //default
                                }
                            if (fileExt.Length == 0 || fileExt.Length > 6)
                                {
                                fileExt = "pdf"; //default
                                }
                            //***end split the section

                            oid1 = exx.ReturnVal;
                            // Same physical name scheme as in arsivGelenEvrakDosyaEkle: the
                            // number, the digest of the number plus the fixed suffix, then ".ix".
                            oname1 = oid1.ToString() + fscls.ixfx.Str2SHA1(oid1.ToString() + "*u0dcm;") + ".ix";
                            Dba.ClearParams();
                            // Optional second file, recorded with extension gz. If its reference
                            // request fails, the method returns immediately.
                            if (_Dosya2 != null && _Dosya2.Length > 0)
                                {
                                Dba.ClearParams();
                                exx = Dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                                if (!exx.NoError || exx.ReturnVal == -1)
                                    {
                                    r.returnText = "Dosya kayıt için referans numarası alınamadı! (2)";
                                    r.returnType = ExWebReturnType._Ex_Error;
                                    return r;
                                    }
                                oid2 = exx.ReturnVal;
                                oname2 = oid2.ToString() + fscls.ixfx.Str2SHA1(oid2.ToString() + "*u0dcm;") + ".ix";
                                }
                            Dba.ClearParams();
                            // The display name is stored as given, with no ".pdf" appended here,
                            // unlike in arsivGelenEvrakDosyaEkle.
                            Dba.NewParam("@DispFileName", dosyaAdi);
                            Dba.NewParam("@OrjFileName", oname1);
                            Dba.NewParam("@Insusername", _username);
                            Dba.NewParam("@Insuserpassword", Str2SHA256(_usrPassword + fscls.ixfx.usrPass));
                            Dba.NewParam("@OrjFileId", oid1);
                            Dba.NewParam("@OrjFileSize", _Dosya1.Length);
                            // checkString cuts values to the lengths used for these parameters; a
                            // 30-character document number, for example, is stored as its first 25
                            // characters.
                            Dba.NewParam("@OrjFileExt", checkString(fileExt, 20));
                            Dba.NewParam("@Barcode", checkString(_barcode, 15));
                            Dba.NewParam("@gEvrakNo", checkString(_gxEvrakNo, 25));
                            Dba.NewParam("@gEvrakTarihi", _gxEvrakTarihi);
                            Dba.NewParam("@gEvrakKonusu", checkString(_konu, 200));
                            Dba.NewParam("@konuID", _konuId);
                            // _ilgi, _nereyeGidiyor and _ekler have their angle brackets replaced
                            // but are not truncated, unlike _neredenGeldi and _aciklama, which are
                            // cut to 200.
                            Dba.NewParam("@gEvrakIlgi", _clearText(_ilgi));
                            Dba.NewParam("@gYer", checkString(_clearText(_neredenGeldi), 200));
                            Dba.NewParam("@gYerID", _neredenGeldiID);
                            Dba.NewParam("@giYer", _clearText(_nereyeGidiyor));
                            Dba.NewParam("@giYerID", _nereyeGidiyorID);
                            Dba.NewParam("@SbKalemID", _kalemId);
                            Dba.NewParam("@toUsrNm", checkString(_toUsrNm, 50));
                            Dba.NewParam("@ekler", _clearText(_ekler));
                            Dba.NewParam("@aciklama", checkString(_clearText(_aciklama), 200));
                            Dba.NewParam("@sd_erisim_no", checkString(_kayitErisimNo, 20));
                            Dba.NewParam("@gSekli", _gelisSekliId);
                            Dba.NewParam("@evrakturu", _evrakTuruId);
                            Dba.NewParam("@SeriGonderi", _SeriGonderi);
                            Dba.NewParam("@evrakTipi", _evrakTipi);
                            Dba.NewParam("@index_val", sb); //siniflandirma
                            Dba.NewParam("@dosya_aciklama", checkString(_clearText(_dosyaAciklama), 255));
                            if (oid2 > 0)
                                {
                                Dba.NewParam("@OrjFileId2", oid2);
                                Dba.NewParam("@OrjFileSize2", _Dosya2.Length);
                                Dba.NewParam("@OrjFileExt2", "gz");
                                Dba.NewParam("@OrjFileName2", oname2);
                                }
                            // Tests the untrimmed argument _Barkod, not _barcode, which by now may
                            // hold a generated number. "*" gives @sndType 2; anything else,
                            // including " * " with blanks, gives 1.
                            if (_Barkod == "*")
                                {
                                Dba.NewParam("@sndType", 2);
                                }
                            else
                                {
                                Dba.NewParam("@sndType", 1);
                                }
                            if (onayUsrID != -1)
                                {
                                Dba.NewParam("@u_rid2", onayUsrID);
                                Dba.NewParam("@anaUsrID", anaUsrID);
                                }
                            // @saklamaBolumu is sent only for positive values, so the default of
                            // -1 leaves it out.
                            if (_saklamaBolumu > 0)
                                Dba.NewParam("@saklamaBolumu", _saklamaBolumu);

                            Dba.NewParam("@vklId", vklId);
                            // The extra subject falls back to _konu when _konu_ex is blank. A null
                            // _konu_ex throws here, because Trim is called on it.
                            Dba.NewParam("@gEvrakKonusu_Ex", (_konu_ex.Trim()=="" ? _konu: _konu_ex ));
                            //EDYS web ile kayıt
                            if (_evrakTipi == 0 || _evrakTipi == 3)
                                {
                                exx = Dba.ExcQuery("iScan2GelenEvrak", SQLReturnType.RETURN_VALUE_INT, 1);
                                }
                            else
                                {
                                exx = Dba.ExcQuery("iScan2GelenEvrak_a", SQLReturnType.RETURN_VALUE_INT, 1);
                                }

                            // Status codes -2 to -17 are mapped to fixed texts: -2 and -3 are
                            // warnings, the rest are errors. Any other value, zero included, is
                            // taken as geEvrakID. It is used both to report success and to delete
                            // the record if a file write fails.
                            if (!exx.NoError || exx.ReturnVal == -1)
                                {
                                r.returnText = "Hata oluştu. Tablo kayıt işlem başarısız. Sistem hareketlerine bakınız !";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -1;
                                }
                            else if (exx.ReturnVal == -2)
                                {
                                r.returnText = string.Format("Evrak daha once kayit yapılmış : *Evrak No: {0}, *Evrak Konusu: {1}, *Geldiği Yer: {2}, *Barkod No: {3}", _gxEvrakNo, _konu, _neredenGeldi, _barcode);
                                r.returnType = ExWebReturnType._Ex_Warning;
                                r.returnCode = -2;
                                }
                            else if (exx.ReturnVal == -3)
                                {
                                r.returnText = "Barkod daha önce kullanılmış: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Warning;
                                r.returnCode = -3;
                                }
                            else if (exx.ReturnVal == -4)
                                {
                                r.returnText = "Gönderi yapılan kullanici bilgileri gecersiz:" + _username;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -4;
                                }
                            else if (exx.ReturnVal == -5)
                                {
                                r.returnText = "Barkod numarası daha önce gelen evrak kaydında kullanılmış: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -5;
                                }
                            else if (exx.ReturnVal == -6)
                                {
                                r.returnText = "Barkod numarası sistem tarafindan uretilmemis: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -6;
                                }
                            else if (exx.ReturnVal == -7)
                                {
                                r.returnText = "Belirtilen Şube bulunamadı. Evrak Barkod No : " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -7;
                                }
                            else if (exx.ReturnVal == -8)
                                {
                                r.returnText = "Barkod numarası arşiv gelen evrak kaydında kullanılmış: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -8;
                                }
                            else if (exx.ReturnVal == -9)
                                {
                                r.returnText = "Barkod numarası, arşiv giden evrak kaydında kullanılmış: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -9;
                                }

                            else if (exx.ReturnVal == -10)
                                {
                                r.returnText = "Evrak göndermek istediğiniz kullanıcı kaydı bulunamadı: Evrak Barkod No: " + _barcode + "  Gönderi Yapılacak Kullanıcı Adı:" + _toUsrNm;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -10;
                                }
                            else if (exx.ReturnVal == -11)
                                {
                                r.returnText = "Giden evrak numarası geçersiz. Evrak numarası farklı bir şubeye ait olabilir ! Evrak Barkod No: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -11;
                                }
                            else if (exx.ReturnVal == -12)
                                {
                                r.returnText = "Giden evrak kayıt işlemi başarısız: Evrak Barkod No: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -12;
                                }
                            else if (exx.ReturnVal == -13)
                                {
                                r.returnText = "Giden evrak konusu geçersiz: Evrak Barkod No: " + _barcode + "  Gönderi Yapılacak Kullanıcı Adı:" + _toUsrNm;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -13;
                                }
                            else if (exx.ReturnVal == -14)
                                {
                                r.returnText = "Aynı dönem ve şube için belirlediğiniz evrak no daha önce kullanılmış. Bir evrak kaydı bekleniyordu. Evrak Barkod No: " + _barcode + "  Gönderi Yapılacak Kullanıcı Adı:" + _toUsrNm;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -14;
                                }
                            else if (exx.ReturnVal == -15)
                                {
                                r.returnText = "Göndermeye çalıştığınız evrak kayıtlı. Evrak Barkod No: " + _barcode + "  Gönderi Yapılacak Kullanıcı Adı:" + _toUsrNm;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -15;
                                }

                            else if (exx.ReturnVal == -16)
                                {
                                r.returnText = "Göndermeye çalıştığınız evrak numarası kullanımda. Evrak Barkod No: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -16;
                                }
                            else if (exx.ReturnVal == -17)
                                {
                                r.returnText = "Göndermeye çalıştığınız evrak, sistemde kayitli ve Onay Bekliyor konumunda. Evrak Barkod No: " + _barcode;
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -17;
                                }
                            else
                                {
                                geEvrakID = exx.ReturnVal;
                                Dba.ClearParams();
                                #region dosya ekleme işlemleri
                                // An existing physical file ends the call without writing anything
                                // and without calling dScan2GelenEvrak.
                                if (System.IO.File.Exists(filex_path + oname1))
                                    {
                                    r.returnText = "Bu olmamalıydı! Dosya adı diskte mevcut !!! Tekrar deneyin. Evrak Barkod No: " + _barcode;
                                    r.returnType = ExWebReturnType._Ex_Error;
                                    }
                                else
                                    {
                                    // A failure on the first file deletes the whole document
                                    // record with dScan2GelenEvrak, keyed by geEvrakID rather than
                                    // by an attachment reference as in arsivGelenEvrakDosyaEkle.
                                    if (!SaveFile(ref _Dosya1, filex_path + oname1))
                                        {
                                        Dba.ClearParams();
                                        Dba.NewParam("@recID", geEvrakID);
                                        Dba.ExcQuery("dScan2GelenEvrak", SQLReturnType.RETURN_VALUE_NO, 1);

                                        r.returnText = "Dosya diske kayıt edilemedi (1). Evrak Barkod No: " + _barcode;
                                        r.returnType = ExWebReturnType._Ex_Error;
                                        }
                                    else
                                        {
                                        if (oname2 != "")
                                            {
                                            // A failure on the second file also deletes the whole
                                            // record by geEvrakID.
                                            if (!SaveFile(ref _Dosya2, filex_path + oname2))
                                                {
                                                Dba.ClearParams();
                                                Dba.NewParam("@recID", geEvrakID);
                                                Dba.ExcQuery("dScan2GelenEvrak", SQLReturnType.RETURN_VALUE_NO, 1);

                                                r.returnText = "Dosya diske kayıt edilemedi (2). Evrak Barkod No: " + _barcode;
                                                r.returnType = ExWebReturnType._Ex_Error;
                                                }
                                            else
                                                {
                                                r.returnText = "Kayıt işlemi başarı ile tamamlandı. Evrak Barkod No: " + _barcode;
                                                r.returnType = ExWebReturnType._Ex_NoProblem;
                                                // Success returns the final barcode, generated or
                                                // given, in returnVariable1. returnCode is not set.
                                                r.returnVariable1 = _barcode;
                                                }
                                            }
                                        else
                                            {
                                            r.returnText = "Kayıt işlemi başarı ile tamamlandı. Evrak Barkod No: " + _barcode;
                                            r.returnType = ExWebReturnType._Ex_NoProblem;
                                            r.returnVariable1 = _barcode;
                                            }
                                        }
                                    }
                                #endregion dosya ekleme işlemleri
                                }
                            }
                        }
                    }
                }
            else
                {
                r.returnText = "Kontrol işlemi başarısız Doğrulama hatalı! Dosya Barkod No: " + _barcode;
                r.returnType = ExWebReturnType._Ex_Error;
                }
            }
        return r;
        }
    /// <summary>
    /// Cuts to at most maxLen characters: "ABCDEFGH" with 5 gives "ABCDE", and shorter text is
    /// returned as is. A null valx throws NullReferenceException.
    /// </summary>
    private string checkString(string valx, int maxLen)
        {
        if (valx.Length > maxLen)
            {
            return valx.Substring(0, maxLen);
            }
        else
            return valx;
        }
    #endregion

    #region login isleri
    /// <summary>
    /// Returns a display text for a user from sUserNameTitle, up to 210 characters, when obj1x
    /// equals the digest of user name plus date. There are three outcomes: an empty string on a
    /// digest mismatch, the procedure's text on success, or a logged message starting with "#" if
    /// the call throws. A null ReturnVal2 makes ToString throw inside the try, so it also ends in
    /// the "#" message.
    /// </summary>
    [WebMethod]
    public string getFullUsrnm(string _username, string obj1x)
        {
        string r = "";
        if (ixfx.Str2SHA(_username + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            using (gdba Dba = new gdba())
                {

                Dba.NewParam("@username", _username);

                ExType exx = new ExType();
                try
                    {
                    exx = Dba.ExcQuery("sUserNameTitle", SQLReturnType.RETURN_VALUE_VARCHAR, 210);
                    r = exx.ReturnVal2.ToString();
                    }
                catch (Exception exc1)
                    {
                    r = "#Kullanıcı bilgilerine ulaşılamadı !";
                    DbaException.WriteExc("ExEdysWebService:login.aspx", 0, "Kullanıcı bilgilerine ulaşılamadı !", exc1.Message, ExRecordType.Hata);
                    }
                }
            }
        return r;
        }
    #endregion

    #region Giden Evrak Kaydı

    /// <summary>
    /// Creates or corrects an outgoing document with its files in one call. It validates the files
    /// and required fields, checks obj1x, decrypts the password, resolves unit and approver, then
    /// asks cGidenevrakW2E whether the number is new (-8) or belongs to an editable record
    /// (positive ID). New records are reserved with getRef_GidenEvrak and inserted with
    /// iGidenEvrak; existing ones are updated with uGidenEvrak2 and reset. Recipients and files
    /// follow, and a caller who is also the approver approves at once. After the record exists,
    /// every failure calls iGidenEvrakRollback with the record ID, unit and reserved number.
    /// </summary>
    [WebMethod]
    public ExWebservReturn Word2Edys(
                                string _username,
                                string _userpassword,
                                int _evraksayiyil,
                                int _evraksayi,
                                int _evraksayiUst,
                                string _evraktamsayi,
                                string _KalemId,
                                string _Onayci,
                                int _konuId,
                                string _konu,
                                string _idRecipients,
                                string _txtRecipients,
                                string _aciklama,
                                string _onayaciklama,
                                short _gidissekli,
                                short _turu,
                                string _duzeltmeId,
                                string _duzeltmeIdx,
                                string _konu_ex,
                                ExFileList[] _dosyalar,
                                string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();
        string _onlypassword = _userpassword;
        string usrPwd = "";
        // All IDs start at -1, which the later checks read as "not resolved".
        int giEvrakID = -1; int usrid = -1; int anaUsrID = -1; int subekalemID = -1; int anaSubeKalemID = -1; int gonderilenGidenEvrakNo = -1;
        int vrsbrm = -1; int newrcID = -1;
        int to_usr_id = -1; int usr_id2 = -1; int vkluser = -1; int anaKlseID = -1; int gnWebConsultEvkNo = -1;
        string[] i1s = null;
        string[] i2s = null;
        // Working copies that may be rewritten when only recipient text is given.
        string recID = _idRecipients;
        string recText = _txtRecipients;
        // Sized for the six columns requested from sUsers15; GetValues fills it by ref.
        object[] objs1 = new object[6];
        bool hasError = false;

        // Both lookups run before any validation or digest check. _Onayci resolves into the
        // approver pair (to_usr_id, usr_id2) and _KalemId into the unit pair (vkluser, anaKlseID).
        // Both pairs are tested only after decryption succeeds.
        StcCls.getIDs2(_Onayci, ref to_usr_id, ref usr_id2, -1, false);
        StcCls.getIDs2(_KalemId, ref vkluser, ref anaKlseID, -1, false);

        #region dosya tip kontrolleri
        if (_dosyalar == null || _dosyalar.Length == 0)
            {
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnText = "Dosya bekleniyordu !";
            r.returnCode = -35;
            return r;
            }
        short anaDosyaVarMi = 0;
        // Counts master files and stops at the first bad entry: a second master, an empty file or
        // a blank extension. Files [master, attachment, master] fail on the third with the
        // one-master message. No master at all is accepted. A null _fileExtension throws at Trim.
        foreach (ExFileList exf in _dosyalar)
            {
            if (exf._fileIsMaster)
                {
                anaDosyaVarMi++;
                }
            if (anaDosyaVarMi > 1)
                {
                hasError = true;
                r.returnText = exf._FileName + " bir ana dosya olabilir !";
                break;
                }
            else if (exf._File == null || exf._File.Length == 0)
                {
                hasError = true;
                r.returnText = exf._FileName + " dosya boyutu geçersiz";
                break;
                }
            else if (exf._fileExtension.Trim() == "")
                {
                hasError = true;
                r.returnText = exf._FileName + " dosya uzantısı bekleniyordu";
                break;
                }
            }
        if (hasError)
            {
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnCode = -36;
            return r;
            }
        #endregion dosya tip kontrolleri

        // _evraksayi must be at least 1 and _konuId at least 0. Any missing item gives code -1
        // with one combined message.
        if (_idRecipients == "" || _txtRecipients == "" || _username == "" || _userpassword == "" ||
            _dosyalar == null || _dosyalar.Length == 0 ||
            _evraksayi < 1 || _evraktamsayi == "" || _KalemId == "" || _Onayci == "" || _konuId < 0 || _konu == "")
            {
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnText = "Kullanıcı Adı, Kullanıcı Parolası, Dosyalar, Gideceği Yer, Konu, Evrak Sayısı, Evrak Çıkış Birimi ve Onaycı alanları zorunludur !";
            r.returnCode = -1;
            }
        else if (ixfx.Str2SHA(_duzeltmeId + _duzeltmeIdx + _username + _userpassword + _idRecipients + _txtRecipients + _evraksayiyil.ToString() + _evraksayi.ToString() + _evraksayiUst.ToString() + _evraktamsayi + _KalemId + _Onayci + _konu + _konuId.ToString() + _konu_ex + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            // obj1x covers the correction pair, identity, recipients, number parts, unit,
            // approver, subject, extra subject and date, in the order written above. Unlike the
            // other methods, the password is Base64 text decoded first and then decrypted with
            // ixfx.w2e plus today's date as yy-MM-dd (year first). Any failure leaves usrPwd empty
            // and ends in "Doğrulama hatalı (2)!".
            try
                {

                usrPwd = ixfx.DecryptString(ixfx.Base64StringToStr(_onlypassword), fscls.ixfx.w2e + System.DateTime.Today.ToString("yy-MM-dd"));
                }
            catch
                {
                usrPwd = "";
                };
            #region extra checks for passwords
            if (usrPwd != "")
                {
                // When only recipient text is given, it becomes one entry: semicolons are removed,
                // " ; " is appended, and recID becomes "+0;". "Unit A" gives recText "Unit A ; "
                // and recID "+0;", each of which splits into two parts, so the length checks pass.
                if (recText != string.Empty && recID == string.Empty)
                    {
                    recText = recText.Replace(";", "").Trim() + " ; ";
                    recID = "+0;";
                    }
                // Both lists are split on ';'. Entry i of the IDs pairs with entry i of the names,
                // so they must have the same number of parts.
                i1s = recID.Split(new char[] { ';' });
                i2s = recText.Split(new char[] { ';' });
                if (i1s == null || i2s == null)
                    {
                    r.returnText = "Gideceği yer için beklenmeyen değer [Null]  ";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -16;
                    return r;
                    }
                if (i1s.Length != i2s.Length)
                    {
                    r.returnText = "Gideceği yer için beklenmeyen değer [!=]  ";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -17;
                    return r;
                    }
                if (i1s.Length == 0 || i2s.Length == 0)
                    {
                    r.returnText = "Gideceği yer için beklenmeyen değer [0]  ";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -18;
                    return r;
                    }

                // vkluser below 1 or anaKlseID of -1 means the unit string did not resolve. The
                // same test on to_usr_id and usr_id2 covers the approver.
                if (vkluser < 1 || anaKlseID == -1)
                    {
                    r.returnText = "Çıkış birimi geçersiz.";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -10;
                    return r;
                    }
                if (to_usr_id < 1 || usr_id2 == -1)
                    {
                    r.returnText = "Onaylayıcı Kullanıcı geçersiz.";
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnCode = -11;
                    return r;
                    }
                #endregion extra
                #region evrak düzeltme veri kontrolü
                // A non-empty _duzeltmeId marks a correction of an existing outgoing document and
                // must have the form "a;b". b goes through StcCls.d_vcx; the digest of that result
                // plus ixfx.w2e must equal _duzeltmeIdx, and the result must parse as an int. That
                // int becomes gnWebConsultEvkNo, sent to cGidenevrakW2E as @EvrakID. Without a
                // correction, @EvrakID stays -1.
                if (_duzeltmeId != "")
                    {
                    string[] strx = _duzeltmeId.Split(new char[] { ';' });
                    if (strx == null || strx.Length != 2)
                        {
                        r.returnText = "Gönderdiğiniz giden evrak referans bilgisi ayrıştırılamadı !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        r.returnCode = -40;
                        return r;
                        }
                    string s1 = StcCls.d_vcx(strx[1]);
                    string chksxoj = fscls.ixfx.Str2SHA(s1 + fscls.ixfx.w2e);
                    if (chksxoj != _duzeltmeIdx)
                        {
                        r.returnText = "Gönderdiğiniz giden evrak referans ID Doğrulanamadı !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        r.returnCode = -37;
                        return r;
                        }
                    try
                        {
                        gnWebConsultEvkNo = Convert.ToInt32(s1);
                        }
                    catch
                        {
                        r.returnText = "Gönderdiğiniz evrak referans ID geçersiz !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        r.returnCode = -38;
                        return r;
                        }
                    }
                #endregion evrak düzeltme veri kontrolü

                #region süreç işlemleri
                using (gdba DbaX = new gdba())
                    {
                    ExType exx = new ExType();
                    DbaX.NewParam("@username", _username);
                    DbaX.NewParam("@userpwd", usrPwd);
                                            
                    // sUsers15 receives the decrypted password as @userpwd directly, not digested
                    // with ixfx.usrPass as in getEvrakNo. It returns six named columns, and only
                    // the first five are copied into locals.
                    DbaX.GetValues("sUsers15", "urid, USRType, vrsbrm, subekalemID, anakalemID, anaKalemUyesi", ref objs1, SQLObjectType.OBJ_PROCEDURE);
                    // If no row comes back, the IDs stay -1 and the check below reports invalid
                    // user data with -2.
                    if (objs1 != null && objs1.Length == 6)
                        {
                        usrid = Convert.ToInt32(objs1[0]);
                        anaUsrID = Convert.ToInt32(objs1[1]);
                        vrsbrm = Convert.ToInt32(objs1[2]);
                        subekalemID = Convert.ToInt32(objs1[3]);
                        anaSubeKalemID = Convert.ToInt32(objs1[4]);
                        }
                    // User type 5 is valid only with a vrsbrm value. Later, type 5 combined with
                    // anaKlseID 0 makes vrsbrm the recording unit.
                    if (usrid < 1 || anaUsrID < 1 || (anaUsrID == 5 && vrsbrm == -1))
                        {
                        r.returnText = "Kullanıcı bilgileriniz geçersiz.";
                        r.returnType = ExWebReturnType._Ex_Error;
                        r.returnCode = -2;
                        }
                    else
                        {

                        DbaX.ClearParams();
                        DbaX.NewParam("@EvrakID", gnWebConsultEvkNo);
                        DbaX.NewParam("@evraksayiyil", _evraksayiyil);
                        DbaX.NewParam("@evraksayi", _evraksayi);
                        DbaX.NewParam("@usrId", usrid);
                        DbaX.NewParam("@konuId", _konuId);
                        DbaX.NewParam("@KalemId", vkluser);
                        DbaX.NewParam("@onayUsr", to_usr_id);
                        DbaX.NewParam("@usr_id2", usr_id2);
                        DbaX.NewParam("@vklusr", anaKlseID);

                        // cGidenevrakW2E decides the path. -1 to -7, -9, -12, -14 and -15 are
                        // mapped to errors; -8 means a new record is to be created; a positive
                        // value is the ID of an existing record to correct. Any other value (0,
                        // -10, -11, -13 or below -15) matches no branch, so r is returned with
                        // none of its fields set here.
                        exx = DbaX.ExcQuery("cGidenevrakW2E", SQLReturnType.RETURN_VALUE_INT, 1);
                        //control
                        gonderilenGidenEvrakNo = exx.ReturnVal;

                        if (!exx.NoError || gonderilenGidenEvrakNo == -1)
                            {
                            r.returnText = "Evrak sayı bilgileri kontrol edilemedi.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -1;
                            }
                        else if (gonderilenGidenEvrakNo == -2)
                            {
                            r.returnText = "Giden evrak rezerv numarası geçersiz.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -2;
                            }
                        else if (gonderilenGidenEvrakNo == -3)
                            {
                            r.returnText = "İşlem yapmak istediğiniz evrak numarası, tamamlanmış (onaydan geçmiş) diğer bir evrak kaydına ait.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -3;
                            }
                        else if (gonderilenGidenEvrakNo == -4)
                            {
                            r.returnText = "Evrak onay durumu okunamadı.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -4;
                            }
                        else if (gonderilenGidenEvrakNo == -5)
                            {
                            r.returnText = "Evrak onaylanmış. Değiştirilemez.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -5;
                            }
                        else if (gonderilenGidenEvrakNo == -6)
                            {
                            r.returnText = "Evrak onay için diğer bir kullanıcı bekleniyor.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -6;
                            }
                        else if (gonderilenGidenEvrakNo == -7)
                            {
                            r.returnText = "Evrak iptal edildiği için tekrar işlem yapılamaz.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -7;
                            }

                        else if (gonderilenGidenEvrakNo == -9)
                            {
                            r.returnText = "Seçtiğiniz konu bulunamadı.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -9;
                            }
                        else if (gonderilenGidenEvrakNo == -12)
                            {
                            r.returnText = "Seçtiğiniz evrak işleme merkezi bulunamadı.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -12;
                            }
                        else if (gonderilenGidenEvrakNo == -14)
                            {
                            r.returnText = "Vekil onaycı (vekalet yapan) kullanıcı bulunamadı.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -14;
                            }
                        else if (gonderilenGidenEvrakNo == -15)
                            {
                            r.returnText = "Vekil atayan (vekalet bırakan) kullanıcı bulunamadı.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -15;
                            }
                        //all ready for aprove
                        else if (gonderilenGidenEvrakNo == -8 || gonderilenGidenEvrakNo > 0)
                            {
                            if (gonderilenGidenEvrakNo > 0)
                                {
                                #region düzeltme ve kayıt
                                // Correction path: the existing record's ID becomes giEvrakID, and
                                // uGidenEvrak2 rewrites its header fields.
                                giEvrakID = gonderilenGidenEvrakNo;

                                DbaX.ClearParams();
                                DbaX.NewParam("@giEvrakID", giEvrakID);
                                DbaX.NewParam("@gSekli", _gidissekli);
                                DbaX.NewParam("@gEvrakKonusu", _konu);
                                DbaX.NewParam("@konuID", _konuId);
                                DbaX.NewParam("@gEvrakIlgi", "");
                                DbaX.NewParam("@evrakturu", _turu);
                                DbaX.NewParam("@ekler", "");
                                DbaX.NewParam("@aciklama", _aciklama);
                                DbaX.NewParam("@aciklama2", _onayaciklama);

                                DbaX.NewParam("@to_usr_id", to_usr_id);
                                DbaX.NewParam("@otp", 1);

                                DbaX.NewParam("@usr_id", usrid);
                                DbaX.NewParam("@vklusr", anaKlseID);
                                DbaX.NewParam("@usr_id2", usr_id2);
                                // @userIP is read from the current request's UserHostName, unlike
                                // the empty or fixed values sent by other methods.
                                DbaX.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);

                                DbaX.NewParam("@sablonID", -1);
                                DbaX.NewParam("@dagitim", "");
                                DbaX.NewParam("@bilgi", "");
                                DbaX.NewParam("@gEvrakKonusu_Ex", (_konu_ex.Trim() == "" ? _konu : _konu_ex));
                                exx = DbaX.ExcQuery("uGidenEvrak2", SQLReturnType.RETURN_VALUE_INT, 1);
                                // Only a return of 0 triggers uGidenEvrakReset. Any other value
                                // goes straight to the status mapping after this block. The
                                // reset's result is not stored in exx, so the mapping sees
                                // uGidenEvrak2's 0 and continues to the recipients.
                                if (exx.NoError && exx.ReturnVal == 0)
                                    {
                                    //reset

                                    DbaX.ClearParams();
                                    DbaX.NewParam("@giEvrakID", giEvrakID);
                                    DbaX.NewParam("@usrid", usrid);
                                    DbaX.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);
                                    if (!DbaX.ExcQuery("uGidenEvrakReset", SQLReturnType.RETURN_VALUE_NO, 1).NoError)
                                        {
                                        r.returnText = "Giden Evrak Düzeltme işlemi için sıfırlanamadı !";
                                        r.returnType = ExWebReturnType._Ex_Error;
                                        r.returnCode = -39;
                                        return r;
                                        }
                                    }
                                #endregion düzeltme ve kayıt
                                }
                            else
                                {
                                #region giden evrak referans ID
                                DbaX.ClearParams();

                                // New-record path: a fresh ID from getRef_GidenEvrak is reserved
                                // first and passed to iGidenEvrak as @giEvrakID. A failure returns
                                // -19 before any row exists, so no rollback is needed.
                                exx = DbaX.ExcQuery("getRef_GidenEvrak", SQLReturnType.RETURN_VALUE_INT, 1);
                                if (!exx.NoError || exx.ReturnVal == -1)
                                    {
                                    r.returnText = "Giden Evrak Referans Numarası alınamadı! (e:gxref)";
                                    r.returnType = ExWebReturnType._Ex_Error;
                                    r.returnCode = -19;
                                    return r;
                                    }
                                giEvrakID = exx.ReturnVal;
                                #endregion giden evrak referans ID

                                #region giden evrak kayıt
                                DbaX.ClearParams();
                                DbaX.NewParam("@giEvrakID", giEvrakID);
                                DbaX.NewParam("@cikisbrm", vkluser);
                                // For user type 5 with anaKlseID 0 the recording unit is vrsbrm;
                                // in every other case it is the exit unit vkluser.
                                if (anaUsrID == 5 && anaKlseID == 0)
                                    DbaX.NewParam("@kayitbrm", vrsbrm); //eğer ana kullanıcı seçilmişse
                                else
                                    DbaX.NewParam("@kayitbrm", vkluser);

                                DbaX.NewParam("@usr_id", usrid);
                                DbaX.NewParam("@gSekli", _gidissekli);
                                DbaX.NewParam("@gEvrakKonusu", _konu);
                                DbaX.NewParam("@konuID", _konuId);
                                DbaX.NewParam("@gEvrakIlgi", "");
                                DbaX.NewParam("@evrakturu", _turu);
                                DbaX.NewParam("@ekler", "");
                                DbaX.NewParam("@aciklama", _aciklama);
                                DbaX.NewParam("@baslik_id", -1);
                                DbaX.NewParam("@taslakid", -1);
                                DbaX.NewParam("@to_usr_id", to_usr_id);
                                DbaX.NewParam("@otp", 1);
                                DbaX.NewParam("@onayUsr2", usr_id2);
                                DbaX.NewParam("@vklusr", anaKlseID);
                                DbaX.NewParam("@gbaciklama", _onayaciklama);
                                DbaX.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);
                                DbaX.NewParam("@sablonID", -1);
                                // The reserved number from the caller is tied to the new record
                                // here, and later passed to iGidenEvrakRollback so the rollback
                                // can find it.
                                DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                DbaX.NewParam("@kurumsal", true);
                                DbaX.NewParam("@doclangId", 1); //türkçe veri girişi
                                DbaX.NewParam("@gEvrakKonusu_Ex", (_konu_ex.Trim() == "" ? _konu : _konu_ex));
                                exx = DbaX.ExcQuery("iGidenEvrak", SQLReturnType.RETURN_VALUE_INT, 1);
                                #endregion giden evrak kayıt
                                }


                            // Result mapping shared by both paths: codes -1 to -5 from iGidenEvrak
                            // or uGidenEvrak2 become service codes -20, -21, -22, -23 and -28. Any
                            // other value continues with recipients and files.
                            if (!exx.NoError || exx.ReturnVal == -1)
                                {
                                r.returnText = "Giden Evrak kaydı yapılamadı! (e:igie)";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -20;
                                }
                            else if (exx.ReturnVal == -2)
                                {
                                r.returnText = "Vekalet yaptığınız kullanıcı adına yeni giden evrak oluşturma yetkiniz yok!";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -21;
                                }
                            else if (exx.ReturnVal == -3)
                                {
                                r.returnText = "Seçtiğiniz konu tanımsız";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -22;
                                }
                            else if (exx.ReturnVal == -4)
                                {
                                r.returnText = "Vekil atayan kullanıcı için herhangi bir birim ataması yapılmamış !";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -23;
                                }
                            else if (exx.ReturnVal == -5) //only off strict process check
                                {
                                r.returnText = "Evrak rezerv numarası giden evrak kaydına bağlanamadı. Belirttiğiniz rezerv numarası geçersiz !";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -28;
                                }
                            else
                                {
                                //Evrak detay kayıtları
                                DbaX.ClearParams();
                                hasError = false;

                                // Runs to Length - 1, skipping the last part, which is the empty
                                // text after the trailing ';'. "+0;" splits into "+0" and "", and
                                // only "+0" is processed. Empty ID parts inside the list are
                                // skipped as well.
                                for (int i = 0; i < i1s.Length - 1; i++)
                                    {
                                    if (i1s[i].Length > 0)
                                        {
                                        string[] cs = new string[4];
                                        string DosyaBilgiNo = "";
                                        int? gxyerID = null;
                                        short iletiTipi = (short)1; //Hiçbiri

                                        // StcCls.JSsPicker1ID fills DosyaBilgiNo and gxyerID by
                                        // ref. A null gxyerID skips the entry without an error.
                                        StcCls.JSsPicker1ID(i1s[i].Trim(), ref DosyaBilgiNo, ref gxyerID);

                                        if (gxyerID != null)
                                            {
                                            // StcCls.gidenevrakGidisTuru returns four strings.
                                            // cs[0] sets the delivery type: "G" gives 2, "B" gives
                                            // 3, "GB" gives 4, anything else keeps 1. cs[1] and
                                            // cs[2] set @sndSms and @sndEml when they equal "1".
                                            // cs[3] is stored as @gYer.
                                            cs = StcCls.gidenevrakGidisTuru(i2s[i].TrimStart(), DosyaBilgiNo);
                                            if (cs[0] == "G")
                                                iletiTipi = (short)2;
                                            else if (cs[0] == "B")
                                                iletiTipi = (short)3;
                                            else if (cs[0] == "GB")
                                                iletiTipi = (short)4;

                                            DbaX.ClearParams();
                                            DbaX.NewParam("@giEvrakID", giEvrakID);

                                            // @gTipi by case: DosyaBilgiNo "?" gives 3 with the
                                            // ID; ID 0 gives 2 with no ID; a negative ID gives 1
                                            // with the ID; a positive ID gives 0 with the ID, plus
                                            // @grpIns when the raw entry starts with '#'. The '#'
                                            // test reads i1s[i] untrimmed, so a leading blank
                                            // stops it from matching.
                                            if (DosyaBilgiNo == "?")
                                                {
                                                DbaX.NewParam("@gTipi", 3);
                                                DbaX.NewParam("@gYerID", gxyerID.Value);
                                                }
                                            else if (gxyerID.Value == 0) //diğer
                                                {
                                                DbaX.NewParam("@gTipi", 2);
                                                }
                                            else if (gxyerID.Value < 0) //yazılmış
                                                {
                                                DbaX.NewParam("@gTipi", 1);
                                                DbaX.NewParam("@gYerID", gxyerID.Value);
                                                }
                                            else
                                                {
                                                DbaX.NewParam("@gTipi", 0);
                                                DbaX.NewParam("@gYerID", gxyerID.Value);

                                                if (i1s[i][0] == '#')
                                                    DbaX.NewParam("@grpIns", true); //gp => Gruptan
                                                }
                                            DbaX.NewParam("@gYer", cs[3].Trim());
                                            DbaX.NewParam("@iletiTipi", iletiTipi);
                                            DbaX.NewParam("@sndSms", (cs[1] == "1"));
                                            DbaX.NewParam("@sndEml", (cs[2] == "1"));

                                            // A failed recipient insert rolls back the whole
                                            // document, sets -24 and stops the loop. hasError then
                                            // skips the file step.
                                            exx = DbaX.ExcQuery("iGiden2Sube", SQLReturnType.RETURN_VALUE_NO, 1);

                                            if (!exx.NoError)
                                                {
                                                DbaX.ClearParams();
                                                DbaX.NewParam("@giEvrakID", giEvrakID);

                                                DbaX.NewParam("@cikisbrm", vkluser);
                                                DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                r.returnText = "Evrak gönderilemedi:" + i2s[i].Trim();
                                                r.returnType = ExWebReturnType._Ex_Error;
                                                r.returnCode = -24;
                                                hasError = true;
                                                break;
                                                }
                                            }
                                        }
                                    }
                                if (!hasError)
                                    {
                                    //Dosya kayıt
                                    for (int i = 0; i < _dosyalar.Length; i++)
                                        {
                                        // Each file gets its own reference number and its own
                                        // physical name under EDir. Any failure (reference, disk
                                        // or database row) rolls back the document and ends the
                                        // loop.
                                        DbaX.ClearParams();
                                        exx = DbaX.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                                        if (!exx.NoError || exx.ReturnVal == -1)
                                            {
                                            DbaX.ClearParams();
                                            DbaX.NewParam("@giEvrakID", giEvrakID);

                                            DbaX.NewParam("@cikisbrm", vkluser);
                                            DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                            DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                            r.returnText = "Dosya için referans numarası alınamadı!";
                                            r.returnType = ExWebReturnType._Ex_Error;
                                            r.returnCode = -25;
                                            hasError = true;
                                            break;
                                            }
                                        int dosyaReferansNo = exx.ReturnVal;
                                        string dosyaFisikselID = dosyaReferansNo.ToString() + fscls.ixfx.Str2SHA1(dosyaReferansNo.ToString() + "*u0dcm;") + ".ix";

                                        string filex_path = StcCls.getWebConfigValue("EDir");
                                        // Copying the element into fil means a reassignment
                                        // through SaveFile's ref parameter changes fil, not
                                        // _dosyalar[i]._File.
                                        byte[] fil = _dosyalar[i]._File;
                                        if (!SaveFile(ref fil, filex_path + dosyaFisikselID))
                                            {
                                            DbaX.ClearParams();
                                            DbaX.NewParam("@giEvrakID", giEvrakID);
                                            DbaX.NewParam("@cikisbrm", vkluser);
                                            DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                            DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                            r.returnText = "Dönüşümü sağlanan dosya diske kayıt edilemedi ! " + _dosyalar[i]._FileName;
                                            r.returnType = ExWebReturnType._Ex_Error;
                                            r.returnCode = -26;
                                            hasError = true;
                                            break;
                                            }

                                        DbaX.ClearParams();
                                        DbaX.NewParam("@svtp", 3); //dosya eki => giden evrak
                                        DbaX.NewParam("@ekID", dosyaReferansNo);
                                        DbaX.NewParam("@gxEvrakID", giEvrakID);
                                        // The master file is stored under the fixed display name
                                        // "anayazi.pdf", whatever its own name, and @dosyaHtml
                                        // carries the master flag. @dosyaBoyut is the size the
                                        // client declared in _fileSize, not the array length.
                                        if (_dosyalar[i]._fileIsMaster)
                                            DbaX.NewParam("@dosyaAdi", "anayazi.pdf");
                                        else
                                            DbaX.NewParam("@dosyaAdi", _dosyalar[i]._FileName);

                                        DbaX.NewParam("@dosyaAciklama", _dosyalar[i]._FileDescription);
                                        DbaX.NewParam("@dosyaUzanti", _dosyalar[i]._fileExtension.ToLower());
                                        DbaX.NewParam("@dosyaBoyut", _dosyalar[i]._fileSize);
                                        DbaX.NewParam("@dosyaAdiMD5", dosyaFisikselID);
                                        DbaX.NewParam("@dosyaHtml", _dosyalar[i]._fileIsMaster);
                                        DbaX.NewParam("@usrID", usrid);
                                        DbaX.NewParam("@userIP", "ExEdysWebService");

                                        if (!DbaX.ExcQuery("igxDosyaEkleri", SQLReturnType.RETURN_VALUE_NO, 1).NoError)
                                            {
                                            DbaX.ClearParams();
                                            DbaX.NewParam("@giEvrakID", giEvrakID);
                                            DbaX.NewParam("@cikisbrm", vkluser);
                                            DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                            DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                            r.returnText = "Dönüşümü sağlanan dosya kaydı veritabanına kayıt edilemedi ! " + _dosyalar[i]._FileName;
                                            r.returnType = ExWebReturnType._Ex_Error;
                                            r.returnCode = -27;
                                            hasError = true;
                                            break;
                                            }
                                        }
                                    if (!hasError)
                                        {
                                        //***onaylama
                                        if (usrid == to_usr_id)
                                            {
                                            // Immediate approval happens only when the caller is
                                            // also the approver. If the exit unit differs from the
                                            // user's own unit and anaKlseID is 0, a second
                                            // outgoing ID is reserved and passed as @newrcID (the
                                            // error texts call this "Çift Numara"). In that case
                                            // user type 1 needs anaSubeKalemID and other types
                                            // need subekalemID, or the document is rolled back.
                                            // Otherwise @newrcID stays -1.
                                            if (vkluser != subekalemID && anaKlseID == 0)
                                                {
                                                if (anaUsrID == 1)
                                                    {
                                                    if (anaSubeKalemID == -1)
                                                        {
                                                        DbaX.ClearParams();
                                                        DbaX.NewParam("@giEvrakID", giEvrakID);
                                                        DbaX.NewParam("@cikisbrm", vkluser);
                                                        DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                        DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                        r.returnText = "Ana kalem ID geçersiz (Çift Numara)!";
                                                        r.returnType = ExWebReturnType._Ex_Error;
                                                        r.returnCode = -29;
                                                        return r;
                                                        }
                                                    }
                                                else if (subekalemID == -1)
                                                    {
                                                    DbaX.ClearParams();
                                                    DbaX.NewParam("@giEvrakID", giEvrakID);
                                                    DbaX.NewParam("@cikisbrm", vkluser);
                                                    DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                    DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                    r.returnText = "Aktif kullanıcının kalem üyeliği bulunamadı (Çift Numara)!";
                                                    r.returnType = ExWebReturnType._Ex_Error;
                                                    r.returnCode = -30;
                                                    return r;
                                                    }
                                                newrcID = 0;
                                                }
                                            // newrcID is 0 only when the branch above ran; the
                                            // reservation replaces it with a real ID.
                                            if (newrcID == 0)
                                                {
                                                DbaX.ClearParams();
                                                exx = DbaX.ExcQuery("getRef_GidenEvrak", SQLReturnType.RETURN_VALUE_INT, 1);
                                                if (!exx.NoError || exx.ReturnVal == -1)
                                                    {
                                                    DbaX.ClearParams();
                                                    DbaX.NewParam("@giEvrakID", giEvrakID);

                                                    DbaX.NewParam("@cikisbrm", vkluser);
                                                    DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                    DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                    r.returnText = "Giden Evrak Referans Numarası alınamadı! (e:gxref) (Çift Numara)!";
                                                    r.returnType = ExWebReturnType._Ex_Error;
                                                    r.returnCode = -31;
                                                    return r;
                                                    }
                                                newrcID = exx.ReturnVal;
                                                }
                                            DbaX.ClearParams();
                                            DbaX.NewParam("@giEvrakID", giEvrakID);
                                            DbaX.NewParam("@usr_id", usrid);
                                            DbaX.NewParam("@to_usr_id", to_usr_id);
                                            DbaX.NewParam("@usr_id2", usr_id2);
                                            DbaX.NewParam("@onayUsr2", anaKlseID);
                                            DbaX.NewParam("@aciklama", "Evrak Onaylandı");
                                            DbaX.NewParam("@otp", 2); //2-Onaylandı
                                            DbaX.NewParam("@motp", 1);
                                            DbaX.NewParam("@sube_ID", vkluser);
                                            DbaX.NewParam("@sube_vl", "");
                                            DbaX.NewParam("@newrcID", newrcID);

                                            // User type 1 approves under anaSubeKalemID; all
                                            // others approve under subekalemID.
                                            if (anaUsrID == 1)
                                                {
                                                DbaX.NewParam("@subekalemID", anaSubeKalemID);
                                                }
                                            else
                                                {
                                                DbaX.NewParam("@subekalemID", subekalemID);
                                                }
                                            DbaX.NewParam("@grp_id", 0);
                                            DbaX.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);

                                            // igi2onay2 codes -1 to -3 roll back and return -32 to
                                            // -34. Any other value runs igi2onay2x with giEvrakID
                                            // as both parameters, and that call's result is not
                                            // read.
                                            exx = DbaX.ExcQuery("igi2onay2", SQLReturnType.RETURN_VALUE_INT, 1);
                                            if (!exx.NoError || exx.ReturnVal == -1)
                                                {
                                                DbaX.ClearParams();
                                                DbaX.NewParam("@giEvrakID", giEvrakID);
                                                DbaX.NewParam("@cikisbrm", vkluser);
                                                DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                r.returnText = "Giden Evrak onay işlemi başarısız !";
                                                r.returnType = ExWebReturnType._Ex_Error;
                                                r.returnCode = -32;
                                                return r;
                                                }
                                            else if (exx.ReturnVal == -2)
                                                {
                                                DbaX.ClearParams();
                                                DbaX.NewParam("@giEvrakID", giEvrakID);
                                                DbaX.NewParam("@cikisbrm", vkluser);
                                                DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                r.returnText = "Giden Evrak onay işlemi başarısız ! Rezerv numarasına ulaşılamadı";
                                                r.returnType = ExWebReturnType._Ex_Error;
                                                r.returnCode = -33;
                                                return r;
                                                }
                                            else if (exx.ReturnVal == -3)
                                                {
                                                DbaX.ClearParams();
                                                DbaX.NewParam("@giEvrakID", giEvrakID);

                                                DbaX.NewParam("@cikisbrm", vkluser);
                                                DbaX.NewParam("@rzEvrakNo", _evraksayi);
                                                DbaX.ExcQuery("iGidenEvrakRollback", SQLReturnType.RETURN_VALUE_NO, 1);
                                                r.returnText = "Giden Evrak onay işlemi başarısız ! Üst yazı dosyasına ulaşılamadı";
                                                r.returnType = ExWebReturnType._Ex_Error;
                                                r.returnCode = -34;
                                                return r;
                                                }
                                            else
                                                {
                                                DbaX.ClearParams();
                                                DbaX.NewParam("@giEvrakID", giEvrakID);
                                                DbaX.NewParam("@giEvrakID2", giEvrakID);
                                                DbaX.NewParam("@usr_id", usrid);
                                                DbaX.ExcQuery("igi2onay2x", SQLReturnType.RETURN_VALUE_NO, 1);
                                                }
                                            }

                                        // Reached whether or not immediate approval ran.
                                        // returnCode is 0 here, not 1 as in the archive methods.
                                        r.returnText = "İşlem tamamlandı.";
                                        r.returnType = ExWebReturnType._Ex_NoProblem;
                                        r.returnCode = 0;

                                        // returnVariable1 is the current year, ";" and
                                        // StcCls.e_vcx of the record ID, the same two-part shape
                                        // that _duzeltmeId is split into. returnVariablex is the
                                        // digest of that whole string plus ixfx.w2e. ID 57 gives
                                        // the year + ";" + e_vcx("57").
                                        r.returnVariable1 = System.DateTime.Today.Year.ToString() + ";" + StcCls.e_vcx(giEvrakID.ToString());
                                        r.returnVariablex = fscls.ixfx.Str2SHA(r.returnVariable1 + fscls.ixfx.w2e);
                                        }
                                    }

                                }
                            }
                        }
                    }
                #endregion
                }
            else
                {
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnText = "Doğrulama hatalı (2)!";
                r.returnCode = -1;
                }

            }
        else
            {
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnText = "Doğrulama hatalı!";
            r.returnCode = -1;
            }
        return r;
        }
    /// <summary>
    /// Reserves the next outgoing document number for a unit and subject through getgiEvraknoRezerv
    /// and returns it as text in returnVariable1. The password is decrypted with the dd-MM-yy plus
    /// user name key, digested with ixfx.usrPass and checked by sUsers16, which returns the user
    /// ID, -1 or -2. With _kontrolyap set, a "-3" answer means the user already holds an unused
    /// reservation; it is returned as a warning.
    /// </summary>
    [WebMethod]
    public ExWebservReturn getEvrakNo(string _username,
                                    string _userpassword,
                                    string _KalemId,
                                    int _konuId,
                                    bool _kontrolyap,
                                    string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();

        int subekalemID = -1, vkluser = -1;
        int usrid = -1;
        string usrPwd = "";
        if (ixfx.Str2SHA(_username + _userpassword + _KalemId + _konuId.ToString() + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            try
                {
                // A decryption failure leaves usrPwd empty, which leads to "Doğrulama hatalı (2)!"
                // instead of an exception.
                usrPwd = ixfx.DecryptString(_userpassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);
                }
            catch
                {
                usrPwd = "";
                }
            if (usrPwd != "")
                {
                usrPwd = ixfx.Str2SHA(usrPwd + fscls.ixfx.usrPass);

                // The first slot receives the unit and the second the value for @vklusr, as in
                // Word2Edys, where the same call fills vkluser and anaKlseID.
                StcCls.getIDs2(_KalemId, ref subekalemID, ref vkluser, -1, false);
                if (subekalemID < 1 || vkluser == -1)
                    {
                    r.returnType = ExWebReturnType._Ex_Error;
                    r.returnText = "Çıkış birimi geçersiz  ";
                    r.returnCode = -1;
                    }
                else
                    {
                    using (gdba Dba = new gdba())
                        {

                        ExType exx = new ExType();
                        Dba.NewParam("@username", _username);
                        Dba.NewParam("@userpwd", usrPwd);
                        exx = Dba.ExcQuery("sUsers16", SQLReturnType.RETURN_VALUE_INT, 1);
                        if (!exx.NoError || exx.ReturnVal == -1)
                            {
                            r.returnText = "Kullanıcı bilgileri kontrol edilemedi.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -1;
                            }
                        else if (exx.ReturnVal == -2)
                            {
                            r.returnText = "Kullanıcı bilgileri geçersiz.";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnCode = -2;
                            }
                        else
                            {
                            usrid = exx.ReturnVal;
                            Dba.ClearParams();
                            // The same unit is sent as both the exit unit and the recording unit.
                            Dba.NewParam("@cikisbrm", subekalemID);
                            Dba.NewParam("@kayitbrm", subekalemID);
                            Dba.NewParam("@urid", usrid);
                            Dba.NewParam("@konuID", _konuId);
                            Dba.NewParam("@vklusr", vkluser);
                            Dba.NewParam("@kontrol", _kontrolyap);
                            // Read as text of up to 165 characters. A null, DBNull or empty answer
                            // is an error with -1.
                            exx = Dba.ExcQuery("getgiEvraknoRezerv", SQLReturnType.RETURN_VALUE_VARCHAR, 165);
                            if (!exx.NoError || exx.ReturnVal2 == null || exx.ReturnVal2 == System.DBNull.Value || exx.ReturnVal2.ToString() == "")
                                {
                                r.returnText = "Evrak numarası alınamadı.";
                                r.returnType = ExWebReturnType._Ex_Error;
                                r.returnCode = -1;
                                }
                            else if (_kontrolyap && exx.ReturnVal2.ToString() == "-3")
                                {
                                // This warning exists only when _kontrolyap is true. With it
                                // false, the procedure's text goes straight to the success branch.
                                r.returnText = "Tarafınızdan Rezerv edilmiş ve daha kullanılmamış numara mevcut. Yeni numara almak istiyor musunuz?";
                                r.returnType = ExWebReturnType._Ex_Warning;
                                r.returnCode = -3;
                                r.returnVariable1 = exx.ReturnVal2.ToString();
                                }
                            else
                                {
                                r.returnText = "Evrak numarası alındı";
                                r.returnType = ExWebReturnType._Ex_NoProblem;
                                r.returnCode = 0;
                                r.returnVariable1 = exx.ReturnVal2.ToString();
                                }
                            }
                        }
                    }
                }
            else
                {
                r.returnType = ExWebReturnType._Ex_Error;
                r.returnText = "Doğrulama hatalı (2)!";
                r.returnCode = -1;
                }
            }
        else
            {
            r.returnType = ExWebReturnType._Ex_Error;
            r.returnText = "Doğrulama hatalı!";
            r.returnCode = -1;
            }
        return r;
        }
    /// <summary>
    /// Lists the approvers available to a user as &lt;dtrow&gt; elements of an XML string,
    /// compressed unless _Compress is false. Any failed check (digest or decryption) or an empty
    /// result still returns a valid empty &lt;DocumentElement&gt;, so a caller cannot tell a
    /// refusal from an empty list.
    /// </summary>
    [WebMethod]
    public string getOnaycilar(string _username,
                                    string _userpassword,
                                    string obj1x,
                                    bool _Compress = true)
        {
        string r = @"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>";
        string _nullusrpwd = "";

        if (ixfx.Str2SHA(_username + _userpassword + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            try
                {
                _nullusrpwd = ixfx.DecryptString(_userpassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);
                }
            catch
                {
                _nullusrpwd = "";
                }
            if (_nullusrpwd != "")
                {
                _nullusrpwd = ixfx.Str2SHA(_nullusrpwd + fscls.ixfx.usrPass);
                using (gdba Dba = new gdba())
                    {
                    DataTable tbl = new DataTable();
                    NewSqlParam[] sqlParams = new NewSqlParam[]{
                                    new NewSqlParam("@urid", System.Data.SqlDbType.Int,-1),
                                    new NewSqlParam("imyself",System.Data.SqlDbType.Bit,true),
                                    new NewSqlParam("@username",System.Data.SqlDbType.VarChar,_username),
                                    new NewSqlParam("@userpwd",System.Data.SqlDbType.VarChar,_nullusrpwd)};
                    // Three columns are requested, and dr[0], dr[1] and dr[2] follow that order:
                    // u_rid2, usrBlg, anaUsrID.
                    Dba.FillObj(ref tbl, "sEvrakOnaycilar", "u_rid2, usrBlg, anaUsrID", true, sqlParams);

                    if (tbl != null && tbl.Rows.Count > 0)
                        {
                        string dbFormat = @"<dtrow><id>{0}</id><val>{1}</val></dtrow>";
                        foreach (DataRow dr in tbl.Rows)
                            {
                            // The id is StcCls.e_vcx of u_rid2 and of anaUsrID, joined by ';'. The
                            // value is the user text. Values are inserted as they come.
                            r += string.Format(dbFormat, StcCls.e_vcx(dr[0].ToString()) + ";" + StcCls.e_vcx(dr[2].ToString()), dr[1].ToString()) + "\r\n";
                            }
                        }
                    }
                }
            }

        r += @"</DocumentElement>";

        // Compression is applied to the whole document, closing tag included, and also to the
        // empty document returned on failure.
        if (_Compress)
            {
            r = ixfx.CompressString(r);
            }

        return r;
        }
    /// <summary>
    /// Returns the detayblg column of getUyarilar2 for a user, one row per line separated by CR LF.
    /// It returns an empty string if obj1x does not match the digest of user name, date and user
    /// name again. No password is involved.
    /// </summary>
    [WebMethod]
    public string chkMsg1(string _username, string obj1x)
        {
        StringBuilder result = new StringBuilder();

        if (ixfx.Str2SHA(_username + System.DateTime.Today.ToString("dd-MM-yy") + _username) == obj1x)
            {
            using (gdba Dba = new gdba())
                {
                DataTable tbl = new DataTable();
                NewSqlParam[] sqlParams = new NewSqlParam[]{    
                                    new NewSqlParam("@usrName",System.Data.SqlDbType.VarChar,_username)};
                Dba.FillObj(ref tbl, "getUyarilar2", "detayblg", false, sqlParams);

                if (tbl != null && tbl.Rows.Count > 0)
                    {
                    foreach (DataRow dr in tbl.Rows)
                        {
                        result.Append(dr[0].ToString() + "\r\n");
                        }

                    }
                }
            }
        return result.ToString();
        }
    /// <summary>
    /// Lists a user's exit units in the same shape as getOnaycilar. The id is department_id and
    /// usrid joined by ';' in plain text, and the value is departmen2tx. A caller may replace the
    /// row template through _rowFormat, which string.Format fills with {0} for the id and {1} for
    /// the value. A template using {2} or higher throws FormatException, and literal braces must be
    /// doubled.
    /// </summary>
    [WebMethod]
    public string getKalemler(string _username,
                                    string _userpassword,
                                    string obj1x,
                                    bool _Compress = true,
                                    string _rowFormat = "")
        {

        string r = @"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>";
        string _nullusrpwd = "";

        if (ixfx.Str2SHA(_username + _userpassword + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            try
                {
                _nullusrpwd = ixfx.DecryptString(_userpassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);
                }
            catch
                {
                _nullusrpwd = "";
                }
            if (_nullusrpwd != "")
                {
                _nullusrpwd = ixfx.Str2SHA(_nullusrpwd + fscls.ixfx.usrPass);

                using (gdba Dba = new gdba())
                    {
                    DataTable tbl = new DataTable();
                    NewSqlParam[] sqlParams = new NewSqlParam[]{
                                    new NewSqlParam("@urid", System.Data.SqlDbType.Int,-1),
                                    new NewSqlParam("@lstvkl",System.Data.SqlDbType.Bit,true),
                                    new NewSqlParam("@username",System.Data.SqlDbType.VarChar,_username),
                                    new NewSqlParam("@userpwd",System.Data.SqlDbType.VarChar,_nullusrpwd)};
                    Dba.FillObj(ref tbl, "sEvrakCikisKalemi", "department_id, departmen2tx, usrid", false, sqlParams); //simple list of kalems


                    if (tbl != null && tbl.Rows.Count > 0)
                        {
                        string dbFormat = "";
                        if (_rowFormat == "")
                            {
                            dbFormat = @"<dtrow><id>{0}</id><val>{1}</val></dtrow>";
                            }
                        else
                            {
                            dbFormat = _rowFormat;
                            }
                        foreach (DataRow dr in tbl.Rows)
                            {
                            // dr[2] is usrid, the third requested column, so each id reads like
                            // "12;7".
                            r += string.Format(dbFormat, dr[0].ToString() + ";" + dr[2].ToString(), dr[1].ToString()) + "\r\n";
                            }
                        }
                    }
                }
            }

        r += @"</DocumentElement>";

        if (_Compress)
            {
            r = ixfx.CompressString(r);
            }

        return r;
        }
    [WebMethod]
    public string getGxYerler(string _username,
                                    string _userpassword,
                                    string obj1x,
                                    bool _Compress = true,
                                    string _rowFormat = "",
                                    bool _addAll=true)
        {

        string r = @"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>";
        string _nullusrpwd = "";

        if (ixfx.Str2SHA(_username + _userpassword + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            try
                {
                _nullusrpwd = ixfx.DecryptString(_userpassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);
                }
            catch
                {
                _nullusrpwd = "";
                }
            if (_nullusrpwd != "")
                {
                _nullusrpwd = ixfx.Str2SHA(_nullusrpwd + fscls.ixfx.usrPass);

                using (gdba Dba = new gdba())
                    {
                    DataTable tbl = new DataTable();
                    NewSqlParam[] sqlParams = new NewSqlParam[]{
                                    new NewSqlParam("@urid", System.Data.SqlDbType.Int,-1),
                                    new NewSqlParam("@username",System.Data.SqlDbType.VarChar,_username),
                                    new NewSqlParam("@userpwd",System.Data.SqlDbType.VarChar,_nullusrpwd),
                                    new NewSqlParam("@addSistemIci", System.Data.SqlDbType.Bit, _addAll)
                    };
                    Dba.FillObj(ref tbl, "ssDisiBirimDetay5", "", false, sqlParams); //list of other units


                    if (tbl != null && tbl.Rows.Count > 0)
                        {
                        string dbFormat = "";
                        if (_rowFormat == "")
                            {
                            dbFormat = @"<gxYer><id>{0}</id><itemval>{1}</itemval></gxYer>";
                            }
                        else
                            {
                            dbFormat = _rowFormat;
                            }
                        foreach (DataRow dr in tbl.Rows)
                            {
                            r += string.Format(dbFormat, dr[0].ToString(), dr[1].ToString()) + "\r\n";
                            }
                        }
                    }
                }
            }

        r += @"</DocumentElement>";

        if (_Compress)
            {
            r = ixfx.CompressString(r);
            }

        return r;
        }
    /// <summary>
    /// Logs a login through iLoginLog and turns the user's scanner permissions into a menu string.
    /// obj1x is the digest of the encrypted password, user name and date, in that order. iLoginLog
    /// returns the user ID, -1, -2 (blocked) or 0 (first login). cUserScannerPerms is then called
    /// with that value whatever it is, so a failed or malformed permission answer reports -1 before
    /// the -2 and 0 cases are looked at.
    /// </summary>
    [WebMethod]
    public ExWebservReturn checkLogin(string _username, string _userpassword, string obj1x)
        {
        ExWebservReturn r = new ExWebservReturn();
        if (ixfx.Str2SHA(_userpassword + _username + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            // Decrypted outside the try below, so a bad value reaches the caller as an exception
            // rather than as code -3.
            string usrPwd = ixfx.DecryptString(_userpassword, System.DateTime.Today.ToString("dd-MM-yy") + _username);
            string FPass = ixfx.Str2SHA(usrPwd + fscls.ixfx.usrPass);

            using (gdba Dba = new gdba())
                {
                // The service name is logged as the client address, not the caller's address.
                Dba.NewParam("@userIP", "ExEdysWebService");
                Dba.NewParam("@userName", _username);
                Dba.NewParam("@userPass", FPass);
                ExType exx = new ExType();
                ExType exx2 = new ExType();
                try
                    {
                    exx = Dba.ExcQuery("iLoginLog", SQLReturnType.RETURN_VALUE_INT, 1);
                    Dba.ClearParams();
                    Dba.NewParam("@urid", Convert.ToInt32(exx.ReturnVal));
                    exx2 = Dba.ExcQuery("cUserScannerPerms", SQLReturnType.RETURN_VALUE_VARCHAR, 4);
                    // Code -1 covers a failed log call, a failed permission call and any
                    // permission string that is not exactly four characters long.
                    if (exx.ReturnVal == -1 || !exx.NoError || exx2.ReturnVal2 == null || !exx2.NoError || exx2.ReturnVal2.ToString().Length != 4)
                        {
                        r.returnCode = -1;
                        r.returnText = "Kontrol işlemi başarısız !";
                        r.returnType = ExWebReturnType._Ex_Error;
                        }
                    else if (exx.ReturnVal == -2)
                        {
                        r.returnCode = -2;
                        r.returnText = "Kaydınız hatalı sistem girişleri sonrası bloke olmuştur ! Sistem yöneticinizle irtibata geçiniz veya SMS Şifre sıfırlama sistemini kullanınız.";
                        r.returnType = ExWebReturnType._Ex_Error;
                        }
                    else if (exx.ReturnVal == 0)
                        {
                        r.returnCode = 0;
                        r.returnText = "Sisteme ilk girişiniz. Web sistemi kullanarak şifre değişimi yapınız.";
                        r.returnType = ExWebReturnType._Ex_Error;
                        }
                    else
                        {
                        int gelenEvrak = 0;
                        int gidenEvrak = 0;
                        string permStr = exx2.ReturnVal2.ToString();
                        string permXStr = "";

                        // Each of the four characters enables one "index;label" entry; entries are
                        // joined with '|' and the trailing '|' is removed. "1101" gives "0;Yeni
                        // Gelen Evrak|1;Arşiv Gelen Evrak|3;Yeni Giden Evrak", and "0100" gives
                        // "1;Arşiv Gelen Evrak". "0000" leaves the string empty and is refused.
                        if (permStr[0] == '1')
                            {
                            permXStr = permXStr + "0;Yeni Gelen Evrak|";
                            }
                        if (permStr[1] == '1')
                            {
                            permXStr = permXStr + "1;Arşiv Gelen Evrak|";
                            }
                        if (permStr[2] == '1')
                            {
                            permXStr = permXStr + "2;Arşiv Giden Evrak|";
                            }
                        if (permStr[3] == '1')
                            {
                            permXStr = permXStr + "3;Yeni Giden Evrak";
                            }
                        if (permXStr.EndsWith("|"))
                            {
                            permXStr = permXStr.Substring(0, permXStr.Length - 1);
                            }
                        if (permXStr == "")
                            {
                            r.returnCode = -1;
                            r.returnText = "Yetkiniz yetersiz";
                            r.returnType = ExWebReturnType._Ex_Error;
                            r.returnVariable1 = "";
                            r.returnVariablex = "";
                            }
                        else
                            {
                            // On success, returnCode carries the user ID from iLoginLog, and
                            // returnVariablex is "0;0" because both counters stay zero.
                            r.returnCode = exx.ReturnVal;
                            r.returnText = "işlem başarılı";
                            r.returnType = ExWebReturnType._Ex_NoProblem;
                            r.returnVariable1 = permXStr;
                            r.returnVariablex = gelenEvrak.ToString() + ";" + gidenEvrak.ToString();
                            }
                        }
                    }
                catch (Exception exc1)
                    {
                    r.returnCode = -3;
                    r.returnText = "Login işlemi log olarak veritabanına yazılamadı";
                    r.returnType = ExWebReturnType._Ex_Error;
                    DbaException.WriteExc("ExEdysWebService:login.aspx", 0, "Login işlemi log olarak veritabanına yazılamadı.", exc1.Message, ExRecordType.Hata);
                    }
                }
            }
        else
            {
            r.returnCode = -4;
            r.returnText = "Veri doğrulama başarısız !";
            r.returnType = ExWebReturnType._Ex_Error;
            }
        return r;
        }
    #endregion

    #region konu ve diğer kaynak listesi
    /// <summary>
    /// Returns the subject tree visible to userName as &lt;konu&gt; elements with id, parentId,
    /// code and text; parentId links each row to its parent. The only check is the digest of
    /// userName plus date, and no password is involved.
    /// </summary>
    [WebMethod]
    public string getKonular(bool _Compress, string userName, string obj1x)
        {
        string sx = @"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>";
        if (ixfx.Str2SHA(userName + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            using (gdba Dba = new gdba())
                {
                DataTable tbl = new DataTable();
                NewSqlParam[] sqlParams = new NewSqlParam[]{
                                new NewSqlParam("@usrname",System.Data.SqlDbType.VarChar,userName)};
                Dba.FillObj(ref tbl, "sKlasorler4", "id, parentId, itemcode, itemval", false, sqlParams);

                if (tbl != null && tbl.Rows.Count > 0)
                    {
                    string dbFormat = @"<konu><id>{0}</id><parentId>{1}</parentId><itemcode>{2}</itemcode><itemval>{3}</itemval></konu>";
                    foreach (DataRow dr in tbl.Rows)
                        {
                        sx += string.Format(dbFormat, new object[] { dr[0].ToString(), dr[1].ToString(), dr[2].ToString(), dr[3].ToString() }) + "\r\n";
                        }
                    }
                }
            }

        sx += @"</DocumentElement>";

        if (_Compress)
            {
            sx = ixfx.CompressString(sx);
            }

        return sx;
        }
    /// <summary>
    /// Returns all branches from sSube2 as &lt;subeler&gt; elements, called with an empty parameter
    /// array. obj1x is the digest of today's date alone.
    /// </summary>
    [WebMethod]
    public string getSubeler(bool isCompress, string obj1x, string _userName = "")
        {
        string sx = @"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>";
        if (ixfx.Str2SHA(System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            using (gdba Dba = new gdba())
                {
                DataTable tbl = new DataTable();
                Dba.FillObj(ref tbl, "sSube2", "id, itemval", false, new NewSqlParam[0]);

                if (tbl != null && tbl.Rows.Count > 0)
                    {
                    string dbFormat = @"<subeler><id>{0}</id><itemval>{1}</itemval></subeler>";
                    foreach (DataRow dr in tbl.Rows)
                        {
                        sx += string.Format(dbFormat, dr[0].ToString(), dr[1].ToString()) + "\r\n";
                        }
                    }
                }
            }

        sx += @"</DocumentElement>";

        if (isCompress)
            {
            sx = ixfx.CompressString(sx);
            }

        return sx;
        }
    /// <summary>
    /// Returns the storage places of one branch as &lt;sao&gt; elements with id, parentId and text.
    /// obj1x is the digest of subeID plus the date. As in all the list methods, a mismatch returns
    /// the empty document, compressed if requested.
    /// </summary>
    [WebMethod]
    public string getSaklamaOrtamlari(bool isCompress, int subeID, string obj1x)
        {
        string sx = @"<?xml version=""1.0"" encoding=""iso-8859-9""?>
<DocumentElement>";
        if (ixfx.Str2SHA(subeID.ToString() + System.DateTime.Today.ToString("dd-MM-yy")) == obj1x)
            {
            using (gdba Dba = new gdba())
                {
                DataTable tbl = new DataTable();
                NewSqlParam[] sqlParams = new NewSqlParam[]{new NewSqlParam("@SBID",System.Data.SqlDbType.Int,subeID)};
                Dba.FillObj(ref tbl, "sSaklamaBolumleri3", "id, parentId, itemval", false, sqlParams);

                if (tbl != null && tbl.Rows.Count > 0)
                    {
                    string dbFormat = @"<sao><id>{0}</id><parentId>{1}</parentId><itemval>{2}</itemval></sao>";
                    foreach (DataRow dr in tbl.Rows)
                        {
                        sx += string.Format(dbFormat, dr[0].ToString(), dr[1].ToString(), dr[2].ToString()) + "\r\n";
                        }
                    }
                }
            }

        sx += @"</DocumentElement>";

        if (isCompress)
            {
            sx = ixfx.CompressString(sx);
            }

        return sx;
        }
    #endregion

    #region Fax2Edys
    /// <summary>
    /// Stores an incoming fax PDF. It checks flSHAx, reserves an inbox ID, a file reference and a
    /// barcode, stamps the barcode onto the first page, writes the transformed bytes under FaxDir,
    /// then records them with iFaxInbox. A disk or database failure deletes the written file.
    /// Codes: -2 digest, -5 missing IDs, -6 name taken, -7 write failed, -8 cleanup failed, -9
    /// insert failed, -10 no recipient. Success returns the inbox ID as returnCode.
    /// </summary>
    [WebMethod]
    public ExWebservReturn Fax2Edys(
                byte[] faxFile,
                string flName,
                string flSHAx)
        {
        ExWebservReturn result = new ExWebservReturn();
        /*Tipik bir fax dosya ismi örneği : 99-05-10 20_29_57.pdf */
        string barc = "";
        gdba dba = null;
        ExType exc1 = new ExType();
        string o_dosya1 = string.Empty;
        int inbx = -1;
        // Read with ConfigurationManager rather than StcCls.getWebConfigValue, and joined to the
        // file name by plain concatenation.
        string faxDir = ConfigurationManager.AppSettings["FaxDir"];
        bool isOk = false;
        int gdktm = -1;

        //check 1:
        if (flSHAx == ixfx.Str2SHA(flName + System.DateTime.Now.ToString("dd-MM-yy")))
            {
            // flSHAx is the digest of flName plus the date from DateTime.Now. Only the date part
            // is formatted, so it matches the Today-based checks elsewhere. dba is created only
            // after the digest matches.
            dba = new gdba();
            inbx = dba.ExcQuery("getRef_FaxInbox", SQLReturnType.RETURN_VALUE_INT, 1).ReturnVal;
            // The two reference numbers are judged only by their values: either one not above zero
            // gives -5 below.
            gdktm = dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1).ReturnVal;

            exc1 = dba.ExcQuery("getNWBarcode", SQLReturnType.RETURN_VALUE_VARCHAR, 15);
            if (!exc1.NoError || exc1.ReturnVal2 == null || exc1.ReturnVal2 == System.DBNull.Value)
                {
                barc = "";
                }
            else
                {
                barc = exc1.ReturnVal2.ToString();
                }
            if (barc != "")
                {
                // The barcode is drawn before the IDs are tested, so faxFile already holds the
                // stamped PDF when it is written and measured.
                faxFile = insertBarcode(faxFile, barc);
                }

            if (inbx > 0 && gdktm > 0)
                {
                // Unlike the other upload methods, the physical name digests flName with the fixed
                // suffix instead of the reference number. Reference 88 and name X.pdf give "88" +
                // digest + ".ix".
                o_dosya1 = gdktm.ToString() + ixfx.Str2SHA1(flName + "*u0dcm;") + ".ix";
                if (File.Exists(faxDir + o_dosya1))
                    {
                    result.returnCode = -6;
                    result.returnText = "Fax dosyası diskte mevcut: " + o_dosya1;
                    result.returnType = ExWebReturnType._Ex_Error;
                    }
                else
                    {
                    isOk = true;
                    }
                }
            else
                {
                result.returnCode = -5;
                result.returnText = "Fax dosya ID alınamadı";
                result.returnType = ExWebReturnType._Ex_Error;
                }
            }
        else
            {
            result.returnCode = -2;
            result.returnText = "Doğrulama başarısız";
            result.returnType = ExWebReturnType._Ex_Error;
            }

        if (isOk)
            {
            isOk = false;
            /***disc save part*/
            byte[] fls = faxFile;
            try
                {
                // fls receives the ixfx.ixe form of the stamped bytes. An empty result skips the
                // write and leaves isOk false, which triggers the cleanup below.
                fscls.ixfx.ixe(ref fls);

                if (fls != null && fls.Length > 0)
                    {
                    try
                        {
                        File.WriteAllBytes(faxDir + o_dosya1, fls);
                        isOk = true;
                        }
                    catch (Exception exc1x)
                        {
                        // Rethrows with only the message, so the outer catch reports -7 with that
                        // text.
                        throw new Exception(exc1x.Message);
                        }

                    }

                }
            catch (Exception exc1x)
                {
                result.returnCode = -7;
                result.returnText = "Fax dosyası dosya olarak kayıt yapılamadı:" + exc1x.Message;
                result.returnType = ExWebReturnType._Ex_Error;
                }
            finally
                {
                fls = null;
                }
            // After any write failure a file that may have been created is deleted. If the delete
            // also fails, the result is overwritten with -8.
            if (!isOk)
                {
                try
                    {
                    if (File.Exists(faxDir + o_dosya1))
                        {
                        File.Delete(faxDir + o_dosya1);
                        }
                    }
                catch (Exception exc1x)
                    {
                    result.returnCode = -8;
                    result.returnText = "Başarısız fax dosyası silinemedi:" + exc1x.Message;
                    result.returnType = ExWebReturnType._Ex_Error;
                    }
                }
            else
                {
                isOk = false;
                //***Database save part!
                dba.ClearParams();
                // When the first barcode request failed, a second one is made here. In that case
                // the file on disk was written without a barcode.
                if (barc == "")
                    {
                    exc1 = dba.ExcQuery("getNWBarcode", SQLReturnType.RETURN_VALUE_VARCHAR, 15);
                    if (!exc1.NoError || exc1.ReturnVal2 == null || exc1.ReturnVal2 == System.DBNull.Value)
                        {
                        barc = "";
                        }
                    else
                        {
                        barc = exc1.ReturnVal2.ToString();
                        }
                    dba.ClearParams();
                    }
                dba.NewParam("@recID", inbx);
                dba.NewParam("@DispFileName", flName);
                dba.NewParam("@OrjFileName", o_dosya1);
                dba.NewParam("@OrjFileId", gdktm);
                // @OrjFileSize is taken from faxFile, the stamped PDF that was handed to ixfx.ixe.
                dba.NewParam("@OrjFileSize", faxFile.Length);
                dba.NewParam("@OrjFileExt", "pdf");
                dba.NewParam("@FaxBarcode", barc);
                exc1 = dba.ExcQuery("iFaxInbox", SQLReturnType.RETURN_VALUE_INT, 1);
                // -1 or an error deletes the file and reports -9. 0 also deletes it and reports
                // -10. Any other value succeeds, and the inbox ID inbx is returned instead of the
                // procedure's value.
                if (!exc1.NoError || exc1.ReturnVal == -1)
                    {
                    result.returnCode = -9;
                    result.returnText = "Fax kayıt ekleme işlemi başarısız";
                    result.returnType = ExWebReturnType._Ex_Error;
                    if (File.Exists(faxDir + o_dosya1))
                        {
                        File.Delete(faxDir + o_dosya1);
                        }
                    isOk = false;
                    }
                else if (exc1.ReturnVal == 0)
                    {
                    result.returnCode = -10;
                    result.returnText = "Fax kayıt gönderilebilecek kullanıcı bulunamadı";
                    result.returnType = ExWebReturnType._Ex_Error;
                    if (File.Exists(faxDir + o_dosya1))
                        {
                        File.Delete(faxDir + o_dosya1);
                        }
                    }
                else
                    {
                    result.returnCode = inbx;
                    result.returnText = "Fax kayıt işlemi tamamlandı";
                    result.returnType = ExWebReturnType._Ex_NoProblem;
                    }
                /***end of database edge*/
                }
            }

        // dba exists only when the digest matched, hence the null test. It is disposed by hand
        // because it is not in a using block.
        if (dba != null) { dba.Dispose(); }
        return result;
        }
    #endregion
}
