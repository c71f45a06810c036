/*
 * Composes and sends an internal message to users or groups, optionally as a reply. A first load
 * with exactly two query keys is a reply: "@" is the original message id, kept in ViewState
 * through mrid, and "@@" must be its SHA hash with the session id. The original's title, sender id
 * and sender name then prefill a "re: " subject and the recipient lists. btnkaydet_Click validates
 * the parallel ';'-separated id and name lists and gets a new reference id. It then stores the
 * message and delivers it to each listed user or group, reporting through formstatus ("1" error,
 * "2" sent).
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;

public partial class msg_yeni : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    /// <summary>
    /// Original message id for replies, kept in ViewState so it survives the postback to
    /// btnkaydet_Click; -1 means a new message.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        if (!IsPostBack)
        {
            string[] k2 = Request.QueryString.AllKeys;
            // Exactly two keys mean reply mode; otherwise the recipient box gets focus.
            if (k2 != null && k2.Length == 2)
            {
                try
                {
                    this.mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                string skey = String.Empty;
                try
                {
                    skey = Request.QueryString["@@"].ToString();
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
                if (skey == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
                // The id is accepted only when the hash of id, session id and a fixed suffix
                // equals "@@", binding reply links to the session.
                if (fscls.ixfx.Str2SHA(this.mrid.ToString() + uinf.sesID + "m5G=") != skey)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
                {
                    object[] vals = null;
                    vals = new object[3];
                    gd.NewParam("@msgID", this.mrid, "");
                    gd.GetValues("susrmsg4", "baslik, ekleneUsrID, usrblg", ref vals);
                    if (vals != null && vals.Length == 3)
                    {
                        // The original title is cut to 145 characters before the "re: " prefix;
                        // e.g. a 200-character title keeps its first 145.
                        if (vals[0].ToString().Length > 145)
                            TextBox2.Text = "re: " + vals[0].ToString().Substring(0, 145);
                        else
                            TextBox2.Text = "re: " + vals[0].ToString();
                        // Trailing separators give the id and name lists the same shape that
                        // btnkaydet_Click splits.
                        idtxtusers.Value = vals[1].ToString() + ";";
                        txtusers.Value = vals[2].ToString() + " ; ";
                    }
                }
                TextBox3.Focus();
            }
            else
                txtusers.Focus();
        }
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        TextBox2.Text = TextBox2.Text.Trim();
        TextBox3.Text = TextBox3.Text.Trim();
        // Splitting "5;7;" gives ["5","7",""], so Length is the recipient count plus one; this
        // explains the Length < 2 check and the loop bound.
        string[] idArray = idtxtusers.Value.Split(';');
        string[] usernameArray = txtusers.Value.Split(';');

        if (idArray == null || usernameArray == null)
        {
            formstatus.Value = "1";
            this.lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        if (idArray.Length != usernameArray.Length)
        {
            formstatus.Value = "1";
            this.lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        if (idArray.Length < 2)
        {
            formstatus.Value = "1";
            this.lblerrr.Text = "Mesaj'ı göndereceğiniz kullanıcı belirtilniz";
            return;
        }

        if (TextBox2.Text == string.Empty || TextBox3.Text == string.Empty)
        {
            formstatus.Value = "1";
            this.lblerrr.Text = "Tüm alanlara gerekli bilgi girişini yapınız!";
            return;
        }


        nsAlnovia.gdba gd= new gdba();

        /// yeni referans numarası alma işlemi
        int newRefID = -1;
        bool errorExists = false;
        gd.ClearParams();
        // A new message id comes from getRef_usrmsg; an error or -1 stops before anything is
        // stored.
        nsAlnovia.ExType ext = gd.ExcQuery("getRef_usrmsg", nsAlnovia.SQLReturnType.RetVal, SQLVCharLen: 1);
        if (!ext.NoError || ext.ReturnVal == -1)
        {
            formstatus.Value = "1";
            gd.Dispose();
            this.lblerrr.Text = "Referans numarası alınamadı!";
            return;
        }      
        newRefID = ext.ReturnVal;

        gd.NewParam("@msgID", newRefID, "");
        gd.NewParam("@baslik", TextBox2.Text, "");
        gd.NewParam("@detay", TextBox3.Text, "");
        gd.NewParam("@ekleneUsrID", uinf.UserID, "");
        // @yanitID is sent only when replying.
        if (this.mrid != -1)
        {
            gd.NewParam("@yanitID", this.mrid, "");
        }
        gd.NewParam("@cmd_tp", 1, "");
        ext = gd.ExcQuery("iusrmsg", nsAlnovia.SQLReturnType.nonRetVal, SQLVCharLen: 1);
        if (!ext.NoError || ext.ReturnVal == -1)
        {
            formstatus.Value = "1";
            gd.Dispose();
            this.lblerrr.Text = "Mesaj kaydı başarısız!";
            return;
        }

        for (int i = 0; i < idArray.Length - 1; i++)
        {
            int userId = -1;
            string entry = idArray[i].Trim();
            bool sendToGroup = false;
            // '+' prefixes a user id, '#' a group id, and a bare number is a user id; e.g. "#12"
            // sends to group 12.
            if (entry[0] == '+')
            {
                userId = Convert.ToInt32(entry.Substring(1));
            }
            else if (entry[0] == '#')
            {
                sendToGroup = true;
                userId = Convert.ToInt32(entry.Substring(1));
            }
            else
            {
                userId = Convert.ToInt32(entry);
            }
            gd.ClearParams();
            gd.NewParam("@msgID", newRefID, "");
            gd.NewParam("@usrID", userId, "");
            if (sendToGroup)
            {
                gd.NewParam("@iusrId", this.uinf.UserID, "");
                // Only individual sends set errorExists; the group call's result is not read.
                gd.ExcQuery("imsg2usrGroup", nsAlnovia.SQLReturnType.nonRetVal, SQLVCharLen: 1);
            }
            else
            {
                nsAlnovia.ExType ext2 = gd.ExcQuery("imsg2usr", nsAlnovia.SQLReturnType.nonRetVal, SQLVCharLen: 1);
                if (!ext2.NoError)
                {
                    errorExists = true;
                }
            }
        }
        gd.Dispose();
        if (errorExists)
        {
            formstatus.Value = "1";
            this.lblerrr.Text = "Mesaj bazı kullanıcılara gönderilemedi!";            
        }
        else
        {
            formstatus.Value = "2";
            this.lblerrr.Text = "Mesaj gönderildi.";            
        }

        //hide btnkaydet and disable input boxes
        btnkaydet.Visible = false;        
        // After any send attempt that reaches this point, the inputs are locked and the button is
        // hidden, whether or not every recipient succeeded.
        txtusers.Disabled = true;
        TextBox2.Enabled = false;
        TextBox3.Enabled = false;
    }
}
