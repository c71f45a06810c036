public partial class hizli_bul
{
    protected global::System.Web.UI.WebControls.HiddenField Hidden1;
    protected global::System.Web.UI.WebControls.HiddenField Hidden2;
    protected global::System.Web.UI.WebControls.Label lblerr;
}
