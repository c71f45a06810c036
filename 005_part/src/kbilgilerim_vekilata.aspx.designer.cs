public partial class kbilgilerim_vekilata
{
    protected global::System.Web.UI.WebControls.DropDownList drpUsr1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.TextBox latt;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Label lblusrs;
    protected global::System.Web.UI.WebControls.Button LinkButton1;
    protected global::System.Web.UI.WebControls.Button LinkButton2;
    protected global::System.Web.UI.WebControls.Label lnbsp;
    protected global::System.Web.UI.WebControls.CheckBox pxusr_hvlevr_bk;
    protected global::System.Web.UI.WebControls.CheckBox pxusr_yge_evr;
    protected global::System.Web.UI.WebControls.CheckBox pxusr_ygi_ev;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtusers;
}
