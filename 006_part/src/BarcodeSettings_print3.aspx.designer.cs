public partial class BarkodAyarlari_yazdir3
{
    protected global::System.Web.UI.WebControls.HiddenField barprnCmd;
    protected global::System.Web.UI.WebControls.DropDownList drpBars;
    protected global::System.Web.UI.WebControls.TextBox txtbar;
    protected global::System.Web.UI.WebControls.TextBox txtdosyano;
    protected global::System.Web.UI.WebControls.TextBox txtevrakno;
    protected global::System.Web.UI.WebControls.TextBox txtsaat;
    protected global::System.Web.UI.WebControls.TextBox txttarih;
}
