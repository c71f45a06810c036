public partial class gie_sablonlar_kisisel_yeni
{
    protected global::System.Web.UI.WebControls.DropDownList drpEStil;
    protected global::CKEditor.NET.CKEditorControl FCKeditor1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtDosyaAdi;
}
