public partial class gxEvrak_Notlari
{
    protected global::System.Web.UI.WebControls.Button btnDuzelt;
    protected global::System.Web.UI.WebControls.Button btnEkle;
    protected global::System.Web.UI.WebControls.Button btnSil;
    protected global::System.Web.UI.WebControls.Button btnVazgec;
    protected global::System.Web.UI.WebControls.CheckBox chkP;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.GridView gw1;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox txtNotes;
}
