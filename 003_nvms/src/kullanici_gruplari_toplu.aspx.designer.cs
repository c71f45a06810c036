public partial class kullanici_gruplari_toplu
{
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
    protected global::System.Web.UI.WebControls.ListBox ListBox1x;
    protected global::System.Web.UI.WebControls.ListBox ListBox2;
    protected global::System.Web.UI.WebControls.ListBox ListBox22;
    protected global::System.Web.UI.WebControls.ListBox ListBox2x;
}
