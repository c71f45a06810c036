public partial class ebul
{
    protected global::System.Web.UI.WebControls.HiddenField activeTab;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.GridView GridView2;
    protected global::System.Web.UI.WebControls.ImageButton img1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Label lblTitle;
    protected global::System.Web.UI.WebControls.Label loginvalidator;
    protected global::System.Web.UI.WebControls.TextBox txtbarnum1;
    protected global::System.Web.UI.WebControls.TextBox txtbarnum2;
    protected global::System.Web.UI.WebControls.TextBox txtbarnum3;
    protected global::System.Web.UI.WebControls.TextBox txtkrksnum1;
    protected global::System.Web.UI.WebControls.TextBox txtkrksnum2;
    protected global::System.Web.UI.WebControls.TextBox txtkrksnum3;
    protected global::System.Web.UI.WebControls.TextBox txtvalidator;
}
