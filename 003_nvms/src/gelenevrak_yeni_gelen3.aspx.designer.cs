public partial class gelenevrak_yeni_gelen3
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.Button btnTopluOnay;
    protected global::System.Web.UI.WebControls.Button btnTumunuSec;
    protected global::System.Web.UI.WebControls.DropDownList drpSubeSec6;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecList;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmPreview;
    protected global::System.Web.UI.WebControls.HiddenField srcx;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
