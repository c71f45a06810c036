public partial class elogin_applet
{
    protected global::System.Web.UI.WebControls.Literal Literal1;
}
