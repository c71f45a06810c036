public partial class gelenevrak_havale_gelen
{
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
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
