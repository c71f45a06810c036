public partial class gelenevrak_detay_a
{
    protected global::System.Web.UI.WebControls.Button btnfvr;
    protected global::System.Web.UI.WebControls.Button btnHareket;
    protected global::System.Web.UI.WebControls.Button btnLock;
    protected global::System.Web.UI.WebControls.Button btnPaylas;
    protected global::System.Web.UI.WebControls.Button btnPrintAll;
    protected global::System.Web.UI.WebControls.Button btnsaklamakonumu;
    protected global::System.Web.UI.WebControls.Button btnsndeml;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl frmonizle;
    protected global::System.Web.UI.WebControls.Literal ge_dosya_ekleri;
    protected global::System.Web.UI.WebControls.Label lblaciklama;
    protected global::System.Web.UI.WebControls.Label lblbarno;
    protected global::System.Web.UI.WebControls.Label lbldigerblg;
    protected global::System.Web.UI.WebControls.Label lblevrakturu;
    protected global::System.Web.UI.WebControls.Label lblgeldigiyer;
    protected global::System.Web.UI.WebControls.Label lblgelissekli;
    protected global::System.Web.UI.WebControls.Label lblImha;
    protected global::System.Web.UI.WebControls.Label lblkayitbrm;
    protected global::System.Web.UI.WebControls.Label lblkayitdrm;
    protected global::System.Web.UI.WebControls.Label lblkayiterisimno;
    protected global::System.Web.UI.WebControls.Label lblkayitNo;
    protected global::System.Web.UI.WebControls.Label lblkayitsaat;
    protected global::System.Web.UI.WebControls.Label lblkayitTar;
    protected global::System.Web.UI.WebControls.Label lblkayitusr;
    protected global::System.Web.UI.WebControls.Label lblkonu;
    protected global::System.Web.UI.WebControls.Label lblRefno;
}
