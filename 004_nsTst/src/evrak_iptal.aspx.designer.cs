public partial class evrak_iptal
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.Button btnIptal;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakTuru1;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrturu;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecList;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtAciklama;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
    protected global::System.Web.UI.WebControls.TextBox txtGxID;
}
