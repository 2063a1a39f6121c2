// Stand-in for the Facebook SDK's MiniJSON: only its namespace, which two files import and use nothing from.
namespace Facebook.MiniJSON
{
    internal static class NamespaceAnchor { }
}
