public partial class TasfiyeIslemleriOnayKullanicilar
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
