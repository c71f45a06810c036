using System;
using System.IO;
using System.Web;

/// <summary>
/// ImgViewer.aspx?@=name: streams an editor image of the ImgDir folder (stored there by ImgUpload under
/// the name the letters' HTML holds). createGiEvrak1 rewrites the same links to the folder path for PDFs.
/// </summary>
public class ImgViewer : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (nsUser.GetUserInf.GetUsrInf() == null) { Response.Redirect("ivldusr.aspx"); return; }

        string f = Request.QueryString["@"];
        string p = (f == null || f == "" || f != Path.GetFileName(f)) ? null : nsStcCls.StcCls.getWebConfigValue("ImgDir") + f;
        if (p == null || !File.Exists(p))
        {
            Response.StatusCode = 404;
            Response.End();
            return;
        }
        Response.ContentType = MimeMapping.GetMimeMapping(f);
        Response.BinaryWrite(File.ReadAllBytes(p));
        Response.End();
    }
}
