public partial class sdisi_evrak_onizle
{
    protected global::System.Web.UI.WebControls.Literal ge_dosya_ekleri;
    protected global::System.Web.UI.WebControls.Literal Literal1;
}
