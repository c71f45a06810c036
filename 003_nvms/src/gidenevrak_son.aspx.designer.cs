public partial class gidenevrak_son
{
    protected global::System.Web.UI.WebControls.HiddenField hf1x;
    protected global::System.Web.UI.WebControls.LinkButton HyperLink2;
    protected global::System.Web.UI.WebControls.Button HyperLink3;
    protected global::System.Web.UI.WebControls.LinkButton HyperLink4;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label lblTimer;
}
