public partial class sdisi_evrak_indir
{
    protected global::System.Web.UI.WebControls.Label lbl1;
}
