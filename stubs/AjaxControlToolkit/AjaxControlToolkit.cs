// Stand-in for AjaxControlToolkit, which no registry serves: evrak_onaylayacaklarim.aspx.cs only
// imports its namespace and takes nothing from it, so it holds the namespace alone.
namespace AjaxControlToolkit
{
    internal static class NamespaceMark { }
}
