using System.IO;
using PdfSharp.Fonts;

namespace pdfBarcode
{
    /// <summary>
    /// PDFsharp 6 finds no fonts by itself on Linux: every face that the label sheets and the
    /// page-end text ask for is set in DejaVu Sans (Debian's fonts-dejavu-core); italic is slanted.
    /// </summary>
    public class PdfFonts : IFontResolver
    {
        const string FontDir = "/usr/share/fonts/truetype/dejavu/";
        static readonly object sync = new object();

        /// <summary>Installs this resolver once, before the first XFont is made.</summary>
        public static void Use()
        {
            lock (sync)
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new PdfFonts();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(FontDir + faceName + ".ttf");
        }
    }
}
