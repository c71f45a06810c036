public partial class kilitledigim_evraklar_kayit
{
    protected global::System.Web.UI.WebControls.Button btnCikart;
    protected global::System.Web.UI.WebControls.Button btnEkle;
    protected global::System.Web.UI.WebControls.Button btnKaydet;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvDetail;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField hf01x;
    protected global::System.Web.UI.WebControls.HiddenField hf02x;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.TextBox txtaciklama;
    protected global::System.Web.UI.WebControls.TextBox txttarih;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
