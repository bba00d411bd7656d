/*
 * Graph node that logs a message through ActionDebugger and at once passes control to its single
 * child, producing no action of its own.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[BehaviorNodeMenu("Log Action")]
	public class ActionLogNode : BehaviorNode 
	{
		public string message;

		public Object[] args;


		public override OutputRule OutputRule 
		{
			get { return OutputRule.Static(1); }
		}


		public override BehaviorAction Enter (IBehaviorActor actor, object context)
		{
			BasicBehaviors bb = actor as BasicBehaviors;
			// The actor, cast to BasicBehaviors, is passed as both of the first two arguments; the
			// cast yields null for other actor types.
			ActionDebugger.Log(bb, bb, message, this.args);

			// Exit picks the next node, which is entered in the same call; its action becomes this
			// node's result.
			return this.Exit(actor, null, context).Enter(actor, context);
		}


		public override BehaviorNode Exit (IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
		{
			// With no child links, or a null first child, control goes back to the graph's entry
			// node.
			if ( this.BehaviorNodeChildren == null || this.BehaviorNodeChildren.Length == 0 )
				return Graph.GetEntry();

			return (this.BehaviorNodeChildren[ 0 ] != null) 
				? this.BehaviorNodeChildren[ 0 ]
				: Graph.GetEntry();
		}
	}
}
