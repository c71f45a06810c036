public partial class multifileTmp
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.HiddenField Hidden1;
}
