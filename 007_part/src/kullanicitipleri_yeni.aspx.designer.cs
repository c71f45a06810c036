public partial class KullaniciTipleriYeni
{
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    protected global::System.Web.UI.WebControls.Button btnyeni;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
}
