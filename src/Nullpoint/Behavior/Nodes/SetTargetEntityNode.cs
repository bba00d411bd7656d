/*
 * Behavior-graph modifier node. On entry, it copies the source entity carried by the context into
 * the AI actor's TargetEntity and then hands control on through the base Enter.
 */
using UnityEngine;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior.ContextData;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[BehaviorNodeMenu("Modifier/Set Target Entity")]
	public class SetTargetEntityNode : ModifierBehaviorNode
	{
		
		public SetTargetEntityNode ()
		{
		}

		public override RENNOTIA.Behavior.BehaviorAction Enter (RENNOTIA.Behavior.IBehaviorActor actor, object context)
		{
			AIBehaviors ai = actor as AIBehaviors;
			ISourceEntityContextData entityData = context as ISourceEntityContextData;
			
			// The context must implement ISourceEntityContextData; otherwise the target is left
			// unchanged and an error naming the node and the context type is logged.
			if (entityData != null)
				ai.TargetEntity = entityData.GetSource<DestructableEntity>();
			else
				Debug.LogError(string.Format("[Node {0}] received context of type '{1}' but it does not implement the expected interface of type '{2}'", NodeID, context.GetType().ToString(), typeof(ISourceEntityContextData).ToString()));
		
			// The node continues into base.Enter whether or not the target was set.
			return base.Enter(actor, context);
		}
	}
}
