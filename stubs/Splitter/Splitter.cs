// Stand-in for the Splitter library, which no registry serves: the pages only import its
// namespace and take nothing from it, so it holds the namespace alone.
namespace Splitter
{
    internal static class NamespaceMark { }
}
