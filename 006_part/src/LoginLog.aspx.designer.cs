public partial class LoginLog
{
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.Button btnRapx;
    protected global::System.Web.UI.WebControls.Button btnRapy;
    protected global::System.Web.UI.WebControls.DropDownList drpSube;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView grdDetay;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Button LinkButton1;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.HtmlControls.HtmlInputText TextBox2;
    protected global::System.Web.UI.HtmlControls.HtmlInputText TextBox3;
    protected global::System.Web.UI.HtmlControls.HtmlInputText TextBox4;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
}
