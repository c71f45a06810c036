/*
 * Signs a user in from a username and password form, sending an already signed-in user straight to
 * ex_emenu.aspx. The click handler hashes the password, logs the attempt through the stored
 * procedure iLoginLog, and takes the user ID it returns. It then loads that user's fields with
 * getusrBlg and checks them, builds a nsUser.UserInf into Session["UserInf"], and records the
 * login with uLastLogin. Each failure disposes the gdba object and redirects to timeout2.aspx with
 * a code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Text;
using fscls;

public partial class ex_elogin : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A user object already in the session means the form is not needed.
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf != null)
        {
            Response.Redirect("ex_emenu.aspx"); 
        }

        if (!IsPostBack)
            txtusername.Focus();
    }

    protected  void Button_Programa_Gir_Click(object sender, ImageClickEventArgs e)
    {
        // Apostrophes become spaces, and this cleaned name is what the database, the session user
        // and the redirect all receive.
        string username = txtusername.Text.Replace("'", " ");

        string serr = "";
        string snumx = "";
        string sonuc = "";

        try
        {
            // serr is both the value sent as @userPass and the input to the tokens below.
            serr = ixfx.Str2SHA(txtpassword.Text + ixfx.usrPass);
            // The encryption key ends with today's date as yy-MM-dd, so snumx differs from one day
            // to the next for the same password.
            snumx = ixfx.StrToBase64String(ixfx.EncryptString(serr,
                ixfx.w2e + DateTime.Today.ToString("yy-MM-dd")));

            // sonuc hashes the username, snumx, the same date and ixfx.lnk, and travels with them
            // in the final redirect.
            sonuc = ixfx.Str2SHA(username + snumx + 
                DateTime.Today.ToString("yy-MM-dd") + ixfx.lnk);
        }
        catch
        {
            Response.Write("#işlem başarısız. Hata:LoginEx:1");
            return;
        }

        nsAlnovia.gdba dx = new nsAlnovia.gdba();
        nsAlnovia.ExType rex = new nsAlnovia.ExType();

        dx.NewParam("@userIP", Context.Request.UserHostName, "");
        dx.NewParam("@userName", username, "");
        dx.NewParam("@userPass", serr, "");

        try
        {
            // If the call throws, rex keeps the values of the freshly constructed ExType, and the
            // checks below decide the redirect.
            rex = dx.ExcQuery("iLoginLog", nsAlnovia.SQLReturnType.RetunsIDInOutputParam);
        }
        catch (Exception exc)
        {
            nsAlnovia.DbaException.WriteExc("login.aspx", 0, "Sisteme giriş kayıt altına alınamadı.",
                exc.Message, nsAlnovia.ExRecordType.Free);
        }

        // Only -4 gets its own code, 46; -1, -2, 0 or an error give 44, and any other value is
        // treated as the user ID.
        if ((rex.ReturnVal == -2) || (rex.ReturnVal == -1) ||
           (!rex.NoError) || (rex.ReturnVal == 0))
        {
            dx.Dispose();
            Response.Redirect("timeout2.aspx?@=44");
            return;
        }
        else if (rex.ReturnVal == -4)
        {
            dx.Dispose();
            Response.Redirect("timeout2.aspx?@=46");
            return;
        }

        object[] Fields = new object[20];

        dx.ClearParams();
        dx.NewParam("@urid", rex.ReturnVal, "");
        // The 20 column names are listed in the same order as the Fields indices read below.
        dx.GetValues("getusrBlg",
            //"0          1      2      3      4              5          6          7         8       9      10
        "urid, kurum_ID, sb_ID, USRType, namesurname, utitle, anaKalemUyesi, anakalemID, subekalemID, LastLoginDt, izinliyim" +
        //" 11      12       13       14           15         16           17          18               19
        ", vrsbrm, gievrnos, menuStyle, list_only, digiOn, digiSignCheck, sndMsgAfterChk, digiSignPopupOn, autoPreviewOn",
        ref Fields, nsAlnovia.SQLObjectType.Free);


        if ((Fields == null) || (Fields.Length != 20))
        {
            dx.Dispose();
            Response.Redirect("timeout2.aspx?@=44");
            return;
        }

        // The first column must equal the ID that iLoginLog returned, or the login is refused.
        if (rex.ReturnVal != Convert.ToInt32(Fields[0]))
        {
            dx.Dispose();
            Response.Redirect("timeout2.aspx?@=44");
            return;
        }

        // A true value in the field at index 10 refuses the login.
        if (Convert.ToBoolean(Fields[10])) //--izinli
        {
            dx.Dispose();
            Response.Redirect("timeout2.aspx?@=44");
            return;
        }

        nsUser.UserInf user = new nsUser.UserInf();

        user.autoPreviewOn = Convert.ToBoolean(Fields[19]);
        user.digiSignPopupOn = false;
        user.UserName = username;
        user.UserID = Convert.ToInt32(Fields[0]);
        user.KurumID = Convert.ToInt32(Fields[1]);
        user.sb_ID = Convert.ToInt32(Fields[2]);
        user.UserType = Convert.ToInt32(Fields[3]);
        user.NameSurname = Fields[4].ToString();
        user.UTitle = Fields[5].ToString();
        user.anaKalemUyesi = Convert.ToBoolean(Fields[6]);
        user.anakalemID = Convert.ToInt32(Fields[7]);
        user.subekalemID = Convert.ToInt32(Fields[8]);
        // A null last-login value becomes an empty string rather than a formatted date.
        user.LastLoginDt = (Fields[9] != DBNull.Value) ?
            Convert.ToDateTime(Fields[9]).ToString("dd MMMM yyyy dddd HH:mm") : "";

        user.vrsbrm = Convert.ToInt32(Fields[11]);
        user.sesID = Session.SessionID;
        // SHAVL hashes the session ID together with the user type, so it is tied to this session.
        user.SHAVL = ixfx.Str2SHA(user.sesID + user.UserType.ToString());
        user.gievrnos = Convert.ToInt16(Fields[12]);
        user.menuStyle = Convert.ToInt16(Fields[13]);
        user.list_only = Convert.ToBoolean(Fields[14]);
        user.UsrESigOn = Convert.ToBoolean(Fields[15]);

        user.digiCheck = Convert.ToBoolean(Fields[16]);
        user.digiPIN = "";
        user.UsrLoginWithESign = false;
        user.usrGropId = 0;
        user.usrGropPermsId = 0;

        dx.ClearParams();
        dx.NewParam("@urid", rex.ReturnVal, "");
        // The last-login record is updated only after every check above has passed.
        dx.ExcQuery("uLastLogin");

        Session.Remove("vld");

        Session["UserInf"] = user;

        user = null;

        // username and sonuc go into the query unencoded, while snumx is URL-encoded as UTF-8.
        Response.Redirect(
            "ex_login_ok.aspx?@=" + username + "&@@=" +
            HttpUtility.UrlEncode(snumx, Encoding.UTF8) + "&@@@=" + sonuc);
    }
}
