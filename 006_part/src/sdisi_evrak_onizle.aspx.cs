/*
 * Renders a read-only preview of a document record named by four query-string values, after
 * checking a Str2SHA value that ties those values to the current session. Page_Load picks one of
 * three routes by the "@@@" value. "1" checks permission, lists attachments, and shows either an
 * XSLT rendering of a stored XML file or a text template filled from database columns. "2" only
 * verifies and prints a message, while any other value verifies a different hash, looks up a
 * stored file name and renders it the same XSLT way. ppareFileScript2 builds hashed attachment
 * links, and prepareObjText turns column values into template text.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsStcCls;
using nsAlnovia;
using fscls;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml;
using sendSMS;
using System.IO;

public partial class sdisi_evrak_onizle : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // With no query keys at all the page only writes an error text.
        if (Request.QueryString.HasKeys())
        {

            int recid = -1;
            string pibar = string.Empty;
            string krksnumStr = string.Empty;
            string protoSHA = string.Empty;
            try
            {
                // A missing key makes the indexer return null, so ToString throws; a non-numeric
                // "@" makes Convert.ToInt32 throw. Both reach the catch, which writes an error and
                // ends the handler.
                recid = Convert.ToInt32(Request.QueryString["@"].ToString());
                pibar = Request.QueryString["@@"].ToString();
                krksnumStr = Request.QueryString["@@@"].ToString();
                protoSHA = Request.QueryString["@@@@"].ToString();
            }
            catch
            {
                Response.Write("Hatalı parametre!"); return;
            }

            // pibar may still be empty here; on each route it is only compared against a computed
            // hash.
            if (string.IsNullOrEmpty(protoSHA) || string.IsNullOrEmpty(krksnumStr))
            {
                Response.Write("Parametre geçerli bir değer içermiyor!"); return;
            }

            if (krksnumStr == "1" || krksnumStr == "2")
            {
                // For route 1, pibar must equal the hash of recid, the session id, a fixed string,
                // ixfx.lnk and protoSHA. A link therefore only verifies within the session that
                // produced it.
                if (krksnumStr == "1")
                {
                    //gelen evrak
                    if (ixfx.Str2SHA(recid.ToString() + Session.SessionID + "Ge=o7+" + fscls.ixfx.lnk + protoSHA) != pibar)
                    { Response.Write("Doğrulama hatalı!"); return; }

                    #region yetki kontrol
                    // The permission call runs under user id -1 and passes protoSHA inside the
                    // description text together with the caller's IP address.
                    gdba g = new gdba();
                    g.NewParam("@recID", recid, "");

                    g.NewParam("@usrID", (-1), "");//sistem ici kayit cunku
                    g.NewParam("@aciklama", "sdisi_evrak_onizle.aspx , Erişim No:" + protoSHA, "");
                    g.NewParam("@userIP", Request.UserHostAddress, "");
                    g.NewParam("@rc_type", 0, "");

                    ExType ext = g.ExcQuery("cTopicPerms", SQLReturnType.RETURN_VALUE_INT);
                    // A call error or a ReturnVal of -1 both count as refusal. Response.Redirect
                    // ends the request, so nothing below runs in that case.
                    if (!ext.NoError || ext.ReturnVal == -1)
                    {
                        g.Dispose();
                        Response.Redirect("timeout.aspx?@=32");
                    }
                    #endregion

                    #region ...
                    DataTable dt = new DataTable();
                    // Attachment rows are read by position: column 0 is the attachment id for the
                    // link script, column 2 the encoded title and column 1 the encoded link text.
                    g.FillObj<DataTable>(ref dt, "sgeDosyaEkleri", "", false, new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, recid));

                    string dtemp = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a>,&nbsp;&nbsp;";
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        ge_dosya_ekleri.Text = "<b>Dosya Ekleri</b>:&nbsp;";
                        foreach (DataRow a in dt.Rows)
                        {
                            // Type 2 and protoSHA enter this link's hash; the outgoing route below
                            // passes 3 and krksnumStr instead.
                            ge_dosya_ekleri.Text += string.Format(dtemp, ppareFileScript2(2, recid, Convert.ToInt32(a[0]), this.Session.SessionID, protoSHA), HttpUtility.HtmlEncode(a[2].ToString()), HttpUtility.HtmlEncode(a[1].ToString()));
                        }
                        dt.Dispose();
                    }
                    #endregion

                    #region  evrak...
                    //evrak bilgileri

                    g.ClearParams();
                    g.NewParam("@gEvrakID", recid, "");

                    // The returned value is a file name appended to the EDir setting; an empty
                    // string means no stored file, and the template branch is used instead.
                    ExType ex = g.ExcQuery("geEvrakAnayazi", SQLReturnType.Uniqueidentifier, 70);

                    if (ex.ReturnVal2 == null || !ex.NoError)
                    {
                        g.Dispose();
                        Response.Redirect("timeout2.aspx?@=8");
                    }

                    if (ex.ReturnVal2.ToString() != "")
                    {
                        //html dosyasi varsa onu gosteriyoruz..

                        string dirFile = StcCls.getWebConfigValue("EDir") + ex.ReturnVal2.ToString();
                        if (File.Exists(dirFile))
                        {
                            string XSLTFilePath = StcCls.getWebConfigValue("xFiles") + "Giden_Evrak.xslt";

                            Byte[] content = File.ReadAllBytes(dirFile);
                            ixfx.ixd(ref content);//içindekileri giydir
                            // DTDs are parsed, but with XmlResolver set to null no external
                            // resource they reference is loaded.
                            XmlReaderSettings xrs = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                            XPathDocument myXPathDoc = new XPathDocument(XmlReader.Create(new System.IO.MemoryStream(content), xrs));
                            content = null;

                            XslCompiledTransform myXslTrans = new XslCompiledTransform();

                            myXslTrans.Load(XSLTFilePath);

                            // Clearing buffered content first makes the transform output the start
                            // of the response body.
                            Response.ClearContent();
                            Response.ContentType = "text/HTML";

                            myXslTrans.Transform(myXPathDoc, null, Response.OutputStream);
                        }
                        else
                        {
                            Response.Write("Evrak dosyası dosyası bulunamadı !");
                        }
                    }
                    else
                    {
                        // The 15 slots match the 15 column names passed to GetValues, so indexes
                        // follow that list: objs[8] is konuID, objs[13] is sbno, objs[14] is
                        // sd_erisim_no.
                        object[] objs = new object[15];
                        string konuNo = string.Empty;

                        string MailSablonPath = StcCls.getWebConfigValue("xFiles") + "sdisi_gelen_evrak.txt";

                        g.ClearParams();
                        g.NewParam("@geEvrakID", recid, "");

                        g.GetValues("sGelenEvrak5", "sube_ID,gEvrakNo,gEvrakTarihi,gYer,eiptal,pibar,gSekli,gEvrakKonusu,konuID,gEvrakIlgi,evrakturu,ekler,aciklama, sbno, sd_erisim_no", ref objs);
                        // Any other length redirects. The redirect ends the request, so the fixed
                        // indexes below are only read on a full row.
                        if (objs == null || objs.Length != 15)
                        {
                            g.Dispose();
                            Response.Redirect("timeout2.aspx?@=8");
                        }
                        g.ClearParams();
                        // konuID is converted with Convert.ToInt32, so a DBNull there throws
                        // rather than redirecting.
                        g.NewParam("@RCID", Convert.ToInt32(objs[8]), "");
                        ex = g.ExcQuery("getKonuNo", SQLReturnType.Uniqueidentifier, 50);
                        if (!ex.NoError || ex.ReturnVal2 == null)
                        {
                            g.Dispose();
                            Response.Redirect("timeout.aspx?@=17");
                        }

                        // Example: sbno "A", getKonuNo "12" and gEvrakNo "345" give "A - 12 -
                        // 345". An empty gEvrakNo resets the text to "", which then becomes "---".
                        if (objs[13] != System.DBNull.Value && objs[13].ToString() != "")
                            konuNo = objs[13].ToString() + " - ";

                        if (ex.ReturnVal2 != System.DBNull.Value)
                            konuNo += ex.ReturnVal2.ToString();

                        if (objs[1] != System.DBNull.Value && objs[1].ToString() != string.Empty)
                            konuNo += " - " + objs[1].ToString();
                        else konuNo = "";

                        if (konuNo == string.Empty)
                            konuNo = "---";

                        if (File.Exists(MailSablonPath))
                        {
                            // Code page 28599 is ISO-8859-9, so the template must be stored in
                            // that encoding.
                            string templateCont = File.ReadAllText(MailSablonPath, Encoding.GetEncoding(28599));
                            string bodyyx = templateCont;

                            object[] vs = new object[11];

                            // vs[0] to vs[10] fill placeholders {0} to {10}. The numeric second
                            // argument picks the formatting mode in prepareObjText; vs[9] comes
                            // from the pibar column.
                            vs[0] = prepareObjText(objs[3], 1); //"gYer"                  //yer                            
                            vs[1] = HttpUtility.HtmlEncode(konuNo);                     //evrak no
                            vs[2] = StcCls.prepareDate(objs[2], "");                    // "gEvrakTarihi"
                            vs[3] = prepareObjText(objs[6], 4); //gSekli                //sekli
                            vs[4] = prepareObjText(objs[10], 2);  //"evrakturu"          //evrak tipi
                            vs[5] = prepareObjText(objs[7], 1);   //gEvrakKonusu         //evrak konu
                            vs[6] = prepareObjText(objs[9], 1);   //gEvrakIlgi           //evrak ilgi...
                            vs[7] = prepareObjText(objs[11], 3);  //ekler                //evrak ekler
                            vs[8] = prepareObjText(objs[12], 1);  //aciklama
                            vs[9] = prepareObjText(objs[5], 1);
                            vs[10] = prepareObjText(objs[14], 1);

                            // string.Format throws FormatException if the template uses an index
                            // above 10 or an unescaped brace.
                            bodyyx = string.Format(bodyyx, vs);

                            Literal1.Text = bodyyx;
                        }
                        else
                        {
                            Literal1.Text = "Şablon dosyası bulunamadı!";
                        }

                    }

                    g.Dispose();
                    #endregion




                    return;
                }
                else if (krksnumStr == "2")
                {
                    // Route 2's hash leaves protoSHA out and uses a different fixed string, so a
                    // route 1 pibar does not verify here.
                    if (ixfx.Str2SHA(recid.ToString() + Session.SessionID + "e=O1_" + fscls.ixfx.lnk) != pibar)
                    { Response.Write("Doğrulama hatalı!"); return; }

                    Response.Write("Sistem dışı kayıt bul giden evrak ek dosya gösterme işlemi TANIMSIZ");

                    return;
                }


            }

            // On this route protoSHA itself must be the hash of recid, pibar, krksnumStr and the
            // session id, in that order.
            if (ixfx.Str2SHA(recid.ToString() + pibar + krksnumStr + Session.SessionID) != protoSHA)
            { Response.Write("Doğrulama hatalı!"); return; }

            object[] g1 = new object[1];
            string evrakfilename = null;
            using (gdba g = new gdba())
            {
                g.NewParam("@userIP", Request.UserHostAddress, "");
                g.NewParam("@pibar", pibar, "");
                g.NewParam("@krksnum", krksnumStr, "");
                g.NewParam("@gxeID", recid, "");

                // A single output value is expected: the stored file name of the document, looked
                // up with the caller's IP address and the pibar and krksnum values.
                g.GetValues("getgiEvrFLNM", "@dosyaAdiMD5", ref g1);

                DataTable dt = new DataTable();
                g.FillObj<DataTable>(ref dt, "sgiDosyaEkleri", "", false, new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, recid));



                // Rendering needs exactly one returned value and a non-null attachment table;
                // otherwise only "Hata oluştu!" is written.
                if (g1 != null && g1.Length == 1 && dt != null)
                {
                    evrakfilename = g1[0].ToString();
                    string dirFile = StcCls.getWebConfigValue("EDir") + evrakfilename;

                    if (File.Exists(dirFile))
                    {
                        string XSLTFilePath = StcCls.getWebConfigValue("xFiles") + "Giden_Evrak.xslt";

                        Byte[] content = File.ReadAllBytes(dirFile);
                        ixfx.ixd(ref content);//içindekileri giydir
                        XmlReaderSettings xrs = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                        XPathDocument myXPathDoc = new XPathDocument(XmlReader.Create(new System.IO.MemoryStream(content), xrs));
                        content = null;

                        XslCompiledTransform myXslTrans = new XslCompiledTransform();

                        myXslTrans.Load(XSLTFilePath);

                        Response.ClearContent();
                        Response.ContentType = "text/HTML";

                        myXslTrans.Transform(myXPathDoc, null, Response.OutputStream);

                        // The attachment links are built after the transform has written to the
                        // output stream, using type 3 and krksnumStr in each link hash.
                        string dtemp = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a>,&nbsp;&nbsp;";

                        if (dt.Rows.Count > 0)
                        {
                            ge_dosya_ekleri.Text = "<b>Dosya Ekleri</b>:&nbsp;";
                            foreach (DataRow a in dt.Rows)
                            {
                                ge_dosya_ekleri.Text += string.Format(dtemp, ppareFileScript2(3, recid, Convert.ToInt32(a[0]), this.Session.SessionID, krksnumStr), HttpUtility.HtmlEncode(a[2].ToString()), HttpUtility.HtmlEncode(a[1].ToString()));
                            }
                        }
                    }
                    else
                    {
                        Response.Write("Evrak dosyası bulunamadı !");
                        return;
                    }
                }
                else
                {
                    Response.Write("Hata oluştu!");
                    return;
                }
            }
        }
        else
        {
            Response.Write("Parametre bekleniyordu !"); return;
        }
    }

    /// <summary>
    /// Builds an onclick script that calls previewFl with a prepareFile2.aspx URL. The fourth
    /// parameter is the Str2SHA of the values joined with "|", for example
    /// "2|10|5|&lt;session&gt;|&lt;fixed&gt;|&lt;sdkersno&gt;" for svtp 2, mrid 10 and drid 5.
    /// sdkersno is also sent as the fifth parameter.
    /// </summary>
    private string ppareFileScript2(short svtp, int mrid, int drid, string usrssID, string sdkersno = "")
    {
        string s;
        s = "javascript:previewFl('prepareFile2.aspx?@=" + svtp.ToString() + "&@@=" + mrid.ToString() + "&@@@=" + drid.ToString() + "&@@@@=" + ixfx.Str2SHA(string.Join("|", svtp, mrid, drid, usrssID, "fl#*dl1g_" + fscls.ixfx.lnk, sdkersno)) + "&@@@@@=" + sdkersno + "');";
        return s;
    }

    /// <summary>
    /// Converts one column value to display text by mode. Empty or null values give "---", and any
    /// ctp other than 1 to 4 returns an empty string.
    /// </summary>
    private string prepareObjText(object valx, short ctp = 1)
    {
        string val = string.Empty;
        if (ctp == 1)
        {
            // DBNull.ToString() returns an empty string, so database nulls show as "---" in this
            // mode.
            if (string.IsNullOrEmpty(valx.ToString()))
                val = "---";
            else
                val = HttpUtility.HtmlEncode(valx.ToString());
        }
        else if (ctp == 2)
        {
            // Mode 2 converts the value with Convert.ToInt16 and passes it to StcCls.Evrakturu, so
            // a value outside the Int16 range throws.
            if (valx == System.DBNull.Value || valx == null)
                val = "---";
            else
                val = StcCls.Evrakturu(Convert.ToInt16(valx));
        }
        else if (ctp == 3)
        {
            // Mode 3 encodes first and then replaces CRLF pairs with line-break tags, so the
            // inserted tags are not escaped.
            if (string.IsNullOrEmpty(valx.ToString()))
                val = "---";
            else
                val = HttpUtility.HtmlEncode(valx.ToString()).Replace("\r\n", "<br />");

        }
        else if (ctp == 4)
        {
            // Mode 4 is the same conversion as mode 2 but maps the number through Gelissekli.
            if (valx == System.DBNull.Value || valx == null)
                val = "---";
            else
                val = nsStcCls.StcCls.Gelissekli(Convert.ToInt16(valx));
        }

        return val;
    }
}
