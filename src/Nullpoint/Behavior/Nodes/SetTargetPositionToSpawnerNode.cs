/*
 * Behavior-graph modifier node that points the AI back at its spawn location, ignoring the context
 * entirely.
 */
using UnityEngine;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[BehaviorNodeMenu("Modifier/Set Target To Spawner")]
	public class SetTargetPositionToSpawnerNode : ModifierBehaviorNode
	{
		public SetTargetPositionToSpawnerNode ()
		{
		}

		public override BehaviorAction Enter (IBehaviorActor actor, object context)
		{
			AIBehaviors ai = (AIBehaviors)actor;
			
			// Both the AI's Target reference and the agent's separate target transform are
			// updated, so each one points at the spawn location.
			ai.Target = ai.Entity.agent.spawnLocation;
			ai.Entity.agent.target.position = ai.Entity.agent.spawnLocation.position;
			
			return base.Enter(actor, context);
		}
	}
}
