public partial class yetki_sablonlari_detay
{
    protected global::System.Web.UI.WebControls.Button btnApply;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView grdPgscrt;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
}
