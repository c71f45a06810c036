public partial class lisans_bilgileri
{
    protected global::System.Web.UI.WebControls.Label Label1;
}
