/*
 * Builds a PDF of barcode labels from settings posted in hidden fields and streams it inline to
 * the browser. Page_Load checks the session user and runs preparePreview only when hfx holds "1",
 * so an ordinary load just renders the page. preparePreview reads the copies, count, bars and
 * empty numbers. It gathers barcode strings either from a date query (type "1") or by asking the
 * database for a new one count times, and repeats each string copies times. It wraps them in
 * EtiketInfo labels and passes them to BarcodeWriter. Bad input or empty results are reported in
 * lblinfo, and no PDF is sent.
 */
#pragma warning disable 1591

/// <summary>
/// BarkodAyarlari_yazdir2 class.
/// </summary>
public class BarkodAyarlari_yazdir2 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    protected System.Web.UI.WebControls.HiddenField hfx;
    protected System.Web.UI.WebControls.HiddenField drpBars;
    protected System.Web.UI.WebControls.HiddenField drpType;
    protected System.Web.UI.WebControls.HiddenField txtDate;
    protected System.Web.UI.WebControls.HiddenField txtNumber;
    protected System.Web.UI.WebControls.HiddenField txtCopy;
    protected System.Web.UI.WebControls.HiddenField chkTest;
    protected System.Web.UI.WebControls.HiddenField txtEmty;
    protected System.Web.UI.WebControls.Label lblinfo;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    private nsUser.UserInf uinf;

    protected void Page_Load(object sender, System.EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            // Response.Redirect(string) ends the response here, so nothing further runs for a user
            // without session info.
            Response.Redirect("ivldusr.aspx");
        }
        // hfx acts as the trigger flag; any value other than "1" leaves the page to render
        // normally.
        if (hfx.Value == "1") {
            preparePreview();
        }
    }

    private void preparePreview() {
        int copies = 1;
        int count = 1;
        int bars = 1;
        int empty = 0;
        bool test = false;
        System.Collections.Generic.IList<string> barcodes = new System.Collections.Generic.List<string>();
        // Both spellings turn test mode on; any other value, including an empty field, leaves it
        // off.
        if (chkTest.Value == "true" || chkTest.Value == "on") {
            test = true;
        }
        // One unparsable field stops the whole run. For example, an empty or non-numeric txtCopy
        // throws FormatException, its message goes to lblinfo and no barcodes are gathered.
        try {
            copies = System.Convert.ToInt32(txtCopy.Value);
            count = System.Convert.ToInt32(txtNumber.Value);
            bars = System.Convert.ToInt32(drpBars.Value);
            empty = System.Convert.ToInt32(txtEmty.Value);
        } catch (System.Exception ex) {
            lblinfo.Text = "Hata oluştu >> " + ex.Message;
            return;
        }
        // Type "1" takes existing barcodes for a date, and count is ignored there. Any other type
        // asks the database for count new barcodes.
        if (drpType.Value == "1") {
            if (txtDate.Value == "") {
                lblinfo.Text = "Tarih bekleniyordu.";
                return;
            }
            System.DateTime? insDate;
            try {
                insDate = System.Convert.ToDateTime(txtDate.Value);
            } catch (System.Exception ex) {
                lblinfo.Text = "Hata oluştu. Tarih geçersiz ! >> " + ex.Message;
                return;
            }
            if (insDate.HasValue) {
                System.Data.DataTable table = new System.Data.DataTable();
                using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                    nsAlnovia.NewSqlParam[] prms = new nsAlnovia.NewSqlParam[] {
                        new nsAlnovia.NewSqlParam("@insDate", System.Data.SqlDbType.DateTime, insDate)
                    };
                    // Each returned row is read only by its first column, which is taken as one
                    // barcode string.
                    db.FillObj<System.Data.DataTable>(ref table, "getNWBarcode2", "", false, prms);
                }
                if (table != null && table.Rows.Count > 0) {
                    foreach (System.Data.DataRow row in table.Rows) {
                        // Each row is repeated copies times in row order. Three rows A, B, C with
                        // copies 2 give A, A, B, B, C, C.
                        for (int i = 0; i < copies; i++) {
                            barcodes.Add(row[0].ToString());
                        }
                    }
                } else {
                    // With no rows the list stays empty, so the PDF step below is skipped and this
                    // message is shown.
                    lblinfo.Text = "Kayıt bulunamadı.";
                }
            }
        } else {
            using (nsAlnovia.gdba db = new nsAlnovia.gdba()) {
                for (int n = 0; n < count; n++) {
                    // Each call returns one barcode as a varchar of up to 15 characters. A failed
                    // call or a null value is skipped without a message, so count 4 and copies 2
                    // give at most 8 entries.
                    nsAlnovia.ExType result = db.ExcQuery("getNWBarcode", nsAlnovia.SQLReturnType.RETURN_VALUE_VARCHAR, 15);
                    if (result.NoError && result.ReturnVal2 != null) {
                        for (int i = 0; i < copies; i++) {
                            barcodes.Add(result.ReturnVal2.ToString());
                        }
                    }
                }
            }
        }
        // With an empty list nothing is written to the response, and the page re-renders with
        // whatever lblinfo holds.
        if (barcodes.Count > 0) {
            System.Collections.Generic.List<pdfBarcode.EtiketInfo> labels = new System.Collections.Generic.List<pdfBarcode.EtiketInfo>();
            foreach (string barcode in barcodes) {
                pdfBarcode.EtiketInfo label = new pdfBarcode.EtiketInfo();
                label.barcodeValue = barcode;
                label.evrakbirimno = "";
                label.evrakNumarasi = "";
                label.evraksaati = "";
                label.evraktarihi = "";
                label.dosyano = "";
                // The time is read per label, so labels built across a second boundary can carry
                // different times.
                label.sistemsaati = System.DateTime.Now.ToString("HH:mm:ss");
                label.sistemtarihi = System.DateTime.Now.ToString("dd/MM/yyyy");
                labels.Add(label);
            }
            byte[] pdf = null;
            // The writer is disposed as soon as the bytes are obtained. The page, bars, empty and
            // test values go to it unchanged.
            using (pdfBarcode.BarcodeWriter writer = new pdfBarcode.BarcodeWriter(labels, bars, empty, test)) {
                pdf = writer.getPDFDocument();
            }
            if (pdf == null || pdf.Length == 0) {
                lblinfo.Text = "Çıktı için oluşturulan dosya uzunluğu geçersiz! Barkod ayarlarınızı kontrol ediniz.";
                return;
            }
            // Clear drops any page markup already buffered, so the response body holds only the
            // PDF bytes. The headers stop caching and show the file inline.
            Response.Clear();
            Response.Cache.SetNoStore();
            Response.BufferOutput = true;
            Response.AddHeader("Content-Length", pdf.Length.ToString());
            Response.AddHeader("Content-Disposition", "inline; filename=Barkod.pdf");
            Response.AddHeader("Expires", "0");
            Response.AddHeader("Pragma", "no-cache");
            Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
            Response.ContentType = "application/pdf";
            Response.BinaryWrite(pdf);
            pdf = null;
            Response.Flush();
            // End stops the rest of the page lifecycle, so no HTML follows the PDF.
            Response.End();
        }
    }
}

#pragma warning restore 1591
