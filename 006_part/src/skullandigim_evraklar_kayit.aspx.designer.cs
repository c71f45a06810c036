public partial class skullandigim_evraklar_kayit
{
    protected global::System.Web.UI.WebControls.Button btnCikart;
    protected global::System.Web.UI.WebControls.Button btnEkle;
    protected global::System.Web.UI.WebControls.Button btnKaydet;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakGruplari;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtaciklama;
}
