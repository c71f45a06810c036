public partial class Sms_Cnf_edit
{
    protected global::System.Web.UI.WebControls.Button btncnf2sb;
    protected global::System.Web.UI.WebControls.CheckBox chkSendSmsOn;
    protected global::System.Web.UI.WebControls.CheckBox chkSendSmsOn2;
    protected global::System.Web.UI.WebControls.DropDownList drpSubeId;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtMaxRetry;
    protected global::System.Web.UI.WebControls.TextBox txtOrginator;
    protected global::System.Web.UI.WebControls.TextBox txtSmsminamount;
    protected global::System.Web.UI.WebControls.TextBox txtSmspostadress;
    protected global::System.Web.UI.WebControls.TextBox txtSmstemplate;
    protected global::System.Web.UI.WebControls.TextBox txtSmstemplate2;
    protected global::System.Web.UI.WebControls.TextBox txtSmsusername;
    protected global::System.Web.UI.WebControls.TextBox txtSmsuserpwd;
    protected global::System.Web.UI.WebControls.TextBox txtTest;
}
