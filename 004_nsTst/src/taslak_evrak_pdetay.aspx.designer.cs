public partial class taslak_evrak_pdetay
{
    protected global::System.Web.UI.WebControls.GridView grdHareketler;
    protected global::System.Web.UI.WebControls.GridView grdHareketler2;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
}
