/*
 * Merges the stored PDF files of one document into a single PDF and streams it to the browser
 * inline. Only the first request with exactly three query keys does this work: "@" is the document
 * id, "@@" the document type and "@@@" a hash over both, the session id, a fixed suffix and
 * ixfx.lnk. Types 3 and 1 use different stored queries for the file list; any other type leaves
 * the table empty and no PDF is written. Each listed file is read from the EDir folder,
 * transformed in place by ixfx.ixd and opened for import, and its pages are appended.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using nsAlnovia;
using nsUser;
using nsEnm;
using System.IO;
using fscls;

public class printAll : System.Web.UI.Page
{
    protected HtmlForm form1;

    UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx"); // invalid user access
        }
        // Requests that fail this test just render the page markup.
        if (!IsPostBack && Request.QueryString != null && Request.QueryString.Count == 3)
        {
            int evrakId = -1;
            int edocType = -1;
            string sha = "";
            try
            {
                evrakId = Convert.ToInt32(Request.QueryString["@"]);
                edocType = Convert.ToInt32(Request.QueryString["@@"]);
                sha = Request.QueryString["@@@"].ToString();
            }
            catch { }
            // @ = evrakId
            // @@ = doctype
            if (ixfx.Str2SHA((evrakId.ToString() + edocType.ToString() + uinf.sesID + "Gx?9@0x1" + fscls.ixfx.lnk)) != sha)
            {
                Response.Redirect("timeout.aspx?@=5"); // unathorized user
            }
            string dir = nsStcCls.StcCls.getWebConfigValue("EDir");

            #region merging loop

            DataTable ds = new DataTable();

            PdfSharp.Pdf.PdfDocument pdfout = new PdfSharp.Pdf.PdfDocument();
            if (edocType == 3)
            {
                using (gdba db = new gdba())
                {
                    db.FillObj(ref ds, "sGiden2Sube6", "", false, new NewSqlParam[] { new NewSqlParam("@gxEvrakID", SqlDbType.Int, evrakId) });
                }
            }
            else
                if (edocType == 1)
                {
                    using (gdba db = new gdba())
                    {
                        db.FillObj(ref ds, "sa_geDosyaEkleri3", "", false, new NewSqlParam[] { new NewSqlParam("@gxEvrakID", SqlDbType.Int, evrakId) });
                    }
                }
            if (ds != null && ds.Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Rows)
                {
                    // The first column of each row is appended directly to the EDir value to form
                    // the file path.
                    byte[] l_fbuf = File.ReadAllBytes(dir + dr[0].ToString());
                    // The bytes are rewritten in place by ixd before being parsed as PDF.
                    fscls.ixfx.ixd(ref l_fbuf);
                    MemoryStream l_ms = new MemoryStream(l_fbuf);
                    // Opening in Import mode is what allows the pages to be added to a different
                    // document.
                    PdfSharp.Pdf.PdfDocument l_pdfin = PdfSharp.Pdf.IO.PdfReader.Open(l_ms, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                    if (l_pdfin.Pages != null && l_pdfin.Pages.Count > 0)
                    {
                        for (int c = 0; c < l_pdfin.Pages.Count; c++)
                        {
                            pdfout.Pages.Add(l_pdfin.Pages[c]);
                        }
                    }
                    l_ms.Close();
                    l_ms.Dispose();
                }
                #endregion
                MemoryStream output = new MemoryStream();
                pdfout.Save(output);

                Response.Clear();
                Response.Cache.SetNoStore();
                Response.BufferOutput = true;
                Response.AddHeader("Expires", "0");
                Response.AddHeader("Pragma", "no-cache");
                Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                Response.AddHeader("Content-Disposition", "inline; filename=PrintPreview.pdf");
                Response.ContentType = "application/pdf";
                // The merged file goes out in one buffered write, with every caching header set to
                // no-store or no-cache.
                Response.BinaryWrite(output.ToArray());
                Response.End();
                output.Dispose();
                pdfout.Close();
                pdfout.Dispose();
            }
        }
    }
}
