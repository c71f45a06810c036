public partial class gie_sablonlar_kisisel
{
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Button btnyenile;
    protected global::System.Web.UI.WebControls.Button btnyeni;
    protected global::System.Web.UI.WebControls.TextBox txtSablon;
    protected global::System.Web.UI.WebControls.Button btnBul;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
