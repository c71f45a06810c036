public partial class gidenevrak
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.ImageButton btnRefresh2;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.DropDownList drpYil;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecList;
    protected global::System.Web.UI.WebControls.Label dynamicDiv1;
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    protected global::System.Web.UI.WebControls.HiddenField sPinID;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
}
