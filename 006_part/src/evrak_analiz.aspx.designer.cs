public partial class evrak_analiz
{
    protected global::System.Web.UI.WebControls.HiddenField _hdn1_;
    protected global::System.Web.UI.WebControls.HiddenField _hdn2_;
    protected global::System.Web.UI.WebControls.HiddenField _hdn3_;
    protected global::System.Web.UI.WebControls.HiddenField _hdn4_;
    protected global::System.Web.UI.WebControls.HiddenField _hdn5_;
    protected global::System.Web.UI.WebControls.HiddenField _hdn6_;
    protected global::System.Web.UI.WebControls.HiddenField _hdnx_;
    protected global::System.Web.UI.WebControls.DropDownList drpAnalizler;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvAnalizHtm;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Label lblInfo;
}
