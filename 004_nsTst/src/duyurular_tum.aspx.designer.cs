public partial class duyurular_tum
{
    protected global::System.Web.UI.WebControls.Button btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.Button btnlast;
    protected global::System.Web.UI.WebControls.Button btnnext;
    protected global::System.Web.UI.WebControls.Button btnprior;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
