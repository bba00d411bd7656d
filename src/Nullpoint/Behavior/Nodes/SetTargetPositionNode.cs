/*
 * Behavior-graph modifier node that moves the agent's target transform to the position supplied by
 * the context, then continues through the base Enter.
 */
using UnityEngine;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ContextData;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[BehaviorNodeMenu("Modifier/Set Target Position")]
	public class SetTargetPositionNode : ModifierBehaviorNode
	{
		public SetTargetPositionNode ()
		{
			
		}

		public override BehaviorAction Enter (IBehaviorActor actor, object context)
		{
			// This is a hard cast, so an actor that is not AIBehaviors throws InvalidCastException
			// instead of yielding null.
			AIBehaviors ai = (AIBehaviors)actor;
			IPositionalContextData positionData = context as IPositionalContextData;
			
			// Only the target transform's position is written; a context without
			// IPositionalContextData logs an error and leaves it in place.
			if (positionData != null)
				ai.Entity.agent.target.position = positionData.GetPosition();
			else
				Debug.LogError(string.Format("[Node {0}] received context of type '{1}' but it does not implement the expected interface of type '{2}'", NodeID, context.GetType().ToString(), typeof(IPositionalContextData).ToString()));
			
			return base.Enter(actor, context);
		}
	}
}
