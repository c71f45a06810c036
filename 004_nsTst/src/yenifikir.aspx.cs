#pragma warning disable 1591

using System;
using System.Net.Mail;

/// <summary>
/// yenifikir class.
/// </summary>
public partial class yenifikir : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Current user. Its name and user name are put into the mail subject.
    /// </summary>
    private nsUser.UserInf uinf;
    
    /// <summary>
    /// lblerr control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label lblerr;
    
    /// <summary>
    /// btnkaydet control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.LinkButton btnkaydet;
    
    /// <summary>
    /// lnkClose control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.LinkButton lnkClose;
    
    /// <summary>
    /// TextBox1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    
    /// <summary>
    /// TextBox2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Only checks for a logged-in user; no page permission is read here.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) {
            Response.Redirect("ivldusr.aspx");
        }
    }
    
    /// <summary>
    /// Sends the subject and text as one mail. The subject gets "EDYS: " in front and the sender's
    /// name and user name after it. SmtpClient takes host and port from configuration. On success
    /// the form is locked so the same message is not sent twice; on failure it stays editable.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e) {
        MailMessage message = new MailMessage();
        message.From = new MailAddress("admin@zalrodex.com");
        message.To.Add(new MailAddress("admin@zalrodex.com"));
        message.Subject = "EDYS: " + TextBox1.Text + "( " + uinf.NameSurname + " - " + uinf.UserName + " )";
        message.Body = TextBox2.Text;
        SmtpClient client = new SmtpClient();
        try {
            client.Send(message);
            lblerr.Text = "Mesaj iletildi...";
            TextBox1.Enabled = false;
            TextBox2.Enabled = false;
            btnkaydet.Enabled = false;
        } catch {
            lblerr.Text = "Mesaj Gönderilemedi !";
        }
    }
}
