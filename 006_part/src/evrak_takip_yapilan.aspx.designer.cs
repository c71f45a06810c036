public partial class evrak_takip_yapilan
{
    protected global::System.Web.UI.WebControls.Button btnbitti;
    protected global::System.Web.UI.WebControls.Button btnPaylasimDetay;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakGruplari;
    protected global::System.Web.UI.WebControls.ListBox drpOncelik;
    protected global::System.Web.UI.WebControls.CheckBoxList drpUsr1;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.TextBox txtTakipAciklama;
    protected global::System.Web.UI.WebControls.TextBox txtUyariTarihi;
}
