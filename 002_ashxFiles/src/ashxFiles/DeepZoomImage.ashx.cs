using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;
using nsStcCls;

namespace ashxFiles
{
    /// <summary>
    /// DeepZoomImage.ashx?@=token: the picture that DeepZoom.ascx's imageUrl token names (made by prepareFile
    /// for a .tiff.gz scan), as PNG for the zoom viewer. A signed-in user and a valid token of the day only;
    /// anything else gets 404.
    /// </summary>
    public class DeepZoomImage : IHttpHandler, IReadOnlySessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            if (nsUser.GetUserInf.GetUsrInf() == null)
            {
                context.Response.Redirect("ivldusr.aspx");
                return;
            }

            using (Bitmap bmp = StcCls.LoadImage(context.Request.QueryString["@"]))
            {
                if (bmp == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Png);
                    context.Response.ContentType = "image/png";
                    ms.WriteTo(context.Response.OutputStream);
                }
            }
        }

        public bool IsReusable { get { return false; } }
    }
}
