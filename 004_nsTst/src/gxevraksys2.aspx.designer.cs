public partial class gxEvrakAraSys
{
    protected global::System.Web.UI.WebControls.DropDownList drpGxType;
    protected global::System.Web.UI.WebControls.GridView grd0;
    protected global::System.Web.UI.WebControls.GridView grd3;
    protected global::System.Web.UI.WebControls.MultiView MultiView1;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitNo0;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitNo3;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitTarba0;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitTarbi0;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakNo0;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakTarihiba0;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakTarihiba3;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakTarihibi0;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakTarihibi3;
    protected global::System.Web.UI.WebControls.TextBox txtGeldigiYer0;
    protected global::System.Web.UI.WebControls.TextBox txtGelenEvrakId0;
    protected global::System.Web.UI.WebControls.TextBox txtGelenEvrakId3;
    protected global::System.Web.UI.WebControls.TextBox txtKonusu0;
    protected global::System.Web.UI.WebControls.TextBox txtKonusu3;
}
