public partial class kullanici_duzelt
{
    protected global::System.Web.UI.WebControls.Button btnUsr2Sb;
    protected global::System.Web.UI.WebControls.CheckBox chkDigitalSignature;
    protected global::System.Web.UI.WebControls.CheckBox chklist;
    protected global::System.Web.UI.WebControls.DropDownList drpNewKTuru;
    protected global::System.Web.UI.WebControls.DropDownList drpNewSube;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label2x;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Button LinkButton1;
    protected global::System.Web.UI.WebControls.Button LinkButton2;
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
    protected global::System.Web.UI.WebControls.ListBox ListBox2;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    protected global::System.Web.UI.WebControls.TextBox TextBox3x;
    protected global::System.Web.UI.WebControls.TextBox TextBox4;
    protected global::System.Web.UI.WebControls.TextBox TextBox4x;
    protected global::System.Web.UI.WebControls.TextBox TextBox5;
    protected global::System.Web.UI.WebControls.Button TextBox6;
    protected global::System.Web.UI.WebControls.TextBox TextBox7;
    protected global::System.Web.UI.WebControls.TextBox TextBox8;
}
