public partial class ex_gidenevrak_yenino
{
    protected global::System.Web.UI.WebControls.HiddenField barprnCmd;
    protected global::System.Web.UI.WebControls.Button btn3;
    protected global::System.Web.UI.WebControls.Button btnYazdir;
    protected global::System.Web.UI.WebControls.DropDownList drpBars;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.HiddenField dsi;
    protected global::System.Web.UI.WebControls.HiddenField dsih;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvToolbar;
    protected global::System.Web.UI.WebControls.HiddenField enox;
    protected global::System.Web.UI.WebControls.HiddenField enoy;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    protected global::System.Web.UI.WebControls.HiddenField idRecipients;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Label lblInfo;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakNo;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected global::System.Web.UI.WebControls.TextBox txtkonusu_ex;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
    protected global::System.Web.UI.WebControls.DropDownList txtturu;
    protected global::System.Web.UI.WebControls.HiddenField uls;
}
