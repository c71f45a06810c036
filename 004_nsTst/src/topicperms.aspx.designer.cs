public partial class topicperms
{
    protected global::System.Web.UI.WebControls.Button btnduzenle;
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    protected global::System.Web.UI.WebControls.LinkButton btnvazgec;
    protected global::System.Web.UI.WebControls.DropDownList drpCondom;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakCesiti;
    protected global::System.Web.UI.WebControls.DropDownList drpl2;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    protected global::System.Web.UI.WebControls.Button ImageButton3;
    protected global::System.Web.UI.WebControls.Button ImageButton4;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label lbl1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
    protected global::System.Web.UI.WebControls.ListBox ListBox2;
    protected global::System.Web.UI.WebControls.GridView sKonular;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
}
