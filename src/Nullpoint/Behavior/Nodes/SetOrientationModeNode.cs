/*
 * Modifier node that sets the AI agent's orientation mode to the configured value on entry, then
 * continues through the base modifier node.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Modules;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Modifier/Set Orientation Mode")]
	public class SetOrientationModeNode : ModifierBehaviorNode 
	{
		public MovableAgent.OrientModeType orientation;

		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			var ai = actor as AIBehaviors;
			ai.Entity.agent.OrientMode = this.orientation;


			return base.Enter(actor, context);
		}
	}
}
