public partial class evrakara_gelen_dosya
{
    protected global::System.Web.UI.WebControls.ImageButton btnDelete;
    protected global::System.Web.UI.WebControls.ImageButton btnfirst;
    protected global::System.Web.UI.WebControls.Button btnNewn;
    protected global::System.Web.UI.WebControls.ImageButton btnnext;
    protected global::System.Web.UI.WebControls.ImageButton btnprior;
    protected global::System.Web.UI.WebControls.ImageButton btnUpdate;
    protected global::System.Web.UI.WebControls.CheckBox chkSearchAll;
    protected global::System.Web.UI.WebControls.DropDownList drpAramaKonumu;
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakGrubu;
    protected global::System.Web.UI.WebControls.DropDownList drpEvrakTuru;
    protected global::System.Web.UI.WebControls.DropDownList drpKonuOpt;
    protected global::System.Web.UI.WebControls.DropDownList drptarihTur;
    protected global::System.Web.UI.WebControls.Label fieldset1x;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.GridView gwPager;
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    protected global::System.Web.UI.WebControls.Label lblerr;
    protected global::System.Web.UI.WebControls.Label lblKonu;
    protected global::System.Web.UI.WebControls.Label lblTimer;
    protected global::System.Web.UI.WebControls.ListBox lstTemplates;
    protected global::System.Web.UI.WebControls.Literal status;
    protected global::System.Web.UI.WebControls.TextBox txtAranan;
    protected global::System.Web.UI.WebControls.TextBox txtbaslangic;
    protected global::System.Web.UI.WebControls.TextBox txtbitis;
    protected global::System.Web.UI.WebControls.TextBox txtDosyaEvrakNo1;
    protected global::System.Web.UI.WebControls.TextBox txtEvrakKayitNo1;
    protected global::System.Web.UI.WebControls.TextBox txtGelenEvrakNo1;
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected global::System.Web.UI.WebControls.TextBox txtkonusu_ex;
    protected global::System.Web.UI.WebControls.TextBox txtTemplateName;
}
