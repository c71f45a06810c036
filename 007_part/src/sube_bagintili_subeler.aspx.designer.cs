public partial class sube_bagintili_subeler
{
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Label dynamicContent1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.HiddenField rccnt;
    protected global::System.Web.UI.WebControls.HiddenField rcDel_g;
    protected global::System.Web.UI.WebControls.HiddenField rcDel_h;
    protected global::System.Web.UI.WebControls.HiddenField rcIns_g;
    protected global::System.Web.UI.WebControls.HiddenField rcIns_h;
    protected global::System.Web.UI.WebControls.TextBox txtsb;
}
