public partial class evrak_paylas
{
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField hf01x;
    protected global::System.Web.UI.WebControls.HiddenField hf02x;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.TextBox txttarih;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
