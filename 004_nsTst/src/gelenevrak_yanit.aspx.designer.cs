public partial class gelenevrak_yanit
{
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.RadioButtonList rbList1;
    protected global::System.Web.UI.WebControls.RadioButtonList rbList2;
}
