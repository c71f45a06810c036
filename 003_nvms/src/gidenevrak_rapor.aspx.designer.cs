public partial class gidenevrak_rapor
{
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList3;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList4;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    protected global::System.Web.UI.WebControls.TextBox TextBox8;
    protected global::System.Web.UI.WebControls.TextBox TextBox9;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected global::System.Web.UI.WebControls.TextBox txtKonusu_Ex;
}
