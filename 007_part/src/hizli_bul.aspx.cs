/*
 * Handles a quick document lookup from three query-string values: a document number, an optional
 * year and a type code. After the session user is checked and the inputs are cleaned and
 * validated, types 0 and 1 redirect to a search page. Types 2 and 3 resolve a record ID through a
 * stored procedure and put a detail URL into hidden fields instead of redirecting. Every outgoing
 * URL carries a SHA value computed over its parameters plus the user's session ID and a fixed
 * per-target string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class hizli_bul : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs ea)
    {
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        // Exactly three keys are required; a missing or extra parameter rejects the request.
        string[] allkeys = null; allkeys = Request.QueryString.AllKeys;
        if (allkeys == null || allkeys.Length != 3) { lblerr.Text = "Parametreler okunamadı!"; return; }

        string evrakno = "";string yil = "";string tiptx = "";
        evrakno = Request.QueryString["@"].ToString(); yil = Request.QueryString["@@"].ToString(); tiptx = Request.QueryString["@@@"].ToString();

        // Single quotes are removed from both values, but spaces are removed only from the year,
        // because type 3 parses a space inside the document number.
        evrakno = evrakno.Replace("'", "").Trim(); yil = yil.Replace("'", "").Replace(" ", "").Trim();

        if (evrakno == "") { lblerr.Text = "Evrak no belirtilmemiş!"; return; }

        if (yil != "")
        {
            try
            {
                // The year is optional, but when given it must parse as an integer from 1980 to
                // 2100; for example "19x0" throws and ends at the "Yıl geçersiz!" message.
                if (Convert.ToInt32(yil) < 1980 || Convert.ToInt32(yil) > 2100) { lblerr.Text = "Yıl 1980-2100 aralığında olmalı!"; return; }
            }
            catch { lblerr.Text = "Yıl geçersiz!"; return; }

        }
        /////
        if (tiptx == "0")
        {
            // The string ends with an empty fourth parameter so the appended hash becomes its
            // value; for example, number 123 with no year gives "@=1&@@=123&@@@=&@@@@=" followed
            // by the hash.
            string v = "@=1&@@=" + evrakno + "&@@@=" + yil + "&@@@@=";
            Response.Redirect("evrakara_gelen.aspx?" + v + fscls.ixfx.Str2SHA(v + uinf.sesID + "QR_CHECKSUM_SALT"));
            return;
        }
        else if (tiptx == "1")
        {
            string v = "@=2&@@=" + evrakno + "&@@@=" + yil + "&@@@@=";
            // Same scheme as type 0, but with a different fixed suffix in the hash input.
            Response.Redirect("evrakara_giden.aspx?" + v + fscls.ixfx.Str2SHA(v + uinf.sesID + "gie@q(?)1_"));
            return;
        }
        else if (tiptx == "2" && evrakno.Length > 4)
        {
            nsAlnovia.ExType e = new nsAlnovia.ExType(); e.NoError = false; e.ReturnVal = -1;
            using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
            {
                dba_.NewParam("@pibar", evrakno);
                dba_.NewParam("@subekalemID", uinf.subekalemID);
                // The return value is read as -1 for an error, 0 for no match, and the record ID
                // otherwise.
                e = dba_.ExcQuery("rcBarPI", nsAlnovia.SQLReturnType.ReturnValue, 1);
            }

            if (!e.NoError || e.ReturnVal == -1) { lblerr.Text = "Hata oluştu !"; return; }

            if (e.ReturnVal == 0) { lblerr.Text = "Evrak bulunamadı."; return; }

            // The hash is computed over the ID and session ID, and the page stays loaded with the
            // URL in Hidden1 and a tag in Hidden2.
            Hidden1.Value = "gelenevrak_detay.aspx?@=" + e.ReturnVal.ToString() + "&@@=" + fscls.ixfx.Str2SHA(e.ReturnVal.ToString() + uinf.sesID + "Ge@9_x01");
            Hidden2.Value = "geEvrak";
            return;
        }
        else if (tiptx == "3" && evrakno.Length > 4)
        {
            if (evrakno.Length > 4)
            {

                int nyil = 0; int nkalem = 0; int nevrakno = 0;
                try
                {
                    // Example "X24105 37": characters 1-2 give year 2024, characters 3 up to the
                    // space give kalem 105, and the rest gives number 37. A value with no space
                    // makes Substring throw, which falls into the -1 sentinels.
                    nyil = 2000 + Convert.ToInt32(evrakno.Substring(1, 2));
                    nkalem = Convert.ToInt32(evrakno.Substring(3, evrakno.IndexOf(' ') - 3));
                    nevrakno = Convert.ToInt32(evrakno.Substring(evrakno.IndexOf(' ') + 1));
                }
                catch { nyil = -1; nkalem = -1; nevrakno = -1; }
                if (nyil == -1 || nkalem == -1 || nevrakno == -1) { lblerr.Text = "Değerler dönüştürülemedi !"; return; }

                nsAlnovia.ExType e = new nsAlnovia.ExType(); e.NoError = false; e.ReturnVal = -1;
                using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
                {
                    dba_.NewParam("@yil", nyil);
                    dba_.NewParam("@kalemID", nkalem);
                    dba_.NewParam("@evrakNo", nevrakno);


                    e = dba_.ExcQuery("sBar2GidenEvrak", nsAlnovia.SQLReturnType.ReturnValue, 1);
                }

                if (!e.NoError || e.ReturnVal == -1) { lblerr.Text = "Hata oluştu !"; return; }

                // Unlike type 2, a missing record is signalled by -2 here.
                if (e.ReturnVal == -2) { lblerr.Text = "Evrak kaydı bulunamadı !"; return; }

                Hidden1.Value = "gidenevrak_detay.aspx?@=" + e.ReturnVal.ToString() + "&@@=" + fscls.ixfx.Str2SHA(e.ReturnVal.ToString() + uinf.sesID + "Gi_9@0x1");
                Hidden2.Value = "giEvrak";


                return;
            }
            else
            {
                lblerr.Text = "Geçersiz uzunluk !"; return;
            }
        }

        // Reached for unknown type codes, or for types 2 and 3 when the number has four characters
        // or fewer.
        lblerr.Text = "Geçersiz değer";
    }
}
