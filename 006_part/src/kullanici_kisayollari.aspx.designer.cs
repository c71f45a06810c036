public partial class kullanici_kisayollari
{
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
