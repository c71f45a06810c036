/*
 * Shows a forwarded incoming document for approval and lets the current user add or remove
 * recipients before approving or cancelling the forwarding. Page_Load checks the signed query
 * string and loads the forwarding record, refusing any record whose approval type is not 1. It
 * then fills the document labels, the recipient grid, the group list, the preview link and the
 * attachment links. The ids it resolves are kept in ViewState-backed properties, so the later
 * postback handlers can use them without reading the query string again. Each handler opens its
 * own gdba, and every successful recipient change reloads grdKurum from sgeHavaleUsr.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using nsStcCls;
using fscls;
using nsAlnovia;
using nsUser;
using System.Data;

public partial class evrak_havale_onayla2 : System.Web.UI.Page
{
    /// <summary>
    /// Set again at the start of every request in Page_Load, so the postback handlers that run
    /// afterwards in the same request can use it.
    /// </summary>
    private nsUser.UserInf uinf;
    /// <summary>
    /// Id of the incoming document this forwarding belongs to. It stays 0 until Page_Load reads it
    /// from sgeHavale5, and the save, delete, preview and attachment calls use it afterwards.
    /// </summary>
    private int geEvrakID
    {
        get
        {
            return ViewState["geEvrakID"] == null ? 0 : Convert.ToInt32(ViewState["geEvrakID"]);
        }
        set
        {
            ViewState["geEvrakID"] = value;
        }
    }
    private int gehid1
    {
        get
        {
            return ViewState["gehid1"] == null ? -1 : Convert.ToInt32(ViewState["gehid1"]);
        }
        set
        {
            ViewState["gehid1"] = value;
        }
    }
    /// <summary>
    /// The vklusr value of the forwarding record. Only a positive value is handed, encoded, to the
    /// client-side picker script on txtusers.
    /// </summary>
    private int tvklusr
    {
        get
        {
            return ViewState["tvklusr"] == null ? 0 : Convert.ToInt32(ViewState["tvklusr"]);
        }
        set
        {
            ViewState["tvklusr"] = value;
        }
    }
    private bool anakalem
    {
        get
        {
            return ViewState["anakalem"] == null ? false : Convert.ToBoolean(ViewState["anakalem"]);
        }
        set
        {
            ViewState["anakalem"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect ends the request, so the code below never runs with a null uinf.
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        if (!IsPostBack)
        {
            #region URL PARAM
            /*******************************************************************************************/
            string[] qkeys = Request.QueryString.AllKeys;
            // Exactly two keys are accepted, the id "@" and the token "@@". A missing or extra key
            // sends the user away before anything is read.
            if (qkeys == null || qkeys.Length != 2)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                // A missing "@" key makes ToString throw and a non-numeric value makes Convert
                // throw. Both cases land in the catch and redirect.
                gehid1 = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            string ax = "";
            try
            {
                ax = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            if (ax == "")
                Response.Redirect("timeout.aspx?@=6");

            // Rebuilds the expected token from the id, the caller's session id and a fixed suffix,
            // and rejects any mismatch. A link made for another session, or one whose "@" was
            // edited, therefore fails here.
            string delchk = fscls.ixfx.Str2SHA(gehid1.ToString() +
                      uinf.sesID + "_t1M9");
            if (delchk != ax)
                Response.Redirect("timeout.aspx?@=5");
            /*******************************************************************************************/
            #endregion

            object[] values = new object[5];
            object[] val2 = new object[3];
            short onayTipID = -1;
            #region HAVALEE
            /*******************************************************************************************/
            using (gdba db = new gdba())
            {
                db.NewParam("@gehid1", gehid1, "");
                // Exactly three values are expected, in the order geEvrakID, onay_tip_id, vklusr.
                // Any other result redirects before the conversions below run.
                db.GetValues("sgeHavale5", "geEvrakID, onay_tip_id, vklusr", ref val2);
                if (val2 == null || val2.Length != 3)
                {
                    Response.Redirect("timeout.aspx?@=8");
                }
                geEvrakID = Convert.ToInt32(val2[0]);
                onayTipID = Convert.ToInt16(val2[1]);
                tvklusr = Convert.ToInt32(val2[2]);

                if (tvklusr > 0)
                {
                    txtusers.Attributes.Add("onclick", "sPicker(6,this,'" + StcCls.e_vcx(tvklusr.ToString()) + "');");
                }

                // Only approval type 1 continues. Type 2 and every other type redirect with two
                // different codes.
                if (onayTipID != 1)
                {
                    db.Dispose();
                    if (onayTipID == 2)
                        Response.Redirect("timeout.aspx?@=21");
                    else
                        Response.Redirect("timeout.aspx?@=36");
                }

                db.ClearParams();
                db.NewParam("@geEvrakID", geEvrakID, "");
                // Values arrive in the order of the column list. Label3 shows gEvrakKonusu_Ex
                // followed by gEvrakKonusu in italic brackets, and every text is HTML-encoded
                // except the date, which is formatted as dd.MM.yyyy.
                db.GetValues("sGelenEvrak3", "EvrakKayitNo,EvrakKayitTarihi,gEvrakKonusu,gYer,gEvrakKonusu_Ex", ref values);
                if (values == null || values.Length != 5)
                {
                    db.Dispose();
                    Response.Redirect("timeout.aspx?@=8");
                }
                else
                {
                    Label1.Text = HttpUtility.HtmlEncode(values[0].ToString());
                    Label2.Text = Convert.ToDateTime(values[1]).ToString("dd.MM.yyyy");
                    Label3.Text = HttpUtility.HtmlEncode(values[4].ToString()) + "  [ <i>" + HttpUtility.HtmlEncode(values[2].ToString()) + "</i> ]";
                    Label4.Text = HttpUtility.HtmlEncode(values[3].ToString().Replace("++", " "));
                }


                // Binds the recipients already attached to this forwarding. ImageButton1_Click and
                // grdKurum_RowCommand rebind with the same call after their changes.
                db.FillObj<GridView>(ref grdKurum, "sgeHavaleUsr", "", false, new NewSqlParam("@gehid1", SqlDbType.Int, gehid1));

                // Lists the current user's groups. btnkaydet_Click later converts the selected
                // value to int and sends it as @fvrt when approving.
                db.FillObj<DropDownList>(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Sık Kullandığım Evraklara Ekle", false, new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));

                // The preview link carries its own token, built from the document id, the session
                // id, a different suffix and ixfx.lnk, so the preview page can check it the same
                // way this page checks "@@".
                string pageurl = "gelenevrak_onizle.aspx?@=" + geEvrakID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(geEvrakID.ToString() + uinf.sesID + "Ge=o7+" + fscls.ixfx.lnk);
                btnOnizle.OnClientClick = "OpenPageGeEvrak('" + pageurl + "'); return false;";


                DataTable dt = new DataTable();
                db.ClearParams();
                db.FillObj<DataTable>(ref dt, "sgeDosyaEkleri", "", false, new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, geEvrakID));
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Placeholders: {0} is the file script run by the link, {1} is the title from
                    // column 2, {2} is the link text from column 1, and {3} is the same script
                    // with "ex=1&" inserted after "ashx?" for the image. Each entry ends with a
                    // comma and spaces, the last entry included.
                    string a_tag = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";
                    ge_dosya_ekleri.Text = "<b>&nbsp;Dosya Ekleri</b>:&nbsp;";
                    foreach (DataRow dr in dt.Rows)
                    {
                        string scr = StcCls.ppareFileScript((short)2, geEvrakID, Convert.ToInt32(dr[0]), uinf.sesID);
                        ge_dosya_ekleri.Text += String.Format(a_tag, scr, HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()), scr.Replace("ashx?", "ashx?ex=1&"));
                    }

                    dt.Dispose();
                }
                else
                {
                    // A non-breaking space when the document has no attachments.
                    ge_dosya_ekleri.Text = "&nbsp;";
                }

                db.Dispose();
            }
            /*******************************************************************************************/
            #endregion

        }
    }

    #region Kurum listesi ekleme
    /// <summary>
    /// Adds the recipients chosen in the picker. idtxtusers holds ';'-separated ids and txtusers
    /// holds the matching display texts, and both must split into the same count. A trailing ';'
    /// leaves an empty last element, which is why the loop stops at Length - 1. For example,
    /// "12;+7;" splits into three parts and yields two recipients.
    /// </summary>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        string[] reclist = idtxtusers.Value.Split(';');
        string[] rdesc = txtusers.Value.Split(';');
        if (reclist == null || rdesc == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        else if (reclist.Length != rdesc.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        else if (reclist.Length < 2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Değer belirtilmemiş!";
            return;
        }


        // The inputs are cleared before saving, so the next render shows them empty whatever the
        // outcome.
        idtxtusers.Value = ""; txtusers.Value = "";
        if (reclist.Length > 1)
        {
            ExType ex = new ExType();
            using (gdba db = new gdba())
            {
                db.NewParam("@gehid1", gehid1, "");
                // cgeHavale2 reports the record state. An error or -1 is a failed check, any other
                // value except 1 means the record is no longer open, and only 1 lets the inserts
                // run.
                ex = db.ExcQuery("cgeHavale2", SQLReturnType.RETURNVALUE);

                if (ex.NoError == false || ex.ReturnVal == -1)
                {
                    db.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Havale kayıt kontrol başarısız!";
                    return;
                }
                else if (ex.ReturnVal != 1)
                {
                    db.Dispose();
                    formstatus.Value = "1";
                    lblerrr.Text = "Onaylanmış veya iptal edilmiş havale kaydı onaylanamaz!";
                    return;
                }

                db.ClearParams();

                for (int i = 0; i < (reclist.Length - 1); i++)
                {
                    int HavaleUsrID = -1;
                    bool HavaleUsr = false;
                    string[] stat = new string[3] { "0", "0", "0" };
                    object[] vstat = new object[3] { "", "", "" };

                    if (reclist[i].Trim() != string.Empty)
                    {
                        // SmsEposta derives three flags from the display text. Flags 0 and 1
                        // decide whether the user's phone and mail are looked up below.
                        stat = StcCls.SmsEposta(rdesc[i].TrimStart(), "Makam Havale Bildirim");

                        // A leading '+' marks a non-user recipient. "+7" gives id 7 with HavaleUsr
                        // false, while "12" gives id 12 with HavaleUsr true, and only user entries
                        // can fetch contact data.
                        if (reclist[i][0] == '+')
                        {
                            HavaleUsr = false;
                            HavaleUsrID = Convert.ToInt32((reclist[i]).Substring(1));
                        }
                        else
                        {
                            HavaleUsr = true;

                            HavaleUsrID = Convert.ToInt32(reclist[i]);
                            if (stat[0] == "1" || stat[1] == "1")
                            {
                                db.ClearParams();
                                db.NewParam("@urid", HavaleUsrID, "");
                                db.GetValues("getUserGsm", "namesurname, gsm, mail", ref vstat);
                            }

                        }

                        // vstat starts as three empty strings, so for '+' entries, or when neither
                        // flag is "1", @sndSms and @sndEml are sent as empty strings.
                        StcCls.checkObjStrArray(ref vstat, 3); // max 3

                        db.ClearParams();
                        db.NewParam("@gehid1", gehid1, "");
                        db.NewParam("@geEvrakID", geEvrakID, "");
                        db.NewParam("@havaleID", HavaleUsrID, "");
                        db.NewParam("@HavaleUsr", HavaleUsr, "");
                        db.NewParam("@sndSms", vstat[1].ToString().Trim(), "");
                        db.NewParam("@sndEml", vstat[2].ToString().Trim(), "");
                        db.NewParam("@EkleyenUsrID", uinf.UserID, "");
                        db.NewParam("@rccheck", true, "");
                        // Each non-empty entry becomes one igeHavaleUsr row, with vstat[1] as the
                        // phone and vstat[2] as the mail, and the current user recorded as the one
                        // who added it.
                        ex = db.ExcQuery("igeHavaleUsr");
                    }
                }

                db.FillObj<GridView>(ref grdKurum, "sgeHavaleUsr", "", false, new NewSqlParam("@gehid1", SqlDbType.Int, gehid1));
            }

        }
    }

    protected void grdKurum_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            object tmpValue = e.CommandArgument;
            if (tmpValue != (object)null)
            {
                using (gdba db = new gdba())
                {
                    bool myexok = false;

                    db.NewParam("@gehid2", Convert.ToInt32(tmpValue), "");
                    db.NewParam("@IptalUsrID", uinf.UserID, "");
                    myexok = db.ExcQuery("dgeHavaleUsr").NoError;

                    if (myexok == false)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Kayıt silinemedi. Hata oluştu!";
                    }
                    else
                    {
                        formstatus.Value = "2";
                        lblerrr.Text = "Kayıt listeden silindi.";
                        db.FillObj<GridView>(ref grdKurum, "sgeHavaleUsr", "", false, new NewSqlParam("@gehid1", SqlDbType.Int, gehid1));
                    }
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// btnkaydet and btnIptal share this handler, and the sender's ID picks the type written by
    /// ugeHavale2: 2 for approve, 3 for cancel. Any other sender only shows an error.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        short onay_tip_id = 0;
        if ((sender as Button).ID == "btnkaydet")
        {
            onay_tip_id = 2;
        }
        else if ((sender as Button).ID == "btnIptal")
        {
            onay_tip_id = 3;
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Çeviri hatası!";
            return;
        }

        ExType ex;

        // Not wrapped in using; each branch disposes it right after its single ExcQuery.
        gdba db = new gdba();
        if (onay_tip_id == 2)
        {
            db.ClearParams();
            db.NewParam("@gehid1", gehid1, "");
            db.NewParam("@onay_tip_id", onay_tip_id, "");
            db.NewParam("@OnayUsrID", uinf.UserID, "");

            db.NewParam("@userIP", HttpContext.Current.Request.UserHostName, "");
            // Only the approve branch sends the selected group as @fvrt.
            db.NewParam("@fvrt", Convert.ToInt32(drpEvrakGruplari.SelectedValue), "");

            ex = db.ExcQuery("ugeHavale2", SQLReturnType.RETURNVALUE);

            db.Dispose();

            // Same return convention as cgeHavale2: an error or -1 means failure, any value other
            // than 1 means the record was already approved or cancelled, and 1 means success.
            if (ex.NoError == false || ex.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Havale onay başarısız!";
            }
            else if (ex.ReturnVal != 1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Onaylanmış veya iptal edilmiş havale kaydı onaylanamaz!";
            }
            else
            {
                btnkaydet.Visible = false;
                ImageButton1.Enabled = false;
                txtusers.Disabled = true;
                grdKurum.Enabled = false;

                // After a successful approval the user leaves for a static page, so the control
                // changes above never reach the browser.
                Response.Redirect("htmlfl/NoMessage2.htm");
            }
        }
        else if (onay_tip_id == 3)
        {
            db.ClearParams();
            db.NewParam("@gehid1", gehid1, "");
            db.NewParam("@onay_tip_id", 3, "");
            db.NewParam("@OnayUsrID", uinf.UserID, "");
            db.NewParam("@userIP", HttpContext.Current.Request.UserHostName, "");
            ex = db.ExcQuery("ugeHavale2", SQLReturnType.RETURNVALUE);

            db.Dispose();

            // Same outcome handling as the approve branch, but without @fvrt and with the cancel
            // failure message.
            if (ex.NoError == false || ex.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Havale iptal başarısız!";
            }
            else if (ex.ReturnVal != 1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Onaylanmış veya iptal edilmiş havale kaydı onaylanamaz!";
            }
            else
            {
                btnkaydet.Visible = false;
                ImageButton1.Enabled = false;
                txtusers.Disabled = true;
                grdKurum.Enabled = false;

                Response.Redirect("htmlfl/NoMessage2.htm");
            }
        }
    }
}
