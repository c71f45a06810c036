// Stand-in for System.Web.DataVisualization, which Mono does not ship: evrak_hazirlaniyor.aspx.cs
// only imports System.Web.UI.DataVisualization.Charting and takes nothing from it.
namespace System.Web.UI.DataVisualization.Charting
{
    internal static class NamespaceMark { }
}
