public partial class emenu
{
    protected global::System.Web.UI.HtmlControls.HtmlLink cssobj;
    protected global::System.Web.UI.WebControls.HiddenField hObj;
    protected global::System.Web.UI.WebControls.Image ImgAutoESing;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Li85;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Literal literal_applet;
    protected global::System.Web.UI.WebControls.HyperLink usrLogOut;
}
