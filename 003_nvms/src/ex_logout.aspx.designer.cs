public partial class ex_logout
{
    protected global::System.Web.UI.WebControls.HiddenField uls;
}
