/*
 * Produces a downloadable folder-tree report as an Excel-readable HTML file or as a PDF. Page_Load
 * checks the user's rights and stores the root folder id from the query string in ViewState. On
 * the report button, prepareReportX loads all matching folders into klist1 with one
 * stored-procedure call. It then writes the tree into the _sb HTML table, recursing through
 * prepareDetail or prepareDetailFull, and streams the result. Each request gets a new page
 * instance, so klist1 and _sb start empty on every postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsTmpTbl;
using System.Text;

public partial class dolapklasor_rapor : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    UserInf uinf;
    PagePermission2User pp2u;
    DataTable klist1 = new DataTable();
    /// <summary>
    /// Placeholders: {0} indentation, {1} and {2} the two text columns, {3} extra detail, which is
    /// empty outside full mode.
    /// </summary>
    string _row = "<table><tr><td  align=\"left\">{0}{1}</td><td>{2}&nbsp;&nbsp;{3}</td></tr></table>";
    StringBuilder _sb = new StringBuilder();

    #region ViewState Variables
    private int _id01
    {
        // Holds the folder id taken from the query string; -1 means the top-level folders are
        // listed.
        get { return ViewState["_id"] == null ? -1 : Convert.ToInt32(ViewState["_id"].ToString()); }
        set { ViewState["_id"] = value; }
    }

    private bool isFull
    {
        // Full mode is on when no value is stored, so the header and extra columns are included by
        // default.
        get { return ViewState["isFull"] == null ? true : Convert.ToBoolean(ViewState["isFull"]); }
        set { ViewState["isFull"] = value; }
    }
    private bool isExcel
    {
        get { return ViewState["isExcel"] == null ? false : Convert.ToBoolean(ViewState["isExcel"]); }
        set { ViewState["isExcel"] = value; }
    }
    #endregion

    #region PAGE METHODS
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        PgScrt _pgscrt = new PgScrt();
        // Rights are checked against the folder management page, not this report page.
        pp2u = _pgscrt.getPagePermissions("dolapklasor.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            // The report needs exactly one query key, "@", holding the folder id.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 1)
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            try
            {
                // A non-numeric id falls to the catch and redirects, so _id01 is only stored when
                // it parses.
                _id01 = Convert.ToInt32(Request.QueryString["@"]);
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }
        }
    }
    #endregion

    #region REPORT AREA
    private void prepareReportX()
    {
        isFull = __isFull.Checked;
        if (DropDownList2.SelectedValue == "1")
            isExcel = true;
        else
            isExcel = false;

        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            System.Collections.Generic.List<nsAlnovia.NewSqlParam> _nsq = new System.Collections.Generic.List<nsAlnovia.NewSqlParam>();

            // A date range is sent only when both of its ends pass checkDate2; a single filled end
            // adds no filter.
            if (nsStcCls.StcCls.checkDate2(TextBox1.Text) && nsStcCls.StcCls.checkDate2(TextBox2.Text))
            {
                _nsq.Add(new nsAlnovia.NewSqlParam("@ibsl", System.Data.SqlDbType.DateTime, Convert.ToDateTime(TextBox1.Text)));
                _nsq.Add(new nsAlnovia.NewSqlParam("@ibts", System.Data.SqlDbType.DateTime, Convert.ToDateTime(TextBox2.Text)));
            }

            if (nsStcCls.StcCls.checkDate2(TextBox3.Text) && nsStcCls.StcCls.checkDate2(TextBox4.Text))
            {
                _nsq.Add(new nsAlnovia.NewSqlParam("@dbsl", System.Data.SqlDbType.DateTime, Convert.ToDateTime(TextBox3.Text)));
                _nsq.Add(new nsAlnovia.NewSqlParam("@dbts", System.Data.SqlDbType.DateTime, Convert.ToDateTime(TextBox4.Text)));
            }

            if (nsStcCls.StcCls.checkDate2(TextBox5.Text) && nsStcCls.StcCls.checkDate2(TextBox6.Text))
            {
                _nsq.Add(new nsAlnovia.NewSqlParam("@gbsl", System.Data.SqlDbType.DateTime, Convert.ToDateTime(TextBox5.Text)));
                _nsq.Add(new nsAlnovia.NewSqlParam("@gbts", System.Data.SqlDbType.DateTime, Convert.ToDateTime(TextBox6.Text)));
            }

            // "-1" stands for every status, so no status parameter is sent.
            if (DropDownList1.SelectedValue != "-1")
                _nsq.Add(new nsAlnovia.NewSqlParam("@recStatus", System.Data.SqlDbType.SmallInt, Convert.ToInt16(DropDownList1.SelectedValue)));

            // The folder id is always sent; the tree below is still built from klist1, not from
            // the procedure.
            _nsq.Add(new nsAlnovia.NewSqlParam("@masterID1", System.Data.SqlDbType.Int, _id01));
            nsAlnovia.NewSqlParam[] _nsps = _nsq.ToArray();
            dba.FillObj<DataTable>(ref klist1, "sKlasorler6", "", false, _nsps);
        }

        _sb.Append("<table style=\"font-family:Courier New\">");
        // In full mode a header row names the columns and the status codes before any folder rows.
        if (isFull)
        {
            _sb.Append("<tr><td>");
            _sb.Append("<b>Konu No / Konu / Saklama Süresi / Süre Kodu / Saklama Kodu / Durum / Ekleme Tarihi / Kapanış Tarihi / Geçerlilik Tarihi</b><br>");
            _sb.Append("<i>Durumlar: 0:Aktif 1:Kapalı 2:Silinmiş 3:Bakım için açık</i><br><br>");
            _sb.Append("</td></tr>");
        }

        if (klist1 != null && klist1.Rows.Count > 0)
        {
            DataRow[] rx;
            // With a specific id, that folder is printed first and its subtree follows. Otherwise
            // _id01 is -1, and every row whose parentId is -1 becomes a bold top-level entry with
            // its own subtree.
            if (_id01 != -1)
            {
                rx = klist1.Select("id = " + _id01.ToString());

                // The folder is printed only when exactly one row has that id; otherwise the table
                // stays empty apart from the header.
                if (rx != null && rx.Length == 1)
                {
                    _sb.Append("<tr><td>");
                    _sb.Append(string.Format(_row, "", rx[0][2].ToString(), rx[0][3].ToString(), ""));
                    _sb.Append("</td></tr>");

                    if (isFull)
                        prepareDetailFull(Convert.ToInt32(rx[0][0]), 1);
                    else
                        prepareDetail(Convert.ToInt32(rx[0][0]), 1);
                }
            }
            else
            {
                //1. seviye klasorleri isle
                rx = klist1.Select("parentId = " + _id01.ToString());
                if (rx != null && rx.Length > 0)
                {
                    foreach (DataRow r in rx)
                    {
                        _sb.Append("<tr><td>");
                        _sb.Append(string.Format(_row, "", "<b>" + r[2].ToString() + "</b>", "<b>" + r[3].ToString() + "</b>", ""));
                        _sb.Append("</td></tr>");

                        if (isFull)
                            prepareDetailFull(Convert.ToInt32(r[0]), 1);
                        else
                            prepareDetail(Convert.ToInt32(r[0]), 1);
                    }
                }
            }
        }
        _sb.Append("</table>");

        // Response.End stops the request after the file is sent, so the PDF branch never runs for
        // Excel output.
        if (isExcel)
        {
            Response.Clear();

            Response.AppendHeader("Content-Type", "application/ms-excel");
            // windows-1254 keeps Turkish characters readable when Excel opens the HTML as an .xls
            // file; it is set before the table is written, since the writer encodes text as it is written.
            Response.ContentEncoding = Encoding.GetEncoding("windows-1254");
            Response.Charset = "windows-1254";
            Response.Write(_sb.ToString());
            // The header is still added after Write because the response is buffered until End.
            Response.AppendHeader("Content-disposition", "attachment; filename=klasorler.xls");
            Response.End();
            return;
        }
        // Scripts, live and internal links, compression, embedded fonts and the page header are
        // all turned off, and each margin is set to 10.
        EvoPdf.HtmlToPdfConverter pdfConverter = new EvoPdf.HtmlToPdfConverter();
        pdfConverter.LicenseKey = "YOUR_EVOPDF_LICENSE_KEY";
        pdfConverter.JavaScriptEnabled = false;
        pdfConverter.ConversionDelay = 0;
        pdfConverter.PdfDocumentOptions.LiveUrlsEnabled = false;
        pdfConverter.PdfDocumentOptions.InternalLinksEnabled = false;
        pdfConverter.PdfDocumentOptions.BottomMargin = 10;
        pdfConverter.PdfDocumentOptions.RightMargin = 10;
        pdfConverter.PdfDocumentOptions.LeftMargin = 10;
        pdfConverter.PdfDocumentOptions.TopMargin = 10;
        pdfConverter.PdfDocumentOptions.EmbedFonts = false;
        pdfConverter.PdfDocumentOptions.ShowHeader = false;
        pdfConverter.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.NoCompression;
        pdfConverter.PdfViewerPreferences.HideMenuBar = true;
        pdfConverter.PdfViewerPreferences.HideToolbar = true;
        pdfConverter.PdfViewerPreferences.PageLayout = EvoPdf.ViewerPageLayout.OneColumn;

        using (System.IO.MemoryStream pdfStream = new System.IO.MemoryStream())
        {
            // The empty base URL means relative paths in the HTML are not resolved.
            pdfConverter.ConvertHtmlToStream(_sb.ToString(), "", pdfStream);

            Response.Clear();
            Response.AppendHeader("Content-Type", "application/pdf");
            Response.AppendHeader("Content-disposition", "attachment; filename=klasorler.pdf");
            Response.BinaryWrite(pdfStream.ToArray());
            Response.End();

            pdfStream.Dispose();
        }
    }

    /// <summary>
    /// Writes every child of _id in row order and, depth-first, each child's own children at _deep
    /// + 1. Example: root child at depth 1, its child at 2, that one's child at 3.
    /// </summary>
    private void prepareDetail(int _id, int _deep)
    {
        DataRow[] rr = klist1.Select("parentId = " + _id.ToString());
        if (rr != null && rr.Length > 0)
            foreach (DataRow r in rr)
            {
                _sb.Append("<tr><td>");
                // Only columns 2 and 3 are shown, indented by prepareTD(_deep).
                _sb.Append(string.Format(_row, prepareTD(_deep), r[2].ToString(), r[3].ToString(), ""));
                _sb.Append("</td></tr>");

                DataRow[] r2;
                r2 = klist1.Select("parentId = " + Convert.ToInt32(r[0]));
                // The check spares a recursive call for leaf folders; the call would find no
                // children anyway.
                if (r2 != null && r2.Length > 0)
                    prepareDetail(Convert.ToInt32(r[0]), _deep + 1);
            }
    }

    /// <summary>
    /// Same depth-first walk as prepareDetail, with columns 4 to 11 added in brackets.
    /// </summary>
    private void prepareDetailFull(int _id, int _deep)
    {
        DataRow[] rr = klist1.Select("parentId = " + _id.ToString());
        if (rr != null && rr.Length > 0)
            foreach (DataRow r in rr)
            {
                _sb.Append("<tr><td>");
                // Columns 8 to 11 pass through prepareDate and show "---" when it falls back;
                // columns 10 and 11 share one bracket, joined by "/".
                _sb.Append(string.Format(_row, prepareTD(_deep), r[2].ToString(), r[3].ToString(), "[" + r[4].ToString() + "]&nbsp;[" + r[5].ToString() + "]&nbsp;[" + r[6].ToString() + "]&nbsp;["
                    + r[7].ToString() + "]&nbsp;[" + nsStcCls.StcCls.prepareDate(r[8], "---") + "]&nbsp;[" + nsStcCls.StcCls.prepareDate(r[9], "---") + "]&nbsp;["
                    + nsStcCls.StcCls.prepareDate(r[10], "---") + "/" + nsStcCls.StcCls.prepareDate(r[11], "---") + "]"));
                _sb.Append("</td></tr>");

                DataRow[] r2;
                r2 = klist1.Select("parentId = " + Convert.ToInt32(r[0]));
                if (r2 != null && r2.Length > 0)
                    prepareDetailFull(Convert.ToInt32(r[0]), _deep + 1);
            }
    }

    /// <summary>
    /// Returns two non-breaking spaces per level. Example: depth 3 gives six.
    /// </summary>
    private string prepareTD(int _deep)
    {
        string _r = "";
        for (int i = 0; i < (_deep * 2); i++)
            _r += "&nbsp;";

        return _r;
    }
    #endregion

    protected void btnRaporla_Click(object sender, EventArgs e)
    {
        prepareReportX();
    }
}
