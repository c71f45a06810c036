/*
 * Shows one message to the logged-in user, either as a received message or as a sent one, chosen
 * by query string values. Page_Load checks the user and reads the type, the message id and a hash
 * token from the query string. It recomputes the token from the id, the session id and a
 * type-specific constant, and redirects away on any mismatch. It then loads the message fields and
 * the recipient list through gdba and fills one of two panels. The type and id are kept in
 * ViewState, so Label1_Click can build the reply link on postback.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Web.SessionState;
using nsUser;
using nsAlnovia;
using fscls;

public partial class msg_detay : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Loaded again on every request in Page_Load, which runs before click handlers, so
    /// Label1_Click can use its session id.
    /// </summary>
    private nsUser.UserInf uinf;
    //0 - gelen msg
    //1 - gonderilen msg
    private short msgtp
    {
        // Kept in ViewState so the value survives postbacks; returns -1 when nothing has been
        // stored yet.
        get { if (ViewState["msgtp"] == null) return -1; return Convert.ToInt16(ViewState["msgtp"]); }
        set { ViewState["msgtp"] = value; }
    }
    //mesajın id'si
    private int mrid
    {
        // Read on postback by Label1_Click; -1 means the first request never set it, for example
        // when the page was opened without a query string.
        get { if (ViewState["mrid"] == null) return -1; return Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // A null result sends the user to the invalid-user page; Response.Redirect with only a URL
        // ends the response, so nothing below runs for that request.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // Data is loaded only on the first request that carries a query string; postbacks skip
        // this block and keep what the controls already show.
        if (!IsPostBack && Request.QueryString.HasKeys())//hem 1. request - hem de eğer kullanılacaksa - querrstring parametrelerinin tamam var ise..
        {
            // Three keys are expected: "@" for the type, "@@" for the message id and "@@@" for the
            // token; any other key count redirects.
            if (Request.QueryString.Count != 3)
                Response.Redirect("ivldusr.aspx");

            string mex = string.Empty;

            try
            {
                // A missing key makes ToString throw on null, and a non-numeric value makes
                // Convert throw; both land in the catch and redirect.
                msgtp = Convert.ToInt16(Request.QueryString["@"].ToString());
                mrid = Convert.ToInt32(Request.QueryString["@@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            try
            {
                // The token is read in its own try, so a missing token gets a different redirect
                // code than a bad type or id.
                mex = Request.QueryString["@@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            if (mex == "")
                Response.Redirect("timeout.aspx?@=6");

            if (msgtp == 0)//gelen mesaj
            {
                int paramid = mrid;
                // The token must equal the hash of the message id, the session id and a constant
                // used for received messages, which ties the link to the current session id.
                if (ixfx.Str2SHA(paramid.ToString() + uinf.sesID + "m5@9_?05") != mex)
                    Response.Redirect("timeout.aspx?@=5");

                // Only the received-message panel is shown.
                msgGelen.Visible = true;
                msgGiden.Visible = false;

                using (gdba objza = new gdba())
                {
                    DataTable dtmesaj = new DataTable();
                    object[] mesaj = new object[8];
                    int cmdTypeg = 0;
                    int cmdRefg = 0;
                    objza.NewParam("@msgID", mrid);
                    objza.NewParam("@usrID", uinf.UserID);
                    // GetValues fills mesaj in the order of the listed columns: 0 text, 1 sender,
                    // 2 date, 3 OTarihi, 4 command type, 5 and 6 referenced record ids, 7 time.
                    // The length check below guards against a result that did not fill all eight.
                    objza.GetValues("susrmsg2", "detay, usrblg, eklemeTarihi, OTarihi, cmd_tp, cmd_rcid, cmd_rcid2, eklemeSaati", ref mesaj);
                    if (mesaj != null && mesaj.Length == 8)
                    {
                        // A null sender marks a system message: the link button is disabled, so no
                        // reply can start, and it shows a fixed label instead of a name.
                        if (mesaj[1] == DBNull.Value)
                        {
                            Label1.Enabled = false;
                            Label1.ToolTip = "";
                            Label1.Text = "(sistem)";
                        }
                        else
                        {
                            Label1.Enabled = true;
                            Label1.ToolTip = "Yanıtlamak için tıklayınız...";
                            Label1.Text = mesaj[1].ToString();
                        }                        
                        // The date is printed as day.month.year, followed by the text of the
                        // separate time column.
                        Label2.Text = Convert.ToDateTime(mesaj[2]).ToString("dd.MM.yyyy") + " " + mesaj[7].ToString();
                        Label3.Text = mesaj[3].ToString();
                        Literal2.Text = mesaj[0].ToString();
                        
                        cmdTypeg = Convert.ToInt32(mesaj[4]);
                        // A null reference becomes 0, and 0 means no link is built at all.
                        cmdRefg = mesaj[5] == DBNull.Value ? 0 : Convert.ToInt32(mesaj[5]);

                        // The command type picks the target page and wording. Types 2, 3, 5, 8 and
                        // 9 point to gidenevrak_detay, types 4, 7, 10, 11 and 12 point to
                        // gelenevrak_detay, and type 13 points to gidenevrak_detay_ozl. Any other
                        // type leaves Literal3 unchanged. Each link carries the record id and a
                        // hash of it with the session id and a page-specific constant, the same
                        // scheme this page checks on its own token.
                        if (cmdRefg != 0)
                        { 
                            if (cmdTypeg == 2) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>İptal edilmiş giden evrak detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Gi_9@0x1") + "\">tıklayınız</a></b></i>";
                            else if (cmdTypeg == 3) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Hata/Eksik sebebi ile geriye gönderilmiş giden evrak detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2\">tıklayınız</a></b></i>";
                            else if (cmdTypeg == 5) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Onaylanmış giden evrak detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2\">tıklayınız</a></b></i>";
                            else if (cmdTypeg == 8) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Giden Evrak kayıt detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Gi_9@0x1") + "\">tıklayınız</a></b></i>";
                            else if (cmdTypeg == 9) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Onay Verilmiş Giden Evrak kayıt detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Gi_9@0x1") + "\">tıklayınız</a></b></i>";

                            else if (cmdTypeg == 4) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>İptal edilmiş havale evrak detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                            else if (cmdTypeg == 7) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                            else if (cmdTypeg == 10) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Onayı Verilmiş Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";

                            else if (cmdTypeg == 11) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Yeni Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";

                            else if (cmdTypeg == 12)
                            {
                                // Type 12 adds "@@@=2" and "@HID" only when the second reference
                                // is present; for example, cmd_rcid 45 and cmd_rcid2 3 give
                                // "@=45&@@=<hash>&@@@=2&@HID=3".
                                if (mesaj[6] == DBNull.Value)
                                    Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                                else
                                    Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRefg.ToString() + "&@@=" + ixfx.Str2SHA(cmdRefg.ToString() + uinf.sesID + "Ge@9_x01") + "&@@@=2&@HID=" + mesaj[6].ToString() + "\">tıklayınız</a></b></i>";
                            }

                            else if (cmdTypeg == 13) Literal3.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Yeni Gelen Evrak kayıt detayı için <b><a href=\"gidenevrak_detay_ozl.aspx?@=" + cmdRefg.ToString() + "&@@=" + mrid.ToString() + "&@@@=" + ixfx.Str2SHA(cmdRefg.ToString() + mrid.ToString() + uinf.sesID + "gI*1_@9.") + "\">tıklayınız</a></b></i>";
                        }

                    }
                    else
                    {
                        // When the row could not be read, each label shows "#" and the text area
                        // shows an error message.
                        Label1.Text = "#";
                        Label2.Text = "#";
                        Label3.Text = "#";
                        Literal2.Text = "Mesaj bilgileri okunamadı!";
                    }

                    // Drops the parameters added with NewParam for the first query before the
                    // recipient list is read with its own parameter.
                    objza.ClearParams();
                    objza.FillObj<DataTable>(ref dtmesaj, "smsg2usr", "", false, new NewSqlParam("@msgID", SqlDbType.Int, mrid));
                    Literal1.Text = "";
                    // Recipients are joined into one line, each followed by " ; ". A row with true
                    // in column 1 is shown plain and a false one in italics, so a read A and an
                    // unread B give "A ; <i>B</i> ; ".
                    if (dtmesaj != null && dtmesaj.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtmesaj.Rows)
                        {
                            if (Convert.ToBoolean(dr[1]))//wtp=0 okundu
                                Literal1.Text += dr[0].ToString() + " ; ";
                            else
                                Literal1.Text += "<i>" + dr[0].ToString() + "</i> ; ";
                        }
                        dtmesaj.Dispose();
                    }
                    else
                        Literal1.Text = "<kayıt bulunamadı>";
                }
            }
            else if (msgtp == 1)//gönderilen mesaj
            {
                int paramid = mrid;
                // Sent messages use a different constant in the token hash, so a token made for
                // the received view does not match here for the same id.
                if (ixfx.Str2SHA(paramid.ToString() + uinf.sesID + "m5*9_=2#") != mex)
                    Response.Redirect("timeout.aspx?@=5");

                // Only the sent-message panel is shown.
                msgGelen.Visible = false;
                msgGiden.Visible = true;

                int cmdType = 0;
                int cmdRef = 0;

                using (gdba objba = new gdba())
                {
                    object[] mesaj = new object[5];
                    objba.NewParam("@msgID", mrid);
                    objba.NewParam("@usrID", uinf.UserID);
                    // Five columns: 0 text, 1 date, 2 command type, 3 and 4 referenced record ids;
                    // there is no sender column in this query.
                    objba.GetValues("susrmsg3", "detay,eklemeTarihi,cmd_tp,cmd_rcid,cmd_rcid2", ref mesaj);
                    if (mesaj != null && mesaj.Length == 5)
                    {                        
                        // The date is shown with default ToString formatting, unlike the received
                        // branch, which formats it and appends a time.
                        Label1x.Text = mesaj[1].ToString();
                        Literal2x.Text = mesaj[0].ToString();
                        
                        cmdType = Convert.ToInt32(mesaj[2]);
                        cmdRef = mesaj[3] == DBNull.Value ? 0 : Convert.ToInt32(mesaj[3]);
                        // Uses the same link mapping as the received branch, except that type 13
                        // has no case here and produces no link.
                        if (cmdRef != 0)
                        {
                            if (cmdType == 2) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>İptal edilmiş giden evrak detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Gi_9@0x1") + "\">tıklayınız</a></b></i>";
                            else if (cmdType == 3) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Hata/Eksik sebebi ile geriye gönderilmiş giden evrak detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2\">tıklayınız</a></b></i>";
                            else if (cmdType == 4) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>İptal edilmiş havale evrak detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                            else if (cmdType == 5) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>Onaylanmış giden evrak detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Gi_9@0x1") + "&@@@=2\">tıklayınız</a></b></i>";
                            else if (cmdType == 7) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                            else if (cmdType == 10) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Onayı Verilmiş Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";

                            else if (cmdType == 8) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Giden Evrak kayıt detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Gi_9@0x1") + "\">tıklayınız</a></b></i>";
                            else if (cmdType == 9) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Onay Verilmiş Giden Evrak kayıt detayı için <b><a href=\"gidenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Gi_9@0x1") + "\">tıklayınız</a></b></i>";
                            else if (cmdType == 11) Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Yeni Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                            else if (cmdType == 12)
                            {
                                // As in the received branch, "@HID" is added only when the second
                                // reference, here at index 4, is not null.
                                if (mesaj[4] == DBNull.Value)
                                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Ge@9_x01") + "\">tıklayınız</a></b></i>";
                                else
                                    Literal3x.Text = "<img src=\"images/remind.png\" />&nbsp;<i>(Vekil) Havale Gelen Evrak kayıt detayı için <b><a href=\"gelenevrak_detay.aspx?@=" + cmdRef.ToString() + "&@@=" + ixfx.Str2SHA(cmdRef.ToString() + uinf.sesID + "Ge@9_x01") + "&@@@=2&@HID=" + mesaj[4].ToString() + "\">tıklayınız</a></b></i>";
                            }
                        }
                    }
                    else
                    {
                        // Only the text area reports the failure; Label1x is left as it was.
                        Literal2x.Text = "Veriler okunamadı!";
                    }

                    // Clears the first query's parameters before the recipient query, as in the
                    // received branch.
                    objba.ClearParams();
                    DataTable dtmesaj = new DataTable();
                    // Uses the same recipient query and formatting as the received branch, written
                    // to the sent panel's literal.
                    objba.FillObj<DataTable>(ref dtmesaj, "smsg2usr", "", false, new NewSqlParam("@msgID", SqlDbType.Int, mrid));
                    Literal1x.Text = "";
                    if (dtmesaj != null && dtmesaj.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtmesaj.Rows)
                        {
                            if (Convert.ToBoolean(dr[1]))//wtp=0 okundu
                                Literal1x.Text += dr[0].ToString() + " ; ";
                            else
                                Literal1x.Text += "<i>" + dr[0].ToString() + "</i> ; ";
                        }
                    }
                    else
                        Literal1x.Text = "<kayıt bulunamadı>";
                }
                                
            }
            else
                Response.Redirect("timeout.aspx?@=5");            
        }
    }

    /// <summary>
    /// Runs on postback when the sender link is clicked and opens the new-message page with the
    /// message id and a hash of it, the session id and its own constant. It relies on mrid from
    /// ViewState and on uinf loaded in Page_Load; with mrid at -1 nothing happens.
    /// </summary>
    protected void Label1_Click(object sender, EventArgs e)
    {
        if (mrid != -1)
            Response.Redirect("msg_yeni.aspx?@=" + mrid.ToString() + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "m5G="));
    }
}
