/*
 * Graph node that creates a fresh AttackCompleteExitCondition, owned by this node, each time one
 * is requested.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Attack Complete")]
	public class AttackCompleteExitConditionNode : ExitConditionBehaviorNode {
		public override BehaviorExitCondition GetExitCondition() {
			return new AttackCompleteExitCondition( this );
		}
	}
}
