/*
 * Lets a signed-in user email one document record to a list of recipients or recipient groups.
 * Page_Load checks the user and the permissions stored for the outgoing email page. On first load
 * it reads three query values (record id, record type 0 to 3, and a hash), recomputes the hash
 * from the id, the type, the session id and a suffix that depends on the type, and redirects on
 * any mismatch; it then prefills the subject and body from the record. gxid, eturu and _cnfId are
 * kept in ViewState so the send and history handlers can still use them on postbacks.
 * btnGonder_Click writes one start row and then one row per recipient under that row's id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class gxevrak2email : System.Web.UI.Page
{
    #region "EnChangeLogin"
    /// <summary>
    /// Set anew on every Page_Load; the button handlers run after Page_Load and rely on it being
    /// filled.
    /// </summary>
    private nsUser.UserInf uinf;
    #endregion

    #region "Declartions"
    /// <summary>
    /// page permissions
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;

    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;

            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }
    /// <summary>
    /// Holds the record id from the "@" query key and stays -1 until the first load stores it.
    /// </summary>
    private int gxid
    {
        get
        {
            if (ViewState["gxid"] == null)
                return -1;

            return Convert.ToInt32(ViewState["gxid"]);
        }
        set { ViewState["gxid"] = value; }
    }
    /// <summary>
    /// Defaults to 1 whenever the record query has not supplied a configuration id.
    /// </summary>
    private int _cnfId
    {
        get
        {
            if (ViewState["cnfId"] == null)
                return 1;

            return Convert.ToInt32(ViewState["cnfId"]);
        }
        set { ViewState["cnfId"] = value; }
    }
    /// <summary>
    /// Holds the record type and selects which hash suffix applies; only values 0 to 3 pass the
    /// check.
    /// </summary>
    private short eturu
    {
        get
        {
            if (ViewState["eturu"] == null)
                return -1;

            return Convert.ToInt16(ViewState["eturu"]);
        }
        set { ViewState["eturu"] = value; }
    }

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        #region "chkUsr"
        // A null user is redirected before its UserID is read on the next lines, because Redirect
        // ends the request.
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        nsUser.PgScrt pgscrt = new nsUser.PgScrt();
        // Rights are looked up for "email_giden.aspx" rather than this page, and the user needs
        // both the enter right and the insert right.
        pp2u = pgscrt.getPagePermissions("email_giden.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter || !pp2u.idIns)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        #endregion

        // Clears any message left over from the previous postback.
        lblerrr.Text ="&nbsp;";
        if (!IsPostBack)
        {
            #region "ParamChk"
            string tbSha = "";
            // The query string must hold exactly three keys; HasKeys is false when it is empty.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
            {
                Response.Redirect("timeout2.aspx?@=6");
            }
            // A missing key makes ToString throw on null, and a non-numeric id or type fails
            // conversion; both fall into the catch and redirect.
            try
            {
                gxid = Convert.ToInt32(Request.QueryString["@"].ToString());
                eturu = Convert.ToInt16(Request.QueryString["@@"].ToString());
                tbSha = Request.QueryString["@@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            if (eturu == 0)
            {
                // The hash input is id, type, session id and suffix joined as text. For example,
                // id 42 with type 0 gives "420" followed by the session id and the suffix, so a
                // link built in another session fails the check.
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";*gE=_?*") != tbSha)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 1)
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!*gI=_?9") != tbSha)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 2)
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";)@I+_?9") != tbSha)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 3)
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!gI;_?9") != tbSha)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            #endregion

            nsAlnovia.ExType excTyp = new nsAlnovia.ExType();

            #region "evrak_bilgi"
            string errCde = "";
            using (nsAlnovia.gdba edbs2 = new nsAlnovia.gdba())
            {
                #region"param"
                nsAlnovia.NewSqlParam param1 = new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID);
                nsAlnovia.NewSqlParam param2 = new nsAlnovia.NewSqlParam("@gxEvrakID", SqlDbType.Int, gxid);
                nsAlnovia.NewSqlParam param3 = new nsAlnovia.NewSqlParam("@rc_type", SqlDbType.TinyInt, eturu);
                #endregion

                // Sized to match the six column names passed below, which GetValues fills by
                // position.
                object[] rvals = new object[6];
                edbs2.NewParam("@usrid", uinf.UserID);
                edbs2.NewParam("@gxEvrakID", gxid);
                edbs2.NewParam("@rc_type", eturu);
                edbs2.GetValues("sgxEvrakBilgi", "evrkaytar, evrkayno, evrkonusu, evrdosyaek, evroncekiler, emlcnfId", ref rvals, nsAlnovia.SQLObjectType.SQLText);
                //-----------------------------------------------------
                if (rvals != null && rvals.Length == 6)
                {
                    #region"mapping"

                    string evrkaytar = "";
                    string evrkayno = "";
                    string evrkonusu = "";
                    int dosyaek = 0;
                    int evroncekiler = 0;

                    // Each column is optional: null or DBNull leaves the default set above.
                    if (rvals[0] != null && rvals[0] != System.DBNull.Value)
                        evrkaytar = Convert.ToDateTime(rvals[0]).ToString("dd.MM.yyyy");
                    if (rvals[1] != null && rvals[1] != System.DBNull.Value)
                        evrkayno = rvals[1].ToString();
                    if (rvals[2] != null && rvals[2] != System.DBNull.Value)
                        evrkonusu = rvals[2].ToString();
                    if (rvals[3] != null && rvals[3] != System.DBNull.Value)
                        dosyaek = Convert.ToInt32(rvals[3].ToString());
                    if (rvals[4] != null && rvals[4] != System.DBNull.Value)
                        evroncekiler = Convert.ToInt32(rvals[4].ToString());
                    // This is the only place the configuration id is taken from the record; it is
                    // then used by every insert on send.
                    if (rvals[5] != null && rvals[5] != System.DBNull.Value)
                        _cnfId = Convert.ToInt32(rvals[5].ToString());
                    
                    txtKonu.Text = evrkonusu;
                    
                    // The button shows the count of earlier sendings, for example "(3)", and is
                    // hidden when there are none.
                    if (evroncekiler > 0)
                    {
                        btnOthers.Text = "Önceki Gönderiler (" + evroncekiler + ")";
                        btnOthers.Visible = true;
                    }
                    else
                    {
                        btnOthers.Visible = false;
                    }
                    
                    // More than one attached file selects the "with its attachments" wording; a
                    // value of 1 or 0 selects the "attached" wording.
                    if (dosyaek > 1) txtDetay.Text = evrkaytar + " Tarih," + evrkayno + " Saylı ve " + evrkonusu + " Konulu evrak, ekleri ile birlikte gönderilmiştir";
                    else txtDetay.Text = evrkaytar + " Tarih," + evrkayno + " Saylı ve " + evrkonusu + " Konulu evrak, ekte gönderilmiştir";
                    #endregion
                }
                else
                {
                    // A missing or wrongly sized result is redirected only after the using block,
                    // so the database object is disposed first.
                    errCde = "8";
                }
            }
            #endregion

            if (errCde != "")
            {
                Response.Redirect("timeout.aspx?@=" + errCde);
            }
        }
    }
    /// <summary>
    /// Sends the record: validates the two recipient lists, writes a start row, then writes one
    /// detail row per entry and reports the result.
    /// </summary>
    protected void btnGonder_Click(object sender, EventArgs e)
    {
        #region "sayfa_kont"
        // The two fields hold parallel lists separated by ';', where entry x of one describes
        // entry x of the other. Split never returns null, and a length of 1 means no ';' at all;
        // for example "a;" splits into "a" and "".
        string[] eploc = (idRecipients.Value).Split(';');
        string[] nemail = (txtRecipients.Value).Split(';');
        string erv="";
        
        if (eploc == null || nemail == null || eploc.Length == 1 || nemail.Length == 1)
        {
            // formstatus "1" marks a failed send and "2" a completed one.
            formstatus.Value = "1";
            lblerrr.Text = "Gönderi yapılacak kayıt bulunamadı !";
            return;
        }
        // Different counts would break the shared index x below.
        if (eploc.Length != nemail.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Gönderi yapılacak yer bilgileri uyumsuz !";
            return;
        }
        #endregion

        using (nsAlnovia.gdba edbs1 = new nsAlnovia.gdba())
        {
            nsAlnovia.ExType exTyp = new nsAlnovia.ExType();
            int notRv1 = -1;
            int rw = 0;
            
            #region "Başlangıç Kaydı"
            edbs1.NewParam("@gxEvrakID", gxid);
            edbs1.NewParam("@rc_type", eturu);
            edbs1.NewParam("@cnfId", _cnfId);
            // Creates the start row. A return of -1 means the insert failed, -2 means sending is
            // switched off, and any other value is the id that the detail rows point to.
            exTyp = edbs1.ExcQuery("iSmsEmail2", nsAlnovia.SQLReturnType.IntegerVal, 1);

            if (exTyp.NoError == false || exTyp.ReturnVal==-1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Başlangıç kaydı başarısız !";
                return;
            }
            if (exTyp.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "E-Posta gönderi sistemi devre dışı !";
                return;
            }
            #endregion
            
            #region "Kayıtlar"
            notRv1 = Convert.ToInt32(exTyp.ReturnVal);

            // x indexes both lists and is increased for every entry, skipped ones included, so the
            // two lists stay aligned.
            int x = 0;
            foreach (string eble in eploc)
            {
                // Entries of one character or less after trimming, such as the empty one after a
                // trailing ';', are skipped.
                if (eble.Trim().Length > 1)
                {
                    // A leading '#' marks a group: "#12" gives grpId 12. Unparsable text or "#0"
                    // leaves 0 and is reported using the display text from nemail.
                    if (eble.Trim()[0] == '#')
                    {
                        int grpId = 0;
                        try { grpId = Convert.ToInt32(eble.Trim().Substring(1)); }
                        catch { }

                        if (grpId == 0)
                        { erv = erv + "Gönderilemedi:" + nemail[x] + "<br>"; }
                        else
                        {
                            // The same database object is reused for every row, so its parameters
                            // are cleared before each call.
                            edbs1.ClearParams();
                            edbs1.NewParam("@SmsEmail_Rid", notRv1);
                            edbs1.NewParam("@rc_type", eturu);
                            edbs1.NewParam("@gxEvrakID", gxid);
                            edbs1.NewParam("@usrid", uinf.UserID);
                            edbs1.NewParam("@privateSubject", txtKonu.Text);
                            edbs1.NewParam("@privateBody", txtDetay.Text);
                            edbs1.NewParam("@grpId", grpId);
                            edbs1.NewParam("@cnfId", _cnfId);
                            
                            exTyp = edbs1.ExcQuery("iSmsEmail2x", nsAlnovia.SQLReturnType.IntegerVal, 1);

                            if (exTyp.NoError == false || exTyp.ReturnVal == -1)
                            {
                                erv = erv + "Gönderilemedi:" + eploc[x] + "<br>";
                            }
                            else
                            {
                                // The returned value is added to rw, the count shown in the
                                // success message.
                                rw = rw + exTyp.ReturnVal;
                            }
                        }
                    }
                    else
                    {
                        // A plain entry takes the name and mailbox from its display text. For
                        // example, "Desk [mailbox]" gives rcp1 "Desk" and sndEml1 "mailbox".
                        string newmail=nemail[x];
                        int flt=newmail.LastIndexOf('[');

                        // A plain entry with no '[' writes no row and adds no failure line.
                        if (flt > -1)
                        {
                            string rcp1 = newmail.Substring(0, flt).Trim();
                            string sndEml1 = newmail.Substring(flt + 1).Replace("]", "").Trim();
                            
                            edbs1.ClearParams();
                            edbs1.NewParam("@SmsEmail_Rid", notRv1);
                            edbs1.NewParam("@rc_type", eturu);
                            edbs1.NewParam("@gxEvrakID", gxid);
                            edbs1.NewParam("@usrid", uinf.UserID);
                            edbs1.NewParam("@sndEml", sndEml1);
                            edbs1.NewParam("@receiver1", rcp1);
                            edbs1.NewParam("@privateSubject", txtKonu.Text);
                            edbs1.NewParam("@privateBody", txtDetay.Text);
                            edbs1.NewParam("@cnfId", _cnfId);
                            
                            exTyp = edbs1.ExcQuery("iSmsEmail2x", nsAlnovia.SQLReturnType.IntegerVal, 1);

                            if (exTyp.NoError == false || exTyp.ReturnVal == -1)
                            {
                                erv = erv + "Gönderilemedi:" + sndEml1 + "<br>";
                            }
                            else
                            {
                                rw = rw + exTyp.ReturnVal;
                            }
                        }
                    }
                }
                x++;
            }
            #endregion

            // After any failure only the failure lines are shown and both lists are kept. When
            // every entry succeeds, the count is shown and the lists are cleared.
            if (erv != "")
            {
                formstatus.Value = "1";
                lblerrr.Text = erv;
            }
            else
            {
                formstatus.Value = "2";
                lblerrr.Text = "E-Posta gönderi işlemi tamamlandı. " + rw.ToString() + " E-Posta Gönderildi.";
                idRecipients.Value = "";
                txtRecipients.Value = "";
            }
        }
    }
    /// <summary>
    /// Opens the page listing earlier sendings, using the same query layout and type-specific hash
    /// that Page_Load checks; a type outside 0 to 3 does nothing.
    /// </summary>
    protected void btnOthers_Click(object sender, EventArgs e)
    {
        #region Gönderilen Kayıtlar
        string UrlRdrct = "gxevrak2email2.aspx?@={0}&@@={1}&@@@={2}";
        
        if (eturu == 0)
        {
            Response.Redirect(String.Format(UrlRdrct, gxid.ToString(), eturu.ToString(), fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";*gE=_?*")));
        }
        else if (eturu == 1)
        {
            Response.Redirect(String.Format(UrlRdrct, gxid.ToString(), eturu.ToString(), fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!*gI=_?9")));
        }
        else if (eturu == 2)
        {
            Response.Redirect(String.Format(UrlRdrct, gxid.ToString(), eturu.ToString(), fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";)@I+_?9")));
        }
        else if (eturu == 3)
        {
            Response.Redirect(String.Format(UrlRdrct, gxid.ToString(), eturu.ToString(), fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ";!gI;_?9")));
        }
        #endregion 
    }
}
