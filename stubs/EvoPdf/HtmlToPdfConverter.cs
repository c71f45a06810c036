// Stand-in for the EvoPdf HTML-to-PDF converter (served by no registry), with the members the
// code calls. iTextSharp.LGPLv2.Core's HTML worker lays the HTML out on A4 pages; the text is set
// in DejaVu Sans (Debian's fonts-dejavu-core), embedded as Unicode, so Turkish letters keep their glyphs.
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

namespace EvoPdf
{
    public enum PdfCompressionLevel { NoCompression, Normal, AboveNormal }
    public enum PdfPageOrientation { Portrait, Landscape }
    public enum ViewerPageLayout { OneColumn }

    public class PdfDocumentOptions
    {
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
        public bool EmbedFonts { get; set; }
        public bool LiveUrlsEnabled { get; set; }
        public bool InternalLinksEnabled { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public PdfPageOrientation PdfPageOrientation { get; set; }
        public PdfCompressionLevel PdfCompressionLevel { get; set; } = PdfCompressionLevel.Normal;
    }

    public class PdfViewerPreferences
    {
        public bool HideMenuBar { get; set; }
        public bool HideToolbar { get; set; }
        public ViewerPageLayout PageLayout { get; set; }
    }

    public class HtmlToPdfElement
    {
        internal readonly string Html;
        public HtmlToPdfElement(string html, object baseUrl) { Html = html; }
    }

    public class PdfFooterOptions
    {
        internal readonly List<HtmlToPdfElement> Elements = new List<HtmlToPdfElement>();
        public float FooterHeight { get; set; }
        public void AddElement(HtmlToPdfElement element) { Elements.Add(element); }
    }

    public class HtmlToPdfConverter
    {
        public string LicenseKey { get; set; }
        public int ConversionDelay { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public PdfDocumentOptions PdfDocumentOptions { get; } = new PdfDocumentOptions();
        public PdfFooterOptions PdfFooterOptions { get; } = new PdfFooterOptions();
        public PdfViewerPreferences PdfViewerPreferences { get; } = new PdfViewerPreferences();

        /// <summary>
        /// This stub never reads baseUrl, JavaScriptEnabled, ConversionDelay or LicenseKey, so no
        /// script runs and relative links stay unresolved. EvoPdf renders the page in a browser
        /// engine that runs scripts and resolves links against the base URL.
        /// </summary>
        public void ConvertHtmlToStream(string htmlString, string baseUrl, Stream outPdfStream)
        {
            PdfDocumentOptions o = PdfDocumentOptions;
            Rectangle size = o.PdfPageOrientation == PdfPageOrientation.Landscape ? PageSize.A4.Rotate() : PageSize.A4;
            float footer = o.ShowFooter ? PdfFooterOptions.FooterHeight : 0;
            Document doc = new Document(size, o.LeftMargin, o.RightMargin, o.TopMargin, o.BottomMargin + footer);
            PdfWriter writer = PdfWriter.GetInstance(doc, outPdfStream);
            writer.CloseStream = false;
            writer.CompressionLevel = o.PdfCompressionLevel == PdfCompressionLevel.NoCompression ? PdfStream.NO_COMPRESSION
                : o.PdfCompressionLevel == PdfCompressionLevel.AboveNormal ? PdfStream.BEST_COMPRESSION : PdfStream.DEFAULT_COMPRESSION;
            writer.ViewerPreferences = (PdfViewerPreferences.HideMenuBar ? PdfWriter.HideMenubar : 0)
                | (PdfViewerPreferences.HideToolbar ? PdfWriter.HideToolbar : 0) | PdfWriter.PageLayoutOneColumn;
            if (footer > 0)
                writer.PageEvent = new Footer(PdfFooterOptions.Elements, footer);
            List<IElement> elements = Parse(htmlString);
            doc.Open();
            writer.PageEmpty = false; // a PDF needs one page, also when the HTML lays out nothing (a table with no rows)
            foreach (IElement e in elements)
                doc.Add(e);
            doc.Close();
        }

        const string FontDir = "/usr/share/fonts/truetype/dejavu/";
        static bool fontsRegistered;

        static List<IElement> Parse(string html)
        {
            if (!fontsRegistered)
            {
                // The faces that HTML commonly names are all set in DejaVu Sans.
                foreach (string family in new[] { "dejavu sans", "arial", "helvetica", "times new roman", "times", "verdana", "tahoma", "calibri" })
                {
                    FontFactory.RegisterFamily(family, "dejavu sans", FontDir + "DejaVuSans.ttf");
                    FontFactory.RegisterFamily(family, "dejavu sans bold", FontDir + "DejaVuSans-Bold.ttf");
                }
                fontsRegistered = true;
            }
            StyleSheet styles = new StyleSheet();
            styles.LoadTagStyle("body", "face", "dejavu sans");
            styles.LoadTagStyle("body", "encoding", BaseFont.IDENTITY_H);
            return HtmlWorker.ParseToList(new StringReader(html ?? ""), styles);
        }

        /// <summary>Draws the footer HTML in the bottom band of every page.</summary>
        class Footer : PdfPageEventHelper
        {
            readonly List<HtmlToPdfElement> elements;
            readonly float height;

            public Footer(List<HtmlToPdfElement> elements, float height) { this.elements = elements; this.height = height; }

            public override void OnEndPage(PdfWriter writer, Document document)
            {
                ColumnText ct = new ColumnText(writer.DirectContent);
                ct.SetSimpleColumn(document.Left, document.Bottom - height, document.Right, document.Bottom);
                foreach (HtmlToPdfElement el in elements)
                    foreach (IElement e in Parse(el.Html))
                        ct.AddElement(e);
                ct.Go();
            }
        }
    }
}
