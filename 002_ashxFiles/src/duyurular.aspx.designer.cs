public partial class duyurular
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
