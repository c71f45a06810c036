/*
 * Builds a read-only preview of an incoming document, but only after checking that the query
 * string carries a SHA signature tied to the user's session. Depending on the sign of the id and
 * on what the stored procedures return, it does one of three things: streams a stored file to the
 * browser as a PDF, renders the file as XML through an XSLT template, or fills the page's labels
 * with the document's fields, barcode and body text. Most failures end in a redirect to
 * timeout.aspx with a numeric code; a few end in a short plain-text message. One gdba instance
 * runs the main chain of calls; its parameters are cleared between calls and it is disposed before
 * each redirect.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Text;

public class gelenevrak_onizle : System.Web.UI.Page
{
   /// <summary>
   /// Set to "1" when the "@@@@" query value is "1", so the rendered page can read the flag on the
   /// client.
   /// </summary>
   protected HiddenField prntval;
   protected Literal Literal1;
   protected Label Label7x;
   protected Label Label6;
   protected Label Label7;
   protected Label Label9;
   protected System.Web.UI.HtmlControls.HtmlGenericControl Label13;
   protected Label Label14;
   protected Label Label14x;
   protected Label Label10;
   protected Literal Literal2;
   protected Label Label1;
   protected Label Label2;
   protected Label Label15;
   protected Label Label12;
   protected Literal Literal3;
   protected System.Web.UI.WebControls.Image imgBar;
   protected System.Web.UI.HtmlControls.HtmlTable tblGeEvrak1;
   /// <summary>
   /// Holds the generated attachment link markup; it is filled only when the "@@@" query value is
   /// "1".
   /// </summary>
   protected Literal ge_dosya_ekleri;
   protected System.Web.UI.HtmlControls.HtmlForm form1;

   /// <summary>
   /// All work happens on the first GET; postbacks skip everything except the user check.
   /// Response.Redirect(url) ends the response, so no code after a redirect runs.
   /// </summary>
   protected void Page_Load(object sender, EventArgs e)
   {
      // A missing user record means there is no session to bind the signature to, so the request
      // is sent away before the query string is read.
      nsUser.UserInf _user_inf = nsUser.GetUserInf.GetUsrInf();
      if (_user_inf == null)
      {
         Response.Redirect("ivldusr.aspx");
      }

      if (!IsPostBack)
      {
         // The sign of this id chooses the branch: a negative value means the document is found
         // through _gisbID, and a positive value is used as the incoming document id.
         Int32 _gxID = -1;

         String[] _queryStrKeys = Request.QueryString.AllKeys;
         String _paramStr = String.Empty;
         Boolean _copyIndicator = false;
         // The view type selects the permission mode passed to cTopicPerms, and the value 6 also
         // selects the "_a" procedure variants through _a.
         Int16 _rc_type = 2; // default gelen evrak inceleme
         string _a = "";

         Int32 _gisbID = 0; // gidenevrak_part kaydının rowId'si

         if (_queryStrKeys == null)
            Response.Redirect("timeout.aspx?@=6");
         // Requests with fewer than two or more than five query keys are rejected before any value
         // is parsed.
         if ((_queryStrKeys.Length < 2) || (_queryStrKeys.Length > 5))
            Response.Redirect("timeout.aspx?@=6");
         // A missing "@" or "@@" key makes ToString throw on null, and a non-numeric "@" makes
         // Convert throw; both cases land in the catch.
         try
         {
            _gxID = Convert.ToInt32(Request.QueryString["@"].ToString());
            _paramStr = Request.QueryString["@@"].ToString();
         }
         catch
         {
            Response.Redirect("timeout.aspx?@=7");
         }
         if (_paramStr == "")
            Response.Redirect("timeout.aspx?@=6");

         if (Request.QueryString["@@@"] != null)
         {
            if (Request.QueryString["@@@"].ToString() == "1")
            {
               _copyIndicator = true;
            }
         }
         if (Request.QueryString["@@@@"] != null)
         {
            if (Request.QueryString["@@@@"].ToString() == "1")
            {
               this.prntval.Value = "1";
            }
         }

         if (Request.QueryString["@@@@@@"] != null)
         {
            // Only 2 and 6 are acted on later; any other number still passes here and only changes
            // which @rc_type is sent.
            _rc_type = Convert.ToInt16(Request.QueryString["@@@@@@"].ToString());
            if (_rc_type == 6) _a = "_a";
         }

         if (Request.QueryString["@@@@@"] != null)
         {
            try
            {
               _gisbID = Convert.ToInt32(Request.QueryString["@@@@@"]);
            }
            catch
            {
               Response.Redirect("timeout.aspx?@=7");
            }
         }

         // When _gisbID is present, it is inserted into the signed string between the session id
         // and the salt. A link signed without it therefore fails once the "@@@@@" key is added,
         // and the reverse also holds.
         if (_gisbID == 0)
         {
            // The signature is a SHA string built from the document id, the session id, a fixed
            // salt, the secret key ixfx.lnk and the "_a" suffix. A link is therefore valid only for the session it was made
            // for and for the view type it names. Changing the order of these parts breaks every
            // link built elsewhere.
            if (fscls.ixfx.Str2SHA(_gxID.ToString() + _user_inf.sesID + "Ge=o7+" + fscls.ixfx.lnk + _a) != _paramStr)
            {
               Response.Redirect("timeout.aspx?@=5");
            }
         }
         else
         {
            if (fscls.ixfx.Str2SHA(_gxID.ToString() + _user_inf.sesID + _gisbID.ToString() + "Ge=o7+" + fscls.ixfx.lnk + _a) != _paramStr)
            {
               Response.Redirect("timeout.aspx?@=5");
            }
         }

         nsAlnovia.gdba gdba = new nsAlnovia.gdba();

         // The attachment list is read with a separate, scoped gdba, so it does not disturb the
         // parameters of the main instance.
         if (_copyIndicator)
         {
            DataTable ds = new DataTable();
            using (nsAlnovia.gdba _gdba = new nsAlnovia.gdba())
            {
               _gdba.FillObj<DataTable>(ref ds, "sgeDosyaEkleri" + _a, "", false, new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, _gxID));
            }
            if ((null != ds) && (ds.Rows.Count > 0))
            {
               this.ge_dosya_ekleri.Text = "<br /><br /><b>Dosya Ekleri</b>:&nbsp;";

               // Placeholders: {0} is the open script, {1} is the attribute-encoded title from
               // column 2, {2} is the HTML-encoded link text from column 1, and {3} is the
               // download script.
               String lblGeDosyaEkleri = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";

               foreach (DataRow dr in ds.Rows)
               {
                  String _ppareFileScript = nsStcCls.StcCls.ppareFileScript(_rc_type, _gxID, Convert.ToInt32(dr[0]), _user_inf.sesID);
                  // The download variant is the same script with "ex=1&" inserted after "ashx?".
                  // For example, "f.ashx?id=5" becomes "f.ashx?ex=1&id=5".
                  this.ge_dosya_ekleri.Text += String.Format(lblGeDosyaEkleri, _ppareFileScript, HttpUtility.HtmlAttributeEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()), _ppareFileScript.Replace("ashx?", "ashx?ex=1&"));
               }
               ds.Dispose();
            }
            else
            {
               this.ge_dosya_ekleri.Text = "&nbsp;";
            }
         }

         if (_gxID < 0)
         {
            #region Gelen Evrak Baslangic

            // This expects exactly two values: the incoming document id and the stored file name
            // under the EDir folder.
            Object[] _gelenEvrakOrj_itv = new Object[2];
            gdba.ClearParams();
            gdba.NewParam("@gisbID", _gisbID);
            gdba.GetValues("sGiden2Sube2", "giEvrakID, edosyaAdiMD5", ref _gelenEvrakOrj_itv);

            if ((null == _gelenEvrakOrj_itv) || (_gelenEvrakOrj_itv.Length != 2))
            {
               gdba.Dispose();
               Response.Redirect("timeout.aspx?@=8");
            }

            this.tblGeEvrak1.Visible = false;

            gdba.ClearParams();
            // Permission is checked against the document id read from sGiden2Sube2, not against
            // _gxID, and uses mode 3.
            gdba.NewParam("@recID", Convert.ToInt32(_gelenEvrakOrj_itv[0])); 
            gdba.NewParam("@usrID", _user_inf.UserID);
            gdba.NewParam("@aciklama", "gidenevrak_onizle.aspx");
            gdba.NewParam("@userIP", Request.UserHostAddress);
            gdba.NewParam("@rc_type", 3);
            nsAlnovia.ExType sqlex = gdba.ExcQuery("cTopicPerms", nsAlnovia.SQLReturnType.NonQuery);
            // A query error or a return of -1 gives code 34, and 0 gives code 33. Any other return
            // value lets the preview continue.
            if (!sqlex.NoError || sqlex.ReturnVal == -1)
            {
               gdba.Dispose();
               Response.Redirect("timeout.aspx?@=34");
            }
            else if (sqlex.ReturnVal == 0)
            {
               gdba.Dispose();
               Response.Redirect("timeout.aspx?@=33");
            }

            #region pdf onizle

            // The stored name is appended directly to the EDir setting, so that setting must end
            // with a path separator.
            String pdfDos3 = nsStcCls.StcCls.getWebConfigValue("EDir") + _gelenEvrakOrj_itv[1].ToString();

            if (System.IO.File.Exists(pdfDos3))
            {
               Byte[] ixd3 = System.IO.File.ReadAllBytes(pdfDos3);
               // ixd processes the bytes in place before the header check, so the check sees the
               // processed content and not the raw file.
               fscls.ixfx.ixd(ref ixd3);

               // At least five bytes are required. This makes the four-byte "%PDF" header test
               // safe to index, and it rejects a file that is only the header.
               if (null != ixd3 && ixd3.Length > 4) //%PDF geçen xsl
               {
                  // The bytes 0x25 0x50 0x44 0x46 spell "%PDF", the standard PDF file signature.
                  // Any other content is treated as XML for the XSLT branch.
                  if (ixd3[0] == 0x25 && ixd3[1] == 0x50 && ixd3[2] == 0x44 && ixd3[3] == 0x46)
                  {
                     // Clear removes anything already buffered, so the body is exactly the PDF
                     // bytes and matches the Content-Length header.
                     Response.Clear();
                     Response.Cache.SetNoStore();
                     Response.BufferOutput = true;
                     Response.AddHeader("Content-Length", ixd3.Length.ToString());
                     Response.AddHeader("Content-Disposition", "inline; filename=Evrak.pdf");
                     Response.AddHeader("Expires", "0");
                     Response.AddHeader("Pragma", "no-cache");
                     Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                     Response.ContentType = "application/pdf";
                     Response.BinaryWrite(ixd3);
                     ixd3 = null;
                     Response.Flush();
                     // End stops page processing here, so the .aspx markup is never appended after
                     // the binary body.
                     Response.End();
                     return;
                  }
                  else
                  {
                     String pdfTemplate3 = nsStcCls.StcCls.getWebConfigValue("xFiles") + "Giden_Evrak.xslt";
                     // The reader ignores DTDs and has no resolver, so the XML is parsed without
                     // fetching anything the document points to.
                     XPathDocument pdfDocPath3 = new XPathDocument(XmlReader.Create(new MemoryStream(ixd3), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));
                     ixd3 = null;

                     XslCompiledTransform template = new XslCompiledTransform();
                     template.Load(pdfTemplate3);
                     Response.ClearContent();
                     Response.ContentType = "text/HTML";
                     // The transform writes straight to the output stream, and End then keeps the
                     // page template from being rendered after it.
                     template.Transform(pdfDocPath3, null, Response.OutputStream);
                     Response.Flush();
                     Response.End();
                     return;
                  }
               }
               else
               {
                  Response.Write("Evrak dosya boyutu geçersiz !");
                  return;
               }
            }
            else
            {
               Response.Write("Evrak dosyası dosyası bulunamadı !");
               return;
            }

            #endregion

            #endregion
         }
         else //_gxID > 0
         {
            // This fresh gdba has had no parameters added yet, so no ClearParams is needed before
            // the first call.
            gdba.NewParam("@recID", _gxID);
            gdba.NewParam("@usrID", _user_inf.UserID);
            gdba.NewParam("@aciklama", "gelenevrak_onizle.aspx");
            gdba.NewParam("@userIP", Request.UserHostAddress);
            // View type 2 maps to permission mode 0, and 6 maps to mode 1. Other values send no
            // @rc_type at all.
            if (_rc_type == 2) gdba.NewParam("@rc_type", 0);
            else if (_rc_type == 6) gdba.NewParam("@rc_type", 1); // 4000 ve 6000 sayı RC formu için
            nsAlnovia.ExType sqlex = gdba.ExcQuery("cTopicPerms", nsAlnovia.SQLReturnType.NonQuery);
            if (!sqlex.NoError || sqlex.ReturnVal == -1)
            {
               gdba.Dispose();
               Response.Redirect("timeout.aspx?@=32");
            }
            else if (sqlex.ReturnVal == 0)
            {
               gdba.Dispose();
               // For a denied known view type, the redirect also carries "@@" (0 or 1) and "@@@"
               // (the document id) so timeout.aspx can report the exact document.
               if (_rc_type == 2)
                  Response.Redirect(string.Concat("timeout.aspx?@=33", "&@@=0&@@@=", _gxID.ToString()));
               else if (_rc_type == 6)
                  Response.Redirect(string.Concat("timeout.aspx?@=33", "&@@=1&@@@=", _gxID.ToString()));
               else
                  Response.Redirect("timeout.aspx?@=33");
            }

            gdba.ClearParams();
            gdba.NewParam("@gEvrakID", _gxID);

            // The procedure returns an nvarchar of up to 70 characters. A non-empty result is a
            // body file name and switches to file preview; an empty string falls through to the
            // field display.
            sqlex = gdba.ExcQuery("geEvrakAnayazi" + _a, nsAlnovia.SQLReturnType.RetValNVarChar, 70);
            if (null == sqlex.ReturnVal2 || !sqlex.NoError)
            {
               gdba.Dispose();
               Response.Redirect("timeout.aspx?@=8");
            }
            else if (sqlex.ReturnVal2.ToString() != "")
            {
               // The field table is hidden because the response is replaced entirely by the file
               // output below.
               this.tblGeEvrak1.Visible = false;
               String pdfDos3 = nsStcCls.StcCls.getWebConfigValue("EDir") + sqlex.ReturnVal2.ToString();
               if (System.IO.File.Exists(pdfDos3))
               {
                  Byte[] ixd3 = System.IO.File.ReadAllBytes(pdfDos3);
                  fscls.ixfx.ixd(ref ixd3);

                  if (null != ixd3 && ixd3.Length > 4) //%PDF geçen xsl
                  {
                     if (ixd3[0] == 0x25 && ixd3[1] == 0x50 && ixd3[2] == 0x44 && ixd3[3] == 0x46)
                     {
                        Response.Clear();
                        Response.Cache.SetNoStore();
                        Response.BufferOutput = true;
                        Response.AddHeader("Content-Length", ixd3.Length.ToString());
                        Response.AddHeader("Content-Disposition", "inline; filename=Evrak.pdf");
                        Response.AddHeader("Expires", "0");
                        Response.AddHeader("Pragma", "no-cache");
                        Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(ixd3);
                        ixd3 = null;
                        Response.Flush();
                        Response.End();
                        return;
                     }
                     else
                     {
                        String pdfTemplate3 = nsStcCls.StcCls.getWebConfigValue("xFiles") + "Giden_Evrak.xslt";
                        XPathDocument pdfDocPath3 = new XPathDocument(XmlReader.Create(new MemoryStream(ixd3), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));
                        ixd3 = null;

                        XslCompiledTransform template = new XslCompiledTransform();
                        template.Load(pdfTemplate3);
                        Response.ClearContent();
                        Response.ContentType = "text/HTML";
                        template.Transform(pdfDocPath3, null, Response.OutputStream);
                        Response.Flush();
                        Response.End();
                        return;
                     }
                  }
                  else
                  {
                     Response.Write("Evrak dosyası dosyası boyutu geçersiz !");
                     return;
                  }
               }
               else
               {
                  Response.Write("Evrak dosyası dosyası bulunamadı !");
                  return;
               }
            }
            else
            {
               #region Gelen Evrak Normal
               
               // The array size must match the 18 columns named in the list below. Indexes used
               // later: 1 sube_ID, 2 gEvrakNo, 3 gEvrakTarihi, 4 gYer, 5 gYerID, 7 pibar, 9
               // gEvrakKonusu, 10 gEvrakIlgi, 11 evrakturu, 12 ekler, 14 baslikDosya, 15 konuID,
               // 16 sbno, 17 msube_ID.
               Object[] _gelenEvrak_itr = new Object[18];
               Object[] _arrayEkDosyaListesi_itr = new Object[1];
               Object[] _giden_evrakERItv = new Object[1];
               String _gelenEvrakKonuNo = string.Empty;

               this.tblGeEvrak1.Visible = true;
               gdba.ClearParams();
               gdba.NewParam("@geEvrakID", _gxID);
               gdba.GetValues("sGelenEvrak6" + _a, "geEvrakID,sube_ID,gEvrakNo,gEvrakTarihi,gYer,gYerID,eiptal,pibar,gSekli,gEvrakKonusu,gEvrakIlgi,evrakturu,ekler,aciklama,baslikDosya,konuID, sbno, msube_ID", ref _gelenEvrak_itr);

               if (null == _gelenEvrak_itr || _gelenEvrak_itr.Length != 18)
               {
                  gdba.Dispose();
                  Response.Redirect("timeout.aspx?@=8");
                  return;
               }
               else
               {
                  gdba.ClearParams();
                  gdba.NewParam("@gxEvrakID", Convert.ToInt32(_gelenEvrak_itr[0]));
                  // The single dosyaAdiMD5 value read here names the encoded body file shown later
                  // in Literal2.
                  gdba.GetValues("sgeDosyaEkleri3" + _a, "dosyaAdiMD5", ref _arrayEkDosyaListesi_itr);

                  gdba.ClearParams();
                  gdba.NewParam("@RCID", Convert.ToInt32(_gelenEvrak_itr[15]));
                  sqlex = gdba.ExcQuery("getKonuNo", nsAlnovia.SQLReturnType.RetValNVarChar, 50);
                  if (!sqlex.NoError || null == sqlex.ReturnVal2)
                  {
                     gdba.Dispose();
                     Response.Redirect("timeout.aspx?@=17");
                  }

                  // The subject number is built as sbno, then the konu number from getKonuNo, then
                  // the document number. For example, "12", "A.01" and "345" give "12 - A.01 -
                  // 345".
                  if (_gelenEvrak_itr[16] != DBNull.Value && _gelenEvrak_itr[16].ToString() != "")
                     _gelenEvrakKonuNo = _gelenEvrak_itr[16].ToString() + " - ";

                  if (sqlex.ReturnVal2 != DBNull.Value)
                  {
                     _gelenEvrakKonuNo += sqlex.ReturnVal2.ToString();
                  }

                  if (_gelenEvrak_itr[2] != DBNull.Value && _gelenEvrak_itr[2].ToString() != String.Empty)
                  {
                     _gelenEvrakKonuNo += " - " + _gelenEvrak_itr[2].ToString();
                  }
                  else
                  {
                     // Without a document number, the whole composed value is discarded, even when
                     // sbno and the konu number exist, so the label shows "---".
                     _gelenEvrakKonuNo = "";
                  }

                  if (_gelenEvrakKonuNo != String.Empty)
                  {
                     this.Label6.Text = HttpUtility.HtmlEncode(_gelenEvrakKonuNo);
                  }
                  else
                  {
                     this.Label6.Text = "---";
                  }

                  // An empty baslikDosya shows gYer as a centred heading in Literal1. The three
                  // branches that follow fill Label13 instead.
                  if (Convert.ToString(_gelenEvrak_itr[14]) == "")
                  {
                     this.Literal1.Text = string.Format("<p style=\"text-align:center;\"><b>{0}</b></p>", nsStcCls.StcCls._prepareHtmlText(_gelenEvrak_itr[4].ToString()));
                     this.Label13.InnerHtml = "&nbsp;";
                  }
                  else if (_gelenEvrak_itr[17] != DBNull.Value)
                  {
                     gdba.ClearParams();
                     gdba.NewParam("uID", Convert.ToInt32(_gelenEvrak_itr[17]));
                     gdba.GetValues("getItemVal1", "", ref _giden_evrakERItv, nsAlnovia.SQLObjectType.UdffScalar);
                     this.Label13.InnerText = nsStcCls.StcCls._prepareHtmlText(_giden_evrakERItv[0].ToString());
                     this.Label13.Attributes.Add("title", string.Concat("Gönderen Birim: ", _gelenEvrak_itr[4].ToString()));
                  }
                  else if (_gelenEvrak_itr[5] != DBNull.Value)
                  {
                     gdba.ClearParams();
                     gdba.NewParam("uID", Convert.ToInt32(_gelenEvrak_itr[1]));
                     gdba.GetValues("getItemVal1", "", ref _giden_evrakERItv, nsAlnovia.SQLObjectType.UdffScalar);
                     this.Label13.InnerText = nsStcCls.StcCls._prepareHtmlText(_giden_evrakERItv[0].ToString());
                     this.Label13.Attributes.Add("title", string.Concat("Gönderen Birim: ", _gelenEvrak_itr[4].ToString()));
                  }
                  else
                  {
                     this.Label13.InnerText = nsStcCls.StcCls._prepareHtmlText(_gelenEvrak_itr[4].ToString());
                  }
                  // Every database call is finished at this point, so the connection object is
                  // released before the barcode and label work.
                  gdba.Dispose();

                  // A stored pibar value is encoded as given. Otherwise a value is built from "I",
                  // the two-digit year, the id, a space and the document number. For example, year
                  // 24, id 57 and number "345" give "I2457 345".
                  if (_gelenEvrak_itr[7] != DBNull.Value && _gelenEvrak_itr[7].ToString() != string.Empty)
                  {
                     imgBar.ImageUrl = "data:image/gif;base64," + nsStcCls.StcCls.getBarcodeForGidenEvrak_2(_gelenEvrak_itr[7].ToString());
                  }
                  else if (_gelenEvrak_itr[2] != DBNull.Value && _gelenEvrak_itr[3] != DBNull.Value)
                  {
                     imgBar.ImageUrl = "data:image/gif;base64," + nsStcCls.StcCls.getBarcodeForGidenEvrak_2(
                                                "I" + Convert.ToDateTime(_gelenEvrak_itr[3]).ToString("yy") +
                                                                _gxID.ToString() + " " + _gelenEvrak_itr[2].ToString()
                                                );
                  }
                  else
                  {
                     imgBar.Visible = false;
                  }

                  this.Label1.Text = this.Label2.Text = "&nbsp;";
                  if (_gelenEvrak_itr[3] != DBNull.Value)
                  {
                     this.Label7.Text = nsStcCls.StcCls.prepareDate(_gelenEvrak_itr[3]);
                  }
                  else
                  {
                     this.Label7.Text = "---";
                  }

                  if (_gelenEvrak_itr[11] != DBNull.Value)
                  {
                     // evrakturu is narrowed to Int16 before it is mapped to its display text.
                     this.Label7x.Text = nsStcCls.StcCls.Evrakturu2(Convert.ToInt16(_gelenEvrak_itr[11]));
                  }

                  this.Label9.Text = HttpUtility.HtmlEncode(_gelenEvrak_itr[9].ToString());
                  if (_gelenEvrak_itr[10].ToString() != string.Empty)
                  {
                     // The text is encoded first and "++" is replaced afterwards, so the inserted
                     // <br /> survives. For example, "A++B" renders as A, a line break, then B.
                     this.Label10.Text = HttpUtility.HtmlEncode(_gelenEvrak_itr[10].ToString()).Replace("++", "<br />");
                  }
                  else
                  {
                     // When there is no related-document text, its value label and both caption
                     // labels are hidden together.
                     this.Label10.Visible = this.Label14.Visible = this.Label14x.Visible = false;
                  }
                  if (_gelenEvrak_itr[12].ToString() != string.Empty)
                  {
                     // Each CRLF pair in the attachments text becomes a line break; a lone LF is
                     // left as it is.
                     this.Label12.Text = HttpUtility.HtmlEncode(_gelenEvrak_itr[12].ToString()).Replace("\r\n", "<br />");
                  }
                  else
                  {
                     this.Label12.Visible = this.Label15.Visible = false;
                  }

                  if (_arrayEkDosyaListesi_itr != null)
                  {
                     #region Rich Edit Goster

                     // Literal1 is hidden whenever the body-file lookup returned an array, even
                     // before it is known whether the file exists.
                     this.Literal1.Visible = false;

                     if (null != _arrayEkDosyaListesi_itr && _arrayEkDosyaListesi_itr.Length == 1)
                     {
                        String docx3Path = nsStcCls.StcCls.getWebConfigValue("EDir") + _arrayEkDosyaListesi_itr[0].ToString();

                        if (File.Exists(docx3Path))
                        {
                           Byte[] docx3Byte = File.ReadAllBytes(docx3Path);
                           fscls.ixfx.ixd(ref docx3Byte);
                           // Code page 28599 is ISO-8859-9. The decoded text is assigned to the
                           // Literal as raw markup, without HTML encoding.
                           this.Literal2.Text = System.Text.Encoding.GetEncoding(28599).GetString(docx3Byte);
                        }
                        else
                        {
                           // A missing body file shows a message in place of the body instead of
                           // redirecting, so the rest of the fields still render.
                           this.Literal2.Text = "Yazı gövde dosyası bulunamadı !";
                        }
                     }
                     else
                        this.Literal2.Visible = false;
                     #endregion
                  }
               }
               #endregion
            }
         }
      }
   }
}
