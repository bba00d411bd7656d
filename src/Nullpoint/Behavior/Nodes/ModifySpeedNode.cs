/*
 * Modifier node that applies an AgentSpeedModifier to the AI, easing the agent at ratePerSecond
 * toward either its default speed or a configured speed. It then continues through the base
 * modifier node.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using LanleVan.Vignette.Graph;
using RENNOTIA.Nullpoint.Behavior.Nodes;
using RENNOTIA.Nullpoint.Modules;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[BehaviorNodeMenu("Modifier/Modify Agent Speed")]
	public class ModifySpeedNode : ModifierBehaviorNode 
	{
		public bool targetSpeedIsDefaultSpeed;
		public float targetSpeed;
		public float ratePerSecond;

		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			var ai = actor as AIBehaviors;
			// The default speed is read when the node is entered, and the configured targetSpeed
			// is then ignored.
			var speed = (this.targetSpeedIsDefaultSpeed)
				? ai.Entity.agent.DefaultSpeed
				: this.targetSpeed;
			ai.ApplyModifier(new AgentSpeedModifier(speed, this.ratePerSecond, ai.Entity.agent));

			return base.Enter(actor, context);
		}
	}
}
