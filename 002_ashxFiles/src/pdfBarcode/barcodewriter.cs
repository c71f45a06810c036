/*
 * Builds a PDF of label sheets and returns it as bytes. getPDFDocument first calls
 * LoadPageSetting, which reads page geometry, barcode settings and the free-text items for
 * ConfigID through the gdba object. It then walks etiketInfoList, and whenever the next label
 * index has no cell yet, it calls a getXGraphics overload that appends a page and adds that page's
 * cell origins to a shared point list. Each label is drawn into cell i + startGrahics as a Code128
 * barcode with an optional caption, or in QR mode with one QR image per page, plus every text item
 * with its placeholders filled from the label. Dispose releases the gdba object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BarcodeLib;
using PdfSharp.Drawing.BarCodes;
using PdfSharp.Drawing;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;
using PdfSharp.Pdf;
using PdfSharp.Drawing.Layout;
using System.IO;
using System.Data;
using PdfSharp.Pdf.IO;
using System.Drawing;

namespace pdfBarcode
{

    public class BarcodeWriter : IDisposable
    {
        /*Veritabanından gelen parametreler.*/
        int etiketSizeX { get; set; }
        int etiketSizeY { get; set; }
        /// <summary>
        /// When true, the cell size is derived from the page size, margins and gaps each time a
        /// page is added; when false, the page size is derived from the stored cell size instead.
        /// </summary>
        Boolean isEtiketSizeAuto { get; set; }
        int pageSizeX { get; set; }
        int pageSizeY { get; set; }
        /// <summary>
        /// Rows and columns of cells per page; both must be at least 1 or getPDFDocument returns
        /// null.
        /// </summary>
        int pageSatir { get; set; }
        int pageSutun { get; set; }
        int pageTopMargin { get; set; }
        int pageBottomMargin { get; set; }
        int pageLeftMargin { get; set; }
        int pageRightMargin { get; set; }
        /// <summary>
        /// Gaps between neighbouring cells, applied once per boundary, so n columns have n - 1
        /// horizontal gaps.
        /// </summary>
        int etiketlerArasiBoslukX { get; set; }
        int etiketlerArasiBoslukY { get; set; }
        /// <summary>
        /// Barcode size and its offset from the top-left of each cell; in QR mode the offset is
        /// measured from the page corner instead.
        /// </summary>
        int barcodeSizeX { get; set; }
        int barcodeSizeY { get; set; }
        int barcodePositionX { get; set; }
        int barcodePositionY { get; set; }
        /// <summary>
        /// LoadPageSetting forces this to false whenever QR mode is on.
        /// </summary>
        Boolean barcodeTextShow { get; set; }

        /// <summary>
        /// One entry per sBarcodeCnfTanim row; every entry is drawn on every label.
        /// </summary>
        List<Tanim> tanimList { get; set; }
        public List<EtiketInfo> etiketInfoList { get; set; }
        public int ConfigID { get; set; }
        /// <summary>
        /// Number of cells left empty before the first label, counted row by row from the first
        /// cell of the first page; with 2 rows and 3 columns, a value of 4 puts the first label in
        /// row 2, column 2.
        /// </summary>
        public int startGrahics { get; set; }
        /// <summary>
        /// Makes the barcode layout paint alternating red and blue rectangles over each cell, so
        /// cell placement can be seen.
        /// </summary>
        public bool isSml { get; set; }
        public bool isQRCode { get; set; }

        /// <summary>
        /// Owned by this instance and released in Dispose; all database reads go through it.
        /// </summary>
        public nsAlnovia.gdba alnovia = new nsAlnovia.gdba();

        /// <summary>
        /// Bu sınıfın constructor'u.
        /// </summary>
        /// <param name="etiketInfoList">barkod değerlerinin bulunduğu liste.</param>
        /// <param name="ConfigID">sBarcodeCnf tablosundaki kayıt.</param>
        /// <param name="startGrahics">kaçıncı indexteki verilerden barkod basılmaya başlanacağı.</param>
        public BarcodeWriter(List<EtiketInfo> etiketInfoList, int ConfigID, int startGrahics, bool isSml = false)
        {
            this.etiketInfoList = etiketInfoList;
            this.ConfigID = ConfigID;
            this.startGrahics = startGrahics;
            this.isSml = isSml;
        }

        /// <summary>
        /// Veritabanından değişkenleri okur.
        /// </summary>
        public bool LoadPageSetting()
        {
            // Sized to the 19 columns requested below; results arrive in the same order as the
            // column list, which the index-based assignments rely on.
            object[] outputs = new object[19];

            alnovia.ClearParams();
            alnovia.NewParam("cnfID", ConfigID, "");
            alnovia.GetValues("sBarcodeCnf", "pageSizeX,pageSizeY, pageSatir,pageSutun,pageLeftMargin, pageRightMargin, pageTopMargin,pageBottomMargin,isEtiketSizeAuto,etiketSizeX,etiketSizeY,etiketlerArasiBoslukX,etiketlerArasiBoslukY,barcodePositionX,barcodePositionY,barcodeSizeX,barcodeSizeY,barcodeShowText,isQRCode", ref outputs, nsAlnovia.SQLObjectType.OBJ_PROCEDURE);

            // Any other shape of result counts as a failed read, and the method returns false
            // before touching tanimList.
            if (outputs != null && outputs.Length == 19)
            {
                pageSizeX = Convert.ToInt32(outputs[0]);
                pageSizeY = Convert.ToInt32(outputs[1]);
                pageSatir = Convert.ToInt32(outputs[2]);
                pageSutun = Convert.ToInt32(outputs[3]);
                pageLeftMargin = Convert.ToInt32(outputs[4]);
                pageRightMargin = Convert.ToInt32(outputs[5]);
                pageTopMargin = Convert.ToInt32(outputs[6]);
                pageBottomMargin = Convert.ToInt32(outputs[7]);
                isEtiketSizeAuto = Convert.ToBoolean(outputs[8]);
                etiketSizeX = Convert.ToInt32(outputs[9]);
                etiketSizeY = Convert.ToInt32(outputs[10]);
                etiketlerArasiBoslukX = Convert.ToInt32(outputs[11]);
                etiketlerArasiBoslukY = Convert.ToInt32(outputs[12]);
                barcodePositionX = Convert.ToInt32(outputs[13]);
                barcodePositionY = Convert.ToInt32(outputs[14]);
                barcodeSizeX = Convert.ToInt32(outputs[15]);
                barcodeSizeY = Convert.ToInt32(outputs[16]);
                barcodeTextShow = Convert.ToBoolean(outputs[17]);
                isQRCode = Convert.ToBoolean(outputs[18]);
                // QR mode never prints the caption, whatever the stored flag says.
                if (isQRCode) 
                {
                    barcodeTextShow = false;
                }

                outputs = null;
            }
            else 
            {
                return false;
            }

            tanimList = new List<Tanim>();

            DataTable dt = new DataTable();
            // The text items are read with the same ConfigID, passed as an Int parameter.
            alnovia.FillObj<DataTable>(ref dt, "sBarcodeCnfTanim", "", false, new nsAlnovia.NewSqlParam("@cnfID", SqlDbType.Int, ConfigID));

            if (dt != null)
            {
                Tanim t;
                // Columns are read by position (text, font name, size, bold, underline, italic, X,
                // Y), and direct casts mean each cell must already hold exactly that type; a
                // DBNull or a differently typed value throws.
                foreach (DataRow dr in dt.Rows)
                {
                    t = new Tanim();
                    t.textValue = (String)dr[0];
                    t.fontName = (String)dr[1];
                    t.fontSize = (int)dr[2];
                    t.bold = (Boolean)dr[3];
                    t.underline = (Boolean)dr[4];
                    t.italic = (Boolean)dr[5];
                    t.PositionX = (int)dr[6];
                    t.PositionY = (int)dr[7];
                    tanimList.Add(t);
                }
            }

            return true;
        }

        public byte[] getPDFDocument()
        {
            PdfFonts.Use();
            // A failed settings load yields null instead of a document.
            if (LoadPageSetting())
            {
                // Without at least one row and one column, getXGraphics would add no cell origins
                // and the while loops below would never end; in auto-size mode the division by
                // pageSutun or pageSatir would also throw.
                if (pageSatir < 1 || pageSutun < 1)
                {
                    return null;
                }
                //pdf sayfasını oluşturur.
                PdfDocument document = new PdfDocument();
                //Editlenerek açılıp basarlması engellenmiştir.

                document.ViewerPreferences.HideMenubar = true;
                document.ViewerPreferences.HideToolbar = true;

                // Cell origins of every page added so far, in page order and row by row within a
                // page; index i + startGrahics selects label i's cell.
                List<Point> etiketPointList = new List<Point>();
                // Always refers to the most recently added page; the label index only grows and
                // pages are added only when it runs past the list, so each label's cell lies on
                // that page.
                XGraphics gfx = null;

                for (int i = 0; i < etiketInfoList.Count; i++)
                {
                    //eğer bastırılacak barkod sayısı grafik sayısından fazla ise az olan kadar yeni grafik oluşturma yani yeni sayfa.
                    if (isQRCode)
                    {
                        // Pages are added until the list reaches the label's index. Example: with
                        // 2 × 3 cells, startGrahics 4 and three labels, label 0 needs index 4 and
                        // adds page one (indices 0–5), label 1 uses 5, and label 2 needs 6 and
                        // adds page two.
                        while (i + startGrahics >= etiketPointList.Count)
                        {
                            // The QR overload draws one QR image per page, encoded from the label
                            // whose index caused the page to be added.
                            gfx = getXGraphics(document, etiketPointList, etiketInfoList[i].barcodeValue);
                        }
                    }
                    else
                    {
                        while (i + startGrahics >= etiketPointList.Count)
                        {
                            gfx = getXGraphics(document, etiketPointList);
                        }
                    }

                    // Code128 set B is scaled to barcodeSizeX × barcodeSizeY and drawn at the cell
                    // origin shifted by barcodePositionX/Y.
                    if (!isQRCode)
                    {
                        //code128 containerı oluşturulur.
                        Code128 barcode128 = new Code128(etiketInfoList[i].barcodeValue, new XSize(barcodeSizeX, barcodeSizeY), CodeDirection.LeftToRight, Code_128_Code_Types.B);

                        //barkodun çizimi
                        gfx.DrawBarCode(barcode128, new XPoint(etiketPointList[i + startGrahics].X + barcodePositionX, etiketPointList[i + startGrahics].Y + barcodePositionY));

                        //Barkod alt yazısının yazılması
                        if (barcodeTextShow)
                        {
                            // The caption uses 7-point Arial and sits 1 point right of the barcode
                            // and 7 points below its bottom edge.
                            gfx.DrawString(etiketInfoList[i].barcodeValue, new XFont("Arial", 7, XFontStyle.Regular), XBrushes.Black, etiketPointList[i + startGrahics].X + barcodePositionX + 1, etiketPointList[i + startGrahics].Y + barcodePositionY + barcodeSizeY + 7);
                        }
                    }
                    //Diğer alanların çizimi
                    foreach (Tanim t in tanimList)
                    {
                        XFontStyle fontStyle = XFontStyle.Regular;
                        // Only one style is chosen: bold and italic combine, but underline applies
                        // only when neither bold nor italic is set.
                        if (t.bold && t.italic)
                        {
                            fontStyle = XFontStyle.BoldItalic;
                        }
                        else if (t.bold)
                        {
                            fontStyle = XFontStyle.Bold;
                        }
                        else if (t.italic)
                        {
                            fontStyle = XFontStyle.Italic;
                        }
                        else if (t.underline)
                        {
                            fontStyle = XFontStyle.Underline;
                        }
                        else
                        {
                            fontStyle = XFontStyle.Regular;
                        }
                        // Unicode encoding lets the free text include characters beyond a
                        // single-byte font encoding.
                        XPdfFontOptions options = new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode, PdfSharp.Pdf.PdfFontEmbedding.Default);

                        XFont xFont = new XFont(t.fontName, t.fontSize, fontStyle, options);

                        // Each stored line break starts a new drawn line; empty lines are kept, so
                        // they still take up a line of space.
                        string[] multilineValue = t.textValue.Split(new string[]{"\n"},StringSplitOptions.None);
                        for (int k = 0; k < multilineValue.Length; k++)
                        {
                            // Carriage returns are removed, a tab becomes seven spaces, and each %
                            // placeholder is replaced with the matching field of the current
                            // label.
                            multilineValue[k] = multilineValue[k].Replace("\r", "").Replace("\n", "").Replace("\t", "       ")
                                .Replace("%evrakbirimno", etiketInfoList[i].evrakbirimno).Replace("%evraknumarasi", etiketInfoList[i].evrakNumarasi)
                                .Replace("%dosyano", etiketInfoList[i].dosyano).Replace("%evraksaati", etiketInfoList[i].evraksaati)
                                .Replace("%evraktarihi", etiketInfoList[i].evraktarihi).Replace("%sistemsaati", etiketInfoList[i].sistemsaati)
                                .Replace("%sistemtarihi", etiketInfoList[i].sistemtarihi);
                            // Lines step down by fontSize + 1 points; with size 8, the third line
                            // (k = 2) is drawn 18 points below the item's PositionY.
                            gfx.DrawString(multilineValue[k], xFont, XBrushes.Black, etiketPointList[i + startGrahics].X + t.PositionX, etiketPointList[i + startGrahics].Y + t.PositionY + (t.fontSize + 1) * k);
                        }


                    }

                }
                //olısturulan pdf stream e alınır.
                using (MemoryStream stream = new MemoryStream())
                {

                    byte[] m_bt = null;

                    stream.Seek(0, SeekOrigin.Begin);
                    document.Save(stream);
                    // ToArray copies the whole buffer regardless of the stream position.
                    m_bt = stream.ToArray();

                    return m_bt;
                }
            }
            else 
            {
                return null;
            }
        }

        /// <summary>
        /// XGraphics oluşturan metot.
        /// </summary>
        /// <param name="document">XGraphic oluşturulacak olan PdfDocument</param>
        /// <param name="etiketPointList">Oluşturduğumuz etiketlerin listesi.</param>
        /// <returns></returns>
        public XGraphics getXGraphics(PdfDocument document, List<Point> etiketPointList)
        {
            //Document'a page ekleniyor.
            PdfPage page = document.AddPage();

            //sayfa boyutları.
            if (isEtiketSizeAuto)
            {
                page.Width = XUnit.FromPoint(pageSizeX);
                page.Height = XUnit.FromPoint(pageSizeY);

                // Integer division leaves any remainder unused at the right or bottom. Example:
                // width 600, margins 20 and 20, gap 10 and 3 columns give (600 − 40 − 20) / 3 =
                // 180.
                etiketSizeX = (pageSizeX - pageLeftMargin - pageRightMargin - etiketlerArasiBoslukX * (pageSutun - 1)) / pageSutun;
                etiketSizeY = (pageSizeY - pageTopMargin - pageBottomMargin - etiketlerArasiBoslukY * (pageSatir - 1)) / pageSatir;
            }
            else
            {
                // This reverses the auto case: 3 columns of 180 with the same margins and gap give
                // a 600-point width.
                page.Width = XUnit.FromPoint(pageSutun * etiketSizeX + pageLeftMargin + pageRightMargin + etiketlerArasiBoslukX * (pageSutun - 1));
                page.Height = XUnit.FromPoint(pageSatir * etiketSizeY + pageTopMargin + pageBottomMargin + etiketlerArasiBoslukY * (pageSatir - 1));
            }

            // All drawing for this page goes through this object, which getPDFDocument keeps as
            // gfx until the next page is added.
            XGraphics gfx = XGraphics.FromPdfPage(page);

            for (int i = 0; i < pageSatir; i++)
            {
                for (int j = 0; j < pageSutun; j++)
                {
                    // Origins are added row by row, so this page's cells extend the shared list
                    // after those of earlier pages.
                    int x = pageLeftMargin + etiketSizeX * j + etiketlerArasiBoslukX * j;
                    int y = pageTopMargin + etiketSizeY * i + etiketlerArasiBoslukY * i;

                    //etiketler birbirinden ayrı olarak oluşturulup listeye ekleniyor.
                    etiketPointList.Add(new System.Drawing.Point(x, y));

                    if (isSml)
                    {
                        // A brush fills the cell, with colours alternating like a chessboard by
                        // row plus column.
                        gfx.DrawRectangle((i + j) % 2 == 0 ? XBrushes.Red : XBrushes.Blue, new XRect(x, y, etiketSizeX, etiketSizeY));
                    }
                }
            }
            return gfx;
        }

        /// <summary>
        /// XGraphics oluşturan metot.
        /// </summary>
        /// <param name="document">XGraphic oluşturulacak olan PdfDocument</param>
        /// <param name="etiketPointList">Oluşturduğumuz etiketlerin listesi.</param>
        /// <returns></returns>
        public XGraphics getXGraphics(PdfDocument document, List<Point> etiketPointList, string dataVal)
        {
            //Document'a page ekleniyor.
            PdfPage page = document.AddPage();

            //sayfa boyutları.
            if (isEtiketSizeAuto)
            {
                // Page and cell sizing match the other overload.
                page.Width = XUnit.FromPoint(pageSizeX);
                page.Height = XUnit.FromPoint(pageSizeY);

                etiketSizeX = (pageSizeX - pageLeftMargin - pageRightMargin - etiketlerArasiBoslukX * (pageSutun - 1)) / pageSutun;
                etiketSizeY = (pageSizeY - pageTopMargin - pageBottomMargin - etiketlerArasiBoslukY * (pageSatir - 1)) / pageSatir;
            }
            else
            {
                page.Width = XUnit.FromPoint(pageSutun * etiketSizeX + pageLeftMargin + pageRightMargin + etiketlerArasiBoslukX * (pageSutun - 1));
                page.Height = XUnit.FromPoint(pageSatir * etiketSizeY + pageTopMargin + pageBottomMargin + etiketlerArasiBoslukY * (pageSatir - 1));
            }
            
            // The QR code uses error correction level M and 2 pixels per module. It is then saved
            // as a PNG in memory so PdfSharp can load it as an XImage.
            QRCodeGenerator _qrcode = new QRCodeGenerator();
            QRCodeGenerator.QRCode qr = _qrcode.CreateQrCode(dataVal, QRCodeGenerator.ECCLevel.M, false);
            Bitmap bmQr = qr.GetGraphic(2);

            MemoryStream msQr = new MemoryStream();
            bmQr.Save(msQr, System.Drawing.Imaging.ImageFormat.Png);
            XImage xImg = XImage.FromStream(msQr);

            XGraphics gfx = XGraphics.FromPdfPage(page);
            // The image is drawn once per page, at barcodePositionX/Y from the page's top-left
            // corner and at its own point size rather than barcodeSizeX/Y.
            gfx.DrawImage(xImg, barcodePositionX, barcodePositionY, xImg.PointWidth, xImg.PointHeight);

            // Cell origins are added exactly as in the other overload, but without the isSml
            // rectangles.
            for (int i = 0; i < pageSatir; i++)
            {
                for (int j = 0; j < pageSutun; j++)
                {
                    int x = pageLeftMargin + etiketSizeX * j + etiketlerArasiBoslukX * j;
                    int y = pageTopMargin + etiketSizeY * i + etiketlerArasiBoslukY * i;

                    //etiketler birbirinden ayrı olarak oluşturulup listeye ekleniyor.
                    etiketPointList.Add(new System.Drawing.Point(x, y));
                }
            }

            return gfx;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // After Dispose, alnovia is null, so the instance cannot load settings again.
            if (alnovia != null)
            {
                alnovia.Dispose();
            }
            alnovia = null;
            tanimList = null;
        }
    }

    /// <summary>
    /// One free-text item of the configuration, drawn at PositionX/Y from each cell's origin;
    /// textValue may hold line breaks and % placeholders.
    /// </summary>
    public class Tanim
    {
        public String textValue { get; set; }
        public String fontName { get; set; }
        public int fontSize { get; set; }
        public Boolean bold { get; set; }
        public Boolean underline { get; set; }
        public Boolean italic { get; set; }
        public int PositionX { get; set; }
        public int PositionY { get; set; }
    }

    /// <summary>
    /// Data for one label: barcodeValue is encoded as the barcode or QR code, and the other fields
    /// replace the matching % placeholders in the text items.
    /// </summary>
    public class EtiketInfo
    {
        public String barcodeValue { get; set; }
        public String sistemtarihi { get; set; }
        public String sistemsaati { get; set; }
        public String evraktarihi { get; set; }
        public String evraksaati { get; set; }
        public String evrakNumarasi { get; set; }
        public String evrakbirimno { get; set; }
        public String dosyano { get; set; }
    }
}
