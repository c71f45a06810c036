/*
 * Shows an outgoing document's details and lets the current user approve it, cancel it or send it
 * back. On the first GET, Page_Load checks the user, page rights and a session-bound hash in the
 * query string. It then runs database permission checks and loads the document's fields into
 * ViewState-backed properties and the page controls. btnTamam_Click reads the chosen approver and
 * approval type and calls the igi2onay2 procedure. Depending on its result, it finalizes the
 * approval, or builds the HTML files for each destination with createGiEvrak1 and records them,
 * then redirects or hands over a signing URL. onay_tipi_SelectedIndexChanged and checkdsig keep
 * the approver list and the signature controls in step with the chosen approval type.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.Data;
using System.Data.SqlClient;
using nsAlnovia;


/// <summary>
/// Every value read from the query string on the first request is kept in ViewState, because later
/// postbacks carry no query string. The click handlers depend on Page_Load having filled those
/// properties and on uinf being reloaded on every request.
/// </summary>
public class evrak_onayla_giden_detay : System.Web.UI.Page
{
    /// <summary>
    /// Reloaded at the top of every Page_Load, postbacks included; ASP.NET runs Load before control
    /// events, so the handlers always see the current user.
    /// </summary>
    private nsUser.UserInf uinf = null;
    /// <summary>
    /// Holds the rights for gidenevrak.aspx, not for this page; both the enter and the detail flags
    /// must be set or the user is redirected.
    /// </summary>
    nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Set to "1" together with every error text written to lblerrr.
    /// </summary>
    protected HiddenField formstatus;
    /// <summary>
    /// Copied from the SignatureOn web config key on the first load; as a hidden field it survives
    /// postbacks, where checkdsig compares it with "1".
    /// </summary>
    protected HiddenField SignatureOn;
    /// <summary>
    /// Receives the signing page URL with "&amp;pop=1" when the user's digiSignPopupOn flag is set,
    /// instead of a server redirect.
    /// </summary>
    protected HiddenField windowHref1;
    protected Literal lblerrr;
    protected Button btnTamam;
    /// <summary>
    /// Although it is a Button, btnTamam_Click treats a click whose sender ID is
    /// "chkDigitalSignature" as a request to sign the document.
    /// </summary>
    protected Button chkDigitalSignature;
    protected Button btnRefresh;
    protected Button btnDuzelt;
    protected Button btnOnayBlg;
    protected Button btnKayitHareket;
    protected Button btnbaglievr;
    protected Button btnOnizle;
    protected Label Label1;
    /// <summary>
    /// Values are either a single id or two ids joined by ';' (for example "12;5"). Ids of -100 or
    /// below are handled specially by btnTamam_Click and checkdsig.
    /// </summary>
    protected DropDownList drpOnayci;
    protected TextBox onay_aciklama;
    protected DropDownList onay_tipi;
    protected DropDownList drpEvrakGruplari;
    protected DropDownList drpbilgiEdinme;
    protected Panel Panel1;
    protected Label lblSayfaSonu;
    protected Label Label3;
    protected DropDownList drpSayfaSonuBilgi;
    protected Label lbl4;
    protected Label lbl7;
    protected Label lbl5;
    protected Label lbl6;
    protected Label lbl2;
    protected Label lbl3;
    protected Literal litlbl1;
    protected Literal lblgiyer;
    protected Literal litlbl2;
    protected Literal ge_dosya_ekleri;
    protected System.Web.UI.HtmlControls.HtmlGenericControl frmonizle;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    

    /// <summary>
    /// Document id taken from the "@" query key on the first load; -1 when it was never set.
    /// </summary>
    private int mrid {
        get
        {
            if (ViewState["mrid"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["mrid"]);
            }
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }

    /// <summary>
    /// -1 when absent. It hides btnDuzelt, and btnDuzelt_Click uses its range to pick the edit
    /// page.
    /// </summary>
    private int sablonID
    {
        get
        {
            if (ViewState["sablonID"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["sablonID"]);
            }
        }
        set
        {
            ViewState["sablonID"] = value;
        }

    }

    /// <summary>
    /// Unlike the other ViewState ids, this one defaults to 0 rather than -1.
    /// </summary>
    private int grp_id
    {
        get
        {
            if (ViewState["grp_id"] == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(ViewState["grp_id"]);
            }
        }
        set
        {
            ViewState["grp_id"] = value;
        }

    }

    private int konuID
    {
        get
        {
            if (ViewState["konuID"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["konuID"]);
            }
        }
        set
        {
            ViewState["konuID"] = value;
        }

    }

    private int kalemID
    {
        get
        {
            if (ViewState["kalemID"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["kalemID"]);
            }
        }
        set
        {
            ViewState["kalemID"] = value;
        }

    }

    private int tmp_usr_id2
    {
        get
        {
            if (ViewState["tmp_usr_id2"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["tmp_usr_id2"]);
            }
        }
        set
        {
            ViewState["tmp_usr_id2"] = value;
        }

    }

    private string sube_vl {
        get {
            if (ViewState["sube_vl"] == null)
                return string.Empty;
            else
                return Convert.ToString(ViewState["sube_vl"]);
        }
        set {
            ViewState["sube_vl"] = value;
        }
    }


    /// <summary>
    /// The identity, page-right and session checks run on every request. All query parsing,
    /// database reads and control filling happen only on the first GET; postbacks rely on
    /// ViewState.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        
        // kimlik kontrolu
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        // User type 6 is sent away even when a valid user exists.
        if (uinf.UserType == 6) {
            Response.Redirect("timeout2.aspx?@=4");
            return;
        }

        nsUser.PgScrt pgs = new nsUser.PgScrt();
        pp2u = pgs.getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idDetail) {
            Response.Redirect("timeout.aspx?@=4");
            return;
        }


        // On a postback the query-string hash is not checked again; the values already in
        // ViewState are used.
        if (!IsPostBack)
        {
            string[] QSK = Request.QueryString.AllKeys;
            string cs = string.Empty;

            if (QSK == null)
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            // Exactly two query keys are accepted, "@" for the id and "@@" for the hash; any extra
            // or missing key ends the request.
            if (QSK.Length != 2) {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            #region query

            // mrid
            try
            {
                // A non-numeric or missing "@" makes Convert or ToString throw, which is caught
                // and turned into a redirect.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
                return;
            }


            cs = Request.QueryString["@@"].ToString();
            if (cs == "") {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            // The id, the session id and a fixed suffix are concatenated and hashed. For mrid 42
            // the input is "42" followed by sesID and the suffix, so a link copied into another
            // session produces a different hash and is rejected.
            string tsh = mrid.ToString() + uinf.sesID + "gI_Ox@=0?6";
            if (fscls.ixfx.Str2SHA(tsh) != cs) {
                Response.Redirect("timeout.aspx?@=5");
                return;
            }

            if (nsStcCls.StcCls.getWebConfigValue("drpbilgiEdinmeAktif") != "1")
                drpbilgiEdinme.Visible = false;

            #endregion


            #region veri içeriği


            nsAlnovia.gdba dba = new nsAlnovia.gdba();
            // Sized to the 15 columns requested from sGidenEvrakBlg below; indices 0..14 follow
            // that column order.
            object[] dtResult = new object[15];
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataTable dtDosyalar = new System.Data.DataTable();
            // Format for each attachment link: {0} is the onclick script, {1} the title attribute
            // and {2} the visible name, followed by a separator.
            string cmds = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a>&nbsp;;&nbsp;";


            #region veriyi göstermek için gerekli iznin olup olmadığı

            dba.NewParam("@recID", mrid);
            dba.NewParam("@usrID", uinf.UserID);
            dba.NewParam("@aciklama", "gidenevrak_detay.aspx");
            dba.NewParam("@userIP", Request.UserHostAddress);
            dba.NewParam("@rc_type", 3);
            // cTopicPerms returns -1 on failure (code 34) and 0 when the user may not see the
            // record (code 33); any other value lets loading continue.
            nsAlnovia.ExType f1 = dba.ExcQuery("cTopicPerms", nsAlnovia.SQLReturnType.Scalar, 1);
            if (!f1.NoError || f1.ReturnVal == -1)
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=34");
                return;
            }
            else if (f1.ReturnVal == 0)
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=33");
                return;
            }

            #endregion


            #region resepsiyon kullanıcı tanımlı değilse ve yönetim onayında geçmişse şu sayfaya girilemez

            dba.ClearParams();
            dba.NewParam("@giEvrakID", mrid);
            dba.NewParam("@usrid", uinf.UserID);
            // cUser2Onay must return exactly 1; any other non-error result redirects with code 19.
            nsAlnovia.ExType cku2 = dba.ExcQuery("cUser2Onay", nsAlnovia.SQLReturnType.Scalar, 1);
            if (!cku2.NoError || cku2.ReturnVal == -1)
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=8");
                return;
            }
            else if (cku2.ReturnVal != 1)
            {
                Response.Redirect("timeout.aspx?@=19");
                dba.Dispose();
                return;
            }

            #endregion




            dba.ClearParams();
            dba.NewParam("@giEvrakID", mrid);
            // The order of this column list defines dtResult's indices; for example index 11 is
            // sablonID and index 13 is related_user_id.
            dba.GetValues("sGidenEvrakBlg", "sube_ID, sube_vl, gEvrakKonusu, konuID, ekleyenKullaniciID, usrblg, grp_id, usr_id2, aciklama, EvrakKayitTarihi, EvrakKayitSaati, sablonID, bilgiEdinme, related_user_id, gEvrakKonusu_Ex", ref dtResult);


            // Filled before the extra items are appended at the end of the if-block, so those
            // items always land after the procedure's rows.
            dba.FillObj<DropDownList>(ref drpSayfaSonuBilgi, "sEvrakOnaycilar2", "Evrak Bilgi İçin", false, new NewSqlParam[] { new NewSqlParam("@giEvrakID", SqlDbType.Int, mrid) });
            dba.FillObj<DropDownList>(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Sık Kullandığım Evraklara Ekle", false, new NewSqlParam[] { new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID) });


            if (dtResult != null && dtResult.Length == 15)
            {
                sablonID = Convert.ToInt32(dtResult[11]);
                // SelectedValue must match an existing item of drpbilgiEdinme, so the stored
                // bilgiEdinme value has to be one of its listed options.
                drpbilgiEdinme.SelectedValue = dtResult[12].ToString();
                kalemID = Convert.ToInt32(dtResult[0]);
                sube_vl = Convert.ToString(dtResult[1]);
                lbl5.Text = Convert.ToString(dtResult[1]);
              // Both subject columns are HTML-encoded because lbl2 renders its text as markup.
              lbl2.Text = HttpUtility.HtmlEncode(dtResult[14].ToString()) + " [ <i>" + HttpUtility.HtmlEncode(dtResult[2].ToString()) + "</i> ]";
                konuID = Convert.ToInt32(dtResult[3]);
                lbl6.Text = Convert.ToString(dtResult[5]);
                grp_id = Convert.ToInt32(dtResult[6]);
                tmp_usr_id2 = Convert.ToInt32(dtResult[7]);
                lbl3.Text = HttpUtility.HtmlEncode(Convert.ToString(dtResult[8]));
                if (dtResult[9] != DBNull.Value)
                    lbl4.Text = Convert.ToDateTime(dtResult[9]).ToString("dd.MM.yyyy");
                else
                    lbl4.Text = "---";

                // A sablonID of -1 means there is no editable template, so the edit button is
                // hidden.
                btnDuzelt.Visible = sablonID == -1 ? false : true;

                lbl7.Text = Convert.ToString(dtResult[10]);


                drpSayfaSonuBilgi.Items.Add(new ListItem("------------", "-1"));

                // evrağı düzenleyen kullanıcı ilgi için listeye eklendi
                drpSayfaSonuBilgi.Items.Add(new ListItem("Kayıt Yapan Kullanıcı: " + dtResult[5].ToString(), dtResult[4].ToString()));

                // ayrıca, evrağa bilgi için, başkasının göndereceği evraklarda
                // evrağın bilgi için ilgilendirdiği kişinin kendisi de olabilir
                drpSayfaSonuBilgi.Items.Add(new ListItem("Siz: " + uinf.NameSurname + " - " + uinf.UTitle + " (" + uinf.UserName + ")", uinf.UserID.ToString()));
                // With the separator, the recording user and "Siz" appended last, Count - 2
                // selects the recording user's item as the default.
                drpSayfaSonuBilgi.SelectedIndex = drpSayfaSonuBilgi.Items.Count - 2;

                // A stored related_user_id overrides that default; its value must equal one of the
                // list's item values.
                if (dtResult[13] != DBNull.Value)
                {
                    drpSayfaSonuBilgi.SelectedValue = Convert.ToInt32(dtResult[13]).ToString();
                }
            }
            else
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }

            // Lists approvers starting from the second user when tmp_usr_id2 is positive,
            // otherwise from the current user; onay_tipi_SelectedIndexChanged repeats this same
            // call for type 2.
            dba.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new NewSqlParam[] { new NewSqlParam("@urid", SqlDbType.Int, tmp_usr_id2 > 0 ? tmp_usr_id2 : uinf.UserID), new NewSqlParam("@useUser2A", SqlDbType.Bit, true) });


            // Each row holds the destination name in column 0, an e-mail in column 1 and an SMS
            // number in column 2.
            dba.FillObj<System.Data.DataTable>(ref dt, "sGiden2Sube5", "", false, new NewSqlParam[] { new NewSqlParam("@giID", SqlDbType.Int, mrid) });
            if (dt == null)
            {
                dba.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }

            string checkIcon;
            if (dt.Rows.Count > 0)
            {

                if (dt.Rows.Count == 1)
                {
                    litlbl1.Text = "Gideceği Yer";
                }
                else
                {
                    litlbl1.Text = "Gideceği Yerler";
                }
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    checkIcon = "";
                    // The SMS marker is added before the e-mail marker and ends with a comma,
                    // which is trimmed below when no e-mail follows.
                    if (dr[2] != DBNull.Value)
                    {
                        if (dr[2].ToString().Length > 0)
                        {
                            checkIcon += "<label title=\"SMS:" + HttpUtility.HtmlAttributeEncode(nsStcCls.StcCls.mixStr(dr[2].ToString())) + "\">S</label>,";
                        }
                    }


                    if (dr[1] != DBNull.Value)
                    {
                        if (dr[1].ToString().Length > 0)
                        {
                            checkIcon += "<label title=\"E-Posta:" + HttpUtility.HtmlAttributeEncode(dr[1].ToString()) + "\">E</label>";
                        }
                    }

                    // Example: with both values the text becomes "(S,E)&nbsp;"; with only SMS,
                    // "S," loses its comma and becomes "(S)&nbsp;"; with neither, no marker is
                    // written.
                    if (checkIcon != "")
                    {
                        if (checkIcon.EndsWith(","))
                            checkIcon = "(" + checkIcon.Substring(0, checkIcon.Length - 1) + ")&nbsp;";
                        else
                            checkIcon = "(" + checkIcon + ")&nbsp;";
                    }

                    // Appends to the literal's existing text, so every destination is listed in
                    // row order with a " ; " separator.
                    lblgiyer.Text += checkIcon + nsStcCls.StcCls._prepareGyer(dr[0].ToString()) + "&nbsp;<b> ; </b>&nbsp;";
                }
                dt.Dispose();
            }
            else
            {
                lblgiyer.Text = "Gönderilecek yer bulunamadı.";
            }


            // Each attachment row gives the attachment id in column 0, the display name in column
            // 1 and the title in column 2.
            dba.FillObj<System.Data.DataTable>(ref dtDosyalar, "sgiDosyaEkleri", "", false, new NewSqlParam[] { new NewSqlParam("@gxID", SqlDbType.Int, mrid) });
            if (dtDosyalar == null)
            {
                dt.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }

            if (dtDosyalar.Rows.Count > 0)
            {
                if (dtDosyalar.Rows.Count == 1)
                {
                    litlbl2.Text = "Dosya Eki";
                }
                else
                {
                    litlbl2.Text = "Dosya Ekleri";
                }
                foreach (System.Data.DataRow dr in dtDosyalar.Rows)
                {
                    // The onclick script comes from ppareFileScript with type 3, the document id,
                    // the attachment id and the session id; name and title are encoded separately
                    // for text and attribute use.
                    ge_dosya_ekleri.Text += String.Format(cmds, nsStcCls.StcCls.ppareFileScript((short)3, mrid, Convert.ToInt32(dr[0]), uinf.sesID), HttpUtility.HtmlAttributeEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()));
                }
            }
            else
            {
                ge_dosya_ekleri.Text = "---";
            }

            if (kalemID == -1)
                Response.Redirect("timeout.aspx?@=8");

            // When the list has at least two entries the second one is preselected. Index 0 is the
            // entry the cancel branch of onay_tipi_SelectedIndexChanged falls back to.
            if (drpOnayci.Items.Count > 1)
                drpOnayci.SelectedIndex = 1;

            // Each popup link pairs mrid with a hash of mrid, the session id and a suffix of its
            // own, so the links only work in the current session.
            btnKayitHareket.OnClientClick = "javascript:OpenPageX('x_evrak_hareket.aspx?@=" + mrid + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1a;_Px91") + "&@@@=1','x_evrak_hareket',400,950); return false;";
            btnOnayBlg.OnClientClick = "javascript:WOnayHareket('" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "c?Q8") + "'); return false;";
            btnbaglievr.OnClientClick = "javascript:OpenPageX('evrak_iliskili_evraklar.aspx?@=" + mrid.ToString() + "&@@=3&@@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "g*E,7?") + "','iliskilievr',600,700); return false;";

            // The embedded preview and the preview button use the same URL and hash, which also
            // mixes in fscls.ixfx.lnk.
            frmonizle.Attributes["src"] = "gidenevrak_onizle.aspx?@=" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "e=O1_" + fscls.ixfx.lnk);
            btnOnizle.OnClientClick = "OpenPageGiEvrak('gidenevrak_onizle.aspx?@=" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "e=O1_" + fscls.ixfx.lnk) + "'); return false;";

            dba.Dispose();

            // SignatureOn must be set before checkdsig runs, because checkdsig reads it.
            SignatureOn.Value = nsStcCls.StcCls.getWebConfigValue("SignatureOn");
            checkdsig();
            #endregion
        }
    }

    /// <summary>
    /// Shows the approval panel only for approval type "2" and only when the approver id is the
    /// current user or -100 or below. The id comes from nsStcCls.StcCls.getIDs on the selected
    /// value. The signature button additionally needs the config switch to be "1" and both of the
    /// user's e-signature flags to be set. Both controls are hidden first, so any other combination
    /// leaves them off.
    /// </summary>
    private void checkdsig()
    {
        //kendisi
        int urid = nsStcCls.StcCls.getIDs(drpOnayci.SelectedValue, 0);
        Panel1.Visible = false;
        chkDigitalSignature.Visible = false;
        if (uinf.UserID == urid || urid <= -100)
        {
            if (onay_tipi.SelectedValue == "2")
            {
                Panel1.Visible = true;
                if (SignatureOn.Value == "1" && uinf.UsrESigOn && uinf.UsrLoginWithESign)
                    chkDigitalSignature.Visible = true;
            }
        }
    }

    #region buttonclicks

    /// <summary>
    /// Does nothing while the button is hidden, and also when sablonID lies between -999 and -1.
    /// </summary>
    protected void btnDuzelt_Click(object sender, EventArgs e)
    {
        if (btnDuzelt.Visible)
        {
            // A template id of 0 (none) or more opens the normal edit page. Ids below -999 mark form-based
            // documents, whose form number is the absolute value that is passed on and hashed
            // together with mrid.
            if (sablonID > -1)
                Response.Redirect("gidenevrak_duzelt.aspx?@=" + mrid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "g*I_1?"));

            else if(sablonID < -999)
                Response.Redirect("gidenevrak_yeni_form.aspx?p=2&@=" + mrid.ToString() + "&@@=" + Math.Abs(sablonID).ToString() + "&@@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + Math.Abs(sablonID).ToString() + uinf.sesID + "dF*m_9+"));

        }
    }

    /// <summary>
    /// Handles the confirm button and the signature button. It validates the approver and the
    /// approval type, registers the step through igi2onay2 and then branches on its result. A
    /// result of 2 finalizes the approval at once. A result of 1 for a self-approval of type 2
    /// builds the document files for every destination before finalizing. Any other result shows an
    /// error. Each error path sets formstatus and lblerrr and returns.
    /// </summary>
    protected void btnTamam_Click(object sender, EventArgs e)
    {
        bool signDoc = false;
        string signParam = "";
        string signTxt = "";
        short ton = -1;
        int rturID = -1;
        int rturID2 = 0;
        int rretID = -1;

        string rturIDTmp = drpOnayci.SelectedValue;
        // "12;5" gives rturID 12 and rturID2 5; a plain "12" leaves rturID2 at 0.
        string[] rturIDArr = rturIDTmp.Split(';');

        int signUsr = -1;
        int datecheck = 0;
        // Signing needs all three: the signature button is visible, it is the sender, and the user
        // has e-signature enabled. Both config texts are read only then.
        if (chkDigitalSignature.Visible && (sender as Button).ID == "chkDigitalSignature" && uinf.UsrESigOn)
        {
            signDoc = true;
            signParam = nsStcCls.StcCls.getWebConfigValue("digitext");
            signTxt = nsStcCls.StcCls.getWebConfigValue("digitext_no_param");
        }

        if (rturIDArr == null || rturIDArr.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Onaycı kullanıcı bilgisi geçersiz! Değer bekleniyordu.";
            return;
        }

        if (!int.TryParse(rturIDArr[0], out rturID))
        {
            formstatus.Value = "1";
            lblerrr.Text = "İşlemi onaylayacak kullanıcı bilgisi geçersiz!";
            return;
        }

        if (rturIDArr.Length == 2)
        {
            if (!int.TryParse(rturIDArr[1], out rturID2))
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlemi onaylayacak kullanıcı bilgisi geçersiz!";
                return;
            }
        }



        // related_user_id
        if (drpSayfaSonuBilgi.Visible && !int.TryParse(drpSayfaSonuBilgi.SelectedValue, out rretID))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Evrak sayfa sonu için bilgi kullanıcısı bilgisi geçersiz!";
            return;
        }

        // A failed parse sets ton to 0, so a non-numeric value is rejected with the other
        // out-of-range values; only 2, 3 and 4 pass.
        short.TryParse(onay_tipi.SelectedValue, out ton);
        if (ton < 2 || ton > 4)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçersiz onay türü";
            return;
        }

        // Example: a selected value of -105 is kept in datecheck and sent as @Users2A_ID, while
        // the approval itself is addressed to the current user.
        if (rturID <= -100)
        {
            datecheck = rturID;
            rturID = uinf.UserID;
        }

        // Only a cancel (type 3) may go ahead without a real approver id.
        if (ton != 3 && rturID == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçersiz kullanıcı";
            return;
        }

        nsAlnovia.ExType excR = new nsAlnovia.ExType();
        int newrc_ID = -1;

        // Cleared by the error results of igi2onay2, so the follow-up steps after the using block
        // are skipped.
        bool okFreeRc = true;
        using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
        {
            #region yeni rc_ID
            //yeni onaylama işlemi ise yeni rc_ID oluşsun
            if (tmp_usr_id2 == 0)
            {
                dba.NewParam("@UserID", uinf.UserID);
                dba.NewParam("@KalemID", kalemID);
                int cnkcID = dba.ExcQuery("cnewrcID", nsAlnovia.SQLReturnType.Scalar, 1).ReturnVal;
                dba.ClearParams();

                // Only when cnewrcID returns 0 for an approval does a new record id get requested.
                // The user must then belong to a kalem, checked through anakalemID for user type 1
                // and subekalemID for the others.
                if (cnkcID == 0 && ton == 2)
                {
                    if (uinf.UserType == 1)
                    {
                        if (uinf.anakalemID == -1)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Ana kalem ID geçersiz!";
                            return;
                        }
                    }
                    else if (uinf.subekalemID == -1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Aktif kullanıcının kalem üyeliği bulunamadı!";
                        return;
                    }

                    // 0 is only a marker that a new reference is needed; the real id is fetched
                    // just below.
                    newrc_ID = 0;
                }
            }


            dba.ClearParams();
            if (newrc_ID == 0)
            {
                excR = dba.ExcQuery("getRef_GidenEvrak", nsAlnovia.SQLReturnType.Scalar, 1);
                if (!excR.NoError || excR.ReturnVal == -1)
                {
                    dba.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Giden Evrak Referans Numarası alınamadı! (e:gxref)";
                    return;
                }

                // From here a positive newrc_ID makes the later steps build a second set of files
                // and sign or finalize under this new id.
                newrc_ID = excR.ReturnVal;
            }

            #endregion

            dba.ClearParams();
            dba.NewParam("@giEvrakID", mrid);
            dba.NewParam("@usr_id", uinf.UserID);
            dba.NewParam("@to_usr_id", rturID);
            dba.NewParam("@usr_id2", rturID2);
            dba.NewParam("@onayUsr2", tmp_usr_id2);
            dba.NewParam("@aciklama", onay_aciklama.Text);
            dba.NewParam("@otp", ton);
            dba.NewParam("@motp", 1); // 1 de düz onaya gönder.
            dba.NewParam("@sube_ID", kalemID);
            dba.NewParam("@sube_vl", sube_vl);
            dba.NewParam("@newrcID", newrc_ID);

            // Follows the same user-type rule as the kalem check above.
            if (uinf.UserType == 1)
            {
                dba.NewParam("@subekalemID", uinf.anakalemID);
            }
            else
            {
                dba.NewParam("@subekalemID", uinf.subekalemID);
            }

            dba.NewParam("@grp_id", grp_id);
            dba.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName);
            dba.NewParam("@fvrt", Convert.ToInt32(drpEvrakGruplari.SelectedValue));
            dba.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue));
            dba.NewParam("@related_user_id", Convert.ToInt32(drpSayfaSonuBilgi.SelectedValue));

            if (datecheck != 0)
                dba.NewParam("@Users2A_ID", datecheck);

            // Result codes: -1 or an error, -2 and -3 are failures shown here; 2 and 1 are handled
            // after the using block, and any other value gets the "may already be approved"
            // message.
            excR = dba.ExcQuery("igi2onay2", SQLReturnType.Scalar, 1);

            if (!excR.NoError || excR.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız!";
                okFreeRc = false;
            }
            else if (excR.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız. Kayıt numarası alınamadı !";
                okFreeRc = false;
                return;
            }
            else if (excR.ReturnVal == -3)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Giden Evrak onay işlemi başarısız ! Üst yazı dosyasına ulaşılamadı !";
                okFreeRc = false;
                return;
            }
        }


        if (!okFreeRc)
            return;


        #region tamamlandıktan sonra

        // The stored document is finalized as it is. When signing, the main HTML text from
        // getAnaDosyaHtm is first passed to addAText2PdfFile.
        if (excR.ReturnVal == 2) //onay tipi === işlem tamam onaydan geç
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                if (signDoc)
                {
                    dba.ClearParams();
                    dba.NewParam("@rid", mrid);
                    dba.NewParam("@isGieID", true);
                    nsAlnovia.ExType t2 = dba.ExcQuery("getAnaDosyaHtm", SQLReturnType.Text, 70);

                    createGiEvrak1 evdb = new createGiEvrak1();
                    evdb.addAText2PdfFile(t2.ReturnVal2.ToString());
                }

                dba.ClearParams();
                dba.NewParam("@giEvrakID", mrid);
                // The same id goes in both parameters; the file-generation path below sends
                // newrc_ID as the first one when it exists.
                dba.NewParam("@giEvrakID2", mrid);
                dba.NewParam("@usr_id", uinf.UserID);
                dba.ExcQuery("igi2onay2x", nsAlnovia.SQLReturnType.Scalar, 1);
            }


            // The signing link is built for newrc_ID when a new record was created, otherwise for
            // mrid.
            if (signDoc)
            {
                // imzalanacak evrak için bilgiler ÜST YAZI LARDA gönderiliyor.
                string _signxRef = "";
                // The hash input "2" + id + "3" + sesID + suffix repeats the @@@=2 and @@=3 values
                // of the query, so the signing page gets a hash tied to the id and the session.
                if (newrc_ID > 0)
                    _signxRef = "signxFiles.aspx?@=" + newrc_ID + "&@@=3&@@@=2&@@@@=" + fscls.ixfx.Str2SHA("2" + newrc_ID + "3" + uinf.sesID + ";G*8;sX@_1"); //3 ve 2-> nolar TipNoMod olarak giden evrak için gönderiliyor
                else
                    _signxRef = "signxFiles.aspx?@=" + mrid + "&@@=3&@@@=2&@@@@=" + fscls.ixfx.Str2SHA("2" + mrid + "3" + uinf.sesID + ";G*8;sX@_1"); //3 ve 2-> nolar TipNoMod olarak giden evrak için gönderiliyor

                // Without the popup flag the browser is redirected; with it, the URL is left in
                // windowHref1 and the request continues to the control lock at the end.
                if (!uinf.digiSignPopupOn)
                {
                    Response.Redirect(_signxRef + "&pop=0");
                }
                else
                {
                    windowHref1.Value = _signxRef + "&pop=1";
                }
            }
            else
                Response.Redirect("htmlfl/NoMessage2.htm");



        }
        else if (excR.ReturnVal == 1)
        {
            // Files are generated only when the user approved to themself with type 2 and the
            // second user is unchanged (tmp_usr_id2 equal to rturID2). Otherwise result 1 just
            // shows the finished page.
            if (uinf.UserID == rturID && ton == 2 && tmp_usr_id2 - rturID2 == 0)
            {
                nsAlnovia.gdba dba = new nsAlnovia.gdba();


                System.Data.DataTable dt2 = new System.Data.DataTable();
                System.Data.DataTable dt3 = new System.Data.DataTable();
                // Sized to the 30 columns requested from getEBlg; indices follow that list, for
                // example 11 is the main text and 13 the first document date.
                object[] dtInf = new object[30];
                System.Data.DataTable dt4 = new System.Data.DataTable();


                dba.NewParam("@giID1", mrid);
                dba.NewParam("@giID2", newrc_ID);
                // rretID is -1 when the related-user list was hidden.
                dba.NewParam("@blgusrID", rretID);

                dba.GetValues("getEBlg", "dagitim, bilgi, tsayfasonu, namesurname, title, phone, mail, tonynamesurname1, tonytitle1, tonynamesurname2, tonytitle2, tgevrakyazi, tgEvrakKonusu, tgEvrakTarihi1, tgEvrakTarihi2, tgEvrakIlgi, tekler, tgieKonu1, tgieKonu2, tgituru, tgieSayix, tgiAnayazihtm2, tonay1tarih, tsayfasonu2, subeid1, evrakno1, subeid2, evrakno2, ekBilgi, ekBilgi2", ref dtInf);
                dba.FillObj<System.Data.DataTable>(ref dt4, "sgi2usr2onay2x", "", false, new NewSqlParam[] { new NewSqlParam("@giEvrakID", SqlDbType.Int, mrid) });
                dba.FillObj<System.Data.DataTable>(ref dt2, "sGiden2Sube4", "", false, new NewSqlParam[] { new NewSqlParam("@giID", SqlDbType.Int, mrid) });
                // A second destination table is loaded only when a new record id exists; it must
                // then also be non-null and non-empty.
                if (newrc_ID > 0)
                    dba.FillObj<System.Data.DataTable>(ref dt3, "sGiden2Sube4", "", false, new NewSqlParam[] { new NewSqlParam("@giID", SqlDbType.Int, newrc_ID) });

                if (dt2 == null)
                {
                    dba.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                    return;
                }

                if (dt2.Rows.Count == 0)
                {
                    dba.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Aktif evrak için gönderilen yer bulunamadı!";
                    return;
                }

                if (dtInf == null || dtInf.Length != 30)
                {
                    dba.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Geçersiz değer döndü. Evrak bilgileri bekleniyordu!";
                    return;
                }

                if (newrc_ID > 0)
                {
                    if (dt3 == null)
                    {
                        dba.Dispose();
                        formstatus.Value = "1";
                        lblerrr.Text = "Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                        return;
                    }

                    if (dt3.Rows.Count == 0)
                    {
                        dba.Dispose();
                        formstatus.Value = "1";
                        lblerrr.Text = "Aktif evrak için gönderilen yer bulunamadı!";
                        return;
                    }
                }

                nsTmpTbl.ParafBlg[] parafBlg = null;
                nsTmpTbl.ParafBlg tmp3;
                createGiEvrak1 evdb = new createGiEvrak1();
                string gEdosyaAdiMD5 = string.Empty;
                string gEdosyaAdi = string.Empty;
                // Shown when there are several destinations; a single destination replaces it with
                // that row's name and title.
                string namesurname = ". . . . .";
                string title = "";
                int gxFileIDCopy = -1;
                int gxFileID = -1;
                long fSize; long fSizeCopy = -1;
                string brkod64 = string.Empty;
                string brkod = string.Empty;

                dba.ClearParams();
                evdb.giEvrAnaYaziDsy = dtInf[11].ToString();
                evdb.blgnmsrname = dtInf[3].ToString();
                evdb.blgtitle = dtInf[4].ToString();
                evdb.blgphone = dtInf[5].ToString();
                evdb.blgmail = dtInf[6].ToString();
                evdb.ekler = dtInf[16].ToString();
                evdb.dagitim = dtInf[0].ToString();
                evdb.bilgi = dtInf[1].ToString();
                evdb.gEvrakIlgi = dtInf[15].ToString();
                evdb.gEvrakKonusu = dtInf[12].ToString();
                evdb.gituru = dtInf[19].ToString();
                evdb.onynamesurname1 = dtInf[7].ToString();
                evdb.onynamesurname2 = dtInf[9].ToString();
                evdb.onytitle1 = dtInf[8].ToString();
                evdb.onytitle2 = dtInf[10].ToString();
                evdb.onyekbilgi1 = dtInf[28].ToString();
                evdb.onyekbilgi2 = dtInf[29].ToString();
                if (dtInf[22] != DBNull.Value)
                {
                    evdb.onay1tarih = Convert.ToDateTime(dtInf[22]).ToString("dd.MM.yyyy").ToString();
                }
                else
                {
                    evdb.onay1tarih = "";
                }

                // The barcode uses the two-digit year of the first document date together with the
                // first branch id and document number (indices 24 and 25).
                DateTime dttmt = Convert.ToDateTime(dtInf[13]);
                nsStcCls.StcCls.getBarcodeForGidenEvrak(dttmt.ToString("yy"), dtInf[24].ToString(), dtInf[25].ToString(), ref brkod, ref brkod64);
                evdb.strbarValue = brkod;
                evdb.strbarImg64 = brkod64;


                // The header and content templates must load before any createHtmlFiles call.
                if (!evdb.loadxFiles())
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Evrak temel dosyaları yüklenemedi! ( Başlık/Evrak İçerik dosyası)";
                    dba.Dispose();
                    return;
                }


                // One ParafBlg entry per approver row, with name, title and date formatted as
                // dd.MM.yyyy. With no rows htmlParaf stays null.
                if (dt4 != null)
                {
                    if (dt4.Rows.Count > 0)
                    {
                        parafBlg = new nsTmpTbl.ParafBlg[dt4.Rows.Count];
                        for (int i = 0; i < dt4.Rows.Count; i++)
                        {
                            tmp3 = new nsTmpTbl.ParafBlg();
                            tmp3.adisoyadi = dt4.Rows[i][0].ToString();
                            tmp3.unvani = dt4.Rows[i][1].ToString();
                            tmp3.tarih = Convert.ToDateTime(dt4.Rows[i][2]).ToString("dd.MM.yyyy").ToString();

                            parafBlg[i] = tmp3;
                        }
                    }
                }

                evdb.htmlParaf = parafBlg;



                dba.ClearParams();
                // The copy's file name is its reference id followed by the SHA-1 of that id plus a
                // fixed string and ".ix". This name is passed to the first createHtmlFiles call
                // and later to igi2onay2x.
                excR = dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.Scalar, 1);
                gxFileIDCopy = excR.ReturnVal;
                gEdosyaAdiMD5 = gxFileIDCopy.ToString() + fscls.ixfx.Str2SHA1(gxFileIDCopy.ToString() + "FILE_SALT_PLACEHOLDER") + ".ix";




                if (dt2.Rows.Count == 1)
                {
                    namesurname = dt2.Rows[0][1].ToString();   // unvan
                    title = dt2.Rows[0][3].ToString();
                }

                // The first call passes true and the copy file name, and its size result is not
                // used. The per-destination calls below pass false and use the returned size.
                evdb.createHtmlFiles(true, dtInf[11].ToString(), namesurname, title, Convert.ToDateTime(dtInf[13]), dtInf[17].ToString(), true, dtInf[2].ToString(), gEdosyaAdiMD5, signTxt, null);


                // Each destination gets its own reference id, file name and generated file.
                // uGiden2Sube then records the file name, id and size on that destination row, so
                // a failed reference stops the loop after the earlier rows have already been
                // updated.
                foreach (System.Data.DataRow dr in dt2.Rows)
                {
                    dba.ClearParams();
                    excR = dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.Scalar, 1);
                    if (!excR.NoError || excR.ReturnVal == -1)
                    {
                        dba.Dispose();
                        formstatus.Value = "1";
                        lblerrr.Text = "Dosya Referans Numarası alınamadı!";
                        return;
                    }

                    gxFileID = excR.ReturnVal;
                    gEdosyaAdi = gxFileID.ToString() + fscls.ixfx.Str2SHA1(gxFileID.ToString() + "FILE_SALT_PLACEHOLDER") + ".ix";
                    fSizeCopy = evdb.createHtmlFiles(false, gEdosyaAdi, dr[1].ToString(), dr[3].ToString(), Convert.ToDateTime(dtInf[13]), dtInf[17].ToString(), false, dtInf[2].ToString(), "", signDoc ? signParam : "", null);
                    dba.ClearParams();
                    dba.NewParam("@gisbID", Convert.ToInt32(dr[0]));
                    dba.NewParam("@edosyaAdiMD5", gEdosyaAdi);
                    dba.NewParam("@edosyaID", gxFileID);
                    dba.NewParam("@edosyaSz", fSizeCopy);
                    dba.ExcQuery("uGiden2Sube", nsAlnovia.SQLReturnType.NonQuery, 1);
                }

                // For a new record the barcode is rebuilt from the second branch id and number
                // (indices 26 and 27). The second date, subject and page-end text (14, 18, 23)
                // replace the first ones.
                if (newrc_ID > 0)
                {
                    nsStcCls.StcCls.getBarcodeForGidenEvrak(Convert.ToDateTime(dtInf[13]).ToString("yy"), dtInf[26].ToString(), dtInf[27].ToString(), ref brkod, ref brkod64);
                    evdb.strbarValue = brkod;
                    evdb.strbarImg64 = brkod64;

                    gxFileID = Convert.ToInt32(dtInf[21]);
                    // The main file reuses the id from index 21 rather than a new reference;
                    // ugiDosyaEkleri then stores its name and size.
                    gEdosyaAdi = gxFileID.ToString() + fscls.ixfx.Str2SHA1(gxFileID.ToString() + "FILE_SALT_PLACEHOLDER") + ".ix";
                    fSize = -1;
                    fSize = evdb.createHtmlFiles(false, gEdosyaAdi, namesurname, title, Convert.ToDateTime(dtInf[14]), dtInf[18].ToString(), true, dtInf[23].ToString(), "", signTxt, null);

                    dba.ClearParams();
                    dba.NewParam("@ekID", gxFileID);
                    dba.NewParam("@dosyaAdiMD5", gEdosyaAdi);
                    dba.NewParam("@dosyaBoyut", fSize);
                    dba.ExcQuery("ugiDosyaEkleri", nsAlnovia.SQLReturnType.NonQuery, 1);



                    // Repeats the per-destination generation for the new record's destinations.
                    foreach (System.Data.DataRow dr in dt3.Rows)
                    {
                        dba.ClearParams();
                        excR = dba.ExcQuery("getRef_gxDosyaEkleri", SQLReturnType.Scalar, 1);
                        if (!excR.NoError || excR.ReturnVal == -1)
                        {
                            dba.Dispose();
                            formstatus.Value = "1";
                            lblerrr.Text = "Dosya Referans Numarası alınamadı!";
                            return;
                        }

                        gxFileID = excR.ReturnVal;
                        gEdosyaAdi = gxFileID.ToString() + fscls.ixfx.Str2SHA1(gxFileID.ToString() + "FILE_SALT_PLACEHOLDER") + ".ix";
                        fSizeCopy = evdb.createHtmlFiles(false, gEdosyaAdi, dr[1].ToString(), dr[3].ToString(), Convert.ToDateTime(dtInf[14]), dtInf[18].ToString(), false, dtInf[23].ToString(), "", signParam, null);
                        dba.ClearParams();
                        dba.NewParam("@gisbID", Convert.ToInt32(dr[0]));
                        dba.NewParam("@edosyaAdiMD5", gEdosyaAdi);
                        dba.NewParam("@edosyaID", gxFileID);
                        dba.NewParam("@edosyaSz", fSizeCopy);
                        dba.ExcQuery("uGiden2Sube", nsAlnovia.SQLReturnType.NonQuery, 1);
                    }
                }



                // Finalizes under newrc_ID when present, with mrid as the second id. The copy file
                // details are sent only when a copy reference above -1 was obtained, and @esig
                // only when signing.
                dba.ClearParams();

                if (newrc_ID > 0)
                    dba.NewParam("@giEvrakID", newrc_ID);
                else
                    dba.NewParam("@giEvrakID", mrid);

                dba.NewParam("@giEvrakID2", mrid);
                dba.NewParam("@usr_id", uinf.UserID);

                if (gxFileIDCopy > -1)
                {
                    dba.NewParam("@gxFileIDCopy", gxFileIDCopy);
                    dba.NewParam("@flmd5Copy", gEdosyaAdiMD5);
                    dba.NewParam("@userIP", Request.UserHostAddress);
                }
                if (signDoc)
                    dba.NewParam("@esig", true);


                dba.ExcQuery("igi2onay2x", nsAlnovia.SQLReturnType.Scalar, 1);
                dba.Dispose();


                // Same signing hand-off as the result-2 branch, now that the files exist.
                if (signDoc)
                {
                    // imzalanacak evrak için bilgiler ÜST YAZI LARDA gönderiliyor.
                    string _signxRef = "";
                    if (newrc_ID > 0)
                        _signxRef = "signxFiles.aspx?@=" + newrc_ID + "&@@=3&@@@=2&@@@@=" + fscls.ixfx.Str2SHA("2" + newrc_ID + "3" + uinf.sesID + ";G*8;sX@_1"); //3 ve 2-> nolar TipNoMod olarak giden evrak için gönderiliyor
                    else
                        _signxRef = "signxFiles.aspx?@=" + mrid + "&@@=3&@@@=2&@@@@=" + fscls.ixfx.Str2SHA("2" + mrid + "3" + uinf.sesID + ";G*8;sX@_1"); //3 ve 2-> nolar TipNoMod olarak giden evrak için gönderiliyor

                    if (!uinf.digiSignPopupOn)
                    {
                        Response.Redirect(_signxRef + "&pop=0");
                    }
                    else
                    {
                        windowHref1.Value = _signxRef + "&pop=1";
                    }
                }
                else
                    Response.Redirect("htmlfl/NoMessage2.htm");
            }
            else
                Response.Redirect("htmlfl/NoMessage2.htm");
        }
        else
        {
            // Reached for any result other than 1 and 2 that was not already reported as a
            // failure.
            formstatus.Value = "1";
            lblerrr.Text = "İşlem başarısız! Evrak Onaydan Geçmiş Olabilir!";
        }
        #endregion

        // A server redirect ends the response, so this lock only runs when the signing URL went
        // into windowHref1 or the final error was shown.
        btnTamam.Enabled = false;
        chkDigitalSignature.Enabled = false;
        drpOnayci.Enabled = false;
        onay_tipi.Enabled = false;
        onay_aciklama.Enabled = false;
    }

    /// <summary>
    /// Resets the signature button and then applies the chosen type. Type 2 reloads the approver
    /// list, type 3 locks it on its first entry for a cancel, and 4 loads the list used for sending
    /// the document back. checkdsig runs again at the end so that it sees the approver selected
    /// after the reload.
    /// </summary>
    protected void onay_tipi_SelectedIndexChanged(object sender, EventArgs e)
    {
        short ton = -1;
        short.TryParse(onay_tipi.SelectedValue, out ton);
        chkDigitalSignature.Visible = false;

        if (ton < 2 || ton > 4)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçersiz onay türü";
            return;
        }

        checkdsig();

        if (ton == 2)
        {
            btnTamam.Width = 65;
            btnTamam.Text = "Onayla";

            drpOnayci.Enabled = true;

            Label1.Text = "Evrak'ı Onay için gönder";

            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                // Same call as on the first load, so switching back to approval restores the
                // original approver list.
                dba.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new NewSqlParam[] { new NewSqlParam("@urid", SqlDbType.Int, tmp_usr_id2 > 0 ? tmp_usr_id2 : uinf.UserID), new NewSqlParam("@useUser2A", SqlDbType.Bit, true) });
            }

            if (drpOnayci.Items.Count > 1)
                drpOnayci.SelectedIndex=1;
        }
        else if (ton == 3)
        {
            btnTamam.Width = 53;
            btnTamam.Text = "İptal";
            // Index 0 is left selected, which btnTamam_Click accepts only for a cancel.
            drpOnayci.SelectedIndex = 0;
            drpOnayci.Enabled = false;
            onay_aciklama.Focus();
        }
        else
        {
            btnTamam.Width = 100;
            btnTamam.Text = "Geriye Gönder";
            drpOnayci.Enabled = true;
            Label1.Text = "Geriye Gönderilecek Kullanıcı";
            onay_aciklama.Focus();

            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                // Uses the same procedure that filled drpSayfaSonuBilgi on the first load, and
                // without the caption flag used for approvals.
                dba.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar2", "Kullanıcı seçiniz", false, new NewSqlParam[] { new NewSqlParam("@giEvrakID", SqlDbType.Int, this.mrid) });
            }

            if (drpOnayci.Items.Count > 1)
                drpOnayci.SelectedIndex=1;
        }
        checkdsig();
    }

    /// <summary>
    /// Reapplies the signature panel rules whenever the bound control's selection changes.
    /// </summary>
    protected void onaylayanlar_SelectedIndexChanged(object sender, EventArgs e)
    {
        checkdsig();
    }
    #endregion

}
