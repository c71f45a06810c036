public partial class msg_detay
{
    protected global::System.Web.UI.WebControls.Label Label1x;
    protected global::System.Web.UI.WebControls.Literal Literal1x;
    protected global::System.Web.UI.WebControls.Literal Literal2x;
    protected global::System.Web.UI.WebControls.Literal Literal3x;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl msgGiden;
    protected global::System.Web.UI.WebControls.LinkButton Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Literal Literal2;
    protected global::System.Web.UI.WebControls.Literal Literal3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl msgGelen;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
