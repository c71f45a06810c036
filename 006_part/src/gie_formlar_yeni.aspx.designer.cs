public partial class gie_formlar_yeni
{
    protected global::System.Web.UI.WebControls.CheckBox CheckBox1;
    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList1;
    protected global::System.Web.UI.WebControls.CheckBox chk_showPageFooter;
    protected global::System.Web.UI.WebControls.DropDownList drp_page_orientation;
    protected global::CKEditor.NET.CKEditorControl FCKeditor1;
    protected global::CKEditor.NET.CKEditorControl FCKeditor2;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Panel pnlForm;
    protected global::System.Web.UI.WebControls.Panel pnlMaster;
    protected global::System.Web.UI.WebControls.TextBox txt_bottom_margin;
    protected global::System.Web.UI.WebControls.TextBox txt_footer_height;
    protected global::System.Web.UI.WebControls.TextBox txt_left_margin;
    protected global::System.Web.UI.WebControls.TextBox txt_right_margin;
    protected global::System.Web.UI.WebControls.TextBox txt_top_margin;
    protected global::System.Web.UI.WebControls.TextBox txtFormExplain;
    protected global::System.Web.UI.WebControls.TextBox txtFormTitle;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
}
