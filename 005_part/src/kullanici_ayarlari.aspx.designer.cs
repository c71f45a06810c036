public partial class kullanici_ayarlari
{
    protected global::System.Web.UI.WebControls.CheckBox autoPreviewOn;
    protected global::System.Web.UI.WebControls.CheckBox chkdigiSignPopupOn;
    protected global::System.Web.UI.WebControls.CheckBox chksndMsgAfterChk;
    protected global::System.Web.UI.WebControls.CheckBox digisi;
    protected global::System.Web.UI.WebControls.DropDownList drp_gee_etur;
    protected global::System.Web.UI.WebControls.DropDownList drp_gee_gesek;
    protected global::System.Web.UI.WebControls.DropDownList drp_gie_etur;
    protected global::System.Web.UI.WebControls.DropDownList drp_gie_gisek;
    protected global::System.Web.UI.WebControls.DropDownList drpLanguage;
    protected global::System.Web.UI.WebControls.DropDownList edysmenustyle;
    protected global::System.Web.UI.WebControls.CheckBox sndEMLAfterChk;
    protected global::System.Web.UI.WebControls.CheckBox sndSMSAfterChk;
}
