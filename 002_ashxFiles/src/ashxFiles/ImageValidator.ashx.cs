/*
 * Serves a JPEG image of a random code and keeps the same code in the session under "vld". The
 * code length comes from the imgValidator_len setting and its characters from
 * RandomNumberGenerator. The text is drawn as a perspective-warped path over a hatched background,
 * then covered with small random ellipses drawn with System.Random. IRequiresSessionState is what
 * allows the session write at the end.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web.SessionState;


namespace ashxFiles
{
    public class ImageValidator : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            Random rand = new Random();

            string chars = "123456789QWERTYUPASDFGHJKLZXCVBNM";
            string letter = "";
            int SifreParola = 0;
            try
            {
                // A missing or non-numeric setting leaves 0 through the empty catch, and the range
                // check below turns it into 4. For example, "12" becomes 4 and "6" stays 6.
                SifreParola = Convert.ToInt32(nsStcCls.StcCls.getWebConfigValue("imgValidator_len"));
            }
            catch { }

            if (SifreParola < 3 || SifreParola > 10)
            { SifreParola = 4; }

            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                byte[] rnd = new byte[1];
                for (int i = 0; i < SifreParola; i++)
                {
                    rng.GetBytes(rnd);
                    letter += chars[rnd[0] % 32];
                }
            }

            int genislik = 250;
            int yukseklik = 50;
            Bitmap bmp = new Bitmap(genislik, yukseklik, PixelFormat.Format32bppArgb);
            Graphics gfx = Graphics.FromImage(bmp);
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle rect = new Rectangle(0, 0, genislik, yukseklik);

            HatchBrush hatchBrush = new HatchBrush(HatchStyle.SmallConfetti, Color.LightGray, Color.White);

            //paint the background
            gfx.FillRectangle(hatchBrush, rect);

            //determine a font size the code will fit in to the picture
            SizeF size;
            // The first size tried equals the image height, 50, and each pass drops one point
            // until the measured text fits the 250-pixel width.
            float fontSize = rect.Height + 1;
            Font font;
            do
            {
                fontSize--;
                font = new Font("Verdana", fontSize, FontStyle.Bold);
                size = gfx.MeasureString(letter, font);
            } while (size.Width > rect.Width);

            //Set up the text format
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            //Create a path using the text and warp it slightly
            GraphicsPath path = new GraphicsPath();
            path.AddString(letter, font.FontFamily, (int)font.Style, font.Size, rect, format);
            float warp = 4f;
            // Each corner is pulled inward by up to a quarter of the width or height. For example,
            // the top-left x falls between 0 and 249/4 = 62.25. The perspective warp then maps the
            // text rectangle onto that quadrilateral.
            PointF[] points ={ new PointF(rand.Next(rect.Width) / warp, rand.Next(rect.Height) / warp),
							new PointF(rect.Width - rand.Next(rect.Width) / warp, rand.Next(rect.Height) / warp),
							new PointF(rand.Next(rect.Width) / warp, rect.Height - rand.Next(rect.Height) / warp),
							new PointF(rect.Width - rand.Next(rect.Width) / warp, rect.Height - rand.Next(rect.Height) / warp) };
            Matrix matrix = new Matrix();
            matrix.Translate(0, 0);
            path.Warp(points, rect, matrix, WarpMode.Perspective, 0);


            //draw the text to the image
            hatchBrush = new HatchBrush(HatchStyle.LargeConfetti, Color.LightGray, Color.DarkGray);
            gfx.FillPath(hatchBrush, path);

            //add some noise
            int max = Math.Max(rect.Width, rect.Height);
            // The loop draws 250*50/30 = 416 ellipses, each 0 to 4 pixels wide and high since
            // max/50 is 5.
            for (int i = 0; i < (int)(rect.Width * rect.Height / 30F); i++)
            {
                int x = rand.Next(rect.Width);
                int y = rand.Next(rect.Height);
                int w = rand.Next(max / 50);
                int h = rand.Next(max / 50);
                gfx.FillEllipse(hatchBrush, x, y, w, h);
            }

            //clean up
            font.Dispose();
            hatchBrush.Dispose();
            gfx.Dispose();

            //set the content type and "display" the picture
            context.Response.Clear();
            context.Response.ContentType = "image/jpeg";
            bmp.Save(context.Response.OutputStream, ImageFormat.Jpeg);
            bmp.Dispose();

            // The session value is set only after the image has been written to the response.
            context.Session["vld"] = letter;


        }

        public bool IsReusable
        {
            get
            {
                // Returning false gives each request its own handler instance.
                return false;
            }
        }
    }
}
