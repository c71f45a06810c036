public partial class mmenu
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvEvrakDuyuru;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGorevler;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGorevlerx;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvKisisel;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvKurumsal;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvTakip;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvTakipx;
    protected global::System.Web.UI.WebControls.Label gorevlerim;
    protected global::System.Web.UI.WebControls.Label gorevlerimx;
    protected global::System.Web.UI.WebControls.HiddenField hf1;
    protected global::System.Web.UI.WebControls.HiddenField hf1x;
    protected global::System.Web.UI.WebControls.Label krmDyr;
    protected global::System.Web.UI.WebControls.Label kssDyr;
    protected global::System.Web.UI.WebControls.Label lbl1;
    protected global::System.Web.UI.WebControls.Label lbl2;
    protected global::System.Web.UI.WebControls.Label lbl3;
    protected global::System.Web.UI.WebControls.Label lbl4;
    protected global::System.Web.UI.WebControls.Label lbl5;
    protected global::System.Web.UI.WebControls.Label lbl6;
    protected global::System.Web.UI.WebControls.Label lbl7;
    protected global::System.Web.UI.WebControls.Label lbl8;
    protected global::System.Web.UI.WebControls.Label lbl9;
    protected global::System.Web.UI.WebControls.Label lbl10;
    protected global::System.Web.UI.WebControls.Label lblinfx;
    protected global::System.Web.UI.WebControls.Panel servicesStatus;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spGorevler;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spGorevlerx;
    protected global::System.Web.UI.WebControls.Label takipEvrak;
    protected global::System.Web.UI.WebControls.Label takipEvrakx;
    protected global::System.Web.UI.WebControls.Label todolist;
}
