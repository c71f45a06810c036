using System;
using System.Web;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using System.IO;

/// <summary>
/// Holds a file and its metadata in memory; _fileSize is stored separately from _File and is not
/// derived from it.
/// </summary>
public class ExFileList
{
    public string _FileName { get; set; }
    public string _FileDescription { get; set; }
    public byte[] _File { get; set; }
    public bool _fileIsMaster { get; set; }
    public string _fileExtension { get; set; }//Pdf,Word,Excel,Jpeg,text,image,video
    public int _fileSize { get; set; }

    public ExFileList()
    {
        _FileName = "";
        _File = null;
        _FileDescription = "";
        _fileIsMaster = false;
        _fileExtension = "";
        _fileSize = 0;
    }
}

public class ppDynamicReport
{
    /// <summary>
    /// Dinamik Prsentasyon Katmaný Raporlama Sýnýfý 
    /// </summary>
    public ppDynamicReport()
    {

    }

    /// <summary>
    /// Sends the HTML as an .xls download, or converts it to PDF. Response.End ends the request, so
    /// nothing after this call in the page runs.
    /// </summary>
    public void prepareHtml2xRep(HttpResponse _Response, string _html, bool isPdf = false, bool _includeHtmlTags = false)
    {
        string _startHtmlTags = "", _endHtmlTags = "";
        if (_includeHtmlTags == true)
        {
            // The meta tag declares iso-8859-9, while the Excel branch encodes the response as
            // windows-1254.
            _startHtmlTags = "<html><head><META http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-9\"><title>Evrak Raporu</title></head><body>";
            _endHtmlTags = "</body></html>";
        }

        if (isPdf == false)
        {
            _Response.Clear();
            // The encoding is set before the body is written, since the writer encodes text as it
            // is written.
            _Response.AppendHeader("Content-Type", "application/ms-excel");
            _Response.ContentEncoding = Encoding.GetEncoding("windows-1254");
            _Response.Charset = "windows-1254";
            _Response.Write(_startHtmlTags + _html + _endHtmlTags);
            _Response.AppendHeader("Content-disposition", "attachment; filename=SorguSonucu.xls");
            // Response.End throws ThreadAbortException to stop the request; any catch block around
            // this call will see it.
            _Response.End();
        }
        else
        {
            #region PDF

            // Create the HTML to PDF converter object
            EvoPdf.HtmlToPdfConverter htmlToPdfConverter = new EvoPdf.HtmlToPdfConverter();

            // Set license key received after purchase to disable evaluation warnings
            htmlToPdfConverter.LicenseKey = "YOUR_EVOPDF_LICENSE_KEY";

            // Set the JavaScript option
            htmlToPdfConverter.JavaScriptEnabled = false;

            // Disable converter delay
            htmlToPdfConverter.ConversionDelay = 0;

            // Set the live HTTP headers option
            htmlToPdfConverter.PdfDocumentOptions.LiveUrlsEnabled = false;

            // Set the internal links option
            htmlToPdfConverter.PdfDocumentOptions.InternalLinksEnabled = false;

            // PDF margins are in points, 10 on each side.
            htmlToPdfConverter.PdfDocumentOptions.BottomMargin = 10;
            htmlToPdfConverter.PdfDocumentOptions.RightMargin = 10;
            htmlToPdfConverter.PdfDocumentOptions.LeftMargin = 10;
            htmlToPdfConverter.PdfDocumentOptions.TopMargin = 10;

            // Set embed fonts in output option
            htmlToPdfConverter.PdfDocumentOptions.EmbedFonts = false;

            // Set header and footer visibility
            htmlToPdfConverter.PdfDocumentOptions.ShowHeader = false;

            // Set compression level
            htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.NoCompression;

            // Set the PAGE MODE of the document
            htmlToPdfConverter.PdfViewerPreferences.HideMenuBar = true;
            htmlToPdfConverter.PdfViewerPreferences.HideToolbar = true;
            htmlToPdfConverter.PdfViewerPreferences.PageLayout = EvoPdf.ViewerPageLayout.OneColumn;

            // A MemoryStream object to receive the HTML to PDF conversion result
            MemoryStream memoryStream = new MemoryStream();

            // Start the conversion and get the resulted PDF document as stream
            htmlToPdfConverter.ConvertHtmlToStream(_startHtmlTags + _html + _endHtmlTags, "", memoryStream);

            // Get the PDF document from MemoryStream object
            _Response.Clear();
            _Response.AppendHeader("Content-Type", "application/pdf");
            _Response.AppendHeader("Content-disposition", "attachment; filename=SorguSonucu.pdf");
            _Response.BinaryWrite(memoryStream.ToArray());
            // Response.End aborts the thread, so the Dispose below does not run on this path.
            _Response.End();

            memoryStream.Dispose();

            #endregion
        }
    }


