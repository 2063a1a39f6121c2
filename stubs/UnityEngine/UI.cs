// Stand-in for the Unity engine: the parts of UnityEngine.UI and UnityEngine.EventSystems the game names.
namespace UnityEngine.UI
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}
