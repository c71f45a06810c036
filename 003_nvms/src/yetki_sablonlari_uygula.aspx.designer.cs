public partial class yetki_sablonlari_uygula
{
    protected global::System.Web.UI.WebControls.CheckBox chk1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
}
