public partial class duyurudetaygoster
{
    protected global::System.Web.UI.WebControls.Literal Literal1;
}
