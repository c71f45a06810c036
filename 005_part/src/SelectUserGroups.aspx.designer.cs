public partial class SelectUserGroups
{
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label lblinfx;
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
}
