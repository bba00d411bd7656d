// Stand-in for LanleVan.Vignette.Graph.VignetteGraph (graph library: a graph asset of nodes with an entry node).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.Vignette.Graph
{
	public class VignetteGraph : ScriptableObject
	{
		public List<VignetteNode> nodes = new List<VignetteNode> ();
		public VignetteNode Entry;
		[NonSerialized] public List<VignetteNode> allNodes = new List<VignetteNode> ();

		public virtual void CollectAllNodes ()
		{
			allNodes.Clear ();
			foreach (VignetteNode node in nodes) {
				if (node == null)
					continue;
				node.graph = this;
				allNodes.Add (node);
			}
		}

		/// <summary>Creates a node in this graph with an empty slot per fixed output; the first node added becomes the Entry.</summary>
		public T AddNode<T> () where T : VignetteNode
		{
			T node = CreateInstance<T> ();
			node.name = typeof (T).Name;
			node.NodeID = nodes.Count;
			node.graph = this;
			node.Children = new VignetteNode[node.OutputRule.count];
			nodes.Add (node);
			if (Entry == null)
				Entry = node;
			return node;
		}

		/// <summary>Connects output slot `output` of `from` to `to`; a Variable node grows a slot as needed.</summary>
		public void Connect (VignetteNode from, int output, VignetteNode to)
		{
			if (from.OutputRule.kind == OutputRule.Kind.Variable && output >= from.Children.Length)
				Array.Resize (ref from.Children, output + 1);
			from.Children[output] = to;
		}
	}
}
