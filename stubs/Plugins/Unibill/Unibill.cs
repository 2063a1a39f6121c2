// Stand-in for the Unibill billing SDK: only its namespace, which one file imports and uses nothing from.
namespace Unibill
{
    internal static class NamespaceAnchor { }
}
