namespace nvms
{
public partial class grup_tanimlari
{
    protected global::System.Web.UI.WebControls.Button btnana;
    protected global::System.Web.UI.WebControls.Button btnedit;
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.ImageButton btngo;
    protected global::System.Web.UI.WebControls.Button btnKaydet2;
    protected global::System.Web.UI.WebControls.ImageButton btnlast;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.Button btnsil;
    protected global::System.Web.UI.WebControls.Button btnyenile;
    protected global::System.Web.UI.WebControls.CheckBox chk1;
    protected global::System.Web.UI.WebControls.CheckBox chkPasif;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.DropDownList drpGruplar;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.HiddenField idRecipients;
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txt2x;
    protected global::System.Web.UI.WebControls.TextBox txtbirimedit;
    protected global::System.Web.UI.WebControls.TextBox txtGo;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
}
}
