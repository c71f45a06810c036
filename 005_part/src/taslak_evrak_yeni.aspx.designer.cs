public partial class taslak_evrak_yeni
{
    protected global::System.Web.UI.WebControls.Button btnCopy;
    protected global::System.Web.UI.WebControls.Button btnDonustur;
    protected global::System.Web.UI.WebControls.Button btnekle;
    protected global::System.Web.UI.WebControls.Button btnHareket;
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    protected global::System.Web.UI.WebControls.Button btnkyapan;
    protected global::System.Web.UI.WebControls.Button btnReletedRec;
    protected global::System.Web.UI.WebControls.Button btnShare;
    protected global::System.Web.UI.WebControls.Button btnShare2;
    protected global::CKEditor.NET.CKEditorControl FCKeditor1;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.Label lbltarih;
    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;
    protected global::System.Web.UI.WebControls.Label taslakFls;
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl tmpFile;
    protected global::System.Web.UI.WebControls.TextBox txtAciklama;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected global::System.Web.UI.WebControls.TextBox txtkonusu_ex;
}
