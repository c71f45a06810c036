public partial class gidenevrak_detay
{
    protected global::System.Web.UI.WebControls.Button btnfvr;
    protected global::System.Web.UI.WebControls.Button btnKayitHareket;
    protected global::System.Web.UI.WebControls.Button btnLock;
    protected global::System.Web.UI.WebControls.Button btnOnayBlg;
    protected global::System.Web.UI.WebControls.Button btnPaylas;
    protected global::System.Web.UI.WebControls.Button btnsaklamakonumu;
    protected global::System.Web.UI.WebControls.Button btnsndeml;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl frmonizle;
    protected global::System.Web.UI.WebControls.Literal ge_dosya_ekleri;
    protected global::System.Web.UI.WebControls.Label lblaciklama;
    protected global::System.Web.UI.WebControls.Label lbldigerblg;
    protected global::System.Web.UI.WebControls.Label lblevrakturu;
    protected global::System.Web.UI.WebControls.Label lblgidissekl;
    protected global::System.Web.UI.WebControls.Literal lblgiyer;
    protected global::System.Web.UI.WebControls.Label lblImha;
    protected global::System.Web.UI.WebControls.Label lblkayitbrm;
    protected global::System.Web.UI.WebControls.Label lblkayitdrm;
    protected global::System.Web.UI.WebControls.Label lblkayitNo;
    protected global::System.Web.UI.WebControls.Label lblkayitony;
    protected global::System.Web.UI.WebControls.Label lblkayitSaat;
    protected global::System.Web.UI.WebControls.Label lblkayitTar;
    protected global::System.Web.UI.WebControls.Label lblkonu;
    protected global::System.Web.UI.WebControls.Label lblRefno;
    protected global::System.Web.UI.WebControls.Label lblusr;
    protected global::System.Web.UI.WebControls.Literal litlbl1;
    protected global::System.Web.UI.WebControls.Literal litlbl2;
}
