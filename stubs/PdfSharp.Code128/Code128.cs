// Stand-in for PDFsharp 1.5's Code128 bar code (the served PDFsharp 6.2.4 has none): ZXing.Net
// encodes the text into Code 128 modules and PDFsharp draws the bars.
using ZXing.OneD;

namespace PdfSharp.Drawing.BarCodes
{
    public enum Code_128_Code_Types { CodeB, B = CodeB }

    public class Code128
    {
        public string Text { get; private set; }
        public XSize Size { get; private set; }
        public CodeDirection Direction { get; private set; }
        public Code_128_Code_Types CodeType { get; private set; }

        public Code128(string text, XSize size, CodeDirection direction, Code_128_Code_Types type)
        {
            Text = text;
            Size = size;
            Direction = direction;
            CodeType = type;
        }

        /// <summary>Bars and spaces left to right, quiet zones included.</summary>
        internal bool[] Modules() { return new Code128Writer().encode(Text); }
    }

    public static class Code128Extensions
    {
        /// <summary>Draws the bars in the rectangle of the code's size whose top left corner is at position.</summary>
        public static void DrawBarCode(this XGraphics gfx, Code128 code, XPoint position)
        {
            bool[] m = code.Modules();
            bool vertical = code.Direction == CodeDirection.TopToBottom || code.Direction == CodeDirection.BottomToTop;
            double w = (vertical ? code.Size.Height : code.Size.Width) / m.Length;
            for (int i = 0; i < m.Length; i++)
            {
                if (!m[i]) continue;
                int n = 1;
                while (i + n < m.Length && m[i + n]) n++;
                int at = code.Direction == CodeDirection.RightToLeft || code.Direction == CodeDirection.BottomToTop ? m.Length - i - n : i;
                if (vertical)
                    gfx.DrawRectangle(XBrushes.Black, position.X, position.Y + at * w, code.Size.Width, n * w);
                else
                    gfx.DrawRectangle(XBrushes.Black, position.X + at * w, position.Y, n * w, code.Size.Height);
                i += n - 1;
            }
        }
    }
}
