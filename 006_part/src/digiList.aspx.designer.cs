public partial class digiList
{
    protected global::System.Web.UI.WebControls.Button btnEImza;
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
