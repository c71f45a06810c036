public partial class taslak_evrak_paylas
{
    protected global::System.Web.UI.WebControls.Button btnAllOf;
    protected global::System.Web.UI.WebControls.Button btnShare;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView grdHavaleUsr;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
}
