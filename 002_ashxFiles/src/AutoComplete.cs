using System;
using System.Web;
using System.IO;
using System.Text;
using System.Data;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using fscls;
using nsAlnovia;
using nsStcCls;
using nsUser;

/// <summary>
/// [ScriptService] lets the web methods below be called from browser script. Each method marked
/// EnableSession = true also gets ASP.NET session state.
/// </summary>
[WebService(Namespace = "http://docservice.example/webserv2/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[ScriptService]
public class AutoComplete : System.Web.Services.WebService {

    /// <summary>
    /// Code page number passed to Encoding.GetEncoding for every text read and write in this class:
    /// footer files, draft form bodies, form body bytes and user template files. Because one value
    /// is shared, a file written by one method is read back by another with the same encoding.
    /// </summary>
    private const int iso8 = 28599;

    /// <summary>
    /// The class keeps no instance state besides the constant above, so each web method works only
    /// from its arguments, the session user and the database.
    /// </summary>
    public AutoComplete () {
    }

    #region "---SUB & FUNCTIONS---"

    /// <summary>
    /// Turns a bool into the literal text "1" or "0" so it can be pasted as a numeric argument into
    /// generated JavaScript calls. For example, true becomes rcins4i(7,1).
    /// </summary>
    private string convertbool2int(bool vle) {
        return vle ? "1" : "0";
    }

    /// <summary>
    /// Writes the whole byte array to fileName and returns true only when opening and writing both
    /// succeeded. On failure it logs through WriteExc and returns false. The log text ends in "(1)"
    /// when the file could not be opened and "(2)" when the write failed. Callers in prepareGieForm
    /// turn a false result into an exception. FileData is passed by ref but its contents are not
    /// changed here.
    /// </summary>
    private bool SaveFile(ref byte[] FileData, string fileName)
    {
        FileStream NewFileStream;
        try
        {
            // FileMode.Create makes a new file or truncates an existing one. Saving under a name
            // that already exists therefore replaces its content.
            NewFileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        }
        catch (Exception ex)
        {
            // The stream was never created, so there is nothing to close. The method logs with
            // code -1 and reports failure.
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Giden evrak düzeltme sonrası oluşan dosya diske kayıt yapılamadı (1)", ex.Message, nsAlnovia.ExRecordType.Hata);
        
            return false;
        };

        try
        {
            NewFileStream.Write(FileData, 0, FileData.Length);
        }
        catch (Exception ex)
        {
            // Closes the stream so the file handle is released before reporting the write failure.
            if (NewFileStream != null)
            {
                NewFileStream.Close();
            }
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Giden evrak düzeltme sonrası oluşan dosya diske kayıt yapılamadı (2)", ex.Message, nsAlnovia.ExRecordType.Hata);

            return false;
        };

        // Closing flushes buffered bytes to disk. True is returned only after this close.
        NewFileStream.Close();

        return true;
    }

    #endregion

    /// <summary>
    /// Needs no session. It returns fixed text plus the server's local time, so repeated calls show
    /// whether the service answers and how fresh the reply is.
    /// </summary>
    [WebMethod]
    public string TestServ() {
        return "EDYS Test Ok. " + DateTime.Now.ToString();
    }

    [WebMethod]
    public string str2HttpEncode(string strx) {
        // Returns HttpUtility.HtmlEncode of the input, letting client script encode text with the
        // server's rules.
        return HttpUtility.HtmlEncode(strx);
    }

    [WebMethod(EnableSession = true)]
    public string prepareGieForm2Text(string p1, string p2) {
        string s = "";
        s = StcCls.HtmlForm2Text(p2);

        return s;
    }

    [WebMethod(EnableSession = true)]
    public string[] getGxKonuEx(string p1, string P2) {
        string[] s = null;
        UserInf uinf = GetUserInf.GetUsrInf();
        // The thrown message reaches the client as a failed script call. The leading "#" matches
        // the error prefix used elsewhere in this class.
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC05)");

        DataTable tx = new DataTable();
        using (gdba d = new gdba())
        {
            d.FillObj<DataTable>(ref tx, "sGxEvrakKonuEx", "", false, new NewSqlParam("@userId", SqlDbType.Int, uinf.UserID)
                , new NewSqlParam("@Filterx", SqlDbType.VarChar, "%" + p1 + "%")
                , new NewSqlParam("@rc_type", SqlDbType.SmallInt, 0));
        }

        // When the table has no rows, s stays null. Callers therefore receive null, not an empty
        // array, for "no matches".
        if (tx != null && tx.Rows.Count > 0)
        {
            s = new string[tx.Rows.Count];

            for (int i = 0; i < tx.Rows.Count; i++)
            {
                s[i] = tx.Rows[i][0].ToString();
            }
        }

        // tx was created here and is disposed here, whether rows were found or not.
        tx.Dispose();
        return s;
    }

    [WebMethod(EnableSession = true)]
    public string prepareGieForm(string p1, string p2) {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC05)");

        int _dosyaEkID = -1;
        int grupID = -1;
        string dosyaYolu = "";
        string f = ""; string footerFile = "";

        // p1 must split on '_' into exactly six parts: five numeric values followed by a validator
        // digest, as in "12_5_7_1_0_<digest>". A value containing '_' changes the count and is
        // rejected with AC06.
        string[] param = p1.Split('_');
        if (param == null || param.Length != 6) // LNG(11): evrak_form.aspx?@=" + rid + "&@@=" + fid + "_" + gEvrakID + "_1_" + par2 + "_"
        {
            return "#err:Doğrulayıcı geçersiz !  (ERR:AC06)";
        }

        string so = "";
        string validator = param[5];

        // The five parts are concatenated with no separators, then the session user id, the
        // session's sesID and a fixed suffix are appended, and Str2SHA of the result is taken. For
        // user 42, "12","5","7","1","0" hash "125710" + "42" + sesID + suffix. A validator issued
        // under another session or to another user does not match.
        string gvalid = ixfx.Str2SHA(param[0] + param[1] + param[2] + param[3] + param[4] + uinf.UserID.ToString() + uinf.sesID + "?giX_f+*5");
        if (validator != gvalid)
        {
            return "#err:Doğrulayıcı geçersiz !  (ERR:AC07)";
        }

        //------------------------------------------ validator tamam
        if (!StcCls.checkInt(param[0]) || !StcCls.checkInt(param[1]) || !StcCls.checkInt(param[2]) || !StcCls.checkInt(param[3]) || !StcCls.checkInt(param[4]))
        {
            // Reached when any of the five values fails StcCls.checkInt. The Convert.ToInt32 calls
            // below run only after all five passed.
            return "#err:Değer dönüşümleri geçersiz ! (ERR:AC08)";
        }
        int recId = Convert.ToInt32(param[0]);
        // par2 decides the mode below: above zero, exactly -1, or any other value.
        int par2 = Convert.ToInt32(param[4]); //---duzeltme

        if (par2 > 0)
        {
            // One gdba instance serves both the reference call and the form lookup. It is disposed
            // explicitly before the file work starts.
            ExType et = new ExType(); gdba d = new gdba();
            // getRef_gxDosyaEkleri supplies a new attachment id. Its ReturnVal becomes both
            // _dosyaEkID and grupID.
            et = d.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
            _dosyaEkID = et.ReturnVal;
            grupID = et.ReturnVal;

            //--- evrak baslık info
            object[] o = new object[8];
            // Loads the eight form columns named in the next call for form id param[1] into o, in
            // list order. o[0] is FormTitle, o[1] to o[4] are the top, left, right and bottom
            // margins, o[5] is the orientation, o[6] is showPageFooter and o[7] is footer_height.
            d.NewParam("@FormId", Convert.ToInt32(param[1]), "");
            d.GetValues("sDocumentForms5", "FormTitle, top_margin, left_margin, right_margin, bottom_margin, page_orientation, showPageFooter, footer_height", ref o);
            d.Dispose();


            // The stored file name is the id, then Str2SHA1 of the id plus a fixed suffix, then
            // ".ix"; id 305 gives "305" + digest + ".ix". The same formula is used in the other
            // branch. The name is also sent as @dosyaAdiMD5, so the database record points at this
            // file.
            f = _dosyaEkID.ToString() + ixfx.Str2SHA1(_dosyaEkID.ToString() + "*u0dcm;") + ".ix";
            dosyaYolu = StcCls.getWebConfigValue("EDir");

            // Optional per-form footer, read from the "Forms" directory as <formId>_footer.ix.
            // When the file is missing, dinfo stays empty and is passed as such.
            footerFile = StcCls.getWebConfigValue("Forms") + param[1].ToString() + "_footer.ix";
            String dinfo = "";

            if (System.IO.File.Exists(footerFile))
            {
                dinfo = System.IO.File.ReadAllText(footerFile, Encoding.GetEncoding(iso8));
            }

            createGiEvrak1 pdfx = new createGiEvrak1();

            // Margins are passed in the order o[2], o[3], o[1], o[4], that is left, right, top,
            // bottom, which differs from the column order in the GetValues list. Editing either
            // the column list or this call means keeping the index mapping in step.
            byte[] FileData = pdfx.html2Pdf(StcCls.HtmlForm2Text(p2), Convert.ToInt32(o[2]), Convert.ToInt32(o[3]), Convert.ToInt32(o[1]), Convert.ToInt32(o[4]), Convert.ToInt32(o[5]), Convert.ToBoolean(o[6]), Convert.ToInt32(o[7]), dinfo);
            // The PDF bytes go through ixe by ref before being written. The non-draft HTML branch
            // does the same, so files saved to the EDir directory by this method are stored in
            // that form.
            fscls.ixfx.ixe(ref FileData);

            //---diske aktar...
            if (!SaveFile(ref FileData, dosyaYolu + f))
            {
                // The array reference is dropped before throwing. The message reaches the client
                // because this branch has no surrounding try.
                FileData = null;
                throw new Exception("Giden evrak için yazı gövdesi kayıt edilemedi!");
            }

            // Registers the saved file as an attachment of document par2. The display name is the
            // trimmed form title plus ".pdf", and @dosyaBoyut is the byte count after ixe.
            using (gdba d1 = new gdba())
            {
                //@svtp 3: giden evrak dosyası (form pdf)
                d1.NewParam("@svtp", 3);
                d1.NewParam("@ekID", _dosyaEkID);
                d1.NewParam("@gxEvrakID", par2);
                d1.NewParam("@dosyaAdi", o[0].ToString().Trim() + ".pdf");
                d1.NewParam("@dosyaAciklama", "Form");
                d1.NewParam("@dosyaUzanti", "pdf");
                d1.NewParam("@dosyaBoyut", FileData.Length);
                d1.NewParam("@dosyaAdiMD5", f);
                d1.NewParam("@dosyaHtml", false);
                d1.NewParam("@usrID", uinf.UserID);
                d1.NewParam("@userIP", Context.Request.UserHostAddress);
                // A failed insert does not throw. It only sets so to a "#" message, which the
                // success check below then leaves in place.
                if (!d1.ExcQuery("igxDosyaEkleri", SQLReturnType.RETURN_VALUE_NO).NoError)
                {
                    so = "#Dosya kayıt işlemi başarısız !";
                }
            }

            // so is still empty only when every step succeeded. "ok_giden1" is the success token
            // the client checks for.
            if (so == "") so = "ok_giden1";
        }
        else
        {
            // Only -1 selects the draft directory. Every other value in this branch writes to the
            // same EDir directory as PDF mode.
            if (par2 == -1) //form eki taslak dosya
            {
                dosyaYolu = StcCls.getWebConfigValue("FormTmp");
            }
            else
            {
                dosyaYolu = StcCls.getWebConfigValue("EDir");
            }

            using (gdba d = new gdba())
            {
                // A fresh attachment id is requested for both the draft and the body-replacement
                // paths.
                ExType et = d.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.RETURN_VALUE_INT, 1);
                _dosyaEkID = et.ReturnVal;
            }

            // -1 means no reference id was obtained, and nothing has been written yet when this
            // returns.
            if (_dosyaEkID == -1)
            {
                return "#err:Dosya referans numarası alınamadı ! (ERR:AC09)";
            }

            //--- geriye kalan -1 yada bir önceki işlem
            f = _dosyaEkID.ToString() + ixfx.Str2SHA1(_dosyaEkID.ToString() + "*u0dcm;") + ".ix";

            try
            {
                if (par2 == -1)
                {
                    // Drafts are stored as plain text in the iso8 code page, without ixe, and get
                    // no database record here.
                    System.IO.File.WriteAllText(dosyaYolu + f, p2, Encoding.GetEncoding(iso8));

                    // The array order fixes the digest input: record id, form id, new attachment
                    // id, user id, sesID, suffix. With ids 12, 5, 306 and user 42 that is
                    // "12"+"5"+"306"+"42"+sesID+suffix. The URL carries the first three values in
                    // order as @, @@@ and @@, so the target page can rebuild the same
                    // concatenation and compare it with @@@@.
                    string[] pvld = new string[6] { param[0], param[1], _dosyaEkID.ToString(), uinf.UserID.ToString(), uinf.sesID, "?giX_f+*5" };
                    so = "gidenevrak_yeni.aspx?pt=2&@=" + _dosyaEkID.ToString() + "&@@=" + pvld[0] + "&@@@=" + pvld[1] + "&@@@@=" + ixfx.Str2SHA(String.Concat(pvld));
                }
                else
                {
                    // The form text is encoded to bytes with the shared code page first. ixe then
                    // works on the bytes.
                    byte[] FileData = Encoding.GetEncoding(iso8).GetBytes(p2);
                    ixfx.ixe(ref FileData);

                    if (!SaveFile(ref FileData, dosyaYolu + f))
                    {
                        FileData = null;
                        throw new Exception("Giden evrak için yazı gövdesi kayıt edilemedi!");
                    }

                    using (gdba d = new gdba())
                    {
                        //---ana ek id
                        ExType et = new ExType();
                        // Looks up the id of the current main body file of document par2. The
                        // insert below needs it as @oldFileID.
                        d.NewParam("@rid", par2);
                        et = d.ExcQuery("getAnaDosyaHtmID", SQLReturnType.RETURN_VALUE_INT, 1);
                        if (!et.NoError || et.ReturnVal == -1)
                        {
                            // An error or a -1 result throws. The catch below turns it into the
                            // AC10 message.
                            throw new Exception("Aktif giden evrak govde ID bilgisi alınamadı!");
                        }
                        // Clears @rid so it is not sent with the insert that follows on the same
                        // instance.
                        d.ClearParams();

                        d.NewParam("@svtp", 3); //@svtp=1 pdf içerik  @svtp=2 ek   @svtp=3 anayazı
                        // The body id just read is passed alongside the new attachment id.
                        d.NewParam("@oldFileID", et.ReturnVal);
                        d.NewParam("@ekID", _dosyaEkID);
                        d.NewParam("@gxEvrakID", par2);
                        d.NewParam("@dosyaAdi", "anayazi.htm");
                        d.NewParam("@dosyaAciklama", "");
                        d.NewParam("@dosyaUzanti", "htm");
                        d.NewParam("@dosyaBoyut", FileData.Length);
                        d.NewParam("@dosyaAdiMD5", f);
                        d.NewParam("@dosyaHtml", true);
                        d.NewParam("@usrID", uinf.UserID);
                        d.NewParam("@userIP", Context.Request.UserHostAddress);
                        if (!d.ExcQuery("igxDosyaEkleri", SQLReturnType.RETURN_VALUE_NO).NoError)
                        {
                            FileData = null;
                            // This throw is also caught below, so the client sees AC10 rather than
                            // this text, and the file already written stays in EDir.
                            throw new Exception("Giden evrak yazı gövdesi için dosya tablo kaydı başarısız!");
                        }
                    }
                    // The edit-page validator is Str2SHA of the document id, the sesID and a fixed
                    // suffix. Only the same session reproduces it.
                    string vld = ixfx.Str2SHA(par2.ToString() + uinf.sesID + "g*I_1?");
                    so = "gidenevrak_duzelt.aspx?@=" + par2 + "&@@=" + vld;
                }
            }
            catch (Exception ex)
            {
                // Every exception inside this try, including the ones thrown above, ends here. The
                // caller always gets the generic AC10 text, and the specific message goes only to
                // the log.
                so = "#err:Dosya diske kayıt yapılamadı ! (ERR:AC10)";
                nsAlnovia.DbaException.WriteExc("prepareGieForm", -1, "Formdan dosya dönüşümü başarısız.", ex.Message, nsAlnovia.ExRecordType.Hata);
            }
        }
        return so;
    }

    [WebMethod(EnableSession = true)]
    public string getGEvrakIlgi(string recId1) {
        ExType ex = new ExType();
        string r = "";
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC11)");

        if (recId1.Trim().Length > 0)
        {
            string[] ids = recId1.Split(',');
            if (ids != null && ids.Length > 0)
            {
                using (gdba d = new gdba())
                {
                    foreach (string id in ids)
                    {
                        if (StcCls.checkInt(id.Trim()))
                        {
                            // Parameters are cleared on every pass, because the same gdba instance
                            // is reused for each id and the calls would otherwise stack up
                            // duplicate parameters.
                            d.ClearParams();
                            d.NewParam("@geEvrakID", Convert.ToInt32(id.Trim()));
                            d.NewParam("@UsrID", uinf.UserID);
                            // The text template comes from the "giEvrak_ilgi" config value and is
                            // sent unchanged with each id.
                            d.NewParam("@ilgi_template", StcCls.getWebConfigValue("giEvrak_ilgi"));
                            ex = d.ExcQuery("sGelenEvrak_Ilgi", SQLReturnType.RETURN_VALUE_VARCHAR, 255);


                            // Only successful calls with a non-null value add a line. Ids with no
                            // result leave no blank line.
                            if (ex.NoError && ex.ReturnVal2 != null)
                            {
                                r += ex.ReturnVal2.ToString() + "\r\n";
                            }

                        }

                    }
           
                }
                // Trim removes the final CRLF added after the last line.
                r = r.Trim();
           }

        }

        return r;
    }

    [WebMethod(EnableSession = true)]
    public string chkUx(string recId1) {
        ExType ex = new ExType();
        string r = "";
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC12)");

        if (recId1.Length > 0)
        {
            using (gdba d = new gdba())
            {
                d.NewParam("@unm", recId1);
                ex = d.ExcQuery("sUserNameSurnameTitle", SQLReturnType.RETURN_VALUE_VARCHAR, 101);

            }
            if (ex.NoError && ex.ReturnVal2 != null)
            {
                r = ex.ReturnVal2.ToString();
            }
        }

        return r;
    }


    [WebMethod(EnableSession = true)]
    public string changeGxEvrakFlag(string param1, int flagId) {
        ExType ex = new ExType();
        string r = "";
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC01)");

        if (param1.Length > 0)
        {
            string gex = StcCls.DecryptGxEvrakID(param1, uinf.sesID);
            string[] vec = gex.Split(';');
            if (vec != null && vec.Length == 2)
            {
                using (gdba d = new gdba())
                {
                    // vec[1] is the record type and vec[0] the document id, in the order produced
                    // by DecryptGxEvrakID.
                    d.NewParam("@rc_type", Convert.ToInt32(vec[1]));
                    d.NewParam("@gxEvrakID", Convert.ToInt32(vec[0]));
                    d.NewParam("@UserID", uinf.UserID);
                    d.NewParam("@Flag_ID", flagId);
                    ex = d.ExcQuery("iGxEvrak_Flags", SQLReturnType.RETURN_VALUE_NO, 1);

                }
                if (!ex.NoError)
                {
                    r = "#İşlem başarısız! (ERR:AC02)";
                }
                else
                {
                    r = flagId.ToString();
                }

            }
            else
            {
                r = "#İşlem başarısız! (ERR:AC03)";
            }

        }
        else
        {
            r = "#Parametre geçersiz ! (ERR:AC04)";
        }

        return r;
    }

    [WebMethod(EnableSession = true)]
    public string getSubeBirimBilgi(string recId1, bool _addUsr) {
        ExType ex = new ExType();
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC13)");

        string[] vec = recId1.Split('_');
        if (vec != null && vec.Length == 2 && StcCls.checkInt(vec[1]) && vec[0] == ixfx.Str2MD5(uinf.sesID + vec[1].ToString()))
        {
            try
            {
                using (gdba d = new gdba())
                {
                    d.NewParam("@id", Convert.ToInt32(vec[1]));
                    // @addUsrInf is added only when true, so a false value leaves the routine's
                    // own default in effect.
                    if (_addUsr)
                    {
                        d.NewParam("@addUsrInf", _addUsr);
                    }
                    // The result is returned as text of at most 450 characters, as requested here.
                    ex = d.ExcQuery("sdfTree5", SQLReturnType.RETURN_VALUE_VARCHAR, 450);

                }

            }
            catch
            {
                throw new Exception("#İşlem başarısız ! (ERR:AC14)");
            }
        }
        else
        {
            throw new Exception("#Geçersiz değer ! (ERR:AC15)");
        }
        return ex.ReturnVal2.ToString();
    }

    [WebMethod(EnableSession = true)]
    public string getSubeBirimDetayBilgi(string recId1) {
        ExType ex = new ExType(); string r = "";
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            throw new Exception("#Oturumunuz geçersiz ! (ERR:AC16)");

        string[] vec = recId1.Split('_');
        if (vec != null && vec.Length == 2 && StcCls.checkInt(vec[1]) && vec[0] == ixfx.Str2MD5(uinf.sesID + vec[1].ToString()))
        {
            try
            {
                object[] o = new object[6];
                using (gdba d = new gdba())
                {
                    d.NewParam("@id", Convert.ToInt32(vec[1]));
                    d.GetValues("sdfTree3", "itemval, itemval2, sbno, id2, itemval_short, itemval_external", ref o, SQLObjectType.OBJ_PROCEDURE);
                }
                if (o == null || o.Length != 6)
                {
                    throw new Exception("Seçilen kayıt bilgileri okunamadı !");
                }

                // The column order of the GetValues list decides the field order here. Client code
                // splitting on '|' depends on it.
                r = o[0].ToString() + "|" + o[1].ToString() + "|" + o[2].ToString() + "|" + o[3].ToString() + "|" + o[4].ToString() + "|" + o[5].ToString();
            }
            catch
            {
                throw new Exception("#İşlem başarısız ! (ERR:AC17)");
            }

        }
        else
        {
            throw new Exception("#Geçersiz değer ! (ERR:AC18)");
        }

        return r;
    }        

    [WebMethod]
    public string britevel() {
        return "test";
    }
    [WebMethod(EnableSession = true)]
    public string klasorKontrol(string mevcutId, string yeniId) {
        ExType ex = new ExType();
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            return "#Oturumunuz geçersiz ! (ERR:AC18)";

        try
        {
            using (gdba d = new gdba())
            {
                d.NewParam("@mevcutId", Convert.ToInt32(mevcutId));
                d.NewParam("@yeniId", Convert.ToInt32(yeniId.Replace(";", "").Trim()));
                ex = d.ExcQuery("sKlasorIkiliBilgi", SQLReturnType.RETURN_VALUE_VARCHAR, 175);
            }
        }
        catch { ex.ReturnVal2 = "#İşlem başarısız. (ERR:AC20)"; }

        return ex.ReturnVal2.ToString();
    }

    [WebMethod(EnableSession = true)]
    public string getGeTakipEvrakDetay(int rcid, bool _next) {
        string r = "";           
        UserInf uinf = GetUserInf.GetUsrInf();
        if(uinf == null)
            return "#Oturumunuz geçersiz ! (ERR:AC21)";

        using (gdba d = new gdba())
        {
            DataTable tx = new DataTable();
            NewSqlParam[] p = new NewSqlParam[]{new NewSqlParam("@u_rid", SqlDbType.Int, uinf.UserID),
                                                new NewSqlParam("@grpid", SqlDbType.Int, rcid)};
            if (_next)
            {
                d.FillObj<DataTable>(ref tx, "sTakipEttigimEvr1", "", false, p);
            }
            else
            {
                d.FillObj<DataTable>(ref tx, "sTakipEttigimEvr1x", "", false, p);
            }

            if (tx != null)
            {
                if (tx.Rows.Count > 0)
                {
                    r = "<table cellpadding=\"3\" cellspacing=\"3\">";
                    if (_next)
                    {
                        for (int i = 0; i < tx.Rows.Count; i++)
                        {
                            // Each link carries the document id and Str2SHA(id + sesID + fixed
                            // suffix), which the detail page can recompute for the same session.
                            string dt = "gelenevrak_detay.aspx?@=" + tx.Rows[i][3].ToString().ToString()
                                + "&@@=" + ixfx.Str2SHA(tx.Rows[i][3].ToString().ToString() + uinf.sesID + "Ge@9_x01");
                            // A null date in the _next list uses a shorter row without the date or
                            // day count. In that format, {2} is column 1 and {3} is the icon.
                            if (tx.Rows[i][2] == System.DBNull.Value)
                            {
                                r += String.Format("<tr><td><img alt=\"\" src=\"images/{3}.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a><br>&nbsp;&nbsp;{2}</td></tr>",
                                    dt, HttpUtility.HtmlEncode(tx.Rows[i][0].ToString()), HttpUtility.HtmlEncode(tx.Rows[i][1].ToString()), tx.Rows[i][5].ToString());
                            }
                            else
                            {
                                // With a date, {2} is the date in dd.MM.yy plus the day count, and
                                // {3} is column 1. Text columns are HTML-encoded; the id and icon
                                // columns are inserted as they are.
                                r += String.Format("<tr><td><img alt=\"\" src=\"images/{4}.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a><br>&nbsp;&nbsp;{2}&nbsp;-&nbsp;{3}</td></tr>",
                                    dt, HttpUtility.HtmlEncode(tx.Rows[i][0].ToString()), Convert.ToDateTime(tx.Rows[i][2]).ToString("dd.MM.yy") + " (Son <b>" + tx.Rows[i][4].ToString() + "</b> Gün)",
                                    HttpUtility.HtmlEncode(tx.Rows[i][1].ToString()), tx.Rows[i][5].ToString());
                            }
                        }
                        // A day count of 0 first renders as "(Son <b>0</b> Gün)". This replace
                        // rewrites that exact text to "(Bugün son)", so the count format above and
                        // this literal must stay identical.
                        r = r.Replace("(Son <b>0</b> Gün)", "(Bugün son)");
                    }
                    else
                    {
                        for (int i = 0; i < tx.Rows.Count; i++)
                        {
                            string dt = "gelenevrak_detay.aspx?@=" + tx.Rows[i][3].ToString().ToString()
                                + "&@@=" + ixfx.Str2SHA(tx.Rows[i][3].ToString().ToString() + uinf.sesID + "Ge@9_x01");
                            r += String.Format("<tr><td><img alt=\"\" src=\"images/{4}.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a><br>&nbsp;&nbsp;{2}&nbsp;-&nbsp;{3}</td></tr>",
                                    dt, HttpUtility.HtmlEncode(tx.Rows[i][0].ToString()), Convert.ToDateTime(tx.Rows[i][2]).ToString("dd.MM.yy") + " (<b>" + tx.Rows[i][4].ToString() + "</b> Gün Geçti)",
                                    HttpUtility.HtmlEncode(tx.Rows[i][1].ToString()), tx.Rows[i][5].ToString());
                        }
                    }
                    r = r + "</table>";
                }
                else
                {
                    r = "Detay kayıt bulunamadı !";
                }
            }
            else
            {
                r = "#Hata oluştu. Veriler Okunamadı ! (ERR:AC22)";
            }
        }

        return r;
    }

    [WebMethod(EnableSession = true)]
    public string getUserTemplates(string _rectitle = "") {
        string r = "";
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            return "#Oturumunuz geçersiz ! (ERR:AC23)";


        using (gdba d = new gdba())
        {
            DataTable tx = new DataTable();
            NewSqlParam[] p = new NewSqlParam[] { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                                                  new NewSqlParam("@rectitle", SqlDbType.VarChar, "%" + _rectitle + "%"), };
            d.FillObj<DataTable>(ref tx, "sUserDocumentTemplates", "", false, p);

            if (tx != null)
            {
                if (tx.Rows.Count > 0)
                {
                    r = "<table cellpadding=\"3\" cellspacing=\"3\">";
                    for (int i = 0; i < tx.Rows.Count; i++)
                    {
                        r += String.Format("<tr><td><img onclick=\"deleteStyle1({0});\" alt=\"\" src=\"images/i.png\" style=\"border-width: 0px\" /></td><td><img alt=\"\" src=\"images/s1.png\" style=\"border-width: 0px\" /></td><td><label class=\"lLink\" onclick=\"loadFile({1},{2});\">{3}</label></td></tr>",
                            tx.Rows[i][0].ToString(), tx.Rows[i][0].ToString(), tx.Rows[i][2].ToString(), HttpUtility.HtmlEncode(tx.Rows[i][1].ToString()));
                    }
                    r = r + "</table>";
                }
                else
                {
                    r = "Kayıt bulunamadı !";
                }
            }
            else
            {
                r = "#Hata oluştu. Veriler Okunamadı ! (ERR:AC24)";
            }
        }

        return r;
    }

    [WebMethod(EnableSession = true)]
    public string removeUserTemplates(int recId) {
        string r = "";
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            return "#Oturumunuz geçersiz ! (ERR:AC25)";

        using (gdba d = new gdba())
        {
            d.NewParam("@urid", uinf.UserID);
            d.NewParam("@recID", recId);
            d.ExcQuery("dUserDocumentTemplates", SQLReturnType.RETURN_VALUE_NO);
        }

        return r;
    }

    [WebMethod(EnableSession = true)]
    public string getSayfaIcbilgiSablon(string rcid) {
        int f = -1;
        string s = "";
        try
        {
            f = Convert.ToInt32(rcid);
        }
        catch
        {
            f = -1;
        }

        if (f > 0)
        {
            string d = StcCls.getWebConfigValue("giStl") + f.ToString() + ".html";
            if (System.IO.File.Exists(d))
            {
                s = System.IO.File.ReadAllText(d, Encoding.GetEncoding(iso8));
            }
        }

        return s;
    }

    [WebMethod(EnableSession = true)]
    public string save2usertemplate(string p1, string p2, string p3) {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            return "#Oturumunuz geçersiz ! (ERR:AC26)";

        if (p1 != "-1") // kayıt
        {
            int output = -1;
            if (p1.Trim().Length < 5)
            {
                return "#Açıklama en az 5 karakter olmalıdır. (ERR:AC27)";
            }
            if (p2.Trim().Length < 30)
            {
                return "#Şablonlaştırılacak metin az 30 karakter olmalıdır. (ERR:AC28)";
            }
            try
            {
                output = Convert.ToInt32(p3);
            }
            catch
            {
                output = -1;
            }
            ExType et = new ExType();

            using (gdba d = new gdba())
            {
                d.NewParam("@urid", uinf.UserID);
                d.NewParam("@rectitle", p1);
                d.NewParam("@sablonID", output);
                // iUserDocumentTemplates returns the new record id. -1 means failure and -2 means
                // a record is already defined; both are handled below.
                et = d.ExcQuery("iUserDocumentTemplates", SQLReturnType.RETURN_VALUE_INT, 1);
            }
            if (!et.NoError || et.ReturnVal == -1)
            {
                return "#Kullanıcı Şablon kaydı başarısız! (ERR:AC29)";
            }

            if (et.ReturnVal == -2)
            {
                return "#Kayıt tanımlı ! (ERR:AC30)";
            }

            // The file is named by the returned record id, as "<usrTemplates><id>.ix". The load
            // branch builds the same path, so a template saved as id 8 is read back from 8.ix.
            string dosyaYolu = StcCls.getWebConfigValue("usrTemplates") + et.ReturnVal.ToString() + ".ix";

            try
            {
                // The database record already exists at this point. A failed write is logged and
                // reported as AC31.
                System.IO.File.WriteAllText(dosyaYolu, p2, Encoding.GetEncoding(iso8));
            }
            catch (Exception ex)
            {
                nsAlnovia.DbaException.WriteExc("save2usertemplate", -1, "Dosya kaydı yapılamadı!", ex.Message, nsAlnovia.ExRecordType.Hata);
                return "#Dosya kaydı yapılamadı! (ERR:AC31)";
            }

            return "Kayıt işlemi tamamlandı.";
        }
        else //load
        {
            ExType et = new ExType();
            // p2 must be numeric in load mode. Otherwise Convert.ToInt32 throws and the call
            // fails.
            int templateId = Convert.ToInt32(p2);

            using (gdba d = new gdba())
            {
                d.NewParam("@urid", uinf.UserID);
                d.NewParam("@templateId", templateId);
                // cUserDocumentTemplates is given the session user and the template id. A result
                // of 0 is reported as "not found", and -1 or an error as a failed check.
                et = d.ExcQuery("cUserDocumentTemplates", SQLReturnType.RETURN_VALUE_INT, 1);
            }
            if (!et.NoError || et.ReturnVal == -1)
            {
                return "#Kullanıcı Şablon kontrol başarısız! (ERR:AC32)";
            }

            if (et.ReturnVal == 0)
            {
                return "#Şablon kaydı bulunamadı ! (ERR:AC33)";
            }

            string f = StcCls.getWebConfigValue("usrTemplates") + templateId.ToString() + ".ix";
            if (System.IO.File.Exists(f))
            {
                string t = System.IO.File.ReadAllText(f, Encoding.GetEncoding(iso8));
                return t;
            }

            return "#Kullanıcı şablon dosyası bulunamadı ! (ERR:AC34)";
        }

    }

    [WebMethod(EnableSession = true)]
    public string generateBarcode() {
        string result = string.Empty;
        UserInf uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            return "";
        }

        using (gdba db = new gdba())
        {
            ExType lExc = db.ExcQuery("getNWBarcode", SQLReturnType.RETURN_VALUE_VARCHAR, 15);

            if (lExc.NoError && lExc.ReturnVal2 != null)
            {
                result = lExc.ReturnVal2.ToString();
            }
        }

        return result;
    }

    [WebMethod(EnableSession = true)]
    public string sKlasorler(int jrecid, short jprmt, string jprmt2) {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            return "";
        }
        string result = string.Empty;
        int parentRecID = -1;
        DataTable tblRecordList = new DataTable();
        int frkC = 0;
        using (gdba d = new gdba())
        {
            if (jrecid == -2)
            {
                d.FillObj<DataTable>(ref tblRecordList, "sKlasorlerFvr", "", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            }
            else if (jrecid == -1)
            {
                d.NewParam("@urid", uinf.UserID);
                ExType et = d.ExcQuery("rcKlasorlerFvr", SQLReturnType.RETURN_VALUE_INT, 1);
                // frkC is set only in this branch. The favourites shortcut row therefore appears
                // only on the jrecid == -1 listing.
                frkC = et.ReturnVal;

                d.FillObj<DataTable>(ref tblRecordList, "sKlasorler", "", false, new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }
            else
            {
                d.FillObj<DataTable>(ref tblRecordList, "sKlasorler", "", false,
                                            new NewSqlParam("@parentId", SqlDbType.Int, jrecid),
                                            new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }

            // Clears the @urid added in the -1 branch before the parent lookup runs on the same
            // instance.
            d.ClearParams();
            d.NewParam("@parentId", jrecid);
            ExType i2 = d.ExcQuery("getKlasorlerPID", SQLReturnType.RETURN_VALUE_BIGINT, 1);

            // An error or a null value is treated as having no parent, -1.
            if (!i2.NoError || i2.ReturnVal2 == null)
            {
                parentRecID = -1;
            }
            else
            {
                parentRecID = Convert.ToInt32(i2.ReturnVal2);
            }

        }

        if ((tblRecordList == null) || (tblRecordList.Rows.Count == 0))
        {
            result = "";
        }
        else
        {
            // The back row is left out only when jrecid is -1 and the parent is also -1. For
            // jrecid 40 with parent 12 it calls rcins2(12,...). For jrecid -2 it is always
            // present.
            if ((jrecid != -1 || (parentRecID.ToString() != "-1")))
            {
                result += "<span class=\"srow\" onclick=\"rcins2(" + parentRecID.ToString() + ",this,0," + jprmt.ToString() + ",0);\">Geriye dön...</span>";
            }

            if (frkC > 0)
            {
                result += "<span class=\"srow2\" onclick=\"rcins2(-2,this,3," + jprmt.ToString() + ",0);\">[*] SIK KULLANILANLAR</span>";
            }

            foreach (DataRow dr in tblRecordList.Rows)
            {
                string tlt = "";
                if (jrecid == -2)
                {
                    // In the favourites list the fourth handler argument is 3 when jprmt is 0 and
                    // 2 for any other jprmt.
                    if (jprmt == 0)
                    {
                        result += "<span class=\"srow\" onclick=\"rcins2(" + dr[0].ToString() + ",this,1,3,0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                    }
                    else
                    {
                        result += "<span class=\"srow\" onclick=\"rcins2(" + dr[0].ToString() + ",this,1,2,0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                    }
                }
                else
                {
                    // Rows whose column 5 is 0 get class srow, handler mode 1 and a tooltip. Other
                    // rows get class srow2 and mode 3, with jprmt passed through.
                    if (Convert.ToInt32(dr[5]) == 0)
                    {
                        // The tooltip is built only when column 3 or column 4 has text. Both
                        // values are attribute-encoded because they go inside title="...".
                        if (dr[3].ToString() != "" || dr[4].ToString() != "") tlt = string.Format("Saklama Süresi : {0} - Saklama Kodu : {1}", HttpUtility.HtmlAttributeEncode(dr[3].ToString()), HttpUtility.HtmlAttributeEncode(dr[4].ToString()));
                        else tlt = "";


                        if (jprmt == 2)
                        {
                            result += "<span title=\"" + tlt + "\"  class=\"srow\" onclick=\"rcins2(" + dr[0].ToString() + ",this,1,2,0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                        }
                        else
                        {
                            result += "<span title=\"" + tlt + "\"  class=\"srow\" onclick=\"rcins2(" + dr[0].ToString() + ",this,1,3,0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                        }
                    }
                    else if (jprmt2 == "1")
                    {
                        // With jprmt2 "1", rows of the second kind also get onmousedown rcins_grp3
                        // with "#" in front of the id.
                        result += "<span onmousedown=\"rcins_grp3(event,this,'#" + dr[0].ToString() + "');\" title=\"" + tlt + "\"  class=\"srow2\" onclick=\"rcins2(" + dr[0].ToString() + ",this,3," + jprmt.ToString() + ",0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                    }
                    else
                    {
                        result += "<span title=\"" + tlt + "\"  class=\"srow2\" onclick=\"rcins2(" + dr[0].ToString() + ",this,3," + jprmt.ToString() + ",0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                    }
                }
            }

            tblRecordList.Dispose();
        }

        return result;
    }

    [WebMethod(EnableSession = true)]
    public string sKlasorler2(string prefixText, short prmt) {
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            return "";
        }
        string result = string.Empty;
        string tmp = prefixText.Trim();
        if (prmt == 2 && tmp.Length > 1 && tmp[0] == '.')
        {
            string[] sp;
            string con = "";
            // A space after position 1 separates the dotted code from trailing text, and only the
            // code part is split. ".12.3.4 abc" gives the code ".12.3.4".
            int con1 = tmp.IndexOf(' ');
            if (con1 > 1)
            {
                con = tmp.Substring(0, con1);
                string val = tmp.Substring(con1 + 1).Trim();
                sp = con.Split('.');
            }
            else
                sp = tmp.Split('.');
            if (sp != null && sp.Length > 1)
            {
                string itemnmrw = "";
                // Splitting ".12.3.4" on '.' gives ["", "12", "3", "4"]. sp[1], here "12", is the
                // main code and must be 1 to 5 characters long.
                string m = sp[1].Trim();
                string d = "";

                if (m != "" && m.Length > 0 && m.Length < 6)
                {
                    // sp[1] is blanked so the loop gathers only the other pieces. Empty pieces and
                    // pieces of 6 or more characters are dropped, so the example gives d = "3.4.",
                    // with every piece followed by '.'.
                    sp[1] = "";
                    foreach (string sx in sp)
                    {
                        if (sx.Trim().Length > 0 && sx.Trim().Length < 6)
                        {
                            d += sx + ".";
                        }
                    }
                    using (gdba db = new gdba())
                    {
                        db.NewParam("@mitemcode", m);
                        db.NewParam("@citemcode", d);
                        db.NewParam("@usrid", uinf.UserID);
                        ExType et = db.ExcQuery("sKlasorler5", SQLReturnType.RETURN_VALUE_VARCHAR, 170);
                        if (!et.NoError || et.ReturnVal2 == null || et.ReturnVal2 == System.DBNull.Value)
                        {
                            itemnmrw = "";
                        }
                        else
                        {
                            itemnmrw = et.ReturnVal2.ToString();
                        }

                    }

                    if (itemnmrw != "")
                    {
                        string[] sx1 = itemnmrw.Split(';');
                        // The returned text must split on ';' into exactly three parts, and the
                        // first must be a non-negative integer. "57;x;Name" becomes ":::157;Name",
                        // so the client has to strip the fixed 4-character ":::1" prefix to get
                        // 57. Bad values leave result empty.
                        if (sx1 != null && sx1.Length == 3)
                        {
                            int r = -1;
                            try
                            {
                                r = Convert.ToInt32(sx1[0]);
                                if (r > -1)
                                {
                                    result = ":::1" + r.ToString() + ";" + sx1[2];
                                }
                            }
                            catch { };
                        }
                    }
                }
            }
        }
        else
        {
            // Search text is capped at 48 characters before the wildcards are added.
            if (tmp.Length >= 48)
            {
                tmp = prefixText.Substring(0, 48);
            }

            DataTable tblRecordList = new DataTable();

            using (gdba d = new gdba())
            {
                d.FillObj<DataTable>(ref tblRecordList, "sKlasorler2", "", false, new NewSqlParam("@itemval", SqlDbType.VarChar, "%" + tmp + "%"),
                    new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
            }

            if ((tblRecordList == null) || (tblRecordList.Rows.Count == 0))
            {
                result = "";
            }
            else
            {
                foreach (DataRow dr in tblRecordList.Rows)
                {
                    string tlt = "";

                    // The tooltip follows the same column-3 and column-4 rule as in sKlasorler.
                    if (dr[3].ToString() != "" || dr[4].ToString() != "")
                        tlt = string.Format("Saklama Süresi : {0} - Saklama Kodu : {1}", HttpUtility.HtmlAttributeEncode(dr[3].ToString()), HttpUtility.HtmlAttributeEncode(dr[4].ToString()));
                    else tlt = "";

                        result += "<span title=\"" + tlt + "\" class=\"srow\" onclick=\"rcins2(" + dr[0].ToString() + ",this,1," + prmt.ToString() + ",0);\">[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "] " + HttpUtility.HtmlEncode(dr[2].ToString().Replace("'", "'")) + "</span>";
                }

                tblRecordList.Dispose();
            }
        }

        return result;
    }

    [WebMethod(EnableSession = true)]
    public string getSubeList(string searchText, string tobjy) {
        int tobj = 0;
        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            return "";
        }
        if (tobjy != "")
        {
            if (!Int32.TryParse(StcCls.d_vcx(tobjy), out tobj))
            {
                tobj = uinf.UserID;
            }
        }
        else
        {
            tobj = uinf.UserID;
        }

        string result = string.Empty;
        string tmp = searchText;
        if (tmp.Length >= 48)
        {
            tmp = searchText.Substring(0, 48);
        }

        DataTable tblRecordList = new DataTable();

        using (gdba d = new gdba())
        {
            if (tmp == string.Empty)
            {
                d.FillObj<DataTable>(ref tblRecordList, "ssbdfTree1", "", false, new NewSqlParam("@usrID", SqlDbType.Int, tobj));
            }
            else
            {
                d.FillObj<DataTable>(ref tblRecordList, "ssbdfTree1", "", false,
                                        new NewSqlParam("@usrID", SqlDbType.Int, tobj),
                                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + tmp + "%"));
            }
        }

        if (tblRecordList == null)
        {
            return "";
        }

        if (tblRecordList.Rows.Count == 0)
        {
            tblRecordList.Dispose();
            return "";
        }

        foreach (DataRow dr in tblRecordList.Rows)
        {
            // The id is written after a literal '+' inside the quoted argument, so id 9 produces
            // rcins5("+9",this).
            result += "<span class=\"srow\" onclick='rcins5(\"+" + dr[0].ToString() + "\",this);'>" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
        }

        tblRecordList.Dispose();

        return result;
    }

    [WebMethod(EnableSession = true)]
    public string getUserList2(string sText, short listtype, string tobjy, bool insChkBox, string tobjn) {
        string tmp = string.Empty; string result = string.Empty;
        int tobj = 0; int tobjn1 = 0;

        UserInf uinf = GetUserInf.GetUsrInf();
        SUsrInf uinf2 = new SUsrInf();

        if (uinf == null)
        {
            return "";
        } 
        
        // Empty or undecodable tobjn leaves tobjn1 at 0.
        if(tobjn != "" && !Int32.TryParse(StcCls.d_vcx(tobjn), out tobjn1))
        {
            tobjn1 = 0;
        }
        

        // uinf2 starts as a copy of the session user, so every path below has a context even when
        // no substitute user is found.
        uinf2.anaKalemUyesi = uinf.anaKalemUyesi; 
        uinf2.KurumID = uinf.KurumID; 
        uinf2.sb_ID = uinf.sb_ID; 
        uinf2.UserID = uinf.UserID;

        if (tobjy != "")
        {
            if (!Int32.TryParse(StcCls.d_vcx(tobjy), out tobj))
            {
                tobj = 0;
            }
        }

        // An empty search becomes a bare "%". Several branches below test tmp != "%" to tell "no
        // search text" from a real search.
        if (sText == string.Empty)
        {
            tmp = "%";
        }
        else
        {
            tmp = "%" + sText + "%" ;
        }

        // The cap applies after the wildcards are added. A 50-character search becomes "%" plus
        // its first 47 characters, without the closing '%'.
        if (tmp.Length >= 48) tmp = tmp.Substring(0, 48);

        DataTable tblRecordList = new DataTable();


        using (gdba d = new gdba())
        {
            if (tobj > 0)
            {
                object[] o = new object[3];
                d.NewParam("@urid", tobj);
                d.GetValues("sUsers8", "kurum_ID, sb_ID, auye", ref o);
                // The substitute user's kurum_ID, sb_ID and auye are taken only when all three
                // came back. If either id is -1, the whole context goes back to the session user.
                if (o != null && o.Length == 3)
                {
                    uinf2.UserID = tobj;
                    uinf2.KurumID = Convert.ToInt32(o[0]);
                    uinf2.sb_ID = Convert.ToInt32(o[1]);
                    uinf2.anaKalemUyesi = Convert.ToBoolean(o[2]);

                    if (uinf2.KurumID == -1 || uinf2.sb_ID == -1)
                    {
                        uinf2.anaKalemUyesi = uinf.anaKalemUyesi;
                        uinf2.KurumID = uinf.KurumID;
                        uinf2.sb_ID = uinf.sb_ID;
                        uinf2.UserID = uinf.UserID;
                    }
                }
            }

            if (listtype == 1)
            {
                d.FillObj<DataTable>(ref tblRecordList, "sEvrakOnaycilar4", "", false, new NewSqlParam("@rcid", SqlDbType.Int, uinf2.UserID), new NewSqlParam("@nssnm", SqlDbType.VarChar, tmp));
            }
            else if (listtype == 3 || listtype == 6)
            {
                // For listtype 3 and 6, an auye user with search text searches the whole
                // institution through sUsers7. Everyone else uses sUsers6 with @listType1 set to 1
                // when there is no search and 3 when there is one.
                if (uinf2.anaKalemUyesi && tmp != "%")
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sUsers7", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@nssnm", SqlDbType.VarChar, tmp));
                }
                else
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sUsers6", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@Id1", SqlDbType.Int, uinf2.UserID),
                        new NewSqlParam("@nssnm", SqlDbType.VarChar, tmp), new NewSqlParam("@listType1", SqlDbType.SmallInt, (tmp == "%" ? 1 : 3)), new NewSqlParam("@usrid", SqlDbType.Int, uinf2.UserID));

                }
            }
            else if (listtype == 2 || listtype == 7)
            {
                d.FillObj<DataTable>(ref tblRecordList, "sdfTree2", "", false, new NewSqlParam("@usrId", SqlDbType.Int, -1));
            }
            else if (listtype == 77)
            {
                int tsb = StcCls.getWebConfigValueINT("ge_hvl2usr_tum_subeler", 0);
                // The config flag ge_hvl2usr_tum_subeler equal to 1 sends -1 as the user, which is
                // the same value listtype 2 and 7 use. Otherwise the session user's id is sent.
                d.FillObj<DataTable>(ref tblRecordList, "sdfTree2", "", false, new NewSqlParam("@usrId", SqlDbType.Int, (tsb == 1 ? -1 : uinf.UserID)));
            }
            else if (listtype == 9)
            {
                d.FillObj<DataTable>(ref tblRecordList, "sUserGroups3", "", false,
                    new NewSqlParam("@sbId", SqlDbType.Int, uinf2.sb_ID),
                    new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1));
            }
            else if (listtype == 4 || listtype == 8)
            {
                // listtype 4 and 8 treat sText as a branch id, with 0 when it is not numeric. They
                // list that branch with a bare "%" filter and @listType1 set to 2.
                int t1 = 0; 
                try { t1 = Convert.ToInt32(sText); } catch {  }

                    d.FillObj<DataTable>(ref tblRecordList, "sUsers6", "", false, 
                        new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), 
                        new NewSqlParam("@Id1", SqlDbType.Int, t1),
                        new NewSqlParam("@nssnm", SqlDbType.VarChar, "%"),
                        new NewSqlParam("@listType1", SqlDbType.SmallInt, 2),
                        new NewSqlParam("@usrid", SqlDbType.Int, uinf2.UserID));
            }
            else if (listtype == 5)
            {
                if (tmp != "%")
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sUsers7", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@rcid", SqlDbType.Int, uinf2.sb_ID),
                        new NewSqlParam("@nssnm", SqlDbType.VarChar, tmp));
                }
                else
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sUsers7y", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@rcid", SqlDbType.Int, uinf2.sb_ID),
                        new NewSqlParam("@nssnm", SqlDbType.VarChar, tmp));
                }

            }

        }
        if (tblRecordList == null)
        {
            return "";
        }

        if (tblRecordList.Rows.Count == 0)
        {
            tblRecordList.Dispose();
            return "";
        }
        
        
        // && binds before ||, so this reads (auye && listtype > 1) || listtype == 5. listtype 7, 3
        // and 8 get rcins4i links; the other matching types get rcins4y links plus a group-list
        // link.
        if (uinf2.anaKalemUyesi && listtype > 1 || listtype == 5)
        {
            if (listtype == 7 || listtype == 3 || listtype == 8)
            {
                result += "<span class=\"srow\" onclick='rcins4i(7," + convertbool2int(insChkBox) + ");'><b>Tüm Şubeleri Listele, Şube'den Kullanıcı Seçeceğim...</b></span>";
                result += "<span class=\"srow\" onclick='rcins4i(3," + convertbool2int(insChkBox) + ");'><b>Kendi Şubemdeki Kullanıcıları Listele...</b></span>";
            }
            else
            {
                result += "<span class=\"srow\" onclick='rcins4y(2," + convertbool2int(insChkBox) + ");'><b>Tüm Şubeleri Listele, Şube'den Kullanıcı Seçeceğim...</b></span>";
                result += "<span class=\"srow\" onclick='rcins4y(6," + convertbool2int(insChkBox) + ");'><b>Kendi Şubemdeki Kullanıcıları Listele...</b></span>";
                result += "<span class=\"srow\" onclick='rcins4m(9," + convertbool2int(insChkBox) + ");'><b>Kullanıcı Gruplarını Listele...</b></span>";
            }
        }
        else if (listtype == 3)
        {
            result += "<span class=\"srow\" onclick='rcins4i(77," + convertbool2int(insChkBox) + ");'><b>Şubeleri Listele, Şube'den Kullanıcı Seçeceğim...</b></span>";
            result += "<span class=\"srow\" onclick='rcins4i(3," + convertbool2int(insChkBox) + ");'><b>Kendi Şubemdeki Kullanıcıları Listele...</b></span>";
        }

        // Row template for checkbox mode. {0} and {3} make the element ids, {1}/{2} and {4}/{5}
        // are the title and disabled state of the two boxes, {6} is the id, {7} the text length,
        // {8} the index again, {9} the name, {10} the italic second line and {11} the permission
        // mark.
        string r1Form = "<span class=\"srow0\"><input id=\"chkSms{0}\" type=\"checkbox\" title=\"{1}\" {2} />&nbsp;<input id=\"chkeml{3}\" type=\"checkbox\" title=\"{4}\" {5} />&nbsp;<span onclick='rcins8(\"{6}\",this,{7},{8});'>{9}<br />&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<i>{10}</i>{11}</span></span>";
        // Starts at 30 and grows by one per row, so the first row's boxes are chkSms31 and
        // chkeml31. Ids stay unique within one response.
        int r1_indx = 30;

        foreach (DataRow dr in tblRecordList.Rows)
        {
            r1_indx += 1;
            if (listtype == 1)
            {
                // Column 2 decides whether an approver row is shown with the "(!) " prefix.
                if (Convert.ToBoolean(dr[2]))
                {
                    result += "<span class=\"srow\" onclick='rcins6(\"" + dr[0].ToString() + "\",this,0);'>(!) " + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                }
                else
                {
                    result += "<span class=\"srow\" onclick='rcins6(\"" + dr[0].ToString() + "\",this,0);'>" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                }
            }
            else if (listtype == 2)
            {
                    result += "<span class=\"srow\" onclick='rcins4q(\"" + dr[0].ToString() + "\",4," + convertbool2int(insChkBox) + ");'>" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";

            }
            else if (listtype == 7 || listtype == 77)
            {
                result += "<span class=\"srow\" onclick='rcins4z(\"" + dr[0].ToString() + "\",3," + convertbool2int(insChkBox) + ");'>" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
            }
            else if (listtype == 9)
            {
                result += "<span class=\"srow\" onmousedown='rcins4n(event,\"#" + dr[0].ToString() + "\",this);'>[" + HttpUtility.HtmlEncode(dr[1].ToString()) + "]</span>";
            }
            else if (listtype == 3 || listtype == 4 || listtype == 5 || listtype == 6 || listtype == 8)
            {
                if (insChkBox)
                {
                    string ix = string.Empty;
                    string txt1 = "";
                    string pfx1 = "";
                    // listtype 6 and 4 put '?' in front of the id handed to rcins8.
                    if (listtype == 6 || listtype == 4)
                    {
                        pfx1 = "?";
                    }

                    // The label is name, optional column-2 text and column 4 in parentheses. "A"
                    // with empty column 2 and "X" in column 4 gives "A (X)", whose length 5 is
                    // also passed to the handler.
                    if (dr[2].ToString().Trim() == "") txt1 = dr[1].ToString() + " (" + dr[4].ToString().Trim() + ")"; else txt1 = dr[1].ToString() + ", " + dr[2].ToString() + " (" + dr[4].ToString() + ")";
                    if (Convert.ToBoolean(dr[5])) ix = "&nbsp;&nbsp;<b>#izinli</b>";

                    // Column 3 sets the chkSms box title and column 7 the chkeml box title.
                    // Whichever value is missing turns its box disabled, with the fixed "GSM No
                    // Yok" or "Adres Yok" title, giving four combinations.
                    if (dr[3].ToString() != "" && dr[7].ToString() != "")
                    {
                        result += String.Format(r1Form, new object[]{r1_indx, HttpUtility.HtmlAttributeEncode(dr[3].ToString()), "", r1_indx, HttpUtility.HtmlAttributeEncode(dr[7].ToString()), "", pfx1 + dr[0].ToString(), txt1.Length, r1_indx, HttpUtility.HtmlEncode(txt1), HttpUtility.HtmlEncode(dr[6].ToString()), ix});
                    }
                    else if (dr[3].ToString() != "")
                    {
                        result += String.Format(r1Form, new object[] { r1_indx, HttpUtility.HtmlAttributeEncode(dr[3].ToString()), "", r1_indx, "Adres Yok", "disabled=\"disabled\"", pfx1 + dr[0].ToString(), txt1.Length, r1_indx, HttpUtility.HtmlEncode(txt1), HttpUtility.HtmlEncode(dr[6].ToString()), ix });
                    }
                    else if (dr[7].ToString() != "")
                    {
                        result += String.Format(r1Form, new object[] { r1_indx, "GSM No Yok", "disabled=\"disabled\"", r1_indx, HttpUtility.HtmlAttributeEncode(dr[7].ToString()), "", pfx1 + dr[0].ToString(), txt1.Length, r1_indx, HttpUtility.HtmlEncode(txt1), HttpUtility.HtmlEncode(dr[6].ToString()), ix });
                    }
                    else
                    {
                        result += String.Format(r1Form, new object[] { r1_indx, "GSM No Yok", "disabled=\"disabled\"", r1_indx, "Adres Yok", "disabled=\"disabled\"", pfx1 + dr[0].ToString(), txt1.Length, r1_indx, HttpUtility.HtmlEncode(txt1), HttpUtility.HtmlEncode(dr[6].ToString()), ix });
                    }


                }
                else
                {
                    string ix = string.Empty;
                    string txt1 = "";
                    if(dr[2].ToString().Trim() == "") txt1 = dr[1].ToString()  + " (" + dr[4].ToString().Trim() + ")"; else txt1 = dr[1].ToString()  + ", " + dr[2].ToString()  + " (" + dr[4].ToString() + ")";
                    if(Convert.ToBoolean(dr[5])) ix = "&nbsp;&nbsp;<b>#izinli</b>";
                    // Without checkboxes, rows call rcins4 with the id and the label length, and
                    // the label is built the same way as above.
                    result += "<span class=\"srow0\" onclick='rcins4(\"" + dr[0].ToString() + "\",this," +                          
                                                   txt1.Length.ToString() + ",0,0);'>" + HttpUtility.HtmlEncode(txt1) + "<br />&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<i>" + HttpUtility.HtmlEncode(dr[6].ToString()) + "</i>" + ix + "</span>";
                }
            }

            
        }

        tblRecordList.Dispose();
        return result;
    }

    [WebMethod(EnableSession = true)]
    public string getSubeList2(string searchText) {
        string result = string.Empty;

        UserInf uinf = GetUserInf.GetUsrInf();
        if (uinf == null || searchText.Length > 80)
        {
            return "";
        }

        DataTable tblRecordList = new DataTable();

        if (searchText == string.Empty)
        {
            using (gdba d = new gdba())
            {
                d.FillObj<DataTable>(ref tblRecordList, "sdfTree9", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));
            }
        }
        else
        {
            using (gdba d = new gdba())
            {
                d.FillObj<DataTable>(ref tblRecordList, "sdfTree9", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID), new NewSqlParam("@itemval", SqlDbType.VarChar, searchText));
            }
        }

        foreach (DataRow dr in tblRecordList.Rows)
        {
            // Each row carries "<Str2MD5(sesID + id)>_<id>", which getSubeBirimBilgi and
            // getSubeBirimDetayBilgi verify. Id 14 gives "<digest>_14", and the token is valid
            // only in this session.
            result += "<span class=\"srow\" onclick='rcins13(this,\"" + ixfx.Str2MD5(uinf.sesID + dr[0].ToString()) + "_" + dr[0].ToString() + "\");'>" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
        }

        return result;
    }

    [WebMethod(EnableSession = true)]
    public string pvtSearch2(string searchText, short jprmt, string tobjy) {
        string result = string.Empty;
        UserInf uinf = GetUserInf.GetUsrInf();
        SUsrInf uinf2 = new SUsrInf();
        if (uinf == null || searchText.Length > 50 || jprmt < 1 || jprmt > 88)
        {
            return "";
        }

        int tobjy1 = 0;
        if (tobjy != "")
        {
            if (!Int32.TryParse(StcCls.d_vcx(tobjy), out tobjy1))
            {
                tobjy1 = 0;
            }
        }


        DataTable tblRecordList = new DataTable();

        uinf2.anaKalemUyesi = uinf.anaKalemUyesi;
        uinf2.KurumID = uinf.KurumID;
        uinf2.sb_ID = uinf.sb_ID;
        uinf2.UserID = uinf.UserID;

        using (gdba d = new gdba())
        {
            if (tobjy1 > 0)
            {
                object[] o = new object[3];
                d.NewParam("@urid", tobjy1);
                d.GetValues("sUsers8", "kurum_ID, sb_ID, auye", ref o);
                if (o != null && o.Length == 3)
                {
                    uinf2.UserID = tobjy1;
                    uinf2.KurumID = Convert.ToInt32(o[0]);
                    uinf2.sb_ID = Convert.ToInt32(o[1]);
                    uinf2.anaKalemUyesi = Convert.ToBoolean(o[2]);

                    if (uinf2.KurumID == -1 || uinf2.sb_ID == -1)
                    {
                        uinf2.anaKalemUyesi = uinf.anaKalemUyesi;
                        uinf2.KurumID = uinf.KurumID;
                        uinf2.sb_ID = uinf.sb_ID;
                        uinf2.UserID = uinf.UserID;
                    }
                }
            }

            if (searchText == string.Empty)
            {
                if (jprmt == 2)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "ssDisiBirim4", "", false,
                        new NewSqlParam("@sb_ID", SqlDbType.Int, uinf2.sb_ID));
                }
                else if (jprmt == 7)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sYerGruplari2", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, uinf2.sb_ID));
                }
                else if (jprmt == 8)
                {
                    if (uinf2.anaKalemUyesi)
                    {
                        d.FillObj<DataTable>(ref tblRecordList, "sUsers7x", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID));
                    }
                    else
                    {
                        d.FillObj<DataTable>(ref tblRecordList, "sUsers6x", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@rcid", SqlDbType.Int, uinf2.sb_ID));
                    }
                }
                else if (jprmt == 5)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sdfTree9", "", false, new NewSqlParam("@usrId", SqlDbType.Int, uinf.UserID));
                }

            }
            else
            {
                // jprmt 22 treats the text as an external unit id, with 0 when it is not numeric.
                // The if/else-if chain that follows has no arm for 22, so it runs only this query.
                if (jprmt == 22)
                {
                    int s22 = 0;
                    try
                    {
                        s22 = Convert.ToInt32(searchText);
                    }
                    catch { };

                    d.FillObj<DataTable>(ref tblRecordList, "ssDisiBirim2y", "", false,
                       new NewSqlParam("@sdisiBirim_ID", SqlDbType.Int, s22));
                }

                if (jprmt == 77)
                {
                    int s7 = 0;
                    try
                    {
                        // For jprmt 77, '#' marks are removed before conversion, so "#12" becomes
                        // group 12.
                        s7 = Convert.ToInt32(searchText.Replace("#", ""));
                    }
                    catch { };

                    d.FillObj<DataTable>(ref tblRecordList, "sYerGruplari3x", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, uinf2.sb_ID),
                        new NewSqlParam("@grp_id", SqlDbType.Int, s7));
                }
                else if (jprmt == 2)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "ssDisiBirim2q", "", false,
                       new NewSqlParam("@sbID", SqlDbType.Int, uinf2.sb_ID), new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"));
                }
                else if (jprmt == 7)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sYerGruplari3", "", false,
                       new NewSqlParam("@sb_id", SqlDbType.Int, uinf2.sb_ID), new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"));
                }
                else if (jprmt == 8)
                {
                    if (uinf2.anaKalemUyesi)
                    {
                        d.FillObj<DataTable>(ref tblRecordList, "sUsers7x", "", false,
                            new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@nssnm", SqlDbType.VarChar, "%" + searchText + "%"));
                    }
                    else
                    {
                        d.FillObj<DataTable>(ref tblRecordList, "sUsers6x", "", false,
                            new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID), new NewSqlParam("@rcid", SqlDbType.Int, uinf2.sb_ID),
                            new NewSqlParam("@nssnm", SqlDbType.VarChar, "%" + searchText + "%"));
                    }
                }
                else if (jprmt == 88)
                {
                    int s88 = 0;
                    try
                    {
                        // jprmt 88 treats the text as a branch id and lists its users with a bare
                        // "%" filter.
                        s88 = Convert.ToInt32(searchText);
                    }
                    catch { };
                    
                        d.FillObj<DataTable>(ref tblRecordList, "sUsers6x", "", false, new NewSqlParam("@KurumID", SqlDbType.Int, uinf2.KurumID),
                                                new NewSqlParam("@rcid", SqlDbType.Int, s88),
                                                new NewSqlParam("@nssnm", SqlDbType.VarChar, "%")
                                            );
                }

            }
        }

        // Users with auye get the all-branches and own-branch links for jprmt 5, 8 and 88. Only
        // jprmt 22 gets a back link otherwise.
        if (uinf2.anaKalemUyesi && (jprmt == 5 || jprmt == 8 || jprmt == 88))
        {
            result += "<span class=\"srow\" onclick='rcins4x(\"\",5);'><b>Tüm Şubeleri Listele, Şube'den Kullanıcı Seçeceğim...</b></span>";
            result += "<span class=\"srow\" onclick='rcins4x(\"\",6);'><b>Kendi Şubemdeki Kullanıcıları Listele...</b></span>";
        }
        else
        {
            if (jprmt == 22)
            {
                result += "<span class=\"srow\" onclick='btnList2_onclick(4);'><b>Geriye Dön...</b></span>";
            }
        }

        string r1 = "<span class=\"srow\" onclick=\"rcins10('{0}',this);\">{1}</span>";
        // Template r2 puts '?' in front of the id given to rcins11. It is used for user rows of
        // jprmt 8 and 88, with column 2 as the tooltip.
        string r2 = "<span class=\"srow\" title=\"{0}\" onclick=\"rcins11('?{1}',this);\">{2}</span>";
        string r3 = "<span class=\"srow\" onclick=\"rcins11('{0}',this);\">{1}</span>";

        foreach (DataRow dr in tblRecordList.Rows)
        {
            if (jprmt == 8 || jprmt == 88)
            {
                result += String.Format(r2, HttpUtility.HtmlAttributeEncode(dr[2].ToString()), dr[0].ToString(), HttpUtility.HtmlEncode(dr[1].ToString()));
            }
            else if (jprmt == 5)
            {
                result += "<span class=\"srow\" onclick='rcins4x(\"" + dr[0].ToString() + "\",7);'>" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
            }
            else if (jprmt == 7)
            {
                result += "<span class=\"srow\" onmousedown=\"rcins_grp2(event,'#" + dr[0].ToString() + "',this,1,'1');\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
            }
            else if (jprmt == 77)
            {
                result += "<span class=\"srow\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
            }
            else
            {
                if (jprmt == 2 || jprmt == 22)
                {
                    // Units for jprmt 2 and 22 call rcins10 when there is no search text and
                    // rcins11 when there is.
                    if (searchText == "")
                    {
                        result += String.Format(r1, dr[0].ToString(), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                    else
                    {

                        result += String.Format(r3, dr[0].ToString(), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                }
            }
        }

        tblRecordList.Dispose();
        return result;
    }

    [WebMethod(EnableSession = true)]
    public string pvtSearch(string searchText, short jprmt, bool xpr, string tobjy, string tobjn) {
        string result = string.Empty;
        UserInf uinf = GetUserInf.GetUsrInf();
        SUsrInf uinf2 = new SUsrInf();
        if (uinf == null|| searchText.Length > 50 || jprmt < 1 || jprmt > 7)
        {
            return "";
        }

        int tobj = 0;
        int tobjn1 = 0;

        if (tobjy != "" && !Int32.TryParse(StcCls.d_vcx(tobjy), out tobj))
        {
            tobj = 0;
        }
        if (tobjn != "" && !Int32.TryParse(StcCls.d_vcx(tobjn), out tobjn1))
        {
            tobjn1 = 0;
        }

        DataTable tblRecordList = new DataTable();

        uinf2.anaKalemUyesi = uinf.anaKalemUyesi;
        uinf2.KurumID = uinf.KurumID;
        uinf2.sb_ID = uinf.sb_ID;
        uinf2.UserID = uinf.UserID;

        using (gdba d = new gdba())
        {
            if (tobj > 0)
            {
                object[] o = new object[3];
                d.NewParam("@urid", tobj);
                d.GetValues("sUsers8", "kurum_ID, sb_ID, auye", ref o);
                if (o != null && o.Length == 3)
                {
                    uinf2.UserID = tobj;
                    uinf2.KurumID = Convert.ToInt32(o[0]);
                    uinf2.sb_ID = Convert.ToInt32(o[1]);
                    uinf2.anaKalemUyesi = Convert.ToBoolean(o[2]);

                    if (uinf2.KurumID == -1 || uinf2.sb_ID == -1)
                    {
                        uinf2.anaKalemUyesi = uinf.anaKalemUyesi;
                        uinf2.KurumID = uinf.KurumID;
                        uinf2.sb_ID = uinf.sb_ID;
                        uinf2.UserID = uinf.UserID;
                    }
                }
            }


            if (searchText == string.Empty)
            {
                if (jprmt == 1)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "ssbdfTree2", "", false, new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1));
                }
                else if (jprmt == 2)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "ssDisiBirim4", "", false,
                        new NewSqlParam("@sb_ID", SqlDbType.Int, uinf2.sb_ID), new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1));
                }
                else if (jprmt == 3) //fvr
                {
                    // jprmt 3 and 4 both use sTanimsizBrm. @ige is true for 3 and false for 4, and
                    // a bare "%" is sent when there is no search text.
                    d.FillObj<DataTable>(ref tblRecordList, "sTanimsizBrm", "", false, new NewSqlParam("@ige", SqlDbType.Bit, true),
                        new NewSqlParam("@urid", SqlDbType.Int, uinf2.UserID),
                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%"));
                }
                else if (jprmt == 4) //fvr
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sTanimsizBrm", "", false, new NewSqlParam("@ige", SqlDbType.Bit, false),
                        new NewSqlParam("@urid", SqlDbType.Int, uinf2.UserID),
                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%"));
                }
                else if (jprmt == 5) //fvr
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sSistemIciKalemler2", "", false);
                }
                else if (jprmt == 6)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sYerGruplari2", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, uinf2.sb_ID),
                        new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1));
                }
            }
            else
            {
                if (jprmt == 1)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "ssbdfTree2", "", false, new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1), new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"));
                }
                else if (jprmt == 2)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "ssDisiBirim2", "", false,
                       new NewSqlParam("@sbID", SqlDbType.Int, uinf2.sb_ID), new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"),
                       new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1));
                }
                else if (jprmt == 3)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sTanimsizBrm", "", false, new NewSqlParam("@ige", SqlDbType.Bit, true),
                        new NewSqlParam("@urid", SqlDbType.Int, uinf2.UserID),
                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"));
                }
                else if (jprmt == 4)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sTanimsizBrm", "", false, new NewSqlParam("@ige", SqlDbType.Bit, false),
                        new NewSqlParam("@urid", SqlDbType.Int, uinf2.UserID),
                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"));
                }
                else if (jprmt == 5)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sSistemIciKalemler", "", false, new NewSqlParam("@usrID", SqlDbType.Int, uinf2.UserID),
                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"));
                } 
                else if (jprmt == 6)
                {
                    d.FillObj<DataTable>(ref tblRecordList, "sYerGruplari3", "", false, new NewSqlParam("@sb_id", SqlDbType.Int, uinf2.sb_ID),
                        new NewSqlParam("@aranan", SqlDbType.VarChar, "%" + searchText + "%"),
                        new NewSqlParam("@kalemID", SqlDbType.Int, tobjn1));
                }
                else if (jprmt == 7)
                {
                    int s7 = 0;
                    try
                    {
                        // jprmt 7 treats the text as an external unit id, with 0 when it is not
                        // numeric, and reads its contacts through ssDisiBirim2x.
                        s7 = Convert.ToInt32(searchText);
                    }
                    catch { };

                        d.FillObj<DataTable>(ref tblRecordList, "ssDisiBirim2x", "", false,
                                              new NewSqlParam("@sdisiBirim_ID", SqlDbType.Int, s7));
                }
            }
        }
        // jprmt 7 always starts with a back link. btnList2_onclick gets 3 when xpr is true and 5
        // otherwise.
        if (jprmt == 7)
        {
            if (xpr)
            {
                result += "<span class=\"srow\" onclick='btnList2_onclick(3);'><b>Geriye Dön...</b></span>";
            }
            else
            {
                result += "<span class=\"srow\" onclick='btnList2_onclick(5);'><b>Geriye Dön...</b></span>";
            }
        }

        string r1 = "<span class=\"srow\" onclick=\"rcins9x('{0}',this);\">{1}</span>";
        string r2 = "<span class=\"srow\"><input id=\"chkSms{0}\" type=\"checkbox\" title=\"{1}\" {2} />&nbsp;<input id=\"chkeml{3}\" type=\"checkbox\" title=\"{4}\" {5} />&nbsp;<span onclick=\"rcins7('+{6}',this,{7});\" title=\"{8}\">{9}</span></span>";
        string r3 = "<span class=\"srow\" onclick=\"rcins9('{0}',this);\">{1}</span>";

        // Same numbering as getUserList2: the first row's checkboxes are chkSms31 and chkeml31.
        int r1_indx = 30;

        foreach (DataRow dr in tblRecordList.Rows)
        {
            r1_indx += 1;
            if (xpr)
            {
                if (jprmt == 1 || jprmt == 5)
                {
                    result += "<span class=\"srow\" onclick=\"rcins('+" + dr[0].ToString() + "',this,1);\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                }
                else if (jprmt == 2)
                {
                    if (searchText == "")
                    {
                        result += String.Format(r3, dr[0].ToString(), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                    else
                    {
                        // Contact rows: column 2 sets the chkSms title and column 3 the chkeml
                        // title, and column 4 is the tooltip on the name. A missing value disables
                        // its box with the fixed title.
                        if (dr[2].ToString() != "" && dr[3].ToString() != "")
                        {
                            result += String.Format(r2, r1_indx, HttpUtility.HtmlAttributeEncode(dr[2].ToString()), "", r1_indx, HttpUtility.HtmlAttributeEncode(dr[3].ToString()), "", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                        }
                        else if (dr[2].ToString() != "")
                        {
                            result += String.Format(r2, r1_indx, HttpUtility.HtmlAttributeEncode(dr[2].ToString()), "", r1_indx, "Adres Yok", "disabled=\"disabled\"", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                        }
                        else if (dr[3].ToString() != "")
                        {
                            result += String.Format(r2, r1_indx, "GSM No Yok", "disabled=\"disabled\"", r1_indx, HttpUtility.HtmlAttributeEncode(dr[3].ToString()), "", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                        }
                        else
                        {
                            result += String.Format(r2, r1_indx, "GSM No Yok", "disabled=\"disabled\"", r1_indx, "Adres Yok", "disabled=\"disabled\"", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                        }
                    }
                }
                else if (jprmt == 6)
                {
                    // Group rows carry "#" plus the id and Str2SHA(id + sesID + fixed suffix), so
                    // a later call can check the group id against this session.
                    result += "<span class=\"srow\" onmousedown=\"rcins_grp(event,'#" + dr[0].ToString() + "',this,1,'" + ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + "*2X?Px7") + "');\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                }
                else if (jprmt == 7)
                {
                    if (dr[2].ToString() != "" && dr[3].ToString() != "")
                    {
                        result += String.Format(r2, r1_indx, HttpUtility.HtmlAttributeEncode(dr[2].ToString()), "", r1_indx, HttpUtility.HtmlAttributeEncode(dr[3].ToString()), "", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                    else if (dr[2].ToString() != "")
                    {
                        result += String.Format(r2, r1_indx, HttpUtility.HtmlAttributeEncode(dr[2].ToString()), "", r1_indx, "Adres Yok", "disabled=\"disabled\"", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                    else if (dr[3].ToString() != "")
                    {
                        result += String.Format(r2, r1_indx, "GSM No Yok", "disabled=\"disabled\"", r1_indx, HttpUtility.HtmlAttributeEncode(dr[3].ToString()), "", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                    else
                    {
                        result += String.Format(r2, r1_indx, "GSM No Yok", "disabled=\"disabled\"", r1_indx, "Adres Yok", "disabled=\"disabled\"", dr[0].ToString(), r1_indx, HttpUtility.HtmlAttributeEncode(dr[4].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                }
                else
                {
                    // A null id is sent as '+0' so the handler still gets a number.
                    if (dr[0] == System.DBNull.Value)
                    {
                        result += "<span class=\"srow\" onclick=\"rcins('+0',this,1);\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                    }
                    else
                    {
                        result += "<span class=\"srow\" onclick=\"rcins('+" + dr[0].ToString() + "',this,1);\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                    }
                }

            }
            else
            {
                // With xpr false, jprmt 7 with search text "1" renders rcins3 rows with a tooltip
                // from column 4.
                if (searchText == "1" && jprmt == 7)
                {
                    result += "<span class=\"srow\" title=\"" + HttpUtility.HtmlAttributeEncode(dr[4].ToString()) + "\" onclick=\"rcins3(this," + dr[0].ToString() + ");\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                }
                else
                {
                    if (searchText == "" && jprmt == 2)
                    {
                        result += String.Format(r1, dr[0].ToString(), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                    else
                    {
                        // A null id becomes 0 in the rcins3 call.
                        if (dr[0] == System.DBNull.Value)
                        {
                            result += "<span class=\"srow\" onclick=\"rcins3(this,0);\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                        }
                        else
                        {
                            result += "<span class=\"srow\"  onclick=\"rcins3(this," + dr[0].ToString() + ");\">" + HttpUtility.HtmlEncode(dr[1].ToString()) + "</span>";
                        }

                    }

                }
            }


        }

        tblRecordList.Dispose();
        return result;
    }
}
