public partial class evrak_onaylayacaklarim
{
    protected global::System.Web.UI.WebControls.HiddenField srcx;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Button btnyenile;
    protected global::System.Web.UI.WebControls.Button btnTumunuSec;
    protected global::System.Web.UI.WebControls.Button btnTopluOnay;
    protected global::System.Web.UI.WebControls.DropDownList drpSubeler;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvToolBar;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecx;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecList;
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnRefresh;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecPager;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmPreview;
    protected global::TSplitter.SplitterBar sbFilelist;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
