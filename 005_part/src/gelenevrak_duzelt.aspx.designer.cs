public partial class gelenevrak_duzelt
{
    protected global::System.Web.UI.WebControls.Button btnekle;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label16;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl tmpFile;
    protected global::System.Web.UI.WebControls.TextBox txtaciklama;
    protected global::System.Web.UI.WebControls.TextBox txtekler;
    protected global::System.Web.UI.WebControls.TextBox txtevrakno;
    protected global::System.Web.UI.WebControls.DropDownList txtgelissekli;
    protected global::System.Web.UI.WebControls.TextBox txtilgi;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
    protected global::System.Web.UI.WebControls.TextBox txttarih;
    protected global::System.Web.UI.WebControls.DropDownList txtturu;
}
