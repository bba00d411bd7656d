// Stand-in for the XNode namespace (node-graph package), which the game's code only imports.
namespace XNode
{
	internal static class NamespaceMarker { }
}
