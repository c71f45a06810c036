public partial class kullanici_birimler
{
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Label lblroot1;
    protected global::System.Web.UI.WebControls.DropDownList drpSube;
    protected global::System.Web.UI.WebControls.TreeView tw1;
    protected global::System.Web.UI.WebControls.DropDownList drpUsr;
    protected global::System.Web.UI.WebControls.TextBox txtusrInfo;
    protected global::System.Web.UI.WebControls.ImageButton btnFind2;
    protected global::System.Web.UI.WebControls.GridView sDep2Users;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
