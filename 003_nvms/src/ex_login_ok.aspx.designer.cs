public partial class ex_login_ok
{
    protected global::System.Web.UI.WebControls.HiddenField hf1;
    protected global::System.Web.UI.WebControls.HiddenField hf2;
    protected global::System.Web.UI.WebControls.HiddenField uls;
}
