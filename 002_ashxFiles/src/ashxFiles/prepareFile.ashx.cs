/*
 * Serves one stored attachment to a signed-in user after checking a per-session signed link. It
 * parses the ids from the query string and recomputes the link hash. For most record types it runs
 * ugxDosyaEkleri3 with the user and client address, then loads the file's names and flags with a
 * select procedure chosen by record type. Main letters are redirected to a preview page and
 * .tiff.gz scans to a deep-zoom page. Other files are read from disk and passed through ixfx.ixd,
 * then sent as stored, converted to PDF (HTML in-process, office files through a local TCP
 * service), shown as images, wrapped in a video player page, or rendered through XSLT.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Xml.Xsl;
using System.Xml.XPath;
using nsUser;
using nsStcCls;
using nsAlnovia;
using System.Web.SessionState;
using fscls;

namespace ashxFiles
{
    /// <summary>
    /// IReadOnlySessionState lets the handler read session data without taking the exclusive
    /// session lock, so it is not queued behind other read-only requests of the same session.
    /// </summary>
    public class prepareFile : IHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Query keys: "@" record type, "@@" document id, "@@@" attachment id, "@@@@" hash of the
        /// three, "|"-separated, with the session id and the secret key ixfx.lnk, "ex" optional mode; "ex"=1 skips every conversion and sends
        /// decoded bytes as stored.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // Plain text is the default so that every early error message below reaches the
            // browser as text; the branches that send files replace this content type.
            context.Response.ContentType = "text/plain";
            UserInf usrInf = GetUserInf.GetUsrInf();
            // Without a user record the request goes to ivldusr.aspx; Response.Redirect with one
            // argument ends the response, so nothing below runs for anonymous callers.
            if (usrInf == null)
            {
                context.Response.Redirect("ivldusr.aspx");
            }
            String sSHAKey = String.Empty;

            // Sentinel values only; every parse failure below returns early, so they never reach a
            // query.
            Int16 recordType = -1;
            Int32 gxEvrakID = -1;
            Int32 ekID = -1;

            string wMode = "";

            //URL den gelen parametreleri alma
            if ((!context.Request.QueryString.HasKeys()) || (context.Request.QueryString.Count < 4))
            {
                context.Response.Write("Gelen parametreler geçersiz.");
                return;
            }

            try
            {
                // A missing key makes ToString throw on null, and a non-numeric or out-of-range
                // value throws in Convert (for example @=40000 overflows Int16); all of these land
                // in the catch below.
                recordType = Convert.ToInt16(context.Request.QueryString["@"].ToString());
                gxEvrakID = Convert.ToInt32(context.Request.QueryString["@@"].ToString());
                ekID = Convert.ToInt32(context.Request.QueryString["@@@"].ToString());
                if (context.Request.QueryString["ex"] != null) wMode = context.Request.QueryString["ex"].ToString();
            }
            catch (Exception ex)
            {
                context.Response.Write("Parametre geçersiz değer içeriyor.");
                return;
            }
            // Read separately so that a missing hash key gets its own message; an empty value is
            // rejected just after.
            try { sSHAKey = context.Request.QueryString["@@@@"].ToString(); }
            catch (Exception ex) { context.Response.Write("Parametre değerleri okunamadı."); return; }

            if (sSHAKey == "")
            {
                context.Response.Write("Parametre geçersiz değer içeriyor.");
                return;
            }
            //Gelen parametreleri doğrulama
            if (ixfx.Str2SHA(recordType.ToString() + "|" + gxEvrakID.ToString() + "|" + ekID.ToString() + "|" + usrInf.sesID + "fl#*dl1g_" + fscls.ixfx.lnk) != sSHAKey)
            {
                context.Response.Write("Parametreler doğrulanamadı.");
                return;
            }

            //SP ile bilgileri alma
            object[] objFileInfo = new object[4];
            
            // The gdba instance keeps one parameter list across calls, which is why it is cleared
            // before the select below.
            using (gdba g = new gdba())
            {

                // Type 1 skips this call and later reads from the Tmp procedure instead.
                if (recordType != 1)
                {

                    g.NewParam("@svtp", recordType, "");
                    g.NewParam("@gxEvrakID", gxEvrakID, "");
                    g.NewParam("@ekID", ekID, "");
                    g.NewParam("@usrID", usrInf.UserID, "");
                    g.NewParam("@userIP", context.Request.UserHostAddress, "");
                    // @rc_type maps record types 2, 3, 6, 7 and 8 to 0, 3, 1, 2 and 3. Type 9 gets
                    // @tpaciklama but no @rc_type, and types 4 and 5 get neither.
                    if ((recordType == 2) || (recordType == 3) || (recordType == 6) || (recordType == 7) || (recordType == 8) || (recordType == 9))
                    {
                        g.NewParam("@tpaciklama", "prepareFile.aspx", "");
                        if (recordType == 2) g.NewParam("@rc_type", 0, "");
                        else if (recordType == 3) g.NewParam("@rc_type", 3, "");
                        else if (recordType == 6) g.NewParam("@rc_type", 1, "");
                        else if (recordType == 7) g.NewParam("@rc_type", 2, "");
                        else if (recordType == 8) g.NewParam("@rc_type", 3, "");
                    }
                    // The integer return decides whether the download continues: an error or -1
                    // redirects to timeout code 32, 0 redirects to code 33, and any other value
                    // falls through.
                    ExType exec = g.ExcQuery("ugxDosyaEkleri3", SQLReturnType.RETURN_VALUE_INT, 1);

                    if ((exec.NoError == false) || (exec.ReturnVal == -1))
                    {
                        g.Dispose();
                        context.Response.Redirect("timeout.aspx?@=32");
                    }
                    else if (exec.ReturnVal == 0)
                    {
                        g.Dispose();
                        context.Response.Redirect("timeout.aspx?@=33");
                    }
                }

                // The select procedures take only @ekID, so the parameters added above must not
                // carry over into the next call.
                g.ClearParams();
                g.NewParam("@ekID", ekID, "");

                // Each procedure returns four columns into objFileInfo by position. Slot 0 is the
                // display name used for the extension and download name, slot 1 is the stored file
                // name on disk, and slots 2 and 3 are tested for a main letter. Types 4, 8 and 9
                // fill slots 2 and 3 from NCL1/NCL2, and type 5 fills them from InsDate/InsTime.
                if (recordType == 1)
                    g.GetValues("sgxDosyaEkleriTmp2", "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                if (recordType == 2)
                    g.GetValues("sgeDosyaEkleri2", "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                if (recordType == 3)
                    g.GetValues("sgiDosyaEkleri2", "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                else if (recordType == 4)
                    g.GetValues("sTaslakDosyaEkleri2", "dosyaAdi, dosyaAdiMD5, NCL1, NCL2", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                else if (recordType == 5)
                    g.GetValues("sScan2GelenEvrak2", "DispFileName, OrjFileName, InsDate, InsTime", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                else if (recordType == 6)
                    g.GetValues("sgeDosyaEkleri2_a", "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                else if (recordType == 7)
                    g.GetValues("sgiDosyaEkleri2_a", "dosyaAdi, dosyaAdiMD5, geEvrak, evrakID", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                else if (recordType == 8)
                    g.GetValues("sdosyaAdiFrmGiden2Sube", "dosyaAdi, dosyaAdiMD5, NCL1, NCL2", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
                else if (recordType == 9)
                    g.GetValues("sInboxMailFileAttach", "dosyaAdi, dosyaAdiMD5, NCL1, NCL2", ref objFileInfo, SQLObjectType.OBJ_PROCEDURE);
            }

            // GetValues receives the array by ref and may replace it; a null or differently sized
            // result means the record could not be read.
            if ((objFileInfo == null) || (objFileInfo.Length != 4))
            {
                context.Response.Clear();
                context.Response.Write("Dosya bilgileri okunamadı!");
                return;
            }

            //gelen veya giden ana yazı ise ana yazı sayfasına yönlendir
            if ((objFileInfo[2] != DBNull.Value) && (objFileInfo[3] != DBNull.Value))
            {
                // A main letter (both columns non-null) opens the incoming or outgoing preview
                // instead; each page is signed with its own salt, ixfx.lnk and the session id.
                if (Convert.ToBoolean(objFileInfo[2]))
                    context.Response.Redirect("gelenevrak_onizle.aspx?@=" + objFileInfo[3].ToString() + "&@@=" + ixfx.Str2SHA(objFileInfo[3].ToString() + usrInf.sesID + "Ge=o7+" + fscls.ixfx.lnk)+"&@@@=1");
                else
                    context.Response.Redirect("gidenevrak_onizle.aspx?@=" + objFileInfo[3].ToString() + "&@@=" + ixfx.Str2SHA(objFileInfo[3].ToString() + usrInf.sesID + "e=O1_" + fscls.ixfx.lnk)+"&@@@=1");
                return;
            }

            //Dosya fiziksel olarak okuma
            string fName = "";
            // Type 9 files are under EmlDir and all others under EDir. The configured directory is
            // concatenated directly, so it must end with a path separator.
            if(recordType==9)
                fName = StcCls.getWebConfigValue("EmlDir") + objFileInfo[1].ToString();
            else
                fName = StcCls.getWebConfigValue("EDir") + objFileInfo[1].ToString();
            if (File.Exists(fName) == false)
            {
                context.Response.Clear();
                context.Response.Write("Dosya bulunamadı!");
                return;
            }

            String fExtension = "";
            Boolean isImage = false;

            //Dosya bilinen tiplerden mi kontrol ediliyor
            FileType1 wFileType = FileType1._notFound;
            byte[] fBytes = null;
            // The extension is taken from the display name in slot 0, not the stored name: for
            // "Report.v2.DOCX" the last dot yields ".docx". A name without a dot leaves the
            // extension empty and the type _notFound.
            int exPos = objFileInfo[0].ToString().LastIndexOf(".");
            if (exPos >= 0)
            {
                fExtension = objFileInfo[0].ToString().Substring(exPos).ToLower();
                wFileType = StcCls.checkExtension(fExtension);

                //2024.11, arama modülü sonuçlarından tıkla tiff (tek sayfa) açıyormuşum, deepzoom açmalı.
                if (fExtension == ".gz" && objFileInfo[0].ToString().IndexOf(".tiff.gz") > 0)
                {
                    // IndexOf > 0 requires text before ".tiff.gz", so "scan.tiff.gz" qualifies
                    // even though its extension alone is ".gz".
                    wFileType = FileType1._tiffGz;
                }
            }

            // Unknown types and ex=1 skip every conversion. ixfx.ixd rewrites the buffer in place,
            // and every branch that reads the stored file applies it before using the bytes.
            if ((wFileType == FileType1._notFound) || (wMode == "1"))
            {
                fBytes = File.ReadAllBytes(fName);
                ixfx.ixd(ref fBytes);
            }
            else if (wFileType == FileType1._tiffGz)
            {
                // Five ';'-separated fields: 1 for mail attachments (type 9) or 0 otherwise, then
                // the stored file name and three fixed flags.
                string url = (recordType == 9 ? "1" : "0") + ";" + objFileInfo[1].ToString() + ";" + "0" + ";" + "1" + ";" + "1";
                string encty = ixfx.StrToBase64String(ixfx.EncryptString(url, ixfx.dsg));
                // The token is the SHA of the Base64 ciphertext plus today's date as dd.MM,yy,
                // then '_' and the ciphertext. aspx2applet_decrypted_text checks this same layout
                // against the current date, so a token checked that way only passes on the day it
                // was made.
                string wk = ixfx.Str2SHA(encty + DateTime.Today.ToString("dd.MM,yy")) + "_" + encty;
                context.Response.Redirect("DeepZoomPage.aspx?@=" + wk);
            }
            else if ((fExtension == ".htm") || (fExtension == ".html"))
            {
                //htm dosyası bytesleri okuma
                fBytes = File.ReadAllBytes(fName);
                ixfx.ixd(ref fBytes);

                //bytes leri string e çevirme
                string wByteStr = Encoding.GetEncoding(28599).GetString(fBytes);

                //htmldosya -> Pdf dosyasına çevir
                createGiEvrak1 cGiEvrak1 = new createGiEvrak1();
                fBytes = cGiEvrak1.html2Pdf(wByteStr, 0, 0, 0, 0, 0, false, 0,"");
            }
            else if ((fExtension == ".jpg") || (fExtension == ".jpeg") || (fExtension == ".gif") || (fExtension == ".png") || (fExtension == ".bmp") || (fExtension == ".tif") || (fExtension == ".tiff"))
            {   //Eklenmek istenen dosyanın tipi .jpg, .gif veya .tiff ise
                fBytes = File.ReadAllBytes(fName);
                ixfx.ixd(ref fBytes);
                // isImage later selects an inline image content type instead of an attachment
                // download.
                isImage = true;
            }
            else if (wFileType == FileType1._video)
            {
                //video wmv dosyaları için oynatıcılı bir sayfa aç
                string html = @"<label>Windows Media Player eklentisi bulunamadi.</label><object id=""VIDEO"" style=""position: absolute; left: 0; top: 0; height: 402px; width: 465px;""classid=""CLSID:6BF52A52-394A-11d3-B153-00C04F79FAA6"" type=""application/x-oleobject""><param name=""URL"" value=""videoFile.ashx?@={0}&@@={1}&@@@={2}""><param name=""SendPlayStateChangeEvents"" value=""True""><param name=""AutoStart"" value=""True""><param name=""uiMode"" value=""mini""><param name=""PlayCount"" value=""9999""><param name=""ShowControls"" value=""True""><param name=""ShowStatusBar"" value=""True""></object>";
                // The player page gets the disk path only encrypted with the session id plus
                // ixfx.vxp. It also gets a SHA key over that encrypted path, the extension, the
                // session id and a salt; these fill the {0}, {1} and {2} slots of the
                // videoFile.ashx URL.
                string filePath = ixfx.StrToBase64String(ixfx.EncryptString(fName, usrInf.sesID + ixfx.vxp));
                string fileKey = ixfx.Str2SHA(filePath + fExtension + usrInf.sesID + "?G*r@=7*");

                context.Response.Clear();
                context.Response.ContentType = "text/HTML";
                context.Response.Write(String.Format(html, filePath, fExtension, fileKey));
                context.Response.End();
                return;
            }
            else 
            {   //eklenen word, excel .doc .xls, ..
                // Remaining known types go to an external converter. The decoded bytes are written
                // to TmpDir2 under a GUID name with the original extension, so parallel requests
                // do not collide, and the converter is expected to leave name + ".pdf" beside it.
                string wPath = StcCls.getWebConfigValue("TmpDir2");
                string wFileName = Guid.NewGuid().ToString() + fExtension;

                string result = "";

                //dosyazi bytesleri okuma
                byte[] bytesXX = File.ReadAllBytes(fName);
                ixfx.ixd(ref bytesXX);

                File.WriteAllBytes(wPath + wFileName, bytesXX);

                // Port3 from configuration overrides the default 1211; a value that fails to parse
                // keeps the default.
                int dPort = 1211;
                try
                {
                    dPort = Convert.ToInt32 (StcCls.getWebConfigValue("Port3"));
                }
                catch { }

                try
                {
                // The exchange is one line, "1" plus the file name, sent to a service on
                // localhost, then one reply line; only "ok" counts as success. Connection or I/O
                // errors are logged and leave result empty.
                using (TcpClient client = new TcpClient("localhost", dPort))
                using (NetworkStream stream = client.GetStream())
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    //komut paneline gönder
                    writer.WriteLine("1" +  wFileName);
                    // Flush pushes the command out before the reply is awaited; otherwise the line
                    // would stay buffered in the writer and ReadLine would wait.
                    writer.Flush();

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // ReadLine returns null if the service closes without answering, and null
                        // also fails the "ok" test.
                        result = reader.ReadLine();
                        reader.Close();
                    }
                }
                }
                catch (Exception ex)
                {
                    nsAlnovia.DbaException.WriteExc("prepareFile", -1, "Dosya dönüştürülemedi!", ex.Message, ExRecordType.Hata);
                }

                if (result == "ok")
                {
                    fBytes = File.ReadAllBytes(wPath + wFileName + ".pdf");
                    File.Delete(wPath + wFileName + ".pdf");
                }
                else
                {
                    context.Response.Clear();
                    context.Response.Write("Dosya dönüştürülemedi!");
                    return;

                }

            }

            // A null buffer here means a conversion produced nothing, such as html2Pdf returning
            // null; the failure is logged and reported.
            if (fBytes == null)
            {
                context.Response.Clear();
                nsAlnovia.DbaException.WriteExc("prepareFile_StreamReader",-1,"Dosya çözümlenemedi!","", ExRecordType.Hata);
                context.Response.Write("Dosya çözümlenemedi!");
                return;
            }

            //Eğer diskte pdf dosyasının kendisi varsa
            if ((fBytes.Length > 4) && (fBytes[0] == '%') && (fBytes[1] == 'P') && (fBytes[2] == 'D') && (fBytes[3] == 'F'))
            {
                context.Response.Clear();
                // The no-store and no-cache headers keep browsers and proxies from keeping a copy
                // of the document.
                context.Response.Cache.SetNoStore();
                context.Response.BufferOutput = true;
                context.Response.ContentType = "application/pdf";
                context.Response.AddHeader("Content-Length", fBytes.Length.ToString());
                context.Response.AddHeader("Content-Disposition", "inline; filename=" + objFileInfo[0].ToString().Replace(" ", "_") + ".pdf");
                context.Response.AddHeader("Expires", "0");
                context.Response.AddHeader("Pragma", "no-cache");
                context.Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                context.Response.BinaryWrite(fBytes);
                fBytes = null;
                return;
            }

            //Eğer davetiye editörü ekliyorsa
            if (objFileInfo[0].ToString() == "anayazi.htm")
            {
                string xsltPath = StcCls.getWebConfigValue("xFiles") + "Giden_Evrak.xslt";
                MemoryStream memstr = new MemoryStream(fBytes);
                XPathDocument doc = new XPathDocument(memstr);
                fBytes = null;
                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(xsltPath);
                context.Response.ClearContent();
                context.Response.ContentType = "text/HTML";
                xslt.Transform(doc, null, context.Response.OutputStream);
                return;
            }

            //Dosyanın tipi bilinmiyor ise pdf veya htm değil ise
            context.Response.ClearContent();
            context.Response.ClearHeaders();
            context.Response.Clear();
            context.Response.Buffer = true;

            // Images go inline with a content type matching the extension; anything else is sent
            // as an attachment download.
            if (isImage)
            {
                if (fExtension == ".gif")
                    context.Response.ContentType = "image/gif";
                else if ((fExtension == ".jpg") || (fExtension == ".jpeg"))
                    context.Response.ContentType = "image/jpeg";
                else if (fExtension == ".png")
                    context.Response.ContentType = "image/png";
                else if (fExtension == ".bmp")
                    context.Response.ContentType = "image/bmp";
                else if ((fExtension == ".tiff") || (fExtension == ".tif"))
                    context.Response.ContentType = "image/tiff";
                else
                    context.Response.ContentType = "octet/stream";
                context.Response.AddHeader("Content-Disposition", "inline;filename=" + objFileInfo[0].ToString().Replace(" ", "_"));
            }
            else
            {
                context.Response.ContentType = "octet/stream";
                context.Response.AddHeader("Content-Disposition", "attachment;filename=" + objFileInfo[0].ToString().Replace(" ", "_"));
            }
            context.Response.BinaryWrite(fBytes);
            context.Response.End();
            fBytes = null;
            return;
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for every request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
