// Stand-in for the Unity engine (not available on this machine): namespaces that the game names in
// a using directive but takes nothing from.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
