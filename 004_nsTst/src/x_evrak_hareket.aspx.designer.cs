public partial class x_evrak_hareket
{
    protected global::System.Web.UI.WebControls.Button BtnEvrakGecmisi;
    protected global::System.Web.UI.WebControls.Button btnGeriye;
    protected global::System.Web.UI.WebControls.Button btnRapx;
    protected global::System.Web.UI.WebControls.Button btnRapy;
    protected global::System.Web.UI.WebControls.Button btnRefresh;
    protected global::System.Web.UI.WebControls.Button Button3x;
    protected global::System.Web.UI.WebControls.DropDownList drpHTuru;
    protected global::System.Web.UI.WebControls.GridView grdHareketler2;
    protected global::System.Web.UI.WebControls.GridView grdHareketler3;
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    protected global::System.Web.UI.WebControls.TextBox tblGrdHdr;
    protected global::System.Web.UI.HtmlControls.HtmlInputText TextBox2;
    protected global::System.Web.UI.HtmlControls.HtmlInputText TextBox3;
    protected global::System.Web.UI.HtmlControls.HtmlInputText TextBox4;
}
