/*
 * Attaches uploaded files to a record whose id, attachment type and verification key arrive in the
 * query string. On first load the key must equal the hash of id, session id and a suffix chosen by
 * type. Button1_Click reads each posted file and its matching description by position. It encodes
 * the file with ixe, stores it under the EDir folder with a name built from a reference number,
 * and inserts a row through igxDosyaEkleri. Spreadsheets can also go to a local TCP converter,
 * whose PDF result is stored as a second attachment. Per-file errors collect in strs; full success
 * sets formstatus to "2".
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class multifileUpload : System.Web.UI.Page
{
    private nsUser.UserInf uinf;

    private int tmpID
    {
        get { if (ViewState["tmpID"] == null) return -1; else return Convert.ToInt32(ViewState["tmpID"]); }
        set { ViewState["tmpID"] = value; }
    }//evrak id
    private short svtp
    {
        get { if (ViewState["svtp"] == null) return -1; else return Convert.ToInt16(ViewState["svtp"]); }
        set { ViewState["svtp"] = value; }
    }//evrak soru tipi-1  görev soru tipi-2  giden soru tipi-3

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        lblerr.Text = "&nbsp;";
        lblblg.InnerHtml = "&nbsp;";
        if (!IsPostBack)
        {
            string[] keysColl = Request.QueryString.AllKeys;
            // Exactly three query keys are expected: "@" id, "@@" key and "@@@" type.
            if (keysColl == null || keysColl.Length != 3) { Response.Redirect("timeout.aspx?@=6"); return; }

            try
            {
                tmpID = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            try
            {
                svtp = Convert.ToInt16(Request.QueryString["@@@"].ToString());
                // Types outside 1 to 4 are rejected.
                if (svtp <1 || svtp > 4)
                    Response.Redirect("timeout.aspx?@=7");
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            string vkey = String.Empty;
            try
            {
                vkey = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            // An empty key is rejected before any hash is compared.
            if (vkey == "") { Response.Redirect("timeout.aspx?@=6"); }

            // Each type has its own suffix, so a key made for one type or another session does not
            // match here.
            if (svtp == 1)
            {
                if (fscls.ixfx.Str2SHA(tmpID.ToString() + uinf.sesID + "mF2*") != vkey)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
            }
            else if (svtp == 2)
            {
                if (fscls.ixfx.Str2SHA(tmpID.ToString() + uinf.sesID + "M2_w1") != vkey)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
            }
            else if (svtp == 3)
            {
                if (fscls.ixfx.Str2SHA(tmpID.ToString() + uinf.sesID + "D9-1x") != vkey)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
            }
            else if (svtp == 4)
            {
                if (fscls.ixfx.Str2SHA(tmpID.ToString() + uinf.sesID + "O4#X1") != vkey)
                    Response.Redirect("timeout.aspx?@=5");
            }
        }
    }

    /// <summary>
    /// Writes FileData to fileName and returns false on failure after logging. FileMode.CreateNew
    /// throws when the file already exists, so an existing file is never overwritten.
    /// </summary>
    bool SaveFile(ref Byte[] FileData, string fileName)
    {
        System.IO.FileStream LocalFile;
        try
        {
            LocalFile = new System.IO.FileStream(fileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
        }
        catch (Exception ex)
        {
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Çoklu dosya seçim ve kayıt işlemi, dosya kayıt başarısız (1)", ex.Message, nsAlnovia.ExRecordType._Exlix);
            return false;
        }
        try
        {
            LocalFile.Write(FileData, 0, FileData.Length);
        }
        catch (Exception ex)
        {
            if (LocalFile != null) { LocalFile.Close(); }
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Çoklu dosya seçim ve kayıt işlemi, dosya kayıt başarısız (2)", ex.Message, nsAlnovia.ExRecordType._Exlix);
            return false;
        }
        LocalFile.Close();
        return true;
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        string strs = "";
        HttpFileCollection col = HttpContext.Current.Request.Files;
        ArrayList ltxtDes = new ArrayList();

        // Descriptions come from every form field whose name contains "TextField", with
        // apostrophes replaced by spaces. File k is paired with description k by position.
        foreach (String s in HttpContext.Current.Request.Form.AllKeys)
        {
            if (s.IndexOf("TextField") != -1)
                ltxtDes.Add(HttpContext.Current.Request.Form[s].Replace("'"," "));
        }

        if (ltxtDes.Count != col.Count)
        {
            lblerr.Text = "Dosya seçim alanları ve açıklama alanları eşit değil! Beklenmeyen hata!";
            return;
        }

        if (col == null || col.Count == 0)
        {
            lblerr.Text = "Herhangi bir dosya seçimi yapılmamış";
            return;
        }

        // A single file input with no content means nothing was chosen.
        if (col.Count == 1 && col[0].ContentLength == 0)
        {
            lblerr.Text = "Herhangi bir dosya seçimi yapılmamış";
            return;
        }

        bool saveSuccess;
        int sID, sID2;
        int fileSize = -1;
        string fileName, sft, e64md5, e64md5Pdf;

        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            nsAlnovia.ExType rt;

            // The folder path is joined to the stored name by plain concatenation, so the
            // configured value must end with a path separator.
            string fileDir = nsStcCls.StcCls.getWebConfigValue("EDir");
            for (int k = 0; k < col.Count; k++)
            {
                if (col[k].ContentLength > 0)
                {
                    fileName = System.IO.Path.GetFileName(col[k].FileName); 
                    // The extension is the lowercased text after the last dot. "Rapor.XLSX" gives
                    // "xlsx"; ".xls" or a name without a dot gives "".
                    int indx = fileName.LastIndexOf('.');
                    if (indx > 0)
                        sft = fileName.Substring(indx + 1).Trim().ToLower();
                    else
                        sft = "";

                    // Both spellings of the main letter's name are stored as "ana_yazi.pdf".
                    if (fileName.ToLower() == "anayazi.pdf" || fileName.ToLower() == "anayazı.pdf")
                            fileName = "ana_yazi.pdf";

                    // Files with no extension or one longer than 6 characters are skipped with a
                    // message.
                    if (sft.Length == 0 || sft.Length > 6) //Attack Front End
                    {
                        strs = strs + "Geçersiz uzantı:" + HttpUtility.HtmlEncode(fileName) + "  ";
                        continue;
                    }

                    db.ClearParams();
                    // Each stored file needs a fresh reference number. If one cannot be obtained,
                    // the loop stops and the remaining files are not processed.
                    rt = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType._SqlInt, 1);
                    if (rt.NoError == false || rt.ReturnVal == -1)
                    {
                        strs = strs + "Referans numarası alınamadı!";
                        break;
                    }
                    else
                        sID = rt.ReturnVal;
                    
                    // Stored name = reference + SHA1 of (file name + suffix) + ".ix". For
                    // reference 120 it is "120" followed by the hash, so equal file names still
                    // get distinct names.
                    e64md5 = sID.ToString() + fscls.ixfx.Str2SHA1(fileName + "*u0dcm;") + ".ix";

                    saveSuccess = false;
                    try
                    {
                        fileSize = col[k].ContentLength;
                        // The buffer is sized from ContentLength and filled with one Read call.
                        Byte[] Data = new Byte[col[k].ContentLength];

                        using (System.IO.Stream st = col[k].InputStream)
                        {
                            st.Read(Data, 0, col[k].ContentLength);
                        }

                        if (Data.Length > 0)
                        {
                            string tmpdir,masterFile,slaveFile,rtT;
                            bool wConv;
                            tmpdir = "";
                            masterFile = "";
                            slaveFile = "";
                            rtT="";
                            wConv = false;
                            // When config "xls2pdf" is "1", spreadsheets are first written raw to
                            // TmpDir2 under a GUID name. This happens before ixe changes Data, so
                            // the converter gets the original bytes.
                            if (sft == "xls" || sft == "xlsx" || sft == "ods")
                            { //-------------- WORKED WITH A SLAVE PROCESS ------------
                                if (nsStcCls.StcCls.getWebConfigValue("xls2pdf") == "1")
                                {
                                    tmpdir = nsStcCls.StcCls.getWebConfigValue("TmpDir2");
                                    masterFile = Guid.NewGuid().ToString() + "." + sft;                                    
                                    System.IO.File.WriteAllBytes(tmpdir + masterFile, Data);
                                    wConv = true;
                                }
                            }

                            // ixe changes the buffer in place, so everything after this line sees
                            // encoded bytes.
                            fscls.ixfx.ixe(ref Data);
                            if (SaveFile(ref Data, fileDir + e64md5))
                            {
                                saveSuccess = true;
                                // Conversion is tried only after the main file has been saved.
                                if (wConv)
                                {
                                    try
                                    {
                                    int port = 1211;
                                    // The default port is replaced by config "Port3"; a missing or
                                    // bad value throws and is logged by the catch below.
                                    port = Convert.ToInt32(nsStcCls.StcCls.getWebConfigValue("Port3"));
                                    using (System.Net.Sockets.TcpClient clientSocket = new System.Net.Sockets.TcpClient("localhost", port))
                                    {
                                        using (System.Net.Sockets.NetworkStream networkStream = clientSocket.GetStream())
                                        {
                                            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(networkStream);
                                            // The converter protocol is one request line, "1" +
                                            // temp file name, and one reply line. "ok" means it
                                            // wrote the temp name + ".pdf" next to the source.
                                            streamWriter.WriteLine("1" + masterFile);
                                            streamWriter.Flush();
                                            System.IO.StreamReader streamReader = new System.IO.StreamReader(networkStream);
                                            // ReadLine waits until the converter answers or closes
                                            // the connection.
                                            rtT = streamReader.ReadLine(); //this is blocking
                                            streamReader.Close();  
                                        }
                                    }
                                    if (rtT == "ok")
                                    {
                                        Data = null;
                                        // The PDF is read into memory, its temp file deleted, and
                                        // the bytes encoded. It is then stored under a second
                                        // reference as "(Kopya) name.pdf" with the same
                                        // description.
                                        Data = System.IO.File.ReadAllBytes(tmpdir + masterFile + ".pdf");
                                        System.IO.File.Delete(tmpdir + masterFile + ".pdf");
                                        fscls.ixfx.ixe(ref Data);

                                        db.ClearParams();
                                        rt = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType._SqlInt, 1);
                                        sID2 = rt.ReturnVal;
                                        e64md5Pdf = sID2.ToString() + fscls.ixfx.Str2SHA1(fileName + "*u0dcm;") + ".ix";
                                        if (SaveFile(ref Data, fileDir + e64md5Pdf))
                                        {
                                            db.ClearParams();
                                            db.NewParam("@svtp", svtp);
                                            db.NewParam("@ekID", sID2);
                                            db.NewParam("@gxEvrakID", tmpID);
                                            db.NewParam("@dosyaAdi", "(Kopya) " + fileName + ".pdf");
                                            db.NewParam("@dosyaAciklama", ltxtDes[k]);
                                            db.NewParam("@dosyaUzanti", "pdf");
                                            db.NewParam("@dosyaBoyut", Data.Length);
                                            db.NewParam("@dosyaAdiMD5", e64md5Pdf);
                                            db.NewParam("@dosyaHtml", false);
                                            db.NewParam("@usrID", uinf.UserID);
                                            db.NewParam("@userIP", Request.UserHostAddress);
                                            db.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType._NonQuery, 1);
                                        }
                                    }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Conversion errors are only logged; they add nothing to
                                        // strs, so the upload still reports success.
                                        nsAlnovia.DbaException.WriteExc("xls2pdf", -1, "Çoklu dosya aktarımı, pdf dönüşümü başarısız: " + fileName, ex.Message, nsAlnovia.ExRecordType._Exlix);
                                    }
                                }
                            }
                        }
                        Data = null;
                    }
                    catch (HttpException wex)
                    {
                        strs = strs + "Dosya aktarımı başarısız :  " + HttpUtility.HtmlEncode(col[k].FileName) + "<br />";
                        nsAlnovia.DbaException.WriteExc("FileSaveAs", wex.ErrorCode, "Çoklu dosya aktarımı kayıt başarısız: " + col[k].FileName, wex.Message, nsAlnovia.ExRecordType._Exlix);
                    }
                    // The original file's row is inserted after any PDF copy's row.
                    if (saveSuccess)
                    {
                        db.ClearParams();
                        db.NewParam("@svtp", svtp);
                        db.NewParam("@ekID", sID);
                        db.NewParam("@gxEvrakID", tmpID);
                        db.NewParam("@dosyaAdi", fileName);
                        db.NewParam("@dosyaAciklama", ltxtDes[k]);
                        db.NewParam("@dosyaUzanti", sft);
                        db.NewParam("@dosyaBoyut", fileSize);
                        db.NewParam("@dosyaAdiMD5", e64md5);
                        db.NewParam("@dosyaHtml", false);
                        db.NewParam("@usrID", uinf.UserID);
                        db.NewParam("@userIP", Request.UserHostAddress);
                        if (db.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType._NonQuery, 1).NoError == false)
                            strs = strs + "Dosya tablo kaydı başarısız :  " + HttpUtility.HtmlEncode(col[k].FileName) + "<br />";
                    }
                }
            }
            db.Dispose();
            // An empty strs means every file was stored; formstatus "2" reports this to the page,
            // otherwise the collected messages are shown.
            if (strs == "")
            {
                lblerr.Text = "Tüm dosyalar başarılı bir şekilde aktarıldı";
                formstatus.Value = "2";
                return;
            }
            else
                lblerr.Text = strs;
        }
    }
}
