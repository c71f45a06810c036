public partial class ex_emenu
{
    protected global::System.Web.UI.WebControls.Label lblInfo;
    protected global::System.Web.UI.WebControls.TextBox todolist;
    protected global::System.Web.UI.WebControls.HiddenField uls;
}
