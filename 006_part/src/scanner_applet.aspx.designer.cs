public partial class scanner_applet
{
    protected global::System.Web.UI.WebControls.Literal Literal1;
}
