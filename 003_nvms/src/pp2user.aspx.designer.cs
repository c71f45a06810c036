public partial class pp2user
{
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Button btnDon;
    protected global::System.Web.UI.WebControls.Button btnYenile;
    protected global::System.Web.UI.WebControls.Button btnYetkiYenile;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.GridView grdPgscrt;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
