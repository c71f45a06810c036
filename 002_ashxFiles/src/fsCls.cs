/*
 * Turns outgoing document HTML into PDF files, with a small XML builder and a StringWriter that
 * reports a chosen encoding alongside. A createGiEvrak1 is filled through its properties.
 * loadxFiles then sets the body HTML from a string or from the file at giEvrAnaYaziDsy.
 * createHtmlFiles picks margins and templates by style id, fills the @ placeholders, and converts
 * the page with EvoPdf into a file or a caller's stream. Page settings loaded from the database
 * stay cached on the instance via _marginsOk. html2Pdf converts any HTML, and addAText2PdfFile
 * stamps configured text on a stored PDF's last page with PdfSharp.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.IO;

    /// <summary>
    /// Wraps an XmlDocument whose root element gets one child element per added key/value pair.
    /// RowCount counts only the children added through this instance, not those already present in
    /// loaded XML.
    /// </summary>
    public class xDataTable : IDisposable
    {
        private System.Xml.XmlDocument doc;
        private System.Xml.XmlElement root;
        public string rootNode { get; set; } //Xml in ana düğüm yeri
        public int RowCount { get; set; } // Sütun sayısını atar
        /// <summary>
        /// With an empty xmlString, a new document is made with an XML declaration and a root
        /// element named rootNode. Otherwise the string is parsed, with a declaration prepended
        /// when "&lt;?xml" is absent, and root becomes the document element whatever its name.
        /// rootNode is still stored and used by getXmlVal, so it must match that element's name for
        /// lookups to find anything. Malformed XML throws from LoadXml.
        /// </summary>
        public xDataTable(string xmlString = "", string rootNode = "tbl")
        {
            doc = new System.Xml.XmlDocument();
            if (xmlString == "")
            {
                System.Xml.XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
                doc.AppendChild(xmldecl);
                root = doc.CreateElement(rootNode);
                //CreateElement(şema buradan ismi ile yapılır şimdilik bunu tablo ismi olarak kullandı)
                doc.AppendChild(root);
            }
            else
            {
                if (xmlString.IndexOf("<?xml") == -1)
                {
                    doc.LoadXml("<?xml version=\"1.0\"?>" + xmlString);
                }
                else
                {
                    doc.LoadXml(xmlString);
                }
                root = doc.DocumentElement;
            }
            RowCount = 0;
            this.rootNode = rootNode;
        }
        /// <summary>
        /// Xml içerisinde path'a uygun değeri verir
        /// </summary>
        public string getXmlVal(string path)
        {
            string s = "";
            // The XPath is rootNode/path from the document node; for example, rootNode "tbl" and
            // path "name" select the first <name> under <tbl>. Only the first child's Value is
            // returned. For text content that is the text, but an element whose first child is an
            // element yields null, and an empty or missing node yields "".
            System.Xml.XmlNode roov = doc.SelectSingleNode(rootNode + "/" + path);
            if (roov != null)
            {
                if (roov.HasChildNodes)
                {
                    s = roov.FirstChild.Value;
                }
                return s;
            }
            return "";
        }
        public void addChield(string _key, string _value)
        {
            // CreateElement throws when _key is not a valid XML name, such as one containing a
            // space. Repeated keys produce repeated sibling elements rather than replacing earlier
            // ones.
            System.Xml.XmlElement roov = doc.CreateElement(_key);
            roov.InnerText = _value;
            root.AppendChild(roov);
            RowCount = RowCount + 1;
        }
        public void addChieldAfterChk(string _key, string _value)
        {
            // Pairs with an empty key or value are skipped without error, so RowCount rises only
            // when a child is actually added.
            if (_key != "" && _value != "")
            {
                System.Xml.XmlElement roov = doc.CreateElement(_key);
                roov.InnerText = _value;
                root.AppendChild(roov);
                RowCount = RowCount + 1;
            }
        }
        public string getXmlText()
        {
            return doc.OuterXml;
        }
        public System.Xml.XmlNode getXmlObject()
        {
            // Clone is a deep copy, so edits to the returned node do not reach this instance, and
            // later additions do not reach the copy.
            return doc.Clone();
        }
        /// <summary>
        /// Only drops the references; any later call on the instance throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (root != null)
            {
                root = null;
            }
            if (doc != null)
            {
                doc = null;
            }
        }
    }

/// <summary>
/// Giden Evrakları EPDF türünde oluşturmak için Sınıf
/// </summary>
public class createGiEvrak1 {
    public nsTmpTbl.ParafBlg[] htmlParaf { get; set; }
    /// <summary>
    /// Giden EVRAK_ILGI
    /// </summary>
    public string gEvrakIlgi { get; set; }

    /// <summary>
    /// Giden EVRAK_EKLERI
    /// </summary>
    public string ekler { get; set; }

    /// <summary>
    /// Giden EVRAK_DAGITIM
    /// </summary>
    public string dagitim { get; set; }
    /// <summary>
    /// Giden EVRAK_BILGI
    /// </summary>
    public string bilgi { get; set; }

    /// <summary>
    /// Giden İşlemi TURU
    /// </summary>
    public string gituru { get; set; }
    /// <summary>
    /// Giden İşlemi KONUSU
    /// </summary>
    public string gEvrakKonusu { get; set; }
    /// <summary>
    /// İlgili kişinin adı soyadı
    /// </summary>
    public string blgnmsrname { get; set; }
    /// <summary>
    /// İlgili kişinin ünvanı
    /// </summary>
    public string blgtitle { get; set; }
    /// <summary>
    /// İlgili kişinin telefonu
    /// </summary>
    public string blgphone { get; set; }
    /// <summary>
    /// İlgili kişinin epostası
    /// </summary>
    public string blgmail { get; set; }
    /// <summary>
    /// Barkod resim yolu
    /// </summary>
    public string strbarImg64 { get; set; }
    /// <summary>
    /// Barkod resimdeki görünen değer
    /// </summary>
    public string strbarValue { get; set; }



    /// <summary>
    /// Yetkili Bilgi 1
    /// </summary>
    public string onynamesurname1 { get; set; }
    /// <summary>
    /// "++" in a title becomes a line break in the PDF; onyekbilgi1 is inserted as it stands.
    /// </summary>
    public string onytitle1 { get; set; }
    public string onyekbilgi1 { get; set; }
    /// <summary>
    /// Yetkili Bilgi 2
    /// </summary>
    public string onynamesurname2 { get; set; }
    public string onytitle2 { get; set; }
    public string onyekbilgi2 { get; set; }
    /// <summary>
    /// Yetkilinin ONAY1_TARIH Alanında tutulan değer
    /// </summary>
    public string onay1tarih { get; set; }

    /// <summary>
    /// Together with the four margin properties and _SayfaDikey, these set the converter's footer,
    /// margins and orientation. Defaults come from the constructor and may be replaced from the
    /// database by createHtmlFiles.
    /// </summary>
    public bool _SayfaSonuGosterPDF { get; set; }
    public int _SayfaSonuYukseklik { get; set; }

    public int _SolBosluk { get; set; }
    public int _SagBosluk { get; set; }
    public int _UstBosluk { get; set; }
    public int _AltBosluk { get; set; }
    public bool _SayfaDikey { get; set; }
    /// <summary>
    /// True means page settings are already in place, and createHtmlFiles then skips both database
    /// lookups. On a reused instance the settings of the first style id therefore stay in force,
    /// and setting this true beforehand keeps the caller's own values.
    /// </summary>
    public bool _marginsOk { get; set; }
    /// <summary>
    /// Read once from config when the instance is built. Values 0, 1 and 2 select no, normal or
    /// above-normal compression; any other value leaves the converter's own default.
    /// </summary>
    private int CompressionLevel;
    /// <summary>
    /// Giden Evrak Yazı Dosyası Yol bilgisi
    /// </summary>
    public string giEvrAnaYaziDsy
    {
        get { return xgiEvrAnaYaziDsy; }
        // An empty path stays empty; any other value gets the EDir config prefix, so callers pass
        // a path relative to that directory. For example, "a.html" is stored as EDir + "a.html".
        set {
            if (value == "") {
                xgiEvrAnaYaziDsy = "";
            } else {
                xgiEvrAnaYaziDsy = nsStcCls.StcCls.getWebConfigValue("EDir") + value;
            }
        }
    }
    private string xgiEvrAnaYaziDsy = string.Empty;
    private string htmlEvrak = string.Empty;
    private string _tdir = string.Empty;
    private string _FormDir=string.Empty;
    private string imgPath=string.Empty;
    public createGiEvrak1() {
        _tdir = nsStcCls.StcCls.getWebConfigValue("EDir");
        imgPath = "file:///" + nsStcCls.StcCls.getWebConfigValue("ImgDir");
        _FormDir = nsStcCls.StcCls.getWebConfigValue("Forms");
        _marginsOk = false;
        _SolBosluk = 20;
        _SagBosluk = 20;
        _UstBosluk = 20;
        _AltBosluk = 20;
        _SayfaSonuGosterPDF = false;
        _SayfaSonuYukseklik = 0;
        _SayfaDikey = true;
        CompressionLevel = nsStcCls.StcCls.getWebConfigValueINT("PdfCompressionLevel", 0);
    }
    /// <summary>
    /// Takes the body HTML as given and always returns true.
    /// </summary>
    public bool loadxFiles(string tmphtmlEvrak)
    {
        htmlEvrak = tmphtmlEvrak;
        return true;
    }
    /// <summary>
    /// Reads the bytes at giEvrAnaYaziDsy and passes them through fscls.ixfx.ixd before decoding
    /// with code page 28599. Any exception, including one from an empty path or a missing file,
    /// returns false and leaves htmlEvrak empty.
    /// </summary>
    public bool loadxFiles()
    {
        htmlEvrak = string.Empty;
        try {
            byte[] htmlByte = File.ReadAllBytes(this.giEvrAnaYaziDsy);
            fscls.ixfx.ixd(ref htmlByte);
            htmlEvrak = System.Text.Encoding.GetEncoding(28599).GetString(htmlByte);
            htmlByte = null;
            return true;
        } catch {
            return false;
        }
    }
    private string sayfaSonuText(string _valx) {
        int hv = _valx.IndexOf("\\u");
        string rs = _valx;
        if (hv > -1) {
            rs = "<u>" + rs.Replace("\\u", "") + "</u>";
        }
        hv= _valx.IndexOf("\\b");
        if (hv > -1) {
            rs ="<b>"+ rs.Replace("\\b", "") + "</b>";
        }
        hv = _valx.IndexOf("\\i");
        if (hv > -1) {
            rs = "<i>" + rs.Replace("\\i", "") + "</i>";
        }
        return rs;
    }
    /// <summary>
    /// e-imza kapanışını html üzerinde düzenleyip EVOPDF türünden kurumsal koda çevirir
    /// </summary>
    public long createHtmlFiles(bool owrt, string fileName, string gYer, string gYer2, DateTime gEvrakTarihi1, string gieSayi1, bool iparaf, string xslFl = "", string copyHtml2File = "", string isDigi = "", MemoryStream msx2 = null)
{
        /// <summary>
        /// Giden Evrak Parametre Sonucu
        /// </summary>
        int stl_id = 0;
        // xslFl carries the style id, and text that does not parse as an integer counts as 0. A
        // positive id loads margins from sEvrakSablonlari5 and a template pair under the giStl
        // prefix. An id below -999 loads margins, orientation and footer settings from
        // sDocumentForms4, plus an optional form footer file. Any other id, 0 included, keeps the
        // current settings and uses htmlEvrak as the whole page. The method returns the PDF size
        // in bytes, or -1 when saving or converting fails.
        if (xslFl != "") {
            try {
                stl_id = Convert.ToInt32(xslFl);
            } catch {
                stl_id = 0;
            }
        }
        if (!_marginsOk && stl_id > 0) {
            _marginsOk = true;
            // Values are applied only when exactly six come back, in the listed column order.
            // _marginsOk is already true at this point, so a missing row keeps the defaults and no
            // later call retries.
            using (nsAlnovia.gdba dx = new nsAlnovia.gdba()) {
                object[] rVal = new object[6];
                dx.NewParam("@stil_id", stl_id);
                dx.GetValues("sEvrakSablonlari5", "SayfaSonuGosterPDF, SayfaSonuYukseklik, SolBosluk, SagBosluk, UstBosluk, AltBosluk", ref rVal, nsAlnovia.SQLObjectType.OBJ_PROCEDURE);
                if (rVal != null) {
                    if (rVal.Length == 6) {
                        _SayfaSonuGosterPDF = Convert.ToBoolean(rVal[0]);
                        _SayfaSonuYukseklik = Convert.ToInt32(rVal[1]);
                        _SolBosluk= Convert.ToInt32(rVal[2]);
                        _SagBosluk = Convert.ToInt32(rVal[3]);
                        _UstBosluk = Convert.ToInt32(rVal[4]);
                        _AltBosluk = Convert.ToInt32(rVal[5]);
                    }
                }
            }
        } else if (!_marginsOk && stl_id <-999) {
            //dxType yeni | Sayfa sonu html kullanarak gösterilmek isteniyorsa showPdfPageFooter alanı true dönecektir
            _marginsOk = true;
            using (nsAlnovia.gdba dx = new nsAlnovia.gdba()) {
                object[] rVal = new object[7];
                // The negative id is sent unchanged as @FormId; the footer file name below uses
                // its absolute value instead.
                dx.NewParam("@FormId", stl_id);
                dx.GetValues("sDocumentForms4", "top_margin, left_margin, right_margin, bottom_margin, page_orientation, showPageFooter, footer_height", ref rVal, nsAlnovia.SQLObjectType.OBJ_PROCEDURE);
                if (rVal != null) {
                    if (rVal.Length == 7) {
                        _SayfaSonuGosterPDF = Convert.ToBoolean(rVal[5]);
                        _SayfaSonuYukseklik = Convert.ToInt32(rVal[6]);
                        _UstBosluk = Convert.ToInt32(rVal[0]);
                        _SolBosluk = Convert.ToInt32(rVal[1]);
                        _SagBosluk = Convert.ToInt32(rVal[2]);
                        _AltBosluk = Convert.ToInt32(rVal[3]);
                        // Orientation 0 means portrait; any other value means landscape.
                        if (Convert.ToInt16(rVal[4]) == 0) {
                            _SayfaDikey = true;
                        } else {
                            _SayfaDikey = false;
                        }
                    }
                }
            }
        }


        string fileHtmlString = string.Empty;

        string epStrx = string.Empty;
        long fileSize = -1;
        string warz = "";
        // bilgix holds the attachments text from ekler, not bilgi. Windows line breaks become <br
        // /> so each list keeps its lines. Each non-empty block below gets a config label styled
        // by sayfaSonuText plus two trailing breaks. An empty block stays empty, so its
        // placeholder disappears. A null ekler, dagitim or bilgi throws here.
        string bilgix = ekler.Replace("\r\n", "<br />");
        string dagitimx = dagitim.Replace("\r\n", "<br />");
        string bilgixv = bilgi.Replace("\r\n", "<br />");
        ///<summary>
        ///EVRAK_EKLERI
        /// </summary>
        if (bilgix != "") {
            bilgix = sayfaSonuText(nsStcCls.StcCls.getWebConfigValue("ekler_etiket")) + "<br />" + bilgix + "<br /><br />";
        }
        ///<summary>
        ///EVRAK_DAGITIM
        /// </summary>
        if (dagitimx != "") {
            dagitimx = sayfaSonuText(nsStcCls.StcCls.getWebConfigValue("dagitim_etiket")) + "<br />" + dagitimx + "<br /><br />";
        }
        ///<summary>
        ///EVRAK_BILGI
        /// </summary>
        if (bilgixv != "") {
            bilgixv = sayfaSonuText(nsStcCls.StcCls.getWebConfigValue("bilgi_etiket")) + "<br />" + bilgixv + "<br /><br />";
        }
        ///<summary>
        ///Sayfa sonu footer oluşması aşamaları
        /// </summary>
        string epHtmlStringSS = "";
        string epStrSS = "";
        string txtPaternSS = "";
        if (stl_id > 0) {
            // The file names are built from the xslFl text, not from the parsed id, so "7" reads
            // 7.html and 7_footer.html, while "007" would read 007.html. A missing template throws
            // out of the method instead of returning -1.
            epHtmlStringSS= nsStcCls.StcCls.getWebConfigValue("giStl") + xslFl + ".html";
            epStrSS = nsStcCls.StcCls.getWebConfigValue("giStl") + xslFl + "_footer.html";
            fileHtmlString = System.IO.File.ReadAllText(epHtmlStringSS, System.Text.Encoding.GetEncoding(28599));
            txtPaternSS = System.IO.File.ReadAllText(epStrSS, System.Text.Encoding.GetEncoding(28599));
        } else if (stl_id < -999) {
            fileHtmlString = nsStcCls.StcCls.HtmlForm2Text(htmlEvrak);
            if (_SayfaSonuGosterPDF) {
                // For id -1001 the footer is _FormDir + "1001_footer.ix". When that file is absent
                // the template footer stays empty, and the footer falls back to the signature text
                // or to none.
                epStrSS = _FormDir + Math.Abs(stl_id) + "_footer.ix";
                if (System.IO.File.Exists(epStrSS)) {
                    txtPaternSS = System.IO.File.ReadAllText(epStrSS, System.Text.Encoding.GetEncoding(28599));
                } else {
                    epStrSS = "";
                }
            }
        } else {
            fileHtmlString = htmlEvrak;
        }
        //e-imza
        if (isDigi != "") {
            // The barcode value goes through fscls.ixfx.EncryptString with fscls.ixfx.sdeb and
            // then StrToBase64String, and the result replaces %p1 in isDigi. Each '+' in isDigi
            // becomes a line break. The text fills @DIJITAL_IMZA in the template footer, or
            // becomes the footer itself when that footer is not shown.
            string e2 = fscls.ixfx.StrToBase64String(fscls.ixfx.EncryptString(strbarValue,fscls.ixfx.sdeb));
            warz = isDigi.Replace("+", "<br>").Replace("%p1", e2);
        }
        //barkod
        if (strbarImg64 == "") {
            // The barcode is embedded as a base64 GIF data URI, so the converter needs no image
            // file. The same replacement is made in the page body further down.
            txtPaternSS = txtPaternSS.Replace("@EVRAK_BARKOD", "");
        } else {
            string strbarh = "<img alt=\"\" src=\"data:image/gif;base64,"+ strbarImg64 + "\" />";
            txtPaternSS = txtPaternSS.Replace("@EVRAK_BARKOD", strbarh);
            strbarh = "";
        }
        // ImgViewer.aspx?@= links in the footer become file URLs under ImgDir, the same rewrite
        // the body gets.
        txtPaternSS = txtPaternSS.Replace("@DIJITAL_IMZA", warz).Replace("@ILGILI_ADI_SOYADI",blgnmsrname).Replace("@ILGILI_UNVANI",blgtitle).Replace("@ILGILI_TELEFON",blgphone).Replace("@ILGILI_EPOSTA",blgmail).Replace("ImgViewer.aspx?@=", imgPath);
        ///<summary>
        ///Paraflar
        /// </summary>
        if (iparaf) {
            if (htmlParaf != null) {
                if (htmlParaf.Length > 0) {
                    foreach (nsTmpTbl.ParafBlg pbv in htmlParaf) {
                        epStrx += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", pbv.tarih, pbv.unvani, pbv.adisoyadi);
                    }
                    if (epStrx != "") {
                        epStrx = "<table>" + epStrx + "</table>";
                    }
                }
            }
        }
        ///<summary>
        ///Barkod
        /// </summary>
        if (strbarImg64 != string.Empty) {
            // In the replacement chain that follows, @YAZI_ALANI is filled last. Placeholders and
            // image links inside htmlEvrak are therefore left as written when a template wraps it,
            // though the later @YETKILI_ and @EVRAK_ILGI replacements still reach the inserted
            // body.
            fileHtmlString = fileHtmlString.Replace("@EVRAK_BARKOD", "<img alt=\"\" src=\"data:image/gif;base64," + strbarImg64 + "\" />");
        } else {
            fileHtmlString = fileHtmlString.Replace("@EVRAK_BARKOD", "");
        }
        ///<summary>
        /// Evrak Bodysi replace yapılıyor
        /// </summary>
        fileHtmlString = fileHtmlString.Replace("@PARAF_BILGILERI", epStrx).Replace("@EVRAK_SAYISI", gieSayi1)
             .Replace("@EVRAK_EKLERI", bilgix).Replace("@EVRAK_DAGITIM", dagitimx).Replace("@EVRAK_BILGI", bilgixv)
             .Replace("@EVRAK_KONUSU", gEvrakKonusu).Replace("@EVRAK_TURU", gituru)
             .Replace("@EVRAK_TARIHI", nsStcCls.StcCls.prepareDate(gEvrakTarihi1))
             .Replace("@GIDECEGI_YER", nsStcCls.StcCls._prepareHtmlText(gYer, gYer2)).Replace("ImgViewer.aspx?@=", imgPath).Replace("@YAZI_ALANI", htmlEvrak);
        // Signer 2 is used whenever its name is not blank; otherwise signer 1 fills the same
        // placeholders. A null onynamesurname2 throws at Trim.
        if (onynamesurname2.Trim() != string.Empty) {
            fileHtmlString = fileHtmlString.Replace("@YETKILI_ADI_SOYADI", onynamesurname2).Replace("@YETKILI_UNVANI", onytitle2.Replace("++", "<br />")).Replace("@YETKILI_EK_BILGI", onyekbilgi2);
        } else {
            fileHtmlString = fileHtmlString.Replace("@YETKILI_ADI_SOYADI", onynamesurname1).Replace("@YETKILI_UNVANI", onytitle1.Replace("++", "<br />")).Replace("@YETKILI_EK_BILGI", onyekbilgi1);
        }

        ///EVRAK_ILGI
        if (gEvrakIlgi == "")
        {
            // With no related-reference text, the element with id trilgi is hidden by adding an
            // inline style rather than being removed. This works only where the template writes
            // the attribute exactly as id="trilgi".
            fileHtmlString = fileHtmlString.Replace("id=\"trilgi\"", "id=\"trilgi\" style=\"display:none;\"");
        }
        else
        {
            fileHtmlString = fileHtmlString.Replace("@EVRAK_ILGI", gEvrakIlgi.Replace("\r\n", "<br />"));
        }
        byte[] ixPdf = null;
        // The finished HTML is encoded with code page 28599, passed through fscls.ixfx.ixe, and
        // written under _tdir before any conversion. A write failure is logged and ends the method
        // with -1, so no PDF is made.
        if (copyHtml2File != "") {
            byte[] fbfr2 = System.Text.Encoding.GetEncoding(28599).GetBytes(fileHtmlString);
            fscls.ixfx.ixe(ref fbfr2);
            try {
                System.IO.File.WriteAllBytes(_tdir + copyHtml2File, fbfr2);
            } catch (Exception _eyx) {
                nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Oluşturulmuş HTML dosyası için kopya kayıt başlatılamadı", _eyx.Message, nsAlnovia.ExRecordType.Ciddi_Hata);
                return -1;
            }
            fbfr2 = null;
        }

        #region EVO kütüphanesiyle PDF iir
        // Settings shared with html2Pdf: no JavaScript, no live or internal links, no embedded
        // fonts, no header, and the viewer's menu bar and toolbar hidden, with a one-column
        // layout.
        EvoPdf.HtmlToPdfConverter htmlToPdfConverter = new EvoPdf.HtmlToPdfConverter();
        htmlToPdfConverter.LicenseKey = "YOUR_EVOPDF_LICENSE_KEY";
        htmlToPdfConverter.ConversionDelay = 0;
        htmlToPdfConverter.JavaScriptEnabled = false;
        htmlToPdfConverter.PdfDocumentOptions.LiveUrlsEnabled = false;
        htmlToPdfConverter.PdfDocumentOptions.InternalLinksEnabled = false;
        if (_SayfaDikey) {
            htmlToPdfConverter.PdfDocumentOptions.PdfPageOrientation = EvoPdf.PdfPageOrientation.Portrait;
        } else {
            htmlToPdfConverter.PdfDocumentOptions.PdfPageOrientation = EvoPdf.PdfPageOrientation.Landscape;
        }
        htmlToPdfConverter.PdfDocumentOptions.BottomMargin = _AltBosluk;
        htmlToPdfConverter.PdfDocumentOptions.RightMargin = _SagBosluk;
        htmlToPdfConverter.PdfDocumentOptions.LeftMargin = _SolBosluk;
        htmlToPdfConverter.PdfDocumentOptions.TopMargin = _UstBosluk;
        ///Dökümanın embedded edilmesi iptal edilmiştir.
        htmlToPdfConverter.PdfDocumentOptions.EmbedFonts = false;
        ///Header devre dışı
        htmlToPdfConverter.PdfDocumentOptions.ShowHeader = false;
        if (CompressionLevel == 0) {
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.NoCompression;
        } else if (CompressionLevel == 1) {
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.Normal;
        } else if (CompressionLevel == 2) {
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.AboveNormal;
        }

        //print pdf document without toolbar
        htmlToPdfConverter.PdfViewerPreferences.HideMenuBar = true;
        htmlToPdfConverter.PdfViewerPreferences.HideToolbar = true;
        htmlToPdfConverter.PdfViewerPreferences.PageLayout = EvoPdf.ViewerPageLayout.OneColumn;

        ///Çoklu sayfa desteğinde footer nesnesi geçerli bulunmaktadır. Her sayfada aynı footer görünecektir.
        if (_SayfaSonuGosterPDF && txtPaternSS != string.Empty) {
            htmlToPdfConverter.PdfDocumentOptions.ShowFooter = true;
            htmlToPdfConverter.PdfFooterOptions.FooterHeight = _SayfaSonuYukseklik;
            EvoPdf.HtmlToPdfElement htmlToPdfElementSS = new EvoPdf.HtmlToPdfElement(txtPaternSS, null);
            htmlToPdfConverter.PdfFooterOptions.AddElement(htmlToPdfElementSS);
        } else if (isDigi != "") {
            htmlToPdfConverter.PdfDocumentOptions.ShowFooter = true;
            htmlToPdfConverter.PdfFooterOptions.FooterHeight = _SayfaSonuYukseklik;
            EvoPdf.HtmlToPdfElement htmlToPdfElementDg = new EvoPdf.HtmlToPdfElement(warz, null);
            htmlToPdfConverter.PdfFooterOptions.AddElement(htmlToPdfElementDg);
        } else {
            htmlToPdfConverter.PdfDocumentOptions.ShowFooter = false;
        }

        // Without msx2, the PDF is built in memory, passed through fscls.ixfx.ixe, and written to
        // _tdir + fileName. An empty result is not written, but its size 0 is still returned.
        if (msx2 == null) {
            MemoryStream msx = new MemoryStream();
            try {
                htmlToPdfConverter.ConvertHtmlToStream(fileHtmlString, "", msx);
                ixPdf = msx.ToArray();
                if (msx != null) {
                    msx.Dispose();
                }
            } catch (Exception ex) {
                if (msx != null) {
                    msx.Dispose();
                }
                ixPdf = null;
                nsAlnovia.DbaException.WriteExc("SavePdfFromHtmlStringToFile", -1, "Html dosyası pdf formatına dönüştürülemedi", ex.Message, nsAlnovia.ExRecordType.Ciddi_Hata);
                return -1;
            }

            if (ixPdf.Length > 0) {
                fscls.ixfx.ixe(ref ixPdf);
                try {
                    System.IO.File.WriteAllBytes(_tdir + fileName, ixPdf);
                } catch (Exception ex) {
                    nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Oluşturulmuş PDF dosyası için kayıt başlatılamadı", ex.Message, nsAlnovia.ExRecordType.Ciddi_Hata);
                    return -1;
                }
            }

            fileSize = ixPdf.Length;
            ixPdf = null;
        } else {
            try {
                // The PDF goes into the caller's stream, and the returned size is that stream's
                // whole length, including any bytes it held before. On failure the caller's stream
                // is disposed here before -1 is returned.
                htmlToPdfConverter.ConvertHtmlToStream(fileHtmlString, "", msx2);
                fileSize = msx2.Length;
            } catch (Exception ex) {
                if (msx2 != null) {
                    msx2.Dispose();
                }
                nsAlnovia.DbaException.WriteExc("SavePdfFromHtmlStringToFile", -1, "Geçici önizleme için Html dosyası belleğe pdf olarak atarılamadı.", ex.Message, nsAlnovia.ExRecordType.Hata);
                return -1;
            }
        }
        #endregion
        return fileSize;
    }
    /// <summary>
    /// Converts htmlString with the given margins and orientation (0 portrait, anything else
    /// landscape) and returns the PDF bytes, after rewriting ImgViewer.aspx?@= links to local file
    /// URLs. A footer is added only when showFooter is set and footerHtml is non-empty. Nothing is
    /// written to disk, and converter exceptions reach the caller.
    /// </summary>
    public byte[] html2Pdf(string htmlString, int LeftMargin = 0, int RightMargin = 0, int TopMargin = 0, int BottomMargin = 0
        , int pageOrientation = 0
        ,bool showFooter=false
        , int footerH=0, string footerHtml=""
        ) {
        EvoPdf.HtmlToPdfConverter htmlToPdfConverter = new EvoPdf.HtmlToPdfConverter();
        htmlToPdfConverter.LicenseKey = "YOUR_EVOPDF_LICENSE_KEY";
        htmlToPdfConverter.ConversionDelay = 0;
        htmlToPdfConverter.JavaScriptEnabled = false;
        htmlToPdfConverter.PdfDocumentOptions.LiveUrlsEnabled = false;
        htmlToPdfConverter.PdfDocumentOptions.InternalLinksEnabled = false;
        htmlToPdfConverter.PdfDocumentOptions.LeftMargin = LeftMargin;
        htmlToPdfConverter.PdfDocumentOptions.RightMargin = RightMargin;
        htmlToPdfConverter.PdfDocumentOptions.TopMargin = TopMargin;
        htmlToPdfConverter.PdfDocumentOptions.BottomMargin = BottomMargin;
        htmlToPdfConverter.PdfDocumentOptions.EmbedFonts = false;
        //Header devre dışı
        htmlToPdfConverter.PdfDocumentOptions.ShowHeader = false;
        if (CompressionLevel == 0) {
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.NoCompression;
        } else if (CompressionLevel == 1) {
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.Normal;
        } else if (CompressionLevel == 2) {
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.AboveNormal;
        }

        if (pageOrientation == 0) {
            htmlToPdfConverter.PdfDocumentOptions.PdfPageOrientation = EvoPdf.PdfPageOrientation.Portrait;
        } else {
            htmlToPdfConverter.PdfDocumentOptions.PdfPageOrientation = EvoPdf.PdfPageOrientation.Landscape;
        }
        ///<summary>
        ///Aşağıdaki alanda Sayfa sonu Html dosyaları sayfa numarası verme imkanı oluşabilmektedir oda XSL te tutulmaktadır ki bu sayede farklı kurum farklı antetli kullanabilmektedir.
        ///</summary>
        if (showFooter && footerHtml!=string.Empty) {
            htmlToPdfConverter.PdfDocumentOptions.ShowFooter = true;
            htmlToPdfConverter.PdfFooterOptions.FooterHeight = footerH;
            EvoPdf.HtmlToPdfElement htmlToPdfElementSS = new EvoPdf.HtmlToPdfElement(footerHtml,null);
            htmlToPdfConverter.PdfFooterOptions.AddElement(htmlToPdfElementSS);
        }
        
        htmlToPdfConverter.PdfViewerPreferences.HideMenuBar = true;
        htmlToPdfConverter.PdfViewerPreferences.HideToolbar = true;
        htmlToPdfConverter.PdfViewerPreferences.PageLayout = EvoPdf.ViewerPageLayout.OneColumn;

        MemoryStream msx = new MemoryStream();
        htmlToPdfConverter.ConvertHtmlToStream(htmlString.Replace("ImgViewer.aspx?@=", imgPath), "", msx);
        return msx.ToArray();
    }
    /// <summary>
    /// Reads the stored PDF under EDir and passes the bytes through fscls.ixfx.ixd before parsing.
    /// The result goes through fscls.ixfx.ixe before being written back over the same path, the
    /// same pair loadxFiles and createHtmlFiles use. A missing file or an unreadable PDF throws to
    /// the caller.
    /// </summary>
    public void addAText2PdfFile(string ixFile) {
        pdfBarcode.PdfFonts.Use();
        string epStr = nsStcCls.StcCls.getWebConfigValue("EDir") + ixFile;
        byte[] fbfr = System.IO.File.ReadAllBytes(epStr);
        fscls.ixfx.ixd(ref fbfr);
        using (MemoryStream ms = new MemoryStream(fbfr)) {
            PdfSharp.Pdf.PdfDocument document = PdfSharp.Pdf.IO.PdfReader.Open(ms);
            if (document.Pages.Count > 0) {
                // The text comes from the digitext config value with each '+' turned into a space,
                // and is drawn only when the document has at least one page.
                string txtAdd = nsStcCls.StcCls.getWebConfigValue("digitext").Replace("+", " ");
                double sayfaSonuX = 0;
                // PdfSharp measures y from the top, so Height - 75 lies 75 points above the bottom
                // edge. The drawing point is moved down by 0.6 of the text height: on an 842-point
                // page with a text height of 14, the string goes at x 0, y 767 + 8.4 = 775.4.
                double sayfaSonuY = (double)document.Pages[document.Pages.Count - 1].Height - 75;
                PdfSharp.Drawing.XFont font = new PdfSharp.Drawing.XFont("Arial", 12, PdfSharp.Drawing.XFontStyleEx.Regular);
                using (PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(document.Pages[document.Pages.Count - 1])) {
                    PdfSharp.Drawing.XSize measure = gfx.MeasureString(txtAdd, font);
                    gfx.DrawString(txtAdd, font, PdfSharp.Drawing.XBrushes.Black, sayfaSonuX, sayfaSonuY + (measure.Height * 0.6), PdfSharp.Drawing.XStringFormats.Default);
                    gfx.Save();
                }
            }
            // The changed document is saved into a fresh stream, and those bytes replace fbfr
            // before the write-back.
            using (MemoryStream sx = new MemoryStream()) {
                sx.Seek(0, System.IO.SeekOrigin.Begin);
                document.Save(sx);
                fbfr = sx.ToArray();
            }
        }
        fscls.ixfx.ixe(ref fbfr);
        System.IO.File.WriteAllBytes(epStr, fbfr);
    }
}

/// <summary>
/// A StringWriter whose Encoding property returns the encoding given at construction, so a writer
/// that reads TextWriter.Encoding, such as XmlWriter, declares that encoding instead of UTF-16.
/// </summary>
public class StringWriterWithEncoding : StringWriter {
    private Encoding myEncoding;
    public override Encoding Encoding { get { return myEncoding; } }
    public StringWriterWithEncoding(Encoding encoding) : base() { this.myEncoding = encoding; }
}
