public partial class ex_elogin
{
    protected global::System.Web.UI.WebControls.TextBox txtpassword;
    protected global::System.Web.UI.WebControls.TextBox txtusername;
}
