public partial class multifileUpload
{
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblblg;
    protected global::System.Web.UI.WebControls.Label lblerr;
}