    public string prepareGridRep(string _procedure, string SCondom, string[] _titles, HttpResponse _Response, bool isPdf = false, string _title = "", string _flname = "", params nsAlnovia.NewSqlParam[] parameters)
    {
        string _retVal = "";

        DataTable _dt = new DataTable();
        using (nsAlnovia.gdba myBase = new nsAlnovia.gdba())
        {
            if (SCondom != "")
                myBase.FillObj<DataTable>(ref _dt, _procedure, "", false, new nsAlnovia.NewSqlParam("@SCondom", SqlDbType.NVarChar, SCondom));
            else
                myBase.FillObj<DataTable>(ref _dt, _procedure, "", false, parameters);
        }

        StringBuilder _stb = new StringBuilder();
        // Precondition: _titles has at least one entry per returned column, or _titles[_i] below
        // throws IndexOutOfRangeException.
        if (_dt != null && _dt.Rows.Count > 0)
        {
            _stb.Append("<html><head><META http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><title>Rapor</title></head><body>" +
                "<table rules=\"all\" border=\"1\">");
            if (_title != "")
                _stb.Append("<tr><th scope=\"col\" colspan=\"" + _titles.Length + "\"><h2>" + _title + "( " + DateTime.Now.ToString("dd.MM.yyyy HH:mm") + " )</h2></th></tr>");
            _stb.Append("<tr>");
            foreach (string _titl in _titles)
            {
                // An empty title hides that column in both the header and the data rows, so titles
                // must follow the column order of the result.
                if (_titl != "")
                    _stb.Append("<th scope=\"col\">" + _titl + "</th>");
            }
            _stb.Append("</tr>");

            string _sRow;
            int _i;
            foreach (DataRow _dr in _dt.Rows)
            {
                _sRow = "";
                _i = 0;
                foreach (object _it in _dr.ItemArray)
                {
                    if (_titles[_i] != "")
                    {
                        if (_it == null || _it == System.DBNull.Value)
                            _sRow += "<td>&nbsp;</td>";
                        else
                            _sRow += "<td>" + _it.ToString() + "</td>";
                    }
                    _i++;
                }
                _stb.Append("<tr>" + _sRow + "</tr>");
            }
            _stb.Append("</table></body></html>");
            _dt.Dispose();
        }

        // _stb is empty only when the DataTable has no rows, since any row adds the table markup.
        if (_stb.ToString() == "")
            _retVal = "Kayıt bulunamadı.";
        else
        {
            if (_flname != "")
            {
                // Writes a copy to the RepDir folder from web.config. The setting must end with a
                // path separator, because the file name is simply appended to it.
                System.IO.File.WriteAllText(nsStcCls.StcCls.getWebConfigValue("RepDir") + _flname, _stb.ToString());
            }

            if (isPdf == false)
            {
                _Response.Clear();
                // The header says utf-8, but no response encoding is set here, so the
                // application's default encoding is used.
                _Response.Write(_stb);
                _Response.AppendHeader("Content-Type", "application/ms-excel");
                _Response.AppendHeader("Content-disposition", "attachment; filename=SorguSonucu.xls");
                _Response.End();
            }
            else
            {
                #region PDF

                // Create the HTML to PDF converter object
                EvoPdf.HtmlToPdfConverter htmlToPdfConverter = new EvoPdf.HtmlToPdfConverter();

                // Set license key received after purchase to disable evaluation warnings
                htmlToPdfConverter.LicenseKey = "YOUR_EVOPDF_LICENSE_KEY";

                // Set the JavaScript option
                htmlToPdfConverter.JavaScriptEnabled = false;

                // Disable converter delay
                htmlToPdfConverter.ConversionDelay = 0;

                // Set the live HTTP headers option
                htmlToPdfConverter.PdfDocumentOptions.LiveUrlsEnabled = false;

                // Set the internal links option
                htmlToPdfConverter.PdfDocumentOptions.InternalLinksEnabled = false;

                htmlToPdfConverter.PdfDocumentOptions.BottomMargin = 10;
                htmlToPdfConverter.PdfDocumentOptions.RightMargin = 10;
                htmlToPdfConverter.PdfDocumentOptions.LeftMargin = 10;
                htmlToPdfConverter.PdfDocumentOptions.TopMargin = 10;

                // Set embed fonts in output option
                htmlToPdfConverter.PdfDocumentOptions.EmbedFonts = false;

                // Set header and footer visibility
                htmlToPdfConverter.PdfDocumentOptions.ShowHeader = false;

                // Set compression level
                htmlToPdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.NoCompression;

                // Set the PAGE MODE of the document
                htmlToPdfConverter.PdfViewerPreferences.HideMenuBar = true;
                htmlToPdfConverter.PdfViewerPreferences.HideToolbar = true;
                htmlToPdfConverter.PdfViewerPreferences.PageLayout = EvoPdf.ViewerPageLayout.OneColumn;

                // A MemoryStream object to receive the HTML to PDF conversion result
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

                // Start the conversion and get the resulted PDF document as stream
                htmlToPdfConverter.ConvertHtmlToStream(_stb.ToString(), "", memoryStream);

                // Get the PDF document from MemoryStream object
                _Response.Clear();
                _Response.AppendHeader("Content-Type", "application/pdf");
                _Response.AppendHeader("Content-disposition", "attachment; filename=SorguSonucu.pdf");
                _Response.BinaryWrite(memoryStream.ToArray());
                _Response.End();

                memoryStream.Dispose();

                #endregion
            }
        }

        return _retVal;
    }
}
