public partial class evrakBelirteclerim
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
