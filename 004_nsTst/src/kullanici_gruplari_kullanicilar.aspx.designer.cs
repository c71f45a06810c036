public partial class kullanici_gruplari_kullanicilar
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Label Label1;
}
