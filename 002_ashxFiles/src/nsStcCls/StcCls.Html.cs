/*
 * Static helpers that turn stored values into text or HTML for pages. Free text and filled forms
 * are encoded or reduced to plain text, code numbers become labels, and recipient strings are
 * split into flags and a name. Attachment links are built as prepareFile.ashx preview scripts.
 * Barcode text is drawn by ZXing into a Base64 GIF, Java applet tags are built for login, signing
 * and scanning, and mail goes out through SmtpClient. Several helpers lean on ixfx: link hashes
 * include ixfx.lnk or today's date. LoadImage checks a day-bound token, decrypts it with dsg, then
 * decrypts and, when needed, unzips the stored file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using fscls;
using nsAlnovia;

namespace nsStcCls
{
    /// <summary>
    /// StcCls: sayfaya yazılan metin/HTML, kod etiketleri, alıcı metinleri, barkod, applet ve e-posta yardımcıları.
    /// </summary>
    public static partial class StcCls
    {
        #region metin / html
        /// <summary>Listelerde gideceği/geldiği yer metni: satır sonları tek satıra indirilir.</summary>
        public static string _prepareGyer(string gYer)
        {
            // Every run of line breaks, together with the spaces around it, becomes one space: "A
            // \r\n\r\n B" gives "A B". A null input gives "".
            return Regex.Replace((gYer ?? "").Trim(), @"\s*[\r\n]+\s*", " ");
        }

        /// <summary>Metni HTML'e hazırlar (kodlanır, satır sonu &lt;br /&gt;); ikinci metin (ör. adres) alt satıra eklenir.</summary>
        public static string _prepareHtmlText(string text, string text2 = "")
        {
            // Encoding happens first and the <br /> tags are added afterwards, so the tags
            // themselves are not encoded. "\r\n" is replaced before "\n" so that one break does
            // not turn into two.
            string r = HttpUtility.HtmlEncode((text ?? "").Trim()).Replace("\r\n", "<br />").Replace("\n", "<br />");
            // text2 is added only if it holds something other than spaces.
            if (!string.IsNullOrEmpty(text2) && text2.Trim() != "")
                r += "<br />" + HttpUtility.HtmlEncode(text2.Trim()).Replace("\r\n", "<br />").Replace("\n", "<br />");
            return r;
        }

        static string htmlAttr(string tag, string name)
        {
            // Accepts a double-quoted, single-quoted or bare value; groups 2, 3 and 4 hold
            // whichever form matched. Example: <input type='text' value=abc> with "value" gives
            // "abc". Returns null when the attribute is absent.
            Match m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return m.Groups[2].Success ? m.Groups[2].Value : (m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
        }

        /// <summary>Doldurulmuş form HTML'indeki input/textarea/select alanlarını değerlerinin metniyle değiştirir.</summary>
        public static string HtmlForm2Text(string html)
        {
            if (string.IsNullOrEmpty(html)) return "";
            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Singleline;

            // Each select is replaced by the text of its first option marked selected, else its
            // first option, else nothing. Singleline lets .*? run across lines, and the lazy match
            // stops at the first closing tag.
            html = Regex.Replace(html, @"<select\b[^>]*>(.*?)</select>", m =>
            {
                Match o = Regex.Match(m.Groups[1].Value, @"<option\b[^>]*\bselected\b[^>]*>(.*?)</option>", ro);
                if (!o.Success) o = Regex.Match(m.Groups[1].Value, @"<option\b[^>]*>(.*?)</option>", ro);
                return o.Success ? o.Groups[1].Value.Trim() : "";
            }, ro);

            // A textarea is replaced by its inner text, with line breaks turned into <br />.
            html = Regex.Replace(html, @"<textarea\b[^>]*>(.*?)</textarea>", m => m.Groups[1].Value.Replace("\r\n", "<br />").Replace("\n", "<br />"), ro);

            // Works on the attributes that gidenevrak_yeni_form's frmSave writes before sending.
            // Checkbox and radio become "[X]" or an empty box, hidden, button and file inputs
            // vanish, and every other input, plain text when no type is given, becomes its value
            // attribute.
            html = Regex.Replace(html, @"<input\b[^>]*>", m =>
            {
                string tp = (htmlAttr(m.Value, "type") ?? "text").ToLowerInvariant();
                if (tp == "checkbox" || tp == "radio")
                    return Regex.IsMatch(m.Value, @"\bchecked\b", RegexOptions.IgnoreCase) ? "[X]" : "[&nbsp;&nbsp;]";
                if (tp == "hidden" || tp == "button" || tp == "submit" || tp == "reset" || tp == "image" || tp == "file")
                    return "";
                return htmlAttr(m.Value, "value") ?? "";
            }, ro);

            return html;
        }

        /// <summary>Telefon numarasının ortasını gizler: "05321234567" -> "0532*****67".</summary>
        public static string mixStr(string s)
        {
            s = (s ?? "").Trim();
            // Six characters or fewer: all but the last two are starred, so "12345" gives "***45".
            // Two characters or fewer come back as they are.
            if (s.Length <= 6) return new string('*', Math.Max(0, s.Length - 2)) + (s.Length > 2 ? s.Substring(s.Length - 2) : s);
            return s.Substring(0, 4) + new string('*', s.Length - 6) + s.Substring(s.Length - 2);
        }

        /// <summary>E-posta adresi ya da sunucu adı biçiminde mi (kullanıcı@alan.adı, alan.adı).</summary>
        public static bool isMatch1(string s)
        {
            return Regex.IsMatch((s ?? "").Trim(), @"^([A-Za-z0-9._%+\-]+@)?[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*$");
        }

        /// <summary>Açılır pencere yüksekliği: Internet Explorer'da pencere başlığı için pay eklenir.</summary>
        public static int calculateHeight(string userAgent, int height, bool ekle = true)
        {
            string ua = userAgent ?? "";
            // Internet Explorer is recognised by "MSIE" or "Trident" in the user agent; the 40
            // pixels are added only when ekle is true.
            if (ekle && (ua.IndexOf("MSIE", StringComparison.OrdinalIgnoreCase) >= 0 || ua.IndexOf("Trident", StringComparison.OrdinalIgnoreCase) >= 0))
                return height + 40;
            return height;
        }
        #endregion

        #region kod etiketleri
        /// <summary>Evrak türü kodunun etiketi.</summary>
        public static string Evrakturu(short tur)
        {
            return "Tür " + tur.ToString();
        }

        /// <summary>Yazıya basılan evrak türü (0: yazılmaz).</summary>
        public static string Evrakturu2(short tur)
        {
            // Zero or a negative code gives "", so nothing is printed.
            return tur > 0 ? Evrakturu(tur) : "";
        }

        /// <summary>Geliş / gidiş şekli kodunun etiketi.</summary>
        public static string Gelissekli(short sekil)
        {
            return "Şekil " + sekil.ToString();
        }

        /// <summary>Arşiv formatı kodunun etiketi.</summary>
        public static string getArsivFormati(short format)
        {
            return "Format " + format.ToString();
        }

        /// <summary>Giden evrak onay tipi / durumu (2 onay, 3 iptal, 4 geri gönderme; 1 onaysız).</summary>
        public static string Onaydurumu(int durum)
        {
            // Codes outside 0 to 4 show "---".
            switch (durum)
            {
                case 0: return "Onay Bekliyor";
                case 1: return "Onaysız";
                case 2: return "Onaylandı";
                case 3: return "İptal Edildi";
                case 4: return "Geri Gönderildi";
                default: return "---";
            }
        }
        #endregion

        #region alıcı metinleri
        // Alıcı metninin sonundaki işaretler: {G} gereği, {B} bilgi, {GB} ikisi, {SMS}, {EPOSTA}.
        static string recipientFlags(string text, out string tip, out bool sms, out bool eml)
        {
            tip = ""; sms = false; eml = false;
            string s = (text ?? "").Trim();
            Match m;
            // Flags are stripped from the end one at a time, so several can be stacked. "Ankara
            // {G} {SMS}" gives tip "G", sms true and the name "Ankara". When both G and B are
            // present, the leftmost wins because it is read last. A flag in the middle stays in
            // the name.
            while ((m = Regex.Match(s, @"\{(G|B|GB|SMS|EPOSTA)\}\s*$", RegexOptions.IgnoreCase)).Success)
            {
                string f = m.Groups[1].Value.ToUpperInvariant();
                if (f == "SMS") sms = true;
                else if (f == "EPOSTA") eml = true;
                else tip = f;
                s = s.Substring(0, m.Index).TrimEnd();
            }
            return s;
        }

        /// <summary>Giden evrak alıcı metni: [iletim tipi G/B/GB/"", sms "1"/"0", e-posta "1"/"0", yer adı]. pfx: seçici işareti (+, #, ?, "").</summary>
        public static string[] gidenevrakGidisTuru(string text, string pfx)
        {
            string tip; bool sms, eml;
            string ad = recipientFlags(text, out tip, out sms, out eml);
            return new string[] { tip, sms ? "1" : "0", eml ? "1" : "0", ad };
        }

        /// <summary>Havale alıcı metni: [sms "1"/"0", e-posta "1"/"0", ad]. pfx: seçici işareti.</summary>
        public static string[] SmsEposta(string text, string pfx)
        {
            string tip; bool sms, eml;
            string ad = recipientFlags(text, out tip, out sms, out eml);
            return new string[] { sms ? "1" : "0", eml ? "1" : "0", ad };
        }

        /// <summary>Seçici metninden birim adı: baştaki "[kod] " atılır.</summary>
        public static string getSubeAdi(string text)
        {
            // "[12] Muhasebe" gives "Muhasebe"; text without a leading bracket is only trimmed.
            return Regex.Replace((text ?? "").Trim(), @"^\[[^\]]*\]\s*", "");
        }
        #endregion

        #region dosya
        /// <summary>
        /// prepareFile.ashx ile ek dosyayı açan istemci betiği (sayfa betiğindeki previewFl(url) açar; sdisi_evrak_onizle'deki
        /// ppareFileScript2 ile aynı biçim). Özet prepareFile'daki kontrolle aynıdır:
        /// Str2SHA(tip + "|" + evrakID + "|" + ekID + "|" + sesID + "fl#*dl1g_" + ixfx.lnk). İndirme için "ashx?" yerine "ashx?ex=1&" konur.
        /// </summary>
        public static string ppareFileScript(int recordType, int gxEvrakID, int ekID, string sesID)
        {
            // The "|" separators keep type 3, id 12, attachment 5 from hashing like type 31, id 2,
            // attachment 5. Because lnk is drawn at each start, scripts built before a restart
            // fail the check.
            string h = ixfx.Str2SHA(recordType.ToString() + "|" + gxEvrakID.ToString() + "|" + ekID.ToString() + "|" + sesID + "fl#*dl1g_" + fscls.ixfx.lnk);
            return "javascript:previewFl('prepareFile.ashx?@=" + recordType.ToString() + "&@@=" + gxEvrakID.ToString() + "&@@@=" + ekID.ToString()
                + "&@@@@=" + h + "');";
        }

        /// <summary>Dosya uzantısının (".docx") türü.</summary>
        public static FileType1 checkExtension(string ext)
        {
            // Case and a leading dot don't matter: ".DOCX" and "docx" both give _text. An empty or
            // unknown extension gives _notFound.
            switch ((ext ?? "").Trim().ToLowerInvariant().TrimStart('.'))
            {
                case "doc": case "docx": case "odt": case "rtf": case "txt": case "htm": case "html":
                    return FileType1._text;
                case "xls": case "xlsx": case "ods": case "csv":
                    return FileType1._spreadsheet;
                case "ppt": case "pptx": case "pps": case "ppsx": case "odp":
                    return FileType1._presentation;
                case "jpg": case "jpeg": case "gif": case "png": case "bmp": case "tif": case "tiff": case "odg": case "vsd": case "vsdx":
                    return FileType1._drawing;
                case "wmv": case "avi": case "mp4": case "mpg": case "mpeg": case "mov": case "flv": case "webm":
                    return FileType1._video;
                default:
                    return FileType1._notFound;
            }
        }

        /// <summary>
        /// Görüntüyü yükler: prepareFile'ın DeepZoomPage jetonu (özet_Base64(şifreli "posta;dosya;..."),
        /// anahtar dsg; yalnız o günün jetonu). Saklı dosya çözülür, .gz açılır. Olmazsa null.
        /// </summary>
        public static Bitmap LoadImage(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path)) return null;

                // Spaces are turned back into '+', since the query string decodes an unencoded '+'
                // in the Base64 part as a space.
                string tk = path.Replace(' ', '+');
                int u = tk.IndexOf('_');
                // The token is hash_payload; no underscore, or one in first place, is rejected.
                if (u < 1) return null;
                string enc = tk.Substring(u + 1);
                // The hash covers the payload plus today's date as dd.MM,yy, so a token verifies
                // only on the day it was made and gives null after midnight.
                if (ixfx.Str2SHA(enc + DateTime.Today.ToString("dd.MM,yy")) != tk.Substring(0, u)) return null;
                // If decryption fails, DecryptString gives "", which splits into a single field
                // and is caught by the length check below.
                string[] p = ixfx.DecryptString(ixfx.Base64StringToStr(enc), ixfx.dsg).Split(';');
                if (p.Length < 2) return null;
                // A first field of "1" picks the EmlDir folder and anything else picks EDir; the
                // second field is appended to it as the file name.
                string fn = getWebConfigValue(p[0] == "1" ? "EmlDir" : "EDir") + p[1];
                if (!File.Exists(fn)) return null;

                byte[] b = File.ReadAllBytes(fn);
                ixfx.ixd(ref b);
                if (b == null) return null;
                // 0x1f 0x8b is the GZip signature. Only then are the bytes unpacked; otherwise
                // they are read as an image as they stand.
                if (b.Length > 2 && b[0] == 0x1f && b[1] == 0x8b)
                {
                    using (GZipStream gz = new GZipStream(new MemoryStream(b), CompressionMode.Decompress))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        gz.CopyTo(ms);
                        b = ms.ToArray();
                    }
                }
                // Image.FromStream needs its stream for the image's whole life. Copying into a new
                // Bitmap lets both be disposed here, and the caller owns the returned bitmap.
                using (MemoryStream ms = new MemoryStream(b))
                using (Image img = Image.FromStream(ms))
                    return new Bitmap(img);
            }
            catch
            {
                // Any failure, including a bad image, gives null; DeepZoomImage answers that with
                // 404.
                return null;
            }
        }
        #endregion

        #region barkod
        /// <summary>Giden evrak barkod metni: "O" + yıl (2 hane) + birim/kayıt no + " " + sayı.</summary>
        public static string gi2bar(string yil, string birim, string sayi)
        {
            yil = (yil ?? "").Trim();
            // Only the last two digits of the year are kept: "1234", "B5", "17" gives "O34B5 17".
            if (yil.Length > 2) yil = yil.Substring(yil.Length - 2);
            return "O" + yil + (birim ?? "").Trim() + " " + (sayi ?? "").Trim();
        }

        /// <summary>Rezerv numarasının barkod metni (yıl 4 hane gelir).</summary>
        public static string prepareBarxFromRezerv(string yil, string birim, string rezervNo)
        {
            return gi2bar(yil, birim, rezervNo);
        }

        /// <summary>Barkod metninin GIF resmi, Base64. Ayarlar: BarImgWidth, BarImgHeight, BarFontName, BarFontSize, gidenEvrak_barcode_qr_on.</summary>
        public static string getBarcodeForGidenEvrak_2(string barText)
        {
            // QR is used when the setting is "1". Default sizes are 100x100 for QR and 220x50 for
            // Code 128, and PureBarcode drops the printed text only under QR.
            bool qr = getWebConfigValue("gidenEvrak_barcode_qr_on") == "1";
            ZXing.BarcodeWriter w = new ZXing.BarcodeWriter();
            w.Format = qr ? ZXing.BarcodeFormat.QR_CODE : ZXing.BarcodeFormat.CODE_128;
            w.Options = new ZXing.Common.EncodingOptions
            {
                Width = getWebConfigValueINT("BarImgWidth", qr ? 100 : 220),
                Height = getWebConfigValueINT("BarImgHeight", qr ? 100 : 50),
                Margin = 2,
                PureBarcode = qr
            };
            string fnt = getWebConfigValue("BarFontName");
            ZXing.Rendering.BitmapRenderer rnd = new ZXing.Rendering.BitmapRenderer();
            // When BarFontName is set, it replaces the renderer's text font, sized by BarFontSize
            // or 8.
            if (fnt != "") rnd.TextFont = new Font(fnt, getWebConfigValueINT("BarFontSize", 8));
            w.Renderer = rnd;

            using (Bitmap bmp = w.Write(barText ?? ""))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Gif);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>Giden evrak barkodu: metin (gi2bar) ve GIF resmi (Base64).</summary>
        public static void getBarcodeForGidenEvrak(string yil, string birim, string sayi, ref string barText, ref string barImg64)
        {
            // Both ref outputs are overwritten; the picture is drawn from the text built here.
            barText = gi2bar(yil, birim, sayi);
            barImg64 = getBarcodeForGidenEvrak_2(barText);
        }
        #endregion

        #region applet
        // Applet etiketi: codebase uygulama adresi, parametreler ad/değer çiftleri.
        static string jarHtml(string codebase, string code, string archive, int width, int height, params string[] prms)
        {
            // codebase and parameter values are attribute-encoded, while code, archive and
            // parameter names go in as given.
            StringBuilder sb = new StringBuilder();
            sb.Append("<applet code=\"" + code + "\" archive=\"" + archive + "\" codebase=\"" + HttpUtility.HtmlAttributeEncode(codebase)
                + "\" width=\"" + width + "\" height=\"" + height + "\" mayscript=\"true\">");
            // prms is read in name/value pairs; an odd name left at the end is dropped.
            for (int i = 0; i + 1 < prms.Length; i += 2)
                sb.Append("<param name=\"" + prms[i] + "\" value=\"" + HttpUtility.HtmlAttributeEncode(prms[i + 1] ?? "") + "\" />");
            sb.Append("Java eklentisi bulunamadı.</applet>");
            return sb.ToString();
        }

        static string appBase(Uri url)
        {
            // Resolving "." drops the last path segment, so "/app/page.aspx" becomes "/app/",
            // which is used as host and service base.
            return new Uri(url, ".").ToString();
        }

        /// <summary>e-imza ile giriş applet'i; prm: elogin_applet'in şifreli parametresi.</summary>
        public static string prepareJarHtml_Login(string host, string prm)
        {
            return jarHtml(host, "edys.applet.ELogin.class", "applets/esign.jar", 400, 200,
                "host", host, "service", host + "EdysDgtalSgnatures.asmx", "login", host + "elogin.aspx", "p1", prm);
        }

        /// <summary>Evrak imzalama applet'i: ids ("10,11") ve kayıt tipi esig_global jetonuna yazılır.</summary>
        public static string prepareJarHtml_Document(Uri url, int userId, short recordType, string ids, string pin, string uha)
        {
            // ids may be separated by commas or semicolons, and empty entries are skipped; a
            // non-numeric id makes Convert.ToInt32 throw.
            string[] a = (ids ?? "").Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            int[] gx = new int[a.Length];
            for (int i = 0; i < a.Length; i++) gx[i] = Convert.ToInt32(a[i].Trim());
            string host = appBase(url);
            return jarHtml(host, "edys.applet.ESign.class", "applets/esign.jar", 400, 200,
                "host", host, "service", host + "EdysDgtalSgnatures.asmx",
                "p1", esgntr.esig_global.aspx2applet_encrypted_text(userId, recordType, gx, uha), "p2", uha, "pin", pin);
        }

        /// <summary>Otomatik imza applet'i (kayıt tipi 3, evrak 0; getXFlsAuto jetonu).</summary>
        public static string prepareJarHtml_Document_Auto(Uri url, int userId, string pin, string uha)
        {
            string host = appBase(url);
            return jarHtml(host, "edys.applet.ESignAuto.class", "applets/esign.jar", 1, 1,
                "host", host, "service", host + "EdysDgtalSgnatures.asmx",
                "p1", esgntr.esig_global.aspx2applet_encrypted_text(userId, 3, new int[] { 0 }, uha), "p2", uha, "pin", pin);
        }

        /// <summary>Tarayıcı applet'i; px2 ScannerDlls.ScannerToGxEvrak kontrolüyle aynıdır.</summary>
        public static string prepareJarHtml_Scanner(string host, int gxGroup, string userName, string uha)
        {
            string g = gxGroup.ToString();
            // px2 hashes the group, today's date as dd.MM,yy, the group again, the user name and
            // the address, so the scanner token is valid only on that day.
            return jarHtml(host, "edys.applet.Scanner.class", "applets/scanner.jar", 800, 600,
                "host", host, "service", host + "ScannerDlls.asmx", "gxGroup", g, "userName", userName, "adress", uha,
                "px2", ixfx.Str2SHA(g + DateTime.Today.ToString("dd.MM,yy") + g + userName + uha));
        }
        #endregion

        #region e-posta
        /// <summary>SMTP ile e-posta gönderir; sonucu kullanıcıya gösterilecek metin olarak döner.</summary>
        public static string sndEML(string to, string body, string title, string subject, string userName, string password,
            string host, int port, string fromAddress, string fromName, bool ssl)
        {
            try
            {
                using (MailMessage mm = new MailMessage())
                using (SmtpClient sc = new SmtpClient(host, port))
                {
                    // From and Subject carry UTF-8 so Turkish letters survive; a title, if given,
                    // is put above the body with a blank line between.
                    mm.From = new MailAddress(fromAddress, fromName ?? "", Encoding.UTF8);
                    mm.To.Add(to);
                    mm.Subject = subject;
                    mm.SubjectEncoding = Encoding.UTF8;
                    mm.Body = (string.IsNullOrEmpty(title) ? "" : title + "\r\n\r\n") + body;
                    mm.BodyEncoding = Encoding.UTF8;
                    sc.EnableSsl = ssl;
                    // Credentials are set only when a user name is given; otherwise the client
                    // sends without them.
                    if (!string.IsNullOrEmpty(userName))
                        sc.Credentials = new NetworkCredential(userName, password);
                    sc.Send(mm);
                }
                return "E-Posta gönderildi.";
            }
            catch (Exception ex)
            {
                // Every failure, including an unparsable address in to, becomes the returned text,
                // with the exception message HTML-encoded for display.
                return "E-Posta gönderilemedi: " + HttpUtility.HtmlEncode(ex.Message);
            }
        }
        #endregion
    }
}
