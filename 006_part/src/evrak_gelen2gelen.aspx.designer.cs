public partial class evrak_gelen2gelen
{
    protected global::System.Web.UI.WebControls.Button btnEvrakDetay;
    protected global::System.Web.UI.WebControls.Button btnKaydet;
    protected global::System.Web.UI.WebControls.DropDownList drpOnayci;
    protected global::System.Web.UI.WebControls.Label dynamicDiv1;
    protected global::System.Web.UI.WebControls.HiddenField flagClickedParamTMP;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl frmonizle;
    protected global::System.Web.UI.WebControls.Literal ge_dosya_ekleri;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtaciklama;
    protected global::System.Web.UI.WebControls.TextBox txthavaleaciklama;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
