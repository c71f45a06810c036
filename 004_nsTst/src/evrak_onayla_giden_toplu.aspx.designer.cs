public partial class evrak_onayla_giden_toplu
{
    protected global::System.Web.UI.WebControls.Button btnTamam;
    protected global::System.Web.UI.WebControls.CheckBox chkDigitalSignature;
    protected global::System.Web.UI.WebControls.CheckBox chkOk;
    protected global::System.Web.UI.WebControls.DropDownList drpOnayci;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox onay_aciklama;
    protected global::System.Web.UI.WebControls.HiddenField windowHref1;
}
