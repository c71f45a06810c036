public partial class EvrakSaklamaBolumleri_Sec
{
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.TreeView tw1;
}
