public partial class TasfiyePlanlari
{
    protected global::System.Web.UI.WebControls.Button btnyeni;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
}
