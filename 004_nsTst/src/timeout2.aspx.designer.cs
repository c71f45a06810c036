public partial class timeout2
{
    protected global::System.Web.UI.WebControls.Label Label1;
}
