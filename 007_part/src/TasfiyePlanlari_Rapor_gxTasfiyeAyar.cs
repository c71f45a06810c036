/// <summary>
/// Two session-bound pages. Each one first loads the current user and redirects if there is none.
/// Each then accepts only query strings whose hash matches the id, the session id and a fixed
/// suffix. The first page loads a title through a stored procedure. On a button click it builds an
/// indented HTML tree from parent-linked detail rows and sends that tree as an Excel or PDF
/// download. The second page asks a procedure whether a record exists for a document id and type.
/// It then shows either an add button or save and remove buttons, each calling an insert, update or
/// delete procedure with the user id and IP. Values needed on postback are kept in ViewState.
/// </summary>
public class TasfiyePlanlari_Rapor : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.WebControls.Button btnRaporla;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.DropDownList DropDownList2;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;
    private System.Data.DataTable klist1 = new System.Data.DataTable();
    /// <summary>
    /// The row template takes {0} indent spaces, {1} the row's third column, {2} its fourth column
    /// and {3} a trailing cell. Every call here passes an empty string for {3}, and top-level rows
    /// also pass an empty indent.
    /// </summary>
    private string _row = "<table><tr><td  align=\"left\">{0}{1}</td><td>{2}&nbsp;&nbsp;{3}</td></tr></table>";
    /// <summary>
    /// Collects the whole report markup for one request; both the Excel and PDF branches send
    /// exactly this text.
    /// </summary>
    private System.Text.StringBuilder _sb = new System.Text.StringBuilder();
    protected new System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected new System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// Holds the id read on first load so that the later button postback still knows which record
    /// to report on; -1 means no id was ever stored.
    /// </summary>
    private int _id01 {
        get {
            if ((this.ViewState["_id"] == null)) {
                return -1;
            }
            else {
                return System.Convert.ToInt32(this.ViewState["_id"].ToString());
            }
        }
        set {
            this.ViewState["_id"] = value;
        }
    }
    private bool isExcel {
        get {
            if ((this.ViewState["isExcel"] == null)) {
                return false;
            }
            else {
                return System.Convert.ToBoolean(this.ViewState["isExcel"]);
            }
        }
        set {
            this.ViewState["isExcel"] = value;
        }
    }
    protected void Page_Load(object sender, System.EventArgs e) {
        this.uinf = nsUser.GetUserInf.GetUsrInf();
        if ((this.uinf == null)) {
            this.Response.Redirect("ivldusr.aspx");
        }
        // Permissions are looked up under the TasfiyePlanlari.aspx page name; a user without enter
        // rights is redirected before any query string is read.
        this.pp2u = new nsUser.PgScrt().getPagePermissions("TasfiyePlanlari.aspx", this.uinf.UserID, this.uinf.usrGropPermsId);
        if ((this.pp2u.idEnter == false)) {
            this.Response.Redirect("timeout.aspx?@=4");
        }
        if ((this.IsPostBack == false)) {
            // Exactly two keys are required; any other count, or no keys, ends in the same
            // redirect.
            if ((this.Request.QueryString.HasKeys() && (this.Request.QueryString.Count == 2))) {
                string psk = string.Empty;
                try {
                    // A non-numeric "@" fails Convert, and a missing "@@" makes ToString throw;
                    // both land in the catch and redirect.
                    this._id01 = System.Convert.ToInt32(this.Request.QueryString["@"]);
                    psk = this.Request.QueryString["@@"].ToString();
                }
                catch {
                    this.Response.Redirect("timeout.aspx?@=7");
                }
                // The link is bound to this session: for id 42 the hash input is "42", then the
                // session id, then the fixed suffix, and the result must equal "@@" exactly.
                if ((fscls.ixfx.Str2SHA((this._id01.ToString() 
                                + (this.uinf.sesID + "?!:+@r_M*x;"))) != psk)) {
                    this.Response.Redirect("timeout.aspx?@=5");
                }
                nsAlnovia.gdba alnovia = new nsAlnovia.gdba();
                try {
                    alnovia.NewParam("@tasfiyeID", this._id01, "");
                    object[] results = new object[2];
                    // The procedure must return exactly two values; only the first is shown, and
                    // sbId is read but not used here.
                    alnovia.GetValues("sTasfiyePlanlari2", "tasfiyeAciklama,sbId", ref results, nsAlnovia.SQLObjectType.Procedure);
                    if (((results == null) 
                                || (results.Length != 2))) {
                        this.Response.Redirect("timeout.aspx?@=8");
                    }
                    else {
                        this.Label1.Text = results[0].ToString();
                    }
                }
                finally {
                    if ((alnovia != null)) {
                        ((System.IDisposable)(alnovia)).Dispose();
                    }
                }
            }
            else {
                this.Response.Redirect("timeout.aspx?@=7");
            }
        }
    }
    private void prepareReportX() {
        // The list value "1" selects Excel; every other value, including an empty selection,
        // produces a PDF.
        if ((this.DropDownList2.SelectedValue == "1")) {
            this.isExcel = true;
        }
        else {
            this.isExcel = false;
        }
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba()) {
            // Loads every detail row of the stored id in one query. The rows are read by position,
            // with column 0 as the row id and columns 2 and 3 as the printed texts, and are linked
            // by the parentId column.
            alnovia.FillObj<System.Data.DataTable>(ref this.klist1, "sTasfiyePlanlariDetay", "", false, new nsAlnovia.NewSqlParam("@tasfiyeID", System.Data.SqlDbType.Int, this._id01));
        }
        this._sb.Append("<table style=\"font-family:Courier New\">");
        this._sb.Append("<tr><td>");
        this._sb.Append("<b>Konu No / Konu</b><br>");
        this._sb.Append("</td></tr>");
        if (((this.klist1 != null) 
                    && (this.klist1.Rows.Count > 0))) {
            // Rows with parentId -1 are the roots; each is written in bold with no indent,
            // followed at once by its whole subtree, so the output is in depth-first order.
            System.Data.DataRow[] prtli2 = this.klist1.Select("parentId = -1");
            if (((prtli2 != null) 
                        && (prtli2.Length > 0))) {
                foreach (System.Data.DataRow drow in prtli2) {
                    this._sb.Append("<tr><td>");
                    this._sb.Append(string.Format(this._row, "", ("<b>" 
                                        + (drow[2].ToString() + "</b>")), ("<b>" 
                                        + (drow[3].ToString() + "</b>")), ""));
                    this._sb.Append("</td></tr>");
                    // Children of a root start at depth 1, which prepareTD turns into two
                    // non-breaking spaces.
                    this.prepareDetail(System.Convert.ToInt32(drow[0]), 1);
                }
            }
        }
        this._sb.Append("</table>");
        // Excel gets the HTML table itself with an .xls name; the windows-1254 encoding keeps the
        // Turkish characters readable when the file is opened. It is set before the table is
        // written, since the writer encodes text as it is written.
        if (this.isExcel) {
            this.Response.Clear();
            this.Response.AppendHeader("Content-Type", "application/ms-excel");
            this.Response.ContentEncoding = System.Text.Encoding.GetEncoding("windows-1254");
            this.Response.Charset = "windows-1254";
            this.Response.Write(this._sb.ToString());
            this.Response.AppendHeader("Content-disposition", "attachment; filename=tasfiye_detay.xls");
            this.Response.End();
        }
        else {
            EvoPdf.HtmlToPdfConverter htmlToPdfConverter1 = new EvoPdf.HtmlToPdfConverter();
            htmlToPdfConverter1.LicenseKey = "YOUR_EVOPDF_LICENSE_KEY";
            htmlToPdfConverter1.JavaScriptEnabled = false;
            htmlToPdfConverter1.ConversionDelay = 0;
            htmlToPdfConverter1.PdfDocumentOptions.LiveUrlsEnabled = false;
            htmlToPdfConverter1.PdfDocumentOptions.InternalLinksEnabled = false;
            htmlToPdfConverter1.PdfDocumentOptions.BottomMargin = 10F;
            htmlToPdfConverter1.PdfDocumentOptions.RightMargin = 10F;
            htmlToPdfConverter1.PdfDocumentOptions.LeftMargin = 10F;
            htmlToPdfConverter1.PdfDocumentOptions.TopMargin = 10F;
            htmlToPdfConverter1.PdfDocumentOptions.EmbedFonts = false;
            htmlToPdfConverter1.PdfDocumentOptions.ShowHeader = false;
            htmlToPdfConverter1.PdfDocumentOptions.PdfCompressionLevel = EvoPdf.PdfCompressionLevel.Normal;
            htmlToPdfConverter1.PdfViewerPreferences.HideMenuBar = true;
            htmlToPdfConverter1.PdfViewerPreferences.HideToolbar = true;
            htmlToPdfConverter1.PdfViewerPreferences.PageLayout = EvoPdf.ViewerPageLayout.OneColumn;
            // The converter renders the finished HTML into memory, and the bytes are then written
            // as the attachment body.
            System.IO.MemoryStream memoryStream1 = new System.IO.MemoryStream();
            htmlToPdfConverter1.ConvertHtmlToStream(this._sb.ToString(), "", memoryStream1);
            this.Response.Clear();
            this.Response.AppendHeader("Content-Type", "application/pdf");
            this.Response.AppendHeader("Content-disposition", "attachment; filename=tasfiye_detay.pdf");
            this.Response.BinaryWrite(memoryStream1.ToArray());
            this.Response.End();
            memoryStream1.Dispose();
        }
    }
    private void prepareDetail(int _id, int _deep) {
        // Finds the direct children of _id with a DataTable filter. Each child is written, and
        // then its own children are written immediately after it at one deeper level. The parent
        // links must form a tree, because a row that is its own ancestor would make this recursion
        // never end.
        System.Data.DataRow[] prtli2 = this.klist1.Select(("parentId = " + _id.ToString()));
        foreach (System.Data.DataRow drow in prtli2) {
            this._sb.Append("<tr><td>");
            this._sb.Append(string.Format(this._row, new string[] {
                            this.prepareTD(_deep),
                            drow[2].ToString(),
                            drow[3].ToString(),
                            ""}));
            this._sb.Append("</td></tr>");
            // Only rows that have children of their own recurse. For example, root 5 with child 8
            // and grandchild 12 prints 8 at depth 1 (2 spaces) and 12 at depth 2 (4 spaces).
            System.Data.DataRow[] alt = this.klist1.Select(("parentId = " 
                            + (System.Convert.ToInt32(drow[0]) + ("" + ""))));
            if (((alt != null) 
                        && (alt.Length > 0))) {
                this.prepareDetail(System.Convert.ToInt32(drow[0]), (_deep + 1));
            }
        }
    }
    private string prepareTD(int _deep) {
        string retstr = "";
        // Two &nbsp; per level, so depth 3 gives six; depth 0 or below gives an empty string.
        for (int i = 0; (i < (_deep * 2)); i = (i + 1)) {
            retstr = (retstr + "&nbsp;");
        }
        return retstr;
    }
    protected void btnRaporla_Click(object sender, System.EventArgs e) {
        this.prepareReportX();
    }
}
public class gxTasfiyeAyar : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.WebControls.Button btnKaydet;
    protected System.Web.UI.WebControls.Button btnEkle;
    protected System.Web.UI.WebControls.Button btnCikart;
    protected System.Web.UI.WebControls.Label lblerrr;
    protected System.Web.UI.WebControls.TextBox txtaciklama;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    private nsUser.UserInf uinf;
    protected new System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected new System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// Record id returned by the server for the current document, or -1 when no record exists.
    /// </summary>
    private int recOk {
        get {
            if ((this.ViewState["rco"] == null)) {
                return -1;
            }
            else {
                return System.Convert.ToInt32(this.ViewState["rco"]);
            }
        }
        set {
            this.ViewState["rco"] = value;
        }
    }
    private int gxid {
        get {
            if ((this.ViewState["gxid"] == null)) {
                return -1;
            }
            else {
                return System.Convert.ToInt32(this.ViewState["gxid"]);
            }
        }
        set {
            this.ViewState["gxid"] = value;
        }
    }
    /// <summary>
    /// Document type from the query string; only 0 and 3 pass the checks in Page_Load.
    /// </summary>
    private short eturu {
        get {
            if ((this.ViewState["eturu"] == null)) {
                return -1;
            }
            else {
                return System.Convert.ToInt16(this.ViewState["eturu"]);
            }
        }
        set {
            this.ViewState["eturu"] = value;
        }
    }
    protected void Page_Load(object sender, System.EventArgs e) {
        this.uinf = nsUser.GetUserInf.GetUsrInf();
        if ((this.uinf == null)) {
            this.Response.Redirect("ivldusr.aspx");
        }
        // Cleared on every request so that a message from an earlier click does not linger.
        this.lblerrr.Text = "&nbsp;";
        if ((this.IsPostBack == false)) {
            string psk = "";
            // All three keys must be present; any other count redirects before any conversion is
            // tried.
            if (((this.Request.QueryString.HasKeys() == false) 
                        || (this.Request.QueryString.Count != 3))) {
                this.Response.Redirect("timeout2.aspx?@=6");
            }
            try {
                this.gxid = System.Convert.ToInt32(this.Request.QueryString["@"].ToString());
                this.eturu = System.Convert.ToInt16(this.Request.QueryString["@@"].ToString());
                psk = this.Request.QueryString["@@@"].ToString();
            }
            catch {
                this.Response.Redirect("timeout.aspx?@=7");
            }
            // Each allowed type uses its own suffix. The values join as strings: id 15 with type 3
            // hashes "15", then "3", then the session id and the suffix. Any type other than 0 or
            // 3 is rejected.
            if ((this.eturu == 0)) {
                if ((fscls.ixfx.Str2SHA((this.gxid 
                                + (this.eturu + (this.uinf.sesID + "f;GE?_x+*")))) != psk)) {
                    this.Response.Redirect("timeout.aspx?@=5");
                }
            }
            else {
                if ((this.eturu == 3)) {
                    if ((fscls.ixfx.Str2SHA((this.gxid 
                                    + (this.eturu + (this.uinf.sesID + "@fgI_?x*;")))) != psk)) {
                        this.Response.Redirect("timeout.aspx?@=5");
                    }
                }
                else {
                    this.Response.Redirect("timeout.aspx?@=7");
                }
            }
            nsAlnovia.ExType exc = new nsAlnovia.ExType();
            using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba()) {
                alnovia.NewParam("@gxEvrakID", this.gxid, "");
                alnovia.NewParam("@rc_type", this.eturu, "");
                exc = alnovia.ExcQuery("cTasfiyeDisiEvraklar", nsAlnovia.SQLReturnType.AnyResponse2, System.Convert.ToInt16(255));
            }
            // A failed call or an empty database value redirects, so the split below always has a
            // string to work on.
            if (((exc.NoError == false) 
                        || (exc.ReturnVal2 == null) 
                        || (exc.ReturnVal2 == System.DBNull.Value))) {
                this.Response.Redirect("timeout.aspx?@=8");
            }
            char[] spin2 = new char[] {
                    ';'};
            // The reply is expected as "recordId;text". For "17;note", recOk becomes 17 and the
            // box shows "note". A reply without exactly one ';' falls through to the no-record
            // state, and so does a text that itself contains ';'.
            string[] s2s = exc.ReturnVal2.ToString().Split(spin2);
            if (((s2s != null) 
                        && (s2s.Length == 2))) {
                this.txtaciklama.Text = s2s[1];
                this.recOk = System.Convert.ToInt32(s2s[0]);
                this.btnKaydet.Visible = true;
                this.btnEkle.Visible = false;
                this.btnCikart.Visible = true;
                return;
            }
            // No record exists, so only adding is offered.
            this.txtaciklama.Text = "";
            this.btnKaydet.Visible = false;
            this.btnEkle.Visible = true;
            this.btnCikart.Visible = false;
        }
    }
    protected void btnKaydet_Click(object sender, System.EventArgs e) {
        // Apostrophes are removed and spaces trimmed before saving, and the box is updated too, so
        // the user sees the stored text.
        this.txtaciklama.Text = this.txtaciklama.Text.Replace("\'", "").Trim();
        nsAlnovia.ExType exc = new nsAlnovia.ExType();
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba()) {
            alnovia.NewParam("@gxEvrakID", this.gxid, "");
            alnovia.NewParam("@rc_type", this.eturu, "");
            alnovia.NewParam("@RecExplain", this.txtaciklama.Text, "");
            alnovia.NewParam("@usrid", this.uinf.UserID, "");
            alnovia.NewParam("@userIP", this.Request.UserHostAddress, "");
            exc = alnovia.ExcQuery("uTasfiyeDisiEvraklar", nsAlnovia.SQLReturnType.AnyPosNegResponse, System.Convert.ToInt16(1));
        }
        // The update procedure signals failure with -1 and an unknown record with -2; any other
        // result counts as saved.
        if (((exc.NoError == false) 
                    || (exc.ReturnVal == -1))) {
            this.lblerrr.Text = "İşlem başarısız !";
        }
        else {
            if ((exc.ReturnVal == -2)) {
                this.lblerrr.Text = "İşlem başarısız ! Kayıt tanımsız.";
            }
            else {
                this.lblerrr.Text = "Kayıt işlemi tamamlandı.";
            }
        }
    }
    protected void btnEkle_Click(object sender, System.EventArgs e) {
        this.txtaciklama.Text = this.txtaciklama.Text.Replace("\'", "").Trim();
        nsAlnovia.ExType exc = new nsAlnovia.ExType();
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba()) {
            alnovia.NewParam("@rc_type", this.eturu, "");
            alnovia.NewParam("@gxEvrakID", this.gxid, "");
            alnovia.NewParam("@usrid", this.uinf.UserID, "");
            alnovia.NewParam("@RecExplain", this.txtaciklama.Text, "");
            alnovia.NewParam("@userIP", this.Request.UserHostAddress, "");
            // The insert procedure returns -2 when a record already exists. Any other non-negative
            // value is the new record's id, which switches the page to the save and remove state.
            exc = alnovia.ExcQuery("iTasfiyeDisiEvraklar", nsAlnovia.SQLReturnType.AnyPosNegResponse, System.Convert.ToInt16(1));
        }
        if (((exc.NoError == false) 
                    || (exc.ReturnVal == -1))) {
            this.lblerrr.Text = "İşlem başarısız !";
        }
        else {
            if ((exc.ReturnVal == -2)) {
                this.lblerrr.Text = "İşlem başarısız ! Kayıt tanımlı.";
            }
            else {
                this.recOk = exc.ReturnVal;
                this.btnKaydet.Visible = true;
                this.btnEkle.Visible = false;
                this.btnCikart.Visible = true;
                this.lblerrr.Text = ("Evrak " 
                            + ("Tasfiye" + " dışı bırakıldı"));
            }
        }
    }
    protected void btnCikart_Click(object sender, System.EventArgs e) {
        nsAlnovia.ExType exc = new nsAlnovia.ExType();
        using (nsAlnovia.gdba alnovia = new nsAlnovia.gdba()) {
            alnovia.NewParam("@rc_type", this.eturu, "");
            alnovia.NewParam("@gxEvrakID", this.gxid, "");
            alnovia.NewParam("@usrid", this.uinf.UserID, "");
            alnovia.NewParam("@userIP", this.Request.UserHostAddress, "");
            // The delete procedure returns 1 when a record was removed. Other non-error values
            // mean nothing matched, so the page state is left unchanged.
            exc = alnovia.ExcQuery("dTasfiyeDisiEvraklar", nsAlnovia.SQLReturnType.AnyPosNegResponse, System.Convert.ToInt16(1));
        }
        if (((exc.NoError == false) 
                    || (exc.ReturnVal == -1))) {
            this.lblerrr.Text = "İşlem başarısız !";
        }
        else {
            if ((exc.ReturnVal == 1)) {
                // Resets to the no-record state, the same one Page_Load shows when the lookup
                // finds nothing.
                this.recOk = -1;
                this.txtaciklama.Text = "";
                this.btnKaydet.Visible = false;
                this.btnEkle.Visible = true;
                this.btnCikart.Visible = false;
                this.lblerrr.Text = ("Evrak " 
                            + ("Tasfiyeden" + " istisna listesinden çıkartıldı !"));
            }
            else {
                this.lblerrr.Text = "Kayıt bulunamadı.";
            }
        }
    }
}
