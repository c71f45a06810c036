public partial class ImgUpload
{
    protected global::System.Web.UI.WebControls.FileUpload fup1;
    protected global::System.Web.UI.WebControls.Label lblErr;
    protected global::System.Web.UI.WebControls.TextBox txtAciklama;
}
