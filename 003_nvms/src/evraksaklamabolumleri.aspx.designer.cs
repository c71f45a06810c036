public partial class EvrakSaklamaBolumleri
{
    protected global::System.Web.UI.WebControls.Button btnbaba;
    protected global::System.Web.UI.WebControls.CheckBox chk3;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.RadioButton rb1x;
    protected global::System.Web.UI.WebControls.RadioButton rb2x;
    protected global::System.Web.UI.WebControls.TreeView tw1;
    protected global::System.Web.UI.WebControls.TextBox txt2;
    protected global::System.Web.UI.WebControls.TextBox txt2x;
    protected global::System.Web.UI.WebControls.TextBox txt3;
    protected global::System.Web.UI.WebControls.TextBox txt3x;
}
