public partial class gidenevrak_onizle
{
    protected global::System.Web.UI.WebControls.HiddenField prntval;

    protected global::System.Web.UI.WebControls.Literal ttblx;

    protected global::System.Web.UI.WebControls.Literal Literal1;

    protected global::System.Web.UI.WebControls.Literal ge_dosya_ekleri;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
