public partial class evrak_analiz_sonuc
{
    protected global::System.Web.UI.WebControls.Label lblSQL;
    protected global::System.Web.UI.WebControls.Literal ltrx;
}
