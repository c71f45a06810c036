public partial class kullanici_devir
{
    protected global::System.Web.UI.WebControls.Button btnTamam;
    protected global::System.Web.UI.WebControls.Button btnTamam2;
    protected global::System.Web.UI.WebControls.Button btnVazgec;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox1;
    protected global::System.Web.UI.WebControls.CheckBox chkDeleteAllRelations;
    protected global::System.Web.UI.WebControls.CheckBox chkDisableSourceUser;
    protected global::System.Web.UI.WebControls.CheckBox chkPermsSource2Targer;
    protected global::System.Web.UI.WebControls.DropDownList drpDcms;
    protected global::System.Web.UI.WebControls.DropDownList drpDcmsx;
    protected global::System.Web.UI.WebControls.DropDownList drpDcmsy;
    protected global::System.Web.UI.WebControls.DropDownList drpTeslimSube;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Label Label0;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.Label Label5x;
    protected global::System.Web.UI.WebControls.Label Label5y;
    protected global::System.Web.UI.WebControls.TextBox latt;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Label lblpwd;
    protected global::System.Web.UI.WebControls.Label lblpwd2;
    protected global::System.Web.UI.WebControls.TextBox lblpwd3;
    protected global::System.Web.UI.WebControls.Button LinkButton1;
    protected global::System.Web.UI.WebControls.LinkButton LinkButton1x;
    protected global::System.Web.UI.WebControls.Button LinkButton2;
    protected global::System.Web.UI.WebControls.LinkButton LinkButton3;
    protected global::System.Web.UI.WebControls.Label lnbsp;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox TextBox1x;
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    protected global::System.Web.UI.WebControls.TextBox TextBox4;
}
