public partial class taslak_evrak
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.DropDownList drpListeTur;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.GridView gw2;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
