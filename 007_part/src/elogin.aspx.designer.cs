public partial class elogin
{
    protected global::System.Web.UI.WebControls.CheckBox _lgn03;
    protected global::System.Web.UI.WebControls.ImageButton btnCancel;
    protected global::System.Web.UI.WebControls.ImageButton btndigi;
    protected global::System.Web.UI.WebControls.ImageButton btnLogin;
    protected global::System.Web.UI.WebControls.ImageButton Button5;
    protected global::System.Web.UI.WebControls.CheckBox chk1x;
    protected global::System.Web.UI.WebControls.Image CompanyLogo;
    protected global::System.Web.UI.WebControls.HiddenField hf1;
    protected global::System.Web.UI.WebControls.HiddenField hf2;
    protected global::System.Web.UI.WebControls.HiddenField hfx;
    protected global::System.Web.UI.WebControls.ImageButton img1;
    protected global::System.Web.UI.WebControls.TextBox kullaniciadi;
    protected global::System.Web.UI.WebControls.TextBox kullanicisifresi;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Panel loginvalidator;
    protected global::System.Web.UI.WebControls.TextBox txtvalidator;
}
