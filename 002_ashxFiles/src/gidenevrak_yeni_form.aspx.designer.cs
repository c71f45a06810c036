public partial class gidenevrak_yeni_form
{
    protected global::System.Web.UI.WebControls.Literal ltForm;
    protected global::System.Web.UI.WebControls.HiddenField hfPrm;
    protected global::System.Web.UI.WebControls.Button btnKaydet;
}
