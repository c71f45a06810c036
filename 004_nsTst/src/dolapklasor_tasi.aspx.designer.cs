public partial class dolapklasor_tasi
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField sids;
    protected global::System.Web.UI.WebControls.HiddenField sidsx;
    protected global::System.Web.UI.WebControls.HiddenField _source;
    protected global::System.Web.UI.WebControls.HiddenField _target;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtlog1;
    protected global::System.Web.UI.WebControls.Button btnana;
    protected global::System.Web.UI.WebControls.Button btn2;
    protected global::System.Web.UI.WebControls.TextBox txtlog2;
    protected global::System.Web.UI.WebControls.Button btnana2;
    protected global::System.Web.UI.WebControls.Button btn3;
    protected global::System.Web.UI.WebControls.Button btnyenile;
    protected global::System.Web.UI.WebControls.Button btn1;
    protected global::System.Web.UI.WebControls.Button btn1x;
    protected global::System.Web.UI.WebControls.DropDownList drpAction;
    protected global::System.Web.UI.WebControls.ImageButton img1;
    protected global::System.Web.UI.WebControls.TreeView tw1;
    protected global::System.Web.UI.WebControls.ImageButton img2;
    protected global::System.Web.UI.WebControls.TreeView tw2;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
