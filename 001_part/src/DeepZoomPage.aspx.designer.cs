public partial class DeepZoomPage
{
    protected global::DeepZoom DeepZoom1;
}
