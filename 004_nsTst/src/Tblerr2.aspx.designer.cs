public partial class Tblerr2
{
    protected global::System.Web.UI.WebControls.DropDownList eFileList;
    protected global::System.Web.UI.WebControls.TextBox txtDetail;
}
