/*
 * Modifier node that pushes each configured animator parameter onto the AI entity's animator in
 * list order. It then continues through the base modifier node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.Nodes.Data;



namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	public class SetAnimationParameterNode : ModifierBehaviorNode
	{
		public List<AnimatorParameter> parameters;

		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			var ai = (AIBehaviors)actor;
			var animator = ai.Entity.animationMod.AgentAnimator;

			// For value parameters that share a name, the later entry's push is the one that
			// stands.
			for (int i = 0; i < this.parameters.Count; i++)
				this.parameters[ i ].PushParameter(animator);

			return base.Enter(actor, context);
		}
	}
}
