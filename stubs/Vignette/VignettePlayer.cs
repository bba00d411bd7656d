// Stand-in for LanleVan.Vignette.Runtime.VignettePlayer (graph library: plays a graph node by node).
using LanleVan.Vignette.Graph;

namespace LanleVan.Vignette.Runtime
{
	public class VignettePlayer
	{
		/// <summary>
		/// Starts the graph, then walks it from Entry along output 0: each node not skipped is
		/// entered with the previous node's Exit value and exited; the walk ends at an empty slot.
		/// </summary>
		public void StartVignette (VignetteGraph graph)
		{
			graph.CollectAllNodes ();
			for (int i = 0; i < graph.allNodes.Count; i++)
				graph.allNodes[i].OnGraphStarted (graph);

			object value = null;
			for (VignetteNode node = graph.Entry; node != null; node = node.Children.Length > 0 ? node.Children[0] : null) {
				if (node.Skip ())
					continue;
				node.Enter (value);
				value = node.Exit ();
			}
		}
	}
}
