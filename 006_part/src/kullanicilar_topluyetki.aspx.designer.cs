public partial class kullanicilar_topluyetki
{
    protected global::System.Web.UI.WebControls.CheckBox chkDel;
    protected global::System.Web.UI.WebControls.CheckBox chkDetail;
    protected global::System.Web.UI.WebControls.CheckBox chkEdt;
    protected global::System.Web.UI.WebControls.CheckBox chkEnter;
    protected global::System.Web.UI.WebControls.CheckBox chkIns;
    protected global::System.Web.UI.WebControls.CheckBox chkPageLog;
    protected global::System.Web.UI.WebControls.CheckBox chkReport;
    protected global::System.Web.UI.WebControls.CheckBox chkSearch;
    protected global::System.Web.UI.WebControls.DropDownList drpGrup;
    protected global::System.Web.UI.WebControls.DropDownList drpSayfa;
    protected global::System.Web.UI.WebControls.DropDownList drpSube;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
}
