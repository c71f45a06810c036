/*
 * Lets a signed-in user send an error report. Both text boxes are trimmed, apostrophes are turned
 * into spaces and empty fields are rejected. The text is then stored through the iExceptions
 * procedure with record type 3, together with the user id, the unit id and the client host name.
 * The formstatus field tells the page the outcome: 1 for a validation or save failure, 2 after a
 * successful save.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class hata_raporla : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
    }

    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Trimming again after the replace removes spaces that came from apostrophes at either
        // end.
        this.TextBox1.Text = this.TextBox1.Text.Trim().Replace('\'', ' ').Trim();
        this.TextBox2.Text = this.TextBox2.Text.Trim().Replace('\'', ' ').Trim();
        string s = "";
        // Missing fields are collected first, so one message names all of them.
        if (this.TextBox1.Text == "") { s += "Hata başlığı<br>"; }
        if (this.TextBox2.Text == "") { s += "Hata detayı<br>"; }
        if (s != "") { this.formstatus.Value = "1"; this.lblerrr.Text = "Alanlar boş bırakılamaz : " + s; return; }

        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            g.NewParam("@userID", uinf.UserID);
            g.NewParam("@sb_ID", uinf.sb_ID);
            g.NewParam("@userIP", Request.UserHostName);
            g.NewParam("@exProc", "KullaniciHataRaporu");
            g.NewParam("@exCode", -1);
            g.NewParam("@exMsg", this.TextBox1.Text);
            g.NewParam("@exDetail", this.TextBox2.Text);
            g.NewParam("@recordType", 3);
            nsAlnovia.ExType e2 = g.ExcQuery("iExceptions", nsAlnovia.SQLReturnType.NotReturnObject);
            if (!e2.NoError)
            {
                this.formstatus.Value = "1"; this.lblerrr.Text = "Hata raporu iletilemedi!"; return;
            }
            // The inputs are locked and the button hidden, so the same report cannot be sent twice
            // from this page.
            this.TextBox1.Enabled = false;
            this.TextBox2.Enabled = false;
            this.btnkaydet.Visible = false;
            this.formstatus.Value = "2"; this.lblerrr.Text = "Kayıt yapıldı!"; 
        }

    }
}
