public partial class msg_giden
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.Label Label1x;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Literal Literal1x;
    protected global::System.Web.UI.WebControls.Literal Literal2x;
    protected global::System.Web.UI.WebControls.Literal Literal3x;
    protected global::System.Web.UI.WebControls.Literal status;
}
