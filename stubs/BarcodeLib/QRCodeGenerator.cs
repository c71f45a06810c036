// Stand-in for the QR code generator that pdfBarcode.BarcodeWriter takes from the BarcodeLib
// namespace (the library is served by no registry). The symbol is encoded by ZXing.Net.
using System.Drawing;
using ZXing.QrCode.Internal;

namespace BarcodeLib
{
    public class QRCodeGenerator
    {
        public enum ECCLevel { L, M, Q, H }

        public QRCode CreateQrCode(string plainText, ECCLevel eccLevel, bool forceUtf8)
        {
            ErrorCorrectionLevel level = eccLevel == ECCLevel.L ? ErrorCorrectionLevel.L
                : eccLevel == ECCLevel.Q ? ErrorCorrectionLevel.Q
                : eccLevel == ECCLevel.H ? ErrorCorrectionLevel.H : ErrorCorrectionLevel.M;
            var hints = new System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object>();
            if (forceUtf8)
                hints[ZXing.EncodeHintType.CHARACTER_SET] = "UTF-8";
            return new QRCode(Encoder.encode(plainText, level, hints).Matrix);
        }

        public class QRCode
        {
            readonly ByteMatrix matrix;

            internal QRCode(ByteMatrix matrix) { this.matrix = matrix; }

            /// <summary>The symbol with a four-module quiet zone, each module pixelsPerModule pixels wide.</summary>
            public Bitmap GetGraphic(int pixelsPerModule)
            {
                int quiet = 4, size = (matrix.Width + 2 * quiet) * pixelsPerModule;
                Bitmap bmp = new Bitmap(size, size);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    for (int y = 0; y < matrix.Height; y++)
                        for (int x = 0; x < matrix.Width; x++)
                            if (matrix[x, y] == 1)
                                g.FillRectangle(Brushes.Black, (x + quiet) * pixelsPerModule, (y + quiet) * pixelsPerModule, pixelsPerModule, pixelsPerModule);
                }
                return bmp;
            }
        }
    }
}
