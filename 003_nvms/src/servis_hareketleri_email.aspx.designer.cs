public partial class servis_hareketleri_email
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.DropDownList drpemlcnf;
    protected global::System.Web.UI.WebControls.DropDownList drpListeTuru;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Label lblStatus;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
