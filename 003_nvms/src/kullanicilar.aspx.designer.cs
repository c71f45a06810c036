public partial class kullanicilar
{
    protected global::System.Web.UI.WebControls.Button btnAta;
    protected global::System.Web.UI.WebControls.Button btnClear;
    protected global::System.Web.UI.WebControls.Button btnEdit;
    protected global::System.Web.UI.WebControls.Button btnEkUnvan;
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.Button btnkonupp;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.Button btnonoff;
    protected global::System.Web.UI.WebControls.Button btnPerms2;
    protected global::System.Web.UI.WebControls.Button btnpp2;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.Button btnreset;
    protected global::System.Web.UI.WebControls.DropDownList drpGroups;
    protected global::System.Web.UI.WebControls.DropDownList drpSube;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
