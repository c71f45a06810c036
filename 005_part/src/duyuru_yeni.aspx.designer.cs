public partial class duyuru_yeni
{
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.TextBox htmlEditor1;
    protected global::System.Web.UI.WebControls.HiddenField idSube01;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtSube01;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
