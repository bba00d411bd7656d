/*
 * Abstract base for behavior graph nodes: subclasses implement Enter, which returns the action to
 * run, and Exit, which returns the next node once an exit condition is satisfied, while the
 * inherited parameterless Enter and Exit are blocked. Lookahead helpers search downstream for
 * nodes of a given type, and CollectNodesOfType uses them to refill a NodePathBinding that maps
 * each found node to the child index it sits under.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;
using XNode;

namespace RENNOTIA.Behavior
{
	/// <summary>
	/// Base node of a behavior graph. Behavior Nodes allow for state transitions and branching, and represent points along the decision chain.
	/// </summary>
	public abstract class BehaviorNode : VignetteNode
	{
		#region Attributes
		/// <summary>
		/// Labels for the node's outputs, or null to use the default labels.
		/// </summary>
		/// <value>The output labels.</value>
		public virtual string[] OutputLabels { get { return null; } }

		/// <summary>
		/// An ordered list of the Behavior Children for this node. Do not modify these values from nodes as these values are also stored externally and bound elsewhere.
		/// </summary>
		public BehaviorNode[] BehaviorNodeChildren;
		#endregion


		#region Properties
		/// <summary>
		/// Throws instead of returning null, so callers can use the result without checking.
		/// </summary>
		protected BehaviorGraph Graph
		{
			get
			{
				BehaviorGraph behaviorGraph = graph as BehaviorGraph;
				if (behaviorGraph == null) throw new Exception("Behavior node does not belong to a Behavior graph.");
				return behaviorGraph;
			}
		}
		#endregion

		#region XNode API
		public override void OnGraphStarted (VignetteGraph graph)
		{
			base.OnGraphStarted (graph);
		}
		#endregion


		#region Lookahead
		/// <summary>
		/// Walks Children, not BehaviorNodeChildren, depth first: a T child wins, else the first
		/// match inside a lookahead-capable child. A null child ends the search with null, so later
		/// children are never examined.
		/// </summary>
		public override T Lookahead<T> () {
			for (int i = 0; i < Children.Length; i++) {
				if (Children[i] == null)
					return null;

				T node = Children[i] as T;
				if (node != null)
					return node;

				if (Children[i].SupportsLookahead<T>()) {
					node = Children[i].Lookahead<T> ();
					if (node != null)
						return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Gathers every reachable T: a T child is added without searching below it, other
		/// lookahead-capable children are searched with the same stop types, and null or blocked
		/// children are skipped along with their subtrees. Example: children [A:T, B, null], where
		/// B leads to C:T, give [A, C].
		/// </summary>
		public T[] WideLookahead<T> (params Type[] stopAt) where T : BehaviorNode {
			if (BehaviorNodeChildren == null)
				return new T[0];

			List<T> children = new List<T> ();
			for (int i = 0; i < BehaviorNodeChildren.Length; i++) {
				if (BehaviorNodeChildren[i] == null)
					continue;

				if (CheckForBlockingNode (BehaviorNodeChildren[i], stopAt))
					continue;

				T node = BehaviorNodeChildren[i] as T;
				if (node != null)
					children.Add (node);
				else if (BehaviorNodeChildren[i].SupportsLookahead<T>()) {
					children.AddRange (BehaviorNodeChildren[i].WideLookahead<T> (stopAt));
				}
			}

			return children.ToArray ();
		}

		/// <summary>
		/// Matches subclasses too, since IsAssignableFrom accepts derived types; with no blockers
		/// nothing blocks.
		/// </summary>
		protected bool CheckForBlockingNode (BehaviorNode node, params Type[] blockers) {
			for (int i = 0; i < blockers.Length; i++) {
				if (blockers[i].IsAssignableFrom (node.GetType ()))
					return true;
			}
			return false;
		}
		#endregion

		#region Path Collection
		/// <summary>
		/// Clears the binding, then binds a direct T child to its own index, or every T under a
		/// non-T child to that child's index. The result has one slot per child, null where the
		/// child is not itself a T.
		/// </summary>
		protected T[] CollectNodesOfType<T> (NodePathBinding<T> pathBinding, params Type[] stop) where T : BehaviorNode {
			// Clear our current binding for this node
			pathBinding.Clear ();

			List<T> finalValues = new List<T> ();

			for (int i = 0; i < BehaviorNodeChildren.Length; i++) {
				T node = BehaviorNodeChildren[i] as T;
				if (node == null) {
					T[] subTreeNodes = GetNodesUnderChild<T> (i, stop);
					for (int j = 0; j < subTreeNodes.Length; j++) {
						pathBinding.Add (subTreeNodes[j], i);
					}
				} else {
					pathBinding.Add (node, i);
				}
				finalValues.Add (node);
			}

			return finalValues.ToArray ();
		}

		/// <summary>
		/// The child itself if it is a T, otherwise the first T its Lookahead finds; null for an
		/// empty slot. No stop types apply here.
		/// </summary>
		protected T GetNodeUnderChild<T> (int childIndex) where T : BehaviorNode {
			if (BehaviorNodeChildren[childIndex] == null)
				return null;

			T node = BehaviorNodeChildren[childIndex] as T;
			if (node != null)
				return node;

			return BehaviorNodeChildren[childIndex].Lookahead<T> ();
		}

		/// <summary>
		/// Empty for a null or blocked child, the child alone if it is a T, otherwise every T that
		/// WideLookahead finds below it.
		/// </summary>
		protected T[] GetNodesUnderChild<T> (int childIndex, params Type[] stopAt) where T : BehaviorNode {
			if (BehaviorNodeChildren[childIndex] == null)
				return new T[0];

			if (CheckForBlockingNode (BehaviorNodeChildren[childIndex], stopAt))
				return new T[0];

			List<T> childNodes = new List<T> ();
			T node = BehaviorNodeChildren[childIndex] as T;
			if (node != null)
				return new[] { node };

			T[] nodes = BehaviorNodeChildren[childIndex].WideLookahead<T> (stopAt);
			if (nodes != null)
				childNodes.AddRange (nodes);

			return childNodes.ToArray ();
		}
		#endregion
		#region Obsolete
		[Obsolete ("Incorrect Method. Use Enter(IBehaviorActor actor,object context) instead", true)]
		public override void Enter (object input) {
			throw new Exception ("Incorrect Method. Use Enter(IBehaviorActor actor,object context) instead");
		}

		[Obsolete ("Incorrect Method. Use Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition,object context) instead", true)]
		public override object Exit () {
			throw new Exception ("Incorrect Method. Use Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition,object context) instead");
		}

		public override bool Skip ()
        {
			return false;
        }
		#endregion

		public abstract BehaviorAction Enter (IBehaviorActor actor, object context);
		public abstract BehaviorNode Exit (IBehaviorActor actor, BehaviorExitCondition exitCondition,object context);
	}

}
