public partial class kullanici_sablonlari
{
    protected global::System.Web.UI.WebControls.DropDownList drpEStil;
}
