public partial class gxevrak2email
{
    protected global::System.Web.UI.WebControls.Button btnOthers;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField idRecipients;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtDetay;
    protected global::System.Web.UI.WebControls.TextBox txtKonu;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
}
