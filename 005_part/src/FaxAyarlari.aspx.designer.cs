public partial class FaxAyarlari
{
    protected global::System.Web.UI.WebControls.ImageButton btnInsert;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.HiddenField lblerr;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
