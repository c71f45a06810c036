public partial class elogin_first_login
{
    protected global::System.Web.UI.WebControls.HiddenField hf1;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Label lblusername;
    protected global::System.Web.UI.WebControls.TextBox newpassword;
    protected global::System.Web.UI.WebControls.TextBox newpassword2;
    protected global::System.Web.UI.WebControls.TextBox oldpassword;
}
