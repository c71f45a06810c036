public partial class Evrak_Kayit_Ozet
{
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitTrhBsl;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitTrhBts;
}
