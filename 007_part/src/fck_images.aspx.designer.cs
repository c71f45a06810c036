public partial class fck_images
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
