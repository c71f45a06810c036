public partial class dolapklasor_duzelt
{
    protected global::System.Web.UI.WebControls.CheckBox chkkilitli;
    protected global::System.Web.UI.WebControls.DropDownList drprecStatus;
    protected global::System.Web.UI.WebControls.DropDownList drpSkOrtami;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Label lblRefID;
    protected global::System.Web.UI.WebControls.CheckBox sak1;
    protected global::System.Web.UI.WebControls.CheckBox sak2;
    protected global::System.Web.UI.WebControls.CheckBox sak3;
    protected global::System.Web.UI.WebControls.CheckBox sak4;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    protected global::System.Web.UI.WebControls.TextBox txt1;
    protected global::System.Web.UI.WebControls.TextBox txt2;
    protected global::System.Web.UI.WebControls.TextBox txt2x;
    protected global::System.Web.UI.WebControls.TextBox txt2x0;
    protected global::System.Web.UI.WebControls.TextBox txt2x1;
}
