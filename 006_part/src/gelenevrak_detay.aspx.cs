/*
 * Shows one stored record on a detail page and offers links to related actions on it. On first
 * load, Page_Load checks the user and their rights, reads the record id from the query string and
 * checks a session-bound SHA signature. It may run one update procedure, then checks record access
 * through cTopicPerms. It then loads the record's 27 fields and its attachments, fills the labels
 * and builds client-side links, each signed for its target page. The record id and the optional
 * "hx" value are kept in ViewState, so the button handlers can build their redirect links on
 * postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsStcCls;
using nsUser;
using nsTmpTbl;
using fscls;
using nsAlnovia;
public partial class gelenevrak_detay : System.Web.UI.Page
{
    /// <summary>
    /// Loaded again on every request in Page_Load, which runs before the click handlers, so the
    /// handlers can read the user and session id from it.
    /// </summary>
    private nsUser.UserInf uinf;
    /// <summary>
    /// Rights are read for "gelenevrak.aspx", not for this page, so this detail page follows that
    /// page's detail, edit and log permissions.
    /// </summary>
    private PagePermission2User pp2u;

    #region page vars
    /// <summary>
    /// The record id from the "@" query value, kept in ViewState so postback handlers still have
    /// it; it reads as -1 until it is set.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null) return -1;
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }

    private int sbID
    {
        get
        {
            if (ViewState["sbID"] == null) return -1;
            return Convert.ToInt32(ViewState["sbID"]);
        }
        set
        {
            ViewState["sbID"] = value;
        }
    }

    private int gYerID
    {
        get
        {
            if (ViewState["gYerID"] == null) return -1;
            return Convert.ToInt32(ViewState["gYerID"]);
        }
        set
        {
            ViewState["gYerID"] = value;
        }
    }

    /// <summary>
    /// The optional "hx" query value, or -1 when it is absent or not a number; it selects the
    /// signature formula and is passed on by btnHavale_Click.
    /// </summary>
    private int hxid
    {
        get
        {
            if (ViewState["hxid"] == null) return -1;
            return Convert.ToInt32(ViewState["hxid"]);
        }
        set
        {
            ViewState["hxid"] = value;
        }
    }
    #endregion

    //--------------------------------
    protected void Page_Load(object sender, EventArgs e)
    {
        // Start time for the load-duration tooltip set at the end of Page_Load.
        DateTime tbaslangic = DateTime.Now;

        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect ends the response by throwing, so no later line runs for a user that
        // is missing or sent away.
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        if (uinf.UserType == 6) Response.Redirect("timeout2.aspx?@=4");
        pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Without "hx", the detail right is required here; with "hx", the same check is made later
        // and only if "hx" fails to parse.
        if (Request.QueryString["hx"] == null && (!pp2u.idDetail)) Response.Redirect("timeout.aspx?@=4");

        // Only the first load builds the page; postbacks rely on control state and the
        // ViewState-backed ids.
        if (!IsPostBack)
        {
            btnDuzelt.Visible = pp2u.idEdt;
            btnHavaleDty.Visible = pp2u.idEdt && pp2u.idPageLog;
            string vp = string.Empty;
            if (!Request.QueryString.HasKeys()) Response.Redirect("timeout.aspx?@=6");
            // The query may hold two to four entries, taken from "@", "@@", "hx", "@@@" and
            // "@HID".
            if (Request.QueryString.Count < 2 || Request.QueryString.Count > 4) Response.Redirect("timeout.aspx?@=6");
            // A non-numeric "@" or a missing "@@" (ToString on null) throws here and leads to the
            // error redirect.
            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                vp = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            if (vp == "") Response.Redirect("timeout.aspx?@=6");

            if (Request.QueryString["hx"] != null)
            {
                try
                {
                    hxid = Convert.ToInt32(Request.QueryString["hx"]);
                }
                catch
                {
                    hxid = -1;
                }
                if (hxid == -1 && !pp2u.idDetail) Response.Redirect("timeout.aspx?@=4");
            }

            // The "@@" value must equal the SHA of the id, then "hx" when present, then the
            // session id and a fixed suffix, so a link only works in the session that built it.
            // For example, with mrid 15 and hx 3, the hashed text starts with "153" and goes on
            // with the session id.
            if (hxid == -1)
            {
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "Ge@9_x01") != vp)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else
            {
                if (ixfx.Str2SHA(mrid.ToString() + hxid.ToString() + uinf.sesID + "Ge@9_x01") != vp)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }

            // Gx evrak klasörüne bağla / sakla yetkileri alınıyor.
            PagePermission2User pp2u2 = new PgScrt().getPagePermissions("Evrak2Klasor.aspx", uinf.UserID, uinf.usrGropPermsId);
            // The rights of the Evrak2Klasor page decide whether the two folder and storage
            // buttons are shown.
            btnbaglikls.Visible = pp2u2.idDetail;
            btnsaklamakonumu.Visible = pp2u2.idDetail;

            gdba gdb = new gdba();
            object[] dtArr = new object[27];
            DataTable dt = new DataTable();

            string goToLast = "";
            if (Request.QueryString["@@@"] != null) goToLast = Request.QueryString["@@@"].ToString();
            // The "@@@" value selects one update procedure, run before the record loads: "0", "1",
            // or "2" with a numeric "@HID". Any other value runs none of them.
            if (goToLast != "")
            {
                if (goToLast == "0")
                {
                    gdb.NewParam("@u_rid", uinf.UserID);
                    gdb.NewParam("@geid", mrid);
                    gdb.ExcQuery("uYenigelenler2", SQLReturnType.Boolean, 1);
                    gdb.ClearParams();
                }
                else if (goToLast == "1")
                {
                    gdb.NewParam("@u_rid", uinf.UserID);
                    gdb.NewParam("@rc_type", 0);
                    gdb.NewParam("@evrakID", mrid);
                    gdb.ExcQuery("uEvrakPaylas", SQLReturnType.Boolean, 1);
                    gdb.ClearParams();
                }
                else if (goToLast == "2" && Request.QueryString["@HID"] != null)
                {
                    int hid = 0;
                    if (int.TryParse(Request.QueryString["@HID"], out hid))
                    {
                        gdb.NewParam("@u_rid", uinf.UserID);
                        gdb.NewParam("@hvlid", hid);
                        gdb.ExcQuery("ugeHavaleUsr3", SQLReturnType.Boolean, 1);
                        gdb.ClearParams();
                    }
                }
            }

            // cTopicPerms returns a count for this user, record and IP. An error or -1 redirects
            // with code 32, and 0 redirects with code 33 carrying the id. Only a positive count
            // lets the page load.
            gdb.NewParam("@recID", mrid);
            gdb.NewParam("@usrID", uinf.UserID);
            gdb.NewParam("@aciklama", "gelenevrak_detay.aspx");
            gdb.NewParam("@userIP", Request.UserHostAddress);
            gdb.NewParam("@rc_type", 0);
            ExType exTmp = gdb.ExcQuery("cTopicPerms", SQLReturnType.RecordCount, 1);
            if (!exTmp.NoError || exTmp.ReturnVal == -1)
            {
                gdb.Dispose();
                Response.Redirect("timeout.aspx?@=32");
            }
            else if (exTmp.ReturnVal == 0)
            {
                gdb.Dispose();
                Response.Redirect("timeout.aspx?@=33&@@=0&@@@=" + mrid);
            }

            // Fills an HTML template from the htmlfl folder. Each row of sgxEvrak_Flags_Title
            // swaps the text "%title" plus column 0 for column 1; for example, a row (3, "X")
            // replaces "%title3" with "X".
            string dynamicDivValue = System.IO.File.ReadAllText(Request.MapPath("htmlfl/") + "pinDialog.html");
            dynamicDivValue = dynamicDivValue.Replace("%changeGxflagxx", "changeGxflag");
            gdb.ClearParams();
            DataTable dtx = new DataTable();
            gdb.FillObj(ref dtx, "sgxEvrak_Flags_Title", "",false, new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));
            if (dtx != null)
            {
                foreach (DataRow rw in dtx.Rows)
                {
                    dynamicDivValue = dynamicDivValue.Replace("%title" + rw[0].ToString(), rw[1].ToString());
                }
            }
            dtx.Dispose();
            dynamicDiv1.Text = dynamicDivValue;

            gdb.ClearParams();
            gdb.ClearParams();
            gdb.NewParam("@rid", mrid);
            gdb.NewParam("@usrid", uinf.UserID);
            // GetValues fills dtArr in the order of this column list, and every index used below
            // follows that order: 0 kayitbrm, 5 eiptal, 9 gYerID, 14 tasfiye, 23 gEvrakNo, 24
            // gEvrakTarihi, 25 flagID, 26 gEvrakKonusu_ex.
            gdb.GetValues("sGelenEvrak4", "" +
                "kayitbrm, " +
                "usrblg, " +
                "EvrakKayitNo, " +
                "EvrakKayitTarihi," +
                " EvrakKayitSaati, " +
                "eiptal, " +
                "gSekli, evrakturu, " +
                "aciklama, " +
                "gYerID, sd_erisim_no, " +
                "pibar, " +
                "gYer, " +
                "gEvrakKonusu, " +
                "tasfiye, " +
                "dlang, " +
                "kurumsal, " +
                "tasfiyeTarihi, " +
                "bilgiEdinme, guvenlikKdGecerlilik, arsivFormati, " +
                "tekifHaklariKanunu, gEvrakIlgi, gEvrakNo, gEvrakTarihi," +
                "flagID, " + "" +
                "gEvrakKonusu_ex", ref dtArr, SQLObjectType.StoreProcedure);

            // Attachment rows for this id go into dt. gdba is disposed right after, so all
            // database work for the first load ends here.
            gdb.FillObj(ref dt, "sgeDosyaEkleri", "", false, new NewSqlParam("@gxID", SqlDbType.Int, mrid));
            gdb.Dispose();

            // The length check guards the direct reads of indexes up to 26 below.
            if (dtArr == null || dtArr.Length != 27)
            {
                Response.Redirect("timeout.aspx?@=8");
            }

            // The pin image name comes from the flag id at index 25. Clicking it opens the flag
            // dialog with an id encrypted for this session.
            fimgx.Src = "images/pin" + dtArr[25].ToString() + ".png";
            fimgx.Attributes.Add("onclick", "showflagChangerDlgTop(this,'" + StcCls.EncryptGxEvrakID(mrid.ToString(), "0", uinf.sesID) + "');");

            PagePermission2User pp2uX;
            pp2uX = new PgScrt().getPagePermissions("kilitledigimevraklar_gelen.aspx", uinf.UserID, uinf.usrGropPermsId);
            // The lock button needs both enter and insert rights on the lock list page; otherwise
            // it is hidden and gets no link.
            if (!pp2uX.idEnter || !pp2uX.idIns) btnLock.Visible = false;
            else btnLock.OnClientClick = "javascript:eDialog('Kilitli Evrak',750, 520,'kilitledigim_evraklar_kayit.aspx?@@=0&@=" + mrid + "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "0" + uinf.sesID + "*gE=_?*") + "'); return false;";

            pp2uX = new PgScrt().getPagePermissions("email_gelen.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!pp2uX.idEnter || !pp2uX.idIns) btnsndeml.Visible = false;
            else btnsndeml.OnClientClick = "javascript:eDialog('Evrak E-Posta Gönder',750, 520,'gxevrak2email.aspx?@@=0&@=" + mrid + "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "0" + uinf.sesID + ";*gE=_?*") + "'); return false;";

            // A cancelled (index 5) or liquidated (index 14) record loses its edit and liquidation
            // buttons. When both are set, the cancelled branch wins. Undo appears only with delete
            // and edit rights on evrak_iptal.aspx.
            if (Convert.ToBoolean(dtArr[5]) || Convert.ToBoolean(dtArr[14]))
            {
                btnTsf.Visible = false;
                btnDuzelt.Visible = false;
                if (Convert.ToBoolean(dtArr[5]))
                {
                    lblkayitdrm.Text = "İptal";
                    btnYanitla.Visible = false;
                    btnHavaleDty.Visible = false;
                    btnHavale.Visible = false;
                    btnTakip.Visible = false;
                    PagePermission2User pp2u3 = new PgScrt().getPagePermissions("evrak_iptal.aspx", uinf.UserID, uinf.usrGropPermsId);
                    if (pp2u3.idDel && pp2u3.idEdt)
                    {
                        btnUndo.Visible = true;
                    }
                }
                else if (Convert.ToBoolean(dtArr[14]))
                {
                    lblkayitdrm.Text = "Tasfiye";
                    btnYanitla.Visible = false;
                    btnHavale.Visible = false;
                }
            }
            else
            {
                // Only active records can show btnTsf, and only with edit rights on
                // TasfiyePlanlari.aspx.
                lblkayitdrm.Text = "Aktif";
                pp2uX = new PgScrt().getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);
                if (!pp2uX.idEdt) btnTsf.Visible = false;
                else btnTsf.OnClientClick = "javascript:eDialog('Tasfiyeden İstisna Evrak Ayarları',520, 120, 'gxTasfiyeAyar.aspx?@@=0&@=" + mrid + "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "0" + uinf.sesID + "f;GE?_x+*") + "'); return false;";
            }
            // A positive gYerID (index 9) also hides the edit button, even for an active record.
            if (dtArr[9] != DBNull.Value && Convert.ToInt32(dtArr[9]) > 0)
            {
                btnDuzelt.Visible = false;
            }
            // Each link below carries the id and a SHA of the id, session id and a suffix tied to
            // the target page. Changing a suffix breaks that page's own signature check.
            btnNotes.OnClientClick = "javascript:OpenPageX('gxEvrak_Notlari.aspx?@@=0&@=" + mrid + "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "0" + uinf.sesID + "f;GeN?_x+*") + "','gxNotes',400,550); return false;";
            btnfvr.OnClientClick = "javascript:eDialog('Sık Kullandığım Evraklar',520, 145, 'skullandigim_evraklar_kayit.aspx?@@=0&@=" + mrid + "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "0" + uinf.sesID + "fGE?_x*") + "'); return false;";
            if (pp2u.idPageLog)
            {
                btnHareket.Visible = true;
                // This hash joins the record id to the session id through string concatenation,
                // with no ToString call, so the hashed text is the same as in the other links.
                btnHareket.OnClientClick = "javascript:OpenPageX('x_evrak_hareket.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "1a;_Px92") + "&@@@=2','x_evrak_hareket',400,950); return false;";
            }
            else
            {
                btnHareket.Visible = false;
            }
            btnTakip.OnClientClick = "javascript:eDialog('Takip Ettiğim Evraklar Bölümüne Ekle',455,450, 'evrak_takip_yapilan.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "p1C=") + "'); return false;";
            btnPaylas.OnClientClick = "javascript:eDialog('Evrak Paylaş',825, 520,'evrak_paylas.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "Q*U1_3") + "&@@@=0'); return false;";
            lnkOnizle.OnClientClick = "javascript:OpenPageX('gelenevrak_onizle.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "Ge=o7+" + fscls.ixfx.lnk) + "','geOnizle',600,790); return false;";
            btnbaglievr.OnClientClick = "javascript:OpenPageX('evrak_iliskili_evraklar.aspx?@=" + mrid + "&@@=0&@@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "G?r=7*") + "','iliskilievr',600,700); return false;";
            btnbaglikls.OnClientClick = "javascript:OpenPageX('Evrak2Klasor.aspx?@=" + mrid + "&@@=0&@@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "G?r=7*+") + "','baglievr',500,780); return false;";
            btnsaklamakonumu.OnClientClick = "javascript:OpenPageX('Evrak2Depo.aspx?@=" + mrid + "&@@=0&@@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "?G?r=7*+") + "','docstore',500,780); return false;";

            btnHavaleDty.OnClientClick = "javascript:WHavaleDty('" + mrid + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "h+8?G") + "'); return false;";

            // The preview frame uses the same signed URL as lnkOnizle.
            frmonizle.Attributes["src"] = "gelenevrak_onizle.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "Ge=o7+" + fscls.ixfx.lnk);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Format slots: {0} is the open script, {1} the title from column 2, {2} the name
                // from column 1, and {3} the download script.
                string v1 = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";
                ge_dosya_ekleri.Text = "<b>&nbsp;Dosya Ekleri</b>:&nbsp;";
                foreach (DataRow v in dt.Rows)
                {
                    // Column 0 holds the attachment id. The download icon uses the same script
                    // with "ex=1&" inserted after "ashx?".
                    string strTmp = StcCls.ppareFileScript(2, mrid, Convert.ToInt32(v[0]), uinf.sesID);
                    ge_dosya_ekleri.Text += string.Format(v1, strTmp, HttpUtility.HtmlEncode(v[2].ToString()), HttpUtility.HtmlEncode(v[1].ToString()), strTmp.Replace("ashx?", "ashx?ex=1&"));
                }
                dt.Dispose();
            }
            else
            {
                ge_dosya_ekleri.Text = "&nbsp;";
            }

            lblEvrakNo.Text = HttpUtility.HtmlEncode(dtArr[23].ToString());
            lblEvrakTarihi.Text = Convert.ToDateTime(dtArr[24]).ToString("dd.MM.yyyy");
            lblImha.Text = dtArr[17].ToString();
            lblgeldigiyer.Text = HttpUtility.HtmlEncode(dtArr[12].ToString());
            // The subject is column 26, followed by column 13 in italics inside brackets. Both are
            // HTML-encoded because the label renders raw text.
            lblkonu.Text = HttpUtility.HtmlEncode(dtArr[26].ToString()) + " [ <i>" + HttpUtility.HtmlEncode(dtArr[13].ToString()) + "</i> ]";
            if (dtArr[22] == System.DBNull.Value || dtArr[22].ToString() == "") lblIlgi.Text = "---";
            else lblIlgi.Text = HttpUtility.HtmlEncode(dtArr[22].ToString());
            lblRefno.Text = mrid.ToString();
            lblkayitbrm.Text = HttpUtility.HtmlEncode(dtArr[0].ToString());
            lblkayitusr.Text = HttpUtility.HtmlEncode(dtArr[1].ToString());
            if (dtArr[3] != System.DBNull.Value)
            {
                lblkayitTar.Text = Convert.ToDateTime(dtArr[3]).ToString("dd.MM.yyyy");
            }
            else
            {
                lblkayitTar.Text = "---";
            }
            // Empty or null values show "---", so the label is never blank.
            if (dtArr[10] == System.DBNull.Value || dtArr[10].ToString() == "") lblkayiterisimno.Text = "---";
            else lblkayiterisimno.Text = dtArr[10].ToString();
            if (dtArr[11] != System.DBNull.Value)
            {
                lblbarno.Text = dtArr[11].ToString();
            }
            else
            {
                lblbarno.Text = "---";
            }
            lblkayitsaat.Text = dtArr[4].ToString();
            // The numeric codes at indexes 6 and 7 are turned into display text by StcCls helpers.
            lblgelissekli.Text = StcCls.Gelissekli(Convert.ToInt16(dtArr[6]));
            lblevrakturu.Text = StcCls.Evrakturu(Convert.ToInt16(dtArr[7]));
            if (String.IsNullOrEmpty(dtArr[8].ToString()))
            {
                lblaciklama.Text = "---";
            }
            else
            {
                lblaciklama.Text = HttpUtility.HtmlEncode(dtArr[8].ToString());
            }
            lblkayitNo.Text = dtArr[2].ToString();

            // When the config key is "1", the barcode dialog gets the registration number, date
            // and time. Otherwise it gets the document number, URL-encoded and then
            // JavaScript-encoded, the document date and an empty time.
            if (StcCls.getWebConfigValue("ge_bar_TrhNo_Kayit_blg") == "1")
            {
                lblbarno.Attributes.Add("onclick", string.Format("privateDialogTop('Barkod Yazdır',450,170,'"
                    + "BarkodAyarlari_yazdir3.aspx?bar={0}&evrakno={1}&tarih={2}&saat={3}&dosyano={4}','');",
                    lblbarno.Text, lblkayitNo.Text, lblkayitTar.Text, lblkayitsaat.Text, ""));
            }
            else
            {
                lblbarno.Attributes.Add("onclick", string.Format("privateDialogTop('Barkod Yazdır',450,170,'" +
                    "BarkodAyarlari_yazdir3.aspx?bar={0}&evrakno={1}&tarih={2}&saat={3}&dosyano={4}','');",
                    lblbarno.Text, HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(dtArr[23].ToString())), lblEvrakTarihi.Text, "", ""));
            }
            string digerblgStr = "";
            // Lines in the box are clipped by the 500px div with overflow hidden. Clicking the
            // label clears the div's height style.
            digerblgStr = "<label onclick=\"document.getElementById('otherText').style.height = '';\" style=\"cursor:pointer;\">[Dili: " + dtArr[15].ToString() + "] ";
            if (dtArr[18] != DBNull.Value)
            {
                // Only the values "0" and "1" add a line of text; any other value adds nothing.
                if (dtArr[18].ToString() == "0")
                {
                    digerblgStr += "[Bilgi Edinme Kanunu Kapsamı: Bilgi Edinme Hakkı] ";
                }
                else if (dtArr[18].ToString() == "1")
                {
                    digerblgStr += "[Bilgi Edinme Kanunu Kapsamı: Özel Hayatın Korunması] ";
                }
            }

            if (dtArr[21] != DBNull.Value && Convert.ToBoolean(dtArr[21]))
            {
                digerblgStr += "[Telif Hakları Kanunu Kapsamında] ";
            }

            if (dtArr[19] != DBNull.Value)
            {
                digerblgStr += "[Güvenlik Kodu Geçerlilik Süresi: " + Convert.ToDateTime(dtArr[19]).ToString("dd.MM.yy") + "] ";
            }

            // The archive format shows only when it is positive; 0 or null adds nothing.
            if (dtArr[20] != DBNull.Value && Convert.ToInt16(dtArr[20]) > 0)
            {
                digerblgStr += "[Arşiv Formatı: " + StcCls.getArsivFormati(Convert.ToInt16(dtArr[20])) + "] ";
            }

            if (Convert.ToBoolean(dtArr[16]))
            {
                digerblgStr += "[Kurumsal Resmi Belge] ";
            }
            digerblgStr += "</label>";
            lbldigerblg.Text = "<div id=\"otherText\" style=\"width:500px; overflow:hidden;\">" + digerblgStr + "</div>";

        }


        // This runs on every request, postbacks included, and shows the elapsed load time as the
        // tooltip of lblRefno.
        DateTime tbitis = DateTime.Now;
        TimeSpan deltaT = tbitis - tbaslangic;
        lblRefno.ToolTip = "Yüklenme süresi: " + deltaT;
    }


    protected void btnYanitla_Click(object sender, EventArgs e)
    {
        // The handlers rebuild the signature from mrid in ViewState and the current session id, so
        // each link stays valid for the target page's check.
        Response.Redirect("gelenevrak_yanit.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "G2_g="));
    }

    protected void btnHavale_Click(object sender, EventArgs e)
    {
        // hxid is sent, and hashed, even when it is -1, so the target page gets the same pair that
        // was checked here.
        Response.Redirect("gelenevrak_havale_yap.aspx?@=" + mrid + "&@@=" + hxid + "&@@@=" + ixfx.Str2SHA(mrid + hxid.ToString() + uinf.sesID + "_eh0G"));
    }

    protected void btnDuzelt_Click(object sender, EventArgs e)
    {
        Response.Redirect("gelenevrak_duzelt.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "gE?1_"));
    }

    protected void btnCopy_Click(object sender, EventArgs e)
    {
        Response.Redirect("gxEvrak2GxEvrak.aspx?@=" + mrid + "&@@=0&@@@=" + ixfx.Str2SHA(mrid + uinf.sesID + "@W?*1_"));
    }

    /// <summary>
    /// Runs uiptalEvrak_Undo with the id, user, IP and type 0, then hides the undo button; the
    /// using block disposes gdba.
    /// </summary>
    protected void btnUndo_Click(object sender, EventArgs e)
    {
        ExType ext = new ExType();
        using (gdba gdb = new gdba())
        {
            gdb.NewParam("@gxRecID", mrid);
            gdb.NewParam("@usrID", uinf.UserID);
            gdb.NewParam("@userIP", Request.UserHostAddress);
            gdb.NewParam("@rc_type", 0);
            ext = gdb.ExcQuery("uiptalEvrak_Undo", SQLReturnType.RecordCount, 1);
            btnUndo.Visible = false;
        }
    }
}
