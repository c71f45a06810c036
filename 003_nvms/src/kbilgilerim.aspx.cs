/*
 * Lets the signed-in user view and change their own profile, their per-department titles and their
 * password; every query takes the user id from uinf rather than from the request. Page_Load runs
 * on every request, so uinf is set before any click handler uses it. On the first GET, Page_Load
 * also fills the text boxes from sUsers1 and GridView1 from sUsers2Dep3. btnguncelle_Click writes
 * the profile, then one row per grid line, then reads sUsers1 again so the form shows what was
 * stored. Whenever a handler shows an error in lblerrr it also sets formstatus to "1".
 */
using nsAlnovia;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using fscls;
using nsUser;
using nsTmpTbl;

public partial class kbilgilerim : System.Web.UI.Page
{
    private UserInf uinf = null;
    /// <summary>
    /// Checked in Page_Load: idEnter gates the whole page, while idEdt only decides whether the
    /// edit controls are shown on the first GET.
    /// </summary>
    private PagePermission2User pp2u = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        pp2u = (new PgScrt()).getPagePermissions("kbilgilerim.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {
            // Without edit rights the update button is hidden and the five profile boxes become
            // read-only. The grid and the password fields are left as they are.
            if (!pp2u.idEdt)
            {
                btnguncelle.Visible = false;
                TextBox1.ReadOnly = true;
                TextBox2.ReadOnly = true;
                TextBox3.ReadOnly = true;
                TextBox4.ReadOnly = true;
                TextBox5.ReadOnly = true;
            }

            gdba g = new gdba();
            object[] results = new object[10];

            g.NewParam("@DetailID", uinf.UserID, "");
            g.NewParam("@usrID", uinf.UserID, "");
            g.NewParam("@aciklama", "kbilgilerim.aspx", "");
            g.NewParam("@userIP", Request.UserHostAddress, "");
            g.NewParam("@tbltp", 4, "");
            // Before the profile is read, ipgx receives the page name, user, IP and a fixed type
            // code; its result is not checked.
            g.ExcQuery("ipgx", SQLReturnType.None, 1);
            // ClearParams is needed here so that the five ipgx parameters are not sent along with
            // the sUsers1 call.
            g.ClearParams();
            g.NewParam("@urid", uinf.UserID, "");
            g.GetValues("sUsers1", "urid, namesurname,title,phone,gsm,mail,uCDt,username,usrgrpx,tcno", ref results);
            // The object is disposed by hand before Response.Redirect, because the redirect ends
            // the request and the Dispose call at the end would never run.
            if (results == null || results.Length != 10)
            {
                g.Dispose();
                Response.Redirect("timeout.aspx?@=8");
                return;
            }

            // Slot 0 is the user id and is not shown; slots 1 to 9 follow the column order in the
            // GetValues call.
            TextBox1.Text = results[1].ToString();
            TextBox2.Text = results[2].ToString();
            TextBox3.Text = results[3].ToString();
            TextBox4.Text = results[4].ToString();
            TextBox5.Text = results[5].ToString();
            Label1.Text = results[6].ToString();
            Label2.Text = results[7].ToString();
            Label3.Text = results[8].ToString();
            TextBox8.Text = results[9].ToString();

            g.FillObj<GridView>(ref (GridView1), "sUsers2Dep3", "", false,
               new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            g.Dispose();

        }

    }
    protected void btnguncelle_Click(object sender, EventArgs e)
    {
        string errstr = "";
        int i = 0;
        long TC = 0;

        // Quotes, commas and semicolons are stripped from the name and title, and spaces from the
        // mobile number, so "0532 123 45 67" is saved as "05321234567".
        TextBox1.Text = TextBox1.Text.Replace("'", "").Replace(",", "").Replace(";", "").Trim();
        TextBox2.Text = TextBox2.Text.Replace("'", "").Replace(",", "").Replace(";", "").Trim();
        TextBox3.Text = TextBox3.Text.Replace("'", "").Trim();
        TextBox4.Text = TextBox4.Text.Replace("'", "").Replace(" ", "").Trim();
        TextBox5.Text = TextBox5.Text.Replace("'", "").Trim();

        if (TextBox8.Text != "" && TextBox8.Text != "0")
        {
            // If parsing fails, TC stays 0, and "0" has length 1, so it is flagged. Leading zeros
            // are lost, so "01234567890" becomes a 10-digit number and also fails. An empty box or
            // "0" skips the check, and 0 is sent as @tcno.
            long.TryParse(TextBox8.Text, out TC);
            if (TC.ToString().Length != 11)
                errstr += "T.C. No Geçersiz<br>";
        }



        if (TextBox1.Text == "") errstr += "Ad Soyad giriniz<br>";
        if (TextBox2.Text == "") errstr += "Ünvan giriniz<br>";

        if (errstr != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = errstr;
            return;
        }

        using (gdba g = new gdba())
        {

            g.NewParam("@urid", uinf.UserID, "");
            g.NewParam("@namesurname", TextBox1.Text, "");
            g.NewParam("@title", TextBox2.Text, "");
            g.NewParam("@phone", TextBox3.Text, "");
            g.NewParam("@gsm", TextBox4.Text, "");
            g.NewParam("@mail", TextBox5.Text, "");
            g.NewParam("@userIP", Request.UserHostAddress, "");
            g.NewParam("@tcno", TC, "");


            // The department titles are written only after the main profile update succeeds; a
            // failure leaves the grid rows untouched.
            if (g.ExcQuery("uUsers", SQLReturnType.None, 1).NoError == false)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Bilgi güncelleme başarısız!";
            }
            else
            {
                foreach (GridViewRow row in GridView1.Rows)
                {                    
                    // Each grid row carries its department id in the idTitle hidden field and the
                    // edited title in txtUnvan; one uusers2department call is made per row and its
                    // result is not checked.
                    i = Convert.ToInt32(((HiddenField)(row.Cells[1].FindControl("idTitle"))).Value);

                    g.ClearParams();

                    g.NewParam("@u_rid", uinf.UserID, "");
                    g.NewParam("@department_id", i, "");
                    g.NewParam("@title", ((TextBox)(row.Cells[1].FindControl("txtUnvan"))).Text, "");

                    g.ExcQuery("uusers2department", SQLReturnType.None, 1);
                }

                {
                    // Yeni Kisi bilgi oku
                    object[] results = new object[10];
                    // The profile is read back after saving, so the boxes show the stored values,
                    // for example after the quote stripping above.
                    g.ClearParams();
                    g.NewParam("@urid", uinf.UserID, "");
                    g.GetValues("sUsers1", "urid, namesurname,title,phone,gsm,mail,uCDt,username, usrgrpx, tcno", ref results);
                    if (results == null || results.Length != 10)
                    {
                        g.Dispose();
                        Response.Redirect("timeout.aspx?@=8");
                    }
                    else
                    {
                        TextBox1.Text = results[1].ToString();
                        TextBox2.Text = results[2].ToString();
                        TextBox3.Text = results[3].ToString();
                        TextBox4.Text = results[4].ToString();
                        TextBox5.Text = results[5].ToString();
                        Label1.Text = results[6].ToString();
                        Label2.Text = results[7].ToString();
                        Label3.Text = results[8].ToString();
                        TextBox8.Text = results[9].ToString();
                    }
                }

            }
        }

    }

    protected void btnparola_Click(object sender, EventArgs e)
    {
        if (txt1.Text == string.Empty || txt2.Text == string.Empty || txt3.Text == string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Parola bölümleri boş geçilemez!";
            return;
        }

        string errstr = string.Empty;
        // New passwords must be at least five characters long; "abcd" fails. Both errors can be
        // shown together.
        if (txt2.Text.Length < 5 || txt3.Text.Length < 5) errstr += "En az beş karakterli bir parola belirleyiniz<br>";
        if (txt2.Text != txt3.Text) errstr += "Parola ve doğrulama eşit olmalı<br>";

        if (errstr != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = errstr;
            return;
        }

        // The old and new passwords are each combined with ixfx.usrPass and passed through
        // ixfx.Str2SHA, so uUsers2 only ever receives the two derived values.
        String Pass = ixfx.Str2SHA(txt1.Text + ixfx.usrPass);
        String NewPass = ixfx.Str2SHA(txt2.Text + ixfx.usrPass);

        using (gdba g = new gdba())
        {
            g.NewParam("@urid", uinf.UserID, "");
            g.NewParam("@OPass", Pass, "");
            g.NewParam("@NPass", NewPass, "");
            g.NewParam("@userIP", Request.UserHostAddress, "");

            nsAlnovia.ExType xRs = g.ExcQuery("uUsers2", SQLReturnType.RowCount, 1);

            if (xRs.NoError == false)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Parola değişimi başarısız!";
                return;
            }

            // The old password is treated as correct only when exactly one row was changed. Any
            // other count, including zero, is shown as a wrong old password.
            if (xRs.ReturnVal != 1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Eski parola hatalı!";
                return;
            }
            else
            {
                formstatus.Value = "2";
                lblerrr.Text = "Parolanız değiştirildi!";
            }
        }
    }
    protected void lnkizinli_Click(object sender, EventArgs e)
    {
        // The link carries the user id and a value derived from that id, the session id and a
        // fixed suffix, so it only holds for the current session.
        Response.Redirect("kbilgilerim_vekilata.aspx?@=" + uinf.UserID.ToString() + "&@@=" + ixfx.Str2SHA(uinf.UserID.ToString() + uinf.sesID + "C=j-x1"));
    }
    protected void btnDevir_Click(object sender, EventArgs e)
    {
        // Here the derived value is computed over "0" followed by the user id, which matches the
        // fixed "@@@=0" placed at the start of the query string.
        Response.Redirect("kullanici_devir.aspx?@@@=0&@=" + uinf.UserID.ToString() + "&@@=" + ixfx.Str2SHA("0" + uinf.UserID.ToString() + uinf.sesID + "Ux_D?=w*1"));
    }
}
