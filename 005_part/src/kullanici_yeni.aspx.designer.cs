public partial class kullanici_yeni
{
    protected global::System.Web.UI.WebControls.Button btnbirim;
    protected global::System.Web.UI.WebControls.Button btnguncelle;
    protected global::System.Web.UI.WebControls.Button btnkonuperms;
    protected global::System.Web.UI.WebControls.Button btnyetki;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox4;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox6;
    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList1;
    protected global::System.Web.UI.WebControls.CheckBox chkDigitalSignature;
    protected global::System.Web.UI.WebControls.CheckBox chkeposta;
    protected global::System.Web.UI.WebControls.CheckBox chklist;
    protected global::System.Web.UI.WebControls.CheckBox chksms;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.DropDownList drpCondom;
    protected global::System.Web.UI.WebControls.DropDownList drpGruplar;
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    protected global::System.Web.UI.WebControls.HiddenField idSube01;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
    protected global::System.Web.UI.WebControls.ListBox ListBox2;
    protected global::System.Web.UI.WebControls.DropDownList permsIds;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    protected global::System.Web.UI.WebControls.TextBox TextBox3x;
    protected global::System.Web.UI.WebControls.TextBox TextBox4;
    protected global::System.Web.UI.WebControls.TextBox TextBox4x;
    protected global::System.Web.UI.WebControls.TextBox TextBox5;
    protected global::System.Web.UI.WebControls.TextBox TextBox6;
    protected global::System.Web.UI.WebControls.TextBox TextBox7;
    protected global::System.Web.UI.WebControls.TextBox txt2x;
}
