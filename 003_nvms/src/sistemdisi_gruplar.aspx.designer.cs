public partial class sistemdisi_gruplar
{
    protected global::System.Web.UI.WebControls.Button btnduzelt;
    protected global::System.Web.UI.WebControls.Button btnsil;
    protected global::System.Web.UI.WebControls.Button btnyeni;
    protected global::System.Web.UI.WebControls.CheckBox chk1;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txt2;
    protected global::System.Web.UI.WebControls.TextBox txt4;
}
