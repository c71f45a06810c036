public partial class evrak_hazirlaniyor
{
    protected global::System.Web.UI.WebControls.GridView grdListe;
}
