/*
 * Serves a preview of a record as a PDF after checking the caller. Page_Load reads the record id
 * and a hash token from the query string. It rejects the request unless the token matches a
 * Str2SHA digest built from the record id, the session id and, when one is given, a file id, and
 * it can also list attachment links. With no file id it checks cTopicPerms, loads the record's 28
 * columns and related tables, fills a createGiEvrak1 and streams the PDF it generates. Records
 * whose sablonID is -1, and requests that carry a file id, go instead through preparePdfFile,
 * which reads a stored file from disk. The gdba instance edbs is created only on a non-postback
 * load and is shared with preparePdfFile, which also relies on mrid and _tblx being set first.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Data;
using nsAlnovia;
using nsUser;
using fscls;
using nsStcCls;
using nsTmpTbl;

public partial class gidenevrak_onizle : System.Web.UI.Page
{
    /// <summary>
    /// Database helper shared by Page_Load and preparePdfFile; it is only created inside the
    /// !IsPostBack branch, so preparePdfFile must run after that point.
    /// </summary>
    gdba edbs;
    /// <summary>
    /// Record id from the "@" key; preparePdfFile's permission check also uses this id, even when
    /// it is given a different file id.
    /// </summary>
    int mrid = -1;
    /// <summary>
    /// Hash token from the "@@" key; it is compared with a Str2SHA digest, and an empty value is
    /// redirected with code 6.
    /// </summary>
    private string tmd5 = string.Empty;
    private short _docTypeId = 3;
    /// <summary>
    /// Suffix appended to sgiDosyaEkleri and getAnaDosyaHtm: "_a" for doc type 7, otherwise empty.
    /// </summary>
    private string _tblx = "";
    /// <summary>
    /// File id from the "@@@@@" key; 0 previews the record itself, while any other value streams
    /// that stored file and is added to the token digest.
    /// </summary>
    int _showflID = 0;
    /// <summary>
    /// Set only when the "@@@" key equals "1"; it turns on the attachment link list.
    /// </summary>
    bool _showFiles = false;
    UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Users without a user info object are sent to ivldusr.aspx before any query-string work.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        if (!Page.IsPostBack)
        {
            string[] _aKeys = Request.QueryString.AllKeys;
            edbs = new gdba();
            if (_aKeys == null)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            // Only links with two to five query keys pass; for example, a link with only "@" is
            // redirected with code 6.
            if (_aKeys.Length < 2 || _aKeys.Length > 5)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            try
            {
                // A missing or non-numeric "@", or a missing "@@", throws here, and the catch
                // turns that into a redirect with code 7.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                tmd5 = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            if (tmd5 == "")
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            if (Request.QueryString["@@@@"] != null)
            {
                prntval.Value = Request.QueryString["@@@@"].ToString();
            }
            if (Request.QueryString["@@@"] != null && Request.QueryString["@@@"].ToString() == "1")
            {
                _showFiles = true;
            }
            if (Request.QueryString["@@@@@@"] != null)
            {
                _docTypeId = Convert.ToInt16(Request.QueryString["@@@@@@"].ToString());
                if (_docTypeId == 7)
                {
                    _tblx = "_a";
                }
            }
            if (Request.QueryString["@@@@@"] != null)
            {
                try
                {
                    _showflID = Convert.ToInt32(Request.QueryString["@@@@@"]);
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
            }
            // The token must equal Str2SHA of the record id, session id, the file id when it is
            // non-zero, a fixed literal and ixfx.lnk, joined in that order. A link built for
            // another session, record or file therefore fails with code 5.
            if (_showflID == 0)
            {
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "e=O1_" + fscls.ixfx.lnk) != tmd5)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else
            {
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + _showflID.ToString() + "e=O1_" + fscls.ixfx.lnk) != tmd5)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            #region ek dosyalar
            if (_showFiles)
            {
                DataTable _dtf = new DataTable();
                // Attachment rows for the record. Column 0 is the id passed to the script builder,
                // column 1 is the link text and column 2 is the tooltip.
                edbs.FillObj(ref _dtf, "sgiDosyaEkleri" + _tblx, "", false, new NewSqlParam("@gxID", SqlDbType.Int, mrid));
                if (_dtf != null && _dtf.Rows.Count > 0)
                {
                    ge_dosya_ekleri.Text = "<b>Dosya Ekleri</b>:&nbsp;";
                    // Each attachment becomes a link plus a download icon; {0} and {3} are onclick
                    // scripts, and {1} and {2} are HTML-encoded database text.
                    string ptrn = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";
                    foreach (DataRow r2 in _dtf.Rows)
                    {
                        string _script = StcCls.ppareFileScript(_docTypeId, mrid, Convert.ToInt32(r2[0]), uinf.sesID);
                        // The icon's script is the link's script with "ex=1&" inserted right after
                        // "ashx?", so the handler receives an extra ex=1 parameter.
                        ge_dosya_ekleri.Text += string.Format(ptrn, _script, HttpUtility.HtmlEncode(r2[2].ToString()), HttpUtility.HtmlEncode(r2[1].ToString()), _script.Replace("ashx?", "ashx?ex=1&"));
                    }
                }
                else
                {
                    // With no attachment rows, the literal holds only a non-breaking space.
                    ge_dosya_ekleri.Text = "&nbsp;";
                }
            }
            #endregion
            if (_showflID == 0)
            {
                // Sized for the 28 columns requested from sGidenEvrak6. The indexes used below
                // follow that column list, for example 2 gEvrakNo, 10 konuID, 17 sbno, 18
                // gEvrakNo2 and 24 sablonID.
                object[] oa = new object[28];
                object[] oa_dos = new object[2];
                string _konuNo = string.Empty;
                #region perms
                edbs.ClearParams();
                edbs.NewParam("@recID", mrid);
                edbs.NewParam("@usrID", uinf.UserID);
                edbs.NewParam("@aciklama", "gidenevrak_onizle.aspx");
                edbs.NewParam("@userIP", Request.UserHostAddress);
                // cTopicPerms receives rc_type 3 for doc type 3 and 2 for doc type 7; any other
                // doc type sends no @rc_type.
                if (_docTypeId == 3)
                {
                    edbs.NewParam("@rc_type", 3);
                }
                else if (_docTypeId == 7)
                {
                    edbs.NewParam("@rc_type", 2);
                }

                ExType _rt77 = edbs.ExcQuery("cTopicPerms", SQLReturnType.RowCount, 1);


                // A query error or -1 redirects with code 34. A count of 0 redirects with code 33,
                // and for types 3 and 7 that redirect also carries the rc_type and the record id.
                if (!_rt77.NoError || _rt77.ReturnVal == -1)
                {
                    edbs.Dispose();
                    Response.Redirect("timeout.aspx?@=34");
                }
                else if (_rt77.ReturnVal == 0)
                {
                    edbs.Dispose();
                    if (_docTypeId == 3)
                    {
                        Response.Redirect("timeout.aspx?@=33&@@=3&@@@=" + mrid.ToString());
                    }
                    else if (_docTypeId == 7)
                    {
                        Response.Redirect("timeout.aspx?@=33&@@=2&@@@=" + mrid.ToString());
                    }
                    else
                    {
                        Response.Redirect("timeout.aspx?@=33");
                    }
                }
                #endregion
                edbs.ClearParams();
                edbs.NewParam("@giEvrakID", mrid);
                edbs.GetValues("sGidenEvrak6", "giEvrakID,sube_ID,gEvrakNo,gEvrakTarihi,gEvrakSaati,ekleyenKullaniciID,EvrakKayitTarihi,EvrakKayitSaati,gSekli,gEvrakKonusu,konuID, gEvrakIlgi,evrakturu,ekler,aciklama,baslikDosya, grp_id, sbno, gEvrakNo2, onay_tip_id, gbaciklama, usr_id2, to_usr_id, vklusr, sablonID, dagitim, bilgi, gEvrakKonusu_Ex", ref oa);
                // A missing result or a wrong column count redirects with code 8.
                if (oa == null || oa.Length != 28)
                {
                    edbs.Dispose();
                    Response.Redirect("timeout.aspx?@=8");
                }
                else if (Convert.ToInt32(oa[24]) == -1)
                {
                    // When sablonID is -1, the stored main file is streamed by record id.
                    // Permissions were already checked above, so preparePdfFile skips its own
                    // check.
                    if (_docTypeId == 3)
                    {
                        preparePdfFile(mrid, true, false, 3);
                    }
                    else if (_docTypeId == 7)
                    {
                        preparePdfFile(mrid, true, false, 2);
                    }
                }
                else
                {
                    object[] _oa = new object[3];
                    string _outC = "";
                    createGiEvrak1 _ge = new createGiEvrak1();
                    string _gstr = string.Empty;
                    DataTable _dt = new DataTable(), _dt2 = new DataTable();
                    string[] _arr_ilgi_ek = null;
                    string _parafBilgisi = "";
                    ParafBlg[] _prfb = null;
                    #region ek dosya sayisini buluyoruz
                    // oa_dos receives ekID and dosyaAdiMD5; index 1 later becomes createGiEvrak1's
                    // main body file name.
                    edbs.ClearParams();
                    edbs.NewParam("@gxEvrakID", Convert.ToInt32(oa[0]));
                    edbs.GetValues("sgiDosyaEkleri3", "ekID, dosyaAdiMD5", ref oa_dos);
                    #endregion
                    #region parafları
                    edbs.ClearParams();
                    // Paraf rows, where column 0 is the name, 1 the title and 2 the date; each row
                    // becomes one ParafBlg entry.
                    edbs.FillObj(ref _dt, "sgi2usr2onay2", "", false, new NewSqlParam("@giEvrakID", SqlDbType.Int, mrid));
                    #endregion
                    #region Gidilen sube/yerler
                    // Destination rows; if there are none, the preview stops further down with a
                    // message.
                    edbs.FillObj(ref _dt2, "sGiden2Sube4", "", false, new NewSqlParam("@giID", SqlDbType.Int, mrid));
                    #endregion
                    // Any failure while reading the pipe-separated related-person string is
                    // swallowed and leaves _arr_ilgi_ek null.
                    try
                    {
                        edbs.ClearParams();
                        edbs.NewParam("@gxEvrakID", mrid);
                        _gstr = edbs.ExcQuery("sGidenEvrakOnizle_ilgili", SQLReturnType.HasRows, 190).ReturnVal2.ToString();
                        if (_gstr != "")
                        {
                            _arr_ilgi_ek = _gstr.Split('|');
                        }
                    }
                    catch { }
                    // Only a value with exactly four parts is used, as name, title, phone and mail
                    // in that order. For example, "A|B|C|D" fills all four, while "A|B" is
                    // replaced by four empty strings.
                    if (_arr_ilgi_ek == null || _arr_ilgi_ek.Length != 4)
                    {
                        _arr_ilgi_ek = new string[4] { "", "", "", "" };
                    }
                    #region evrak onaycisi
                    // Approver data is looked up by the user's sb_ID, not by the record.
                    edbs.ClearParams();
                    edbs.NewParam("@sbid", uinf.sb_ID);
                    edbs.GetValues("sSubeonayci2", "namesurname, title, vkl", ref _oa);
                    // The checks below stop with a message in Literal1 instead of redirecting, and
                    // each disposes edbs first.
                    if (_oa == null || _oa.Length != 3)
                    {
                        _outC = "Evrak onaycı bilgileri alınamadı !";
                        edbs.Dispose();
                        Literal1.Text = _outC;
                        return;
                    }
                    if (oa_dos == null || oa_dos.Length != 2)
                    {
                        _outC = "Evrak gövde dosyası okunamadı !";
                        edbs.Dispose();
                        Literal1.Text = _outC;
                        return;
                    }
                    if (_dt == null)
                    {
                        _outC = "Evrak paraf bilgileri alınamadı !";
                        edbs.Dispose();
                        Literal1.Text = _outC;
                        return;
                    }
                    if (_dt2 == null || _dt2.Rows.Count == 0)
                    {
                        _outC = "Evrak gideceği yer bilgileri alınamadı !";
                        edbs.Dispose();
                        Literal1.Text = _outC;
                        return;
                    }
                    edbs.ClearParams();
                    edbs.NewParam("@RCID", Convert.ToInt32(oa[10]));
                    // The topic number is looked up from konuID. An error or a null result stops
                    // with a message, while DBNull is accepted and adds nothing.
                    ExType _ext = edbs.ExcQuery("getKonuNo", SQLReturnType.HasRows, 50);
                    if (!_ext.NoError || _ext.ReturnVal2 == null)
                    {
                        _outC = "Evrak konu numara bilgisi alınamadı !";
                        edbs.Dispose();
                        Literal1.Text = _outC;
                        return;
                    }
                    // Builds the displayed number from an optional sbno prefix, the topic number,
                    // and gEvrakNo combined with gEvrakNo2. For example, with sbno "12", topic
                    // "305" and gEvrakNo 45, a gEvrakNo2 of -7 gives "12-305-7/45", 7 gives
                    // "12-305-45/7", and 0 or DBNull gives "12-305-45".
                    if (oa[17] != DBNull.Value && oa[17].ToString() != "")
                    {
                        _konuNo = oa[17].ToString() + "-";
                    }
                    if (_ext.ReturnVal2 != DBNull.Value)
                    {
                        _konuNo += _ext.ReturnVal2.ToString();
                    }
                    #endregion
                    #region gidiş evrak numarası
                    if (oa[2] != DBNull.Value)
                    {
                        if (oa[18] != DBNull.Value)
                        {
                            if (Convert.ToInt32(oa[18]) < 0)
                            {
                                // For a negative gEvrakNo2, Substring(1) drops the leading minus
                                // and the value goes before the slash.
                                _konuNo += "-" + oa[18].ToString().Substring(1) + "/" + oa[2].ToString();
                            }
                            else if (Convert.ToInt32(oa[18]) > 0)
                            {
                                _konuNo += "-" + oa[2].ToString() + "/" + oa[18].ToString();
                            }
                            else
                            {
                                _konuNo += "-" + oa[2].ToString();
                            }
                        }
                        else
                        {
                            _konuNo += "-" + oa[2].ToString();
                        }
                    }
                    // If none of the parts were available, the number is shown as "---".
                    if (_konuNo == "")
                    {
                        _konuNo = "---";
                    }

                    #endregion


                    _ge.giEvrAnaYaziDsy = oa_dos[1].ToString();
                    _ge.blgnmsrname = _arr_ilgi_ek[0];
                    _ge.blgtitle = _arr_ilgi_ek[1];
                    _ge.blgphone = _arr_ilgi_ek[2];
                    _ge.blgmail = _arr_ilgi_ek[3];
                    _ge.ekler = oa[13].ToString();
                    // DBNull in dagitim or bilgi becomes an empty string, while the other columns
                    // go straight through ToString.
                    if (oa[25] != DBNull.Value)
                    {
                        _ge.dagitim = oa[25].ToString();
                    }
                    else
                    {
                        _ge.dagitim = "";
                    }
                    if (oa[26] != DBNull.Value)
                    {
                        _ge.bilgi = oa[26].ToString();
                    }
                    else
                    {
                        _ge.bilgi = "";
                    }
                    _ge.gEvrakIlgi = oa[11].ToString();
                    _ge.gEvrakKonusu = oa[27].ToString();
                    _ge.gituru = StcCls.Evrakturu2(Convert.ToInt16(oa[12]));
                    _ge.onynamesurname1 = _oa[0].ToString();
                    // An empty vkl shows the approver's title; otherwise vkl is shown followed by
                    // " V.".
                    if (_oa[2].ToString() == "")
                        _ge.onytitle1 = _oa[1].ToString();
                    else
                        _ge.onytitle1 = _oa[2].ToString() + " V.";
                    // Only the first approver slot is filled from _oa; the second is left empty.
                    _ge.onynamesurname2 = "";
                    _ge.onytitle2 = "";
                    DateTime _gt;
                    // Uses gEvrakTarihi, falling back to EvrakKayitTarihi when it is null. This
                    // date feeds the approval date, the barcode and createHtmlFiles.
                    if (oa[3] == null || oa[3] == DBNull.Value)
                        _gt = Convert.ToDateTime(oa[6]);
                    else
                        _gt = Convert.ToDateTime(oa[3]);
                    _ge.onay1tarih = _gt.ToString("dd.MM.yyyy").ToString();
                    // The barcode text is "O", the two-digit year, the record id, a space and
                    // gEvrakNo; for example, record 812 with gEvrakNo 45 gives "O" + yy + "812
                    // 45".
                    string _barTut = "O" + _gt.ToString("yy") + mrid.ToString() + " " + oa[2];
                    _outC = "";
                    _outC = StcCls.getBarcodeForGidenEvrak_2(_barTut);
                    _ge.strbarImg64 = _outC;
                    _outC = "";
                    // loadxFiles must succeed before anything is rendered; if it fails, a message
                    // is shown instead.
                    if (!_ge.loadxFiles())
                    {
                        _outC = "Evrak temel dosyaları yüklenemedi! ( Başlık/Evrak İçerik dosyası)";
                        edbs.Dispose();
                        Literal1.Text = _outC;
                        return;
                    }
                    // With zero paraf rows, _prfb stays null and htmlParaf is set to null.
                    if (_dt.Rows.Count > 0)
                    {
                        _prfb = new ParafBlg[_dt.Rows.Count];
                        for (int b = 0; b < _dt.Rows.Count; b++)
                        {
                            _prfb[b] = new ParafBlg()
                            {
                                adisoyadi = _dt.Rows[b][0].ToString(),
                                unvani = _dt.Rows[b][1].ToString(),
                                tarih = Convert.ToDateTime(_dt.Rows[b][2]).ToString("dd.MM.yyyy").ToString()
                            };

                        }
                    }
                    // More than one destination shows a dotted placeholder, while exactly one is
                    // formatted from its columns 1 and 3.
                    if (_dt2.Rows.Count > 1)
                    {
                        _parafBilgisi = ". . . . .";
                    }
                    else if (_dt2.Rows.Count == 1)
                    {
                        _parafBilgisi = StcCls._prepareHtmlText(_dt2.Rows[0][1].ToString(), _dt2.Rows[0][3].ToString());
                    }
                    _ge.htmlParaf = _prfb;
                    // edbs is released before rendering because no further queries follow in this
                    // branch.
                    edbs.Dispose();
                    MemoryStream ms = new MemoryStream();
                    // createHtmlFiles writes the generated PDF into ms, and those bytes are sent
                    // below.
                    _ge.createHtmlFiles(true, "GidenEvrakOnizle.pdf", _parafBilgisi, "", _gt, _konuNo, true, oa[24].ToString(), "", "", ms);

                    Response.Clear();
                    // Headers turn off caching so each request regenerates the preview, and the
                    // PDF opens inline as PrintPreview.pdf.
                    Response.Cache.SetNoStore();
                    Response.BufferOutput = true;
                    Response.AddHeader("Expires", "0");
                    Response.AddHeader("Pragma", "no-cache");
                    Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                    Response.AddHeader("Content-Disposition", "inline; filename=PrintPreview.pdf");
                    Response.ContentType = "application/pdf";
                    Response.BinaryWrite(ms.ToArray());
                    Response.End();
                    ms.Dispose();
                }
            }
            else
            {
                // A non-zero file id streams that file through preparePdfFile with its permission
                // check on, using rc_type 3 or 2 as above.
                if (_docTypeId == 3)
                {
                    preparePdfFile(_showflID, false, true, 3);
                }
                else if (_docTypeId == 7)
                {
                    preparePdfFile(_showflID, false, true, 2);
                }
            }

            // Once the branches above finish, edbs is disposed if it was created.
            if (edbs != null)
            {
                edbs.Dispose();
            }
        }
    }

    /// <summary>
    /// Streams a stored main file as an inline PDF. _IsEvrakId tells getAnaDosyaHtm whether _fileId
    /// is a record id or a file id, and _CheckPerms reruns cTopicPerms against mrid with rc_type
    /// _geEvt. The lookup procedure name carries the _tblx suffix.
    /// </summary>
    private void preparePdfFile(int _fileId, bool _IsEvrakId = false, bool _CheckPerms = true, short _geEvt = 3)
    {
        if (_CheckPerms)
        {
            #region perms
            edbs.ClearParams();
            edbs.NewParam("@recID", mrid);
            edbs.NewParam("@usrID", uinf.UserID);
            edbs.NewParam("@aciklama", "gidenevrak_onizle.aspx");
            edbs.NewParam("@userIP", Request.UserHostAddress);
            edbs.NewParam("@rc_type", _geEvt);
            ExType _rt77 = edbs.ExcQuery("cTopicPerms", SQLReturnType.RowCount, 1);
            if (!_rt77.NoError || _rt77.ReturnVal == -1)
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=34");
            }
            else if (_rt77.ReturnVal == 0)
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=33");
            }
            #endregion
        }
        // Literal1 is hidden so that no page text is rendered on this path.
        Literal1.Visible = false;
        edbs.ClearParams();
        edbs.NewParam("@rid", _fileId);
        edbs.NewParam("@isGieID", _IsEvrakId);
        // ReturnVal2 holds a path that is appended to the EDir configuration value; an error or a
        // null result redirects with code 8.
        ExType _xt = edbs.ExcQuery("getAnaDosyaHtm" + _tblx, SQLReturnType.HasRows, 70);
        string _outC = "";
        if (!_xt.NoError || _xt.ReturnVal2 == null)
        {
            edbs.Dispose();
            Response.Redirect("timeout.aspx?@=8");
        }
        _outC = StcCls.getWebConfigValue("EDir") + _xt.ReturnVal2.ToString();
        if (File.Exists(_outC))
        {
            byte[] _pdf = File.ReadAllBytes(_outC);
            // The file bytes are passed by reference to ixfx.ixd, and whatever array it leaves is
            // what gets checked and sent.
            ixfx.ixd(ref _pdf);
            if (_pdf != null && _pdf.Length > 4)
            {
                // The first four bytes must match fixed values before the content is sent as
                // application/pdf; otherwise a text message is written instead.
                if (_pdf[0] == 37 && _pdf[1] == 80 && _pdf[2] == 68 && _pdf[3] == 70)
                {
                    Response.Clear();
                    Response.Cache.SetNoStore();
                    Response.BufferOutput = true;
                    // Content-Length comes from the checked byte count, and caching is turned off
                    // as on the preview path.
                    Response.AddHeader("Content-Length", _pdf.Length.ToString());
                    Response.AddHeader("Content-Disposition", "inline; filename=Evrak.pdf");
                    Response.AddHeader("Expires", "0");
                    Response.AddHeader("Pragma", "no-cache");
                    Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                    Response.ContentType = "application/pdf";
                    Response.BinaryWrite(_pdf);
                    _pdf = null;
                    Response.Flush();
                    Response.End();
                }
                else
                {
                    // A byte mismatch, content that is too short and a missing file each end with
                    // a plain text message rather than a redirect.
                    Response.Write("Giden evrak için PDF bekleniyordu. PDF dosyası bulunamadı.");
                }
            }
            else
            {
                Response.Write("Evrak dosya boyutu geçersiz !");
            }
        }
        else
        {
            Response.Write("Evrak dosyası bulunamadı !");
        }
    }
}
