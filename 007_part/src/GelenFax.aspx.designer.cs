public partial class GelenFax
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvRecList;
    protected global::System.Web.UI.WebControls.LinkButton lnkCancel;
    protected global::System.Web.UI.WebControls.LinkButton lnkSend;
    protected global::System.Web.UI.WebControls.LinkButton lnkUndo;
    protected global::System.Web.UI.WebControls.HiddenField srcx;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
