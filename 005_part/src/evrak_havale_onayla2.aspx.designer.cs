public partial class evrak_havale_onayla2
{
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    protected global::System.Web.UI.WebControls.Button btnOnizle;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakGruplari;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal ge_dosya_ekleri;
    protected global::System.Web.UI.WebControls.GridView grdKurum;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
