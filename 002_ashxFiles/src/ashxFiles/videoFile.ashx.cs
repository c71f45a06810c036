/*
 * Streams a stored media file back to a signed-in user. The request needs exactly three query
 * keys, "@", "@@" and "@@@": an encoded reference, a file extension and a check value. The check
 * value must equal Str2SHA over the first two, the user's session id and a fixed string. The
 * reference is turned into a file path with Base64StringToStr and DecryptString, keyed by the
 * session id and ixfx.vxp. The file's bytes pass through ixd and are written with a content type
 * chosen from the extension.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;

namespace ashxFiles
{
    public class videoFile : IHttpHandler, IReadOnlySessionState
    {
    
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            nsUser.UserInf _usrInf = nsUser.GetUserInf.GetUsrInf();
            if (_usrInf == null)
            {
                context.Response.Redirect("ivldusr.aspx");

            }

            if (context.Request.QueryString.HasKeys() == false)
            {
                context.Response.Write("Gelen parametreler geçersiz.");
                return;
            }

            // The count check rejects extra keys, but keys such as "@", "@@", "x" pass it. They
            // then fail below, because the missing key yields null and ToString throws.
            if (context.Request.QueryString.Count != 3)
            {
                context.Response.Write("Gelen parametreler geçersiz.");
                return;
            }

            string repXk = "";
            string reqXxd = "";
            string reqMacXk = "";

            try
            {
                repXk = context.Request.QueryString["@"].ToString();
                reqXxd = context.Request.QueryString["@@"].ToString();
                reqMacXk = context.Request.QueryString["@@@"].ToString();
            }
            catch
            {
                context.Response.Write("Parametre geçersiz değer içeriyor.");
                return;
            }

            // The session id is part of the input, so a check value from another session or with
            // an altered parameter fails the comparison.
            string __ownHash = fscls.ixfx.Str2SHA(repXk.ToString() + reqXxd.ToString() + _usrInf.sesID + "?G*r@=7*");

            if (__ownHash != reqMacXk)
            {
                context.Response.Write("Parametreler doğrulanamadı.");
                return;
            }


            string baseEncryptRef = fscls.ixfx.DecryptString(fscls.ixfx.Base64StringToStr(repXk), _usrInf.sesID + fscls.ixfx.vxp);

            #region ========
            context.Response.Clear();
            context.Response.Buffer = true;


            #region Content Type
            // An unknown extension gives "", which ends the response with a message instead of
            // file data.
            context.Response.ContentType = GetContentType(reqXxd);
            if (context.Response.ContentType == "")
            {
                context.Response.ContentType = "text/HTML";
                context.Response.Write("Dosya türü tanımlanamadı.");
                context.Response.End();
                return;
            }
            #endregion

            // For example, reqXxd ".mp4" gives the inline file name "test.mp4".
            context.Response.AddHeader("Content-Disposition", "inline;filename=test" + reqXxd);


            // The whole file is read into memory, and ixd changes the array in place through ref
            // before it is written.
            byte[] x = System.IO.File.ReadAllBytes(baseEncryptRef);
            fscls.ixfx.ixd(ref x);
            context.Response.BinaryWrite(x);

            context.Response.End();

            x = null;

            #endregion

        }

        /// <summary>
        /// Uzantıya göre Content Type belirler.
        /// </summary>
        /// <param name="strextension"></param>
        /// <returns></returns>
        private string GetContentType(string strextension)
        {
            // The extension must include its leading dot and is matched case-insensitively. ".MP4"
            // maps to video/mp4, while "mp4" maps to "".
            switch (strextension.ToLower())
            {
                case ".wmv": return "video/x-ms-wmv";
                case ".wma": return "audio/x-ms-wma";
                case ".asf": return "video/x-ms-asf";
                case ".avi": return "video/x-msvideo";
                case ".mp3":
                case ".mp2": return "audio/mpeg";
                case ".mp4": return "video/mp4";
                case ".wav": return "audio/x-wav";
                case ".3gp": return "video/3gpp";
                case ".mpg":
                case ".mpeg":
                case ".mpga": return "video/mpeg";
                default: return "";
            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
