// Stand-in for LanleVan.Vignette.Graph.VignetteNode (graph library: a node with one child slot per output).
using UnityEngine;

namespace LanleVan.Vignette.Graph
{
	public class VignetteNode : ScriptableObject
	{
		[HideInInspector] public VignetteGraph graph;
		/// <summary>One slot per output; null where the output is unconnected.</summary>
		[HideInInspector] public VignetteNode[] Children = new VignetteNode[0];
		[HideInInspector] public int NodeID;

		public virtual OutputRule OutputRule { get { return OutputRule.Static (1); } }

		public virtual void OnGraphStarted (VignetteGraph graph) { }

		/// <summary>The first node of type T downstream; a plain node looks at nothing.</summary>
		public virtual T Lookahead<T> () where T : class { return null; }

		public virtual bool SupportsLookahead<T> () { return false; }

		public virtual void Enter (object input) { }

		/// <summary>The value handed to the next node's Enter.</summary>
		public virtual object Exit () { return null; }

		/// <summary>A skipped node is passed over by the player without Enter/Exit.</summary>
		public virtual bool Skip () { return false; }
	}
}
