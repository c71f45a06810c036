public partial class msg_bul
{
    protected global::System.Web.UI.WebControls.DropDownList drpAramaKonumu;
    protected global::System.Web.UI.WebControls.DropDownList drpMesajTipi;
    protected global::System.Web.UI.WebControls.DropDownList drpSart;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtAranan;
    protected global::System.Web.UI.WebControls.TextBox txtbaslangic;
    protected global::System.Web.UI.WebControls.TextBox txtbitis;
}
