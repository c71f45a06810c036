/*
 * Builds a barcode label PDF from a signed query string and streams it inline. Page_Load needs a
 * session user and exactly four query keys, then compares a Str2SHA digest of the master ID, the
 * encoded payload, the session ID and a fixed suffix with the sent value, redirecting on any
 * mismatch. The decoded payload yields six ';'-separated lists that are zipped by index into
 * EtiketInfo records for BarcodeWriter.
 */
using System;
using System.Security.Cryptography;

using nsStcCls;

using fscls;
using nsErr;
using nsUser;
using nsAlnovia;
using nsLog;
using nsTmpTbl;
using System.Collections.Generic;
using pdfBarcode;

public partial class BarkodAyarlari_yazdir : System.Web.UI.Page
{

    /// <summary>
    /// Session user; its sesID binds the query digest to this session.
    /// </summary>
    private UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }



        if (!IsPostBack)
        {

  

            string base64Str = String.Empty;
            string sh1 = String.Empty;
            int irMasterID = -1;

            bool printReceipt = false;


            // Response.Redirect(string) ends the request, so later steps run only when four keys
            // are present.
            if (!(Request.QueryString.HasKeys()) || (Request.QueryString.Count != 4))
            {
                Response.Redirect("timeout.aspx?@=6");
            }


            try
            {
                irMasterID = Convert.ToInt32(Request.QueryString["@"].ToString());
                base64Str = Request.QueryString["@@"].ToString();
                  sh1 = Request.QueryString["@@@"].ToString();
                  // Only a value of 1 sets printReceipt; a non-number redirects through the catch.
                  if (Convert.ToInt16(Request.QueryString["@@@@"]) == 1)
                  {
                      printReceipt = true;
                  }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }


            // The digest covers the ID and the still-encoded payload, so changing either gives a
            // different value and redirects.
            if (fscls.ixfx.Str2SHA(irMasterID.ToString() + base64Str + uinf.sesID + "-R?_1*@0x") != sh1)
            {
                Response.Redirect("timeout.aspx?@=5");
            }

       


            string decBase64 = fscls.ixfx.Base64StringToStr(base64Str);

            string[] arrEtiketLists = decBase64.Split('|');
            
            // Any field count other than six writes no PDF.
            if ((arrEtiketLists != null) && (arrEtiketLists.Length == 6))
            {
                string[] barcodeValues = arrEtiketLists[0].Split(';');
                string[] evrak_birim_nos = arrEtiketLists[1].Split(';');
                string[] evrak_nos = arrEtiketLists[2].Split(';');
                string[] evrak_saatleri = arrEtiketLists[3].Split(';');
                string[] evrak_tarihleri = arrEtiketLists[4].Split(';');
                string[] dosya_nos = arrEtiketLists[5].Split(';');

                List<EtiketInfo> elists = new List<EtiketInfo>();

                // Entries pair by position, so every list needs at least as many items as
                // barcodeValues; '111;222' gives two labels from items 0 and 1.
                for (int i = 0; i < barcodeValues.Length; i++)
                {
                    EtiketInfo etk = new EtiketInfo();

                    etk.barcodeValue = barcodeValues[i];
                    etk.evrakbirimno = evrak_birim_nos[i];
                    etk.evrakNumarasi = evrak_nos[i];
                    etk.evraksaati = evrak_saatleri[i];
                    etk.evraktarihi = evrak_tarihleri[i];
                    etk.dosyano = dosya_nos[i];

                    // Time and date come from the server clock at render, not from the query.
                    etk.sistemsaati = DateTime.Now.ToString("HH:mm:ss");
                    etk.sistemtarihi = DateTime.Now.ToString("dd/MM/yyyy");


                    elists.Add(etk);
                }

                byte[] binaryPDF = null;


                using (BarcodeWriter pdfWriter = new BarcodeWriter(elists, irMasterID, 0, printReceipt))
                {
                    binaryPDF = pdfWriter.getPDFDocument();
                }
                

                // Clear drops buffered page markup so the response holds only the PDF, and the
                // headers forbid caching it.
                Response.Clear();
                Response.Cache.SetNoStore();
                Response.BufferOutput = true;
                Response.AddHeader("Content-Length", binaryPDF.Length.ToString());
                Response.AddHeader("Content-Disposition", @"inline; filename=Barkod.pdf");
                Response.AddHeader("Expires", @"0");
                Response.AddHeader("Pragma", @"no-cache");
                Response.AddHeader("Cache-Control", @"no-cache, no-store, must-revalidate");

                Response.ContentType = "application/pdf";
                Response.BinaryWrite(binaryPDF);
                binaryPDF = null;
                Response.Flush();
                Response.End();
            }
        }
    }
}
