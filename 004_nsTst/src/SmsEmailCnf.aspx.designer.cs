public partial class EmailCnf
{
    protected global::System.Web.UI.WebControls.Button btnYeni;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
}
