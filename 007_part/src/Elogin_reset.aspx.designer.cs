public partial class elogin_reset
{
    protected global::System.Web.UI.WebControls.TextBox kullanicigsm;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
}
