/*
 * Checks that a behaviour graph's Initialize fills each node's behaviour children and exit
 * conditions before any node sees the graph start, and that a second Initialize after a new
 * connection keeps the already collected child list.
 */
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Behavior.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BehaviorGraphTests
	{
		class ProbeNode : EmptyExitConditionNode
		{
			/// <summary>
			/// Null until OnGraphStarted runs; then the entry's child count, or null if its
			/// children were not yet collected.
			/// </summary>
			public int? entryChildrenAtStart;
			public override void OnGraphStarted(VignetteGraph graph)
			{
				base.OnGraphStarted(graph);
				entryChildrenAtStart = ((BehaviorGraph)graph).GetEntry().BehaviorNodeChildren?.Length;
			}
		}

		[Fact]
		public void InitializeCollectsChildrenAndConditionsOnceBeforeTheGraphStarts()
		{
			var graph = ScriptableObject.CreateInstance<BehaviorGraph>();
			// Added first, so AddNode makes it the graph's Entry, the node ProbeNode reads.
			IdleNode idle = graph.AddNode<IdleNode>();
			TimeoutExitConditionNode timeout = graph.AddNode<TimeoutExitConditionNode>();
			RandomBranchNode branch = graph.AddNode<RandomBranchNode>();
			EmptyExitConditionNode left = graph.AddNode<EmptyExitConditionNode>();
			EmptyExitConditionNode right = graph.AddNode<EmptyExitConditionNode>();
			ProbeNode probe = graph.AddNode<ProbeNode>();
			graph.Connect(idle, 0, timeout);
			graph.Connect(idle, 1, null);
			graph.Connect(idle, 2, branch);
			graph.Connect(branch, 0, left);
			graph.Connect(branch, 1, right);
			graph.Connect(timeout, 0, idle);

			graph.Initialize();

			Assert.Equal(new BehaviorNode[] { timeout, null, branch }, idle.BehaviorNodeChildren);
			// 3 shows the entry's children were already collected when OnGraphStarted ran.
			Assert.Equal(3, probe.entryChildrenAtStart);
			BehaviorExitCondition[] conditions = idle.GatherExitConditions(null);
			Assert.Equal(2, conditions.Length);
			// The timeout's condition comes first; the second is owned by one of the two nodes
			// behind the branch.
			Assert.Same(timeout, conditions[0].Owner);
			Assert.Contains(conditions[1].Owner, new BehaviorNode[] { left, right });

			// Adds a fourth slot after Initialize; a length still of 3 shows the children are not
			// gathered again.
			graph.Connect(idle, 3, right);
			graph.Initialize();
			Assert.Equal(3, idle.BehaviorNodeChildren.Length);
		}
	}
}
