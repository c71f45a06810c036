// Stand-in for iTextSharp 5's PdfTextExtractor, which the served iTextSharp.LGPLv2.Core lacks.
// It reads the page's content stream with that package's parser and takes the text of every
// string the page shows, decoded through the font's ToUnicode map where the font has one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace iTextSharp.text.pdf.parser
{
    public static class PdfTextExtractor
    {
        public static string GetTextFromPage(PdfReader reader, int pageNumber)
        {
            PdfDictionary resources = (PdfDictionary)PdfReader.GetPdfObject(reader.GetPageN(pageNumber).Get(PdfName.Resources));
            PdfDictionary fonts = resources == null ? null : (PdfDictionary)PdfReader.GetPdfObject(resources.Get(PdfName.Font));
            PdfContentParser parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(pageNumber)));
            List<PdfObject> operands = new List<PdfObject>();
            StringBuilder text = new StringBuilder();
            Dictionary<int, string> map = null;
            int codeLength = 1;
            // Text comes out in content-stream order, and Do operators are skipped, so text inside
            // form XObjects is lost. iTextSharp 5's default strategy sorts text by page position
            // and follows form XObjects.
            while (parser.Parse(operands).Count > 0)
            {
                string op = operands[operands.Count - 1].ToString();
                if (op == "Tf" && fonts != null && operands[0] is PdfName)
                    map = ToUnicode((PdfDictionary)PdfReader.GetPdfObject(fonts.Get((PdfName)operands[0])), out codeLength);
                else if (op == "Tj" || op == "'" || op == "\"")
                {
                    if (op != "Tj") text.Append('\n');
                    text.Append(Decode((PdfString)operands[operands.Count - 2], map, codeLength));
                }
                else if (op == "TJ")
                {
                    // Only a kerning offset below -200 becomes a space, where iTextSharp 5 infers
                    // spaces from the gaps between glyph positions.
                    foreach (PdfObject o in ((PdfArray)operands[0]).ArrayList)
                        if (o is PdfString)
                            text.Append(Decode((PdfString)o, map, codeLength));
                        else if (o is PdfNumber && ((PdfNumber)o).FloatValue < -200)
                            text.Append(' ');
                }
                else if (op == "T*" || ((op == "Td" || op == "TD") && ((PdfNumber)operands[1]).FloatValue != 0))
                    text.Append('\n');
            }
            return text.ToString();
        }

        static string Decode(PdfString s, Dictionary<int, string> map, int codeLength)
        {
            // Without a ToUnicode map, the font's encoding and Differences are ignored, which
            // iTextSharp 5 applies.
            if (map == null)
                return s.ToUnicodeString();
            byte[] b = s.GetBytes();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i + codeLength <= b.Length; i += codeLength)
            {
                int code = codeLength == 2 ? (b[i] << 8) | b[i + 1] : b[i];
                string u;
                if (map.TryGetValue(code, out u)) sb.Append(u);
            }
            return sb.ToString();
        }

        /// <summary>The font's ToUnicode map (bfchar and bfrange entries); null when it has none.</summary>
        static Dictionary<int, string> ToUnicode(PdfDictionary font, out int codeLength)
        {
            codeLength = font != null && PdfName.Type0.Equals(font.Get(PdfName.Subtype)) ? 2 : 1;
            PrStream stream = font == null ? null : PdfReader.GetPdfObject(font.Get(PdfName.Tounicode)) as PrStream;
            if (stream == null)
                return null;
            string cmap = Encoding.ASCII.GetString(PdfReader.GetStreamBytes(stream));
            Dictionary<int, string> map = new Dictionary<int, string>();
            foreach (Match block in Regex.Matches(cmap, @"beginbfchar(.*?)endbfchar", RegexOptions.Singleline))
                foreach (Match e in Regex.Matches(block.Groups[1].Value, @"<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]*)>"))
                    map[Hex(e.Groups[1].Value)] = Utf16(e.Groups[2].Value, 0);
            foreach (Match block in Regex.Matches(cmap, @"beginbfrange(.*?)endbfrange", RegexOptions.Singleline))
                foreach (Match e in Regex.Matches(block.Groups[1].Value, @"<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>\s*(?:<([0-9A-Fa-f]*)>|\[([^\]]*)\])"))
                {
                    int from = Hex(e.Groups[1].Value), to = Hex(e.Groups[2].Value);
                    MatchCollection list = Regex.Matches(e.Groups[4].Value, @"<([0-9A-Fa-f]*)>");
                    for (int c = from; c <= to; c++)
                        if (e.Groups[3].Success)
                            map[c] = Utf16(e.Groups[3].Value, c - from);
                        else if (c - from < list.Count)
                            map[c] = Utf16(list[c - from].Groups[1].Value, 0);
                }
            return map;
        }

        static int Hex(string s) { return int.Parse(s, NumberStyles.HexNumber); }

        static string Utf16(string hex, int add)
        {
            char[] chars = new char[hex.Length / 4];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = (char)Hex(hex.Substring(i * 4, 4));
            if (chars.Length > 0) chars[chars.Length - 1] += (char)add;
            return new string(chars);
        }
    }
}
