public partial class servisler
{
    protected global::System.Web.UI.WebControls.DropDownList drpServices;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton10;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton2;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton3;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton4;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton5;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton6;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton7;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton8;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton9;
    protected global::System.Web.UI.WebControls.Label lbl1;
    protected global::System.Web.UI.WebControls.Label lbl10;
    protected global::System.Web.UI.WebControls.Label lbl2;
    protected global::System.Web.UI.WebControls.Label lbl3;
    protected global::System.Web.UI.WebControls.Label lbl4;
    protected global::System.Web.UI.WebControls.Label lbl5;
    protected global::System.Web.UI.WebControls.Label lbl6;
    protected global::System.Web.UI.WebControls.Label lbl7;
    protected global::System.Web.UI.WebControls.Label lbl8;
    protected global::System.Web.UI.WebControls.Label lbl9;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;
    protected global::System.Web.UI.WebControls.TextBox txtPwd;
    protected global::System.Web.UI.WebControls.TextBox txtUsername;
}
