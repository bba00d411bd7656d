/*
 * Exit-condition node that creates a fresh ReachedTargetExitCondition, owned by this node, each
 * time one is requested.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Reached Target")]
	public class ReachedTargetExitConditionNode : ExitConditionBehaviorNode {
		public override BehaviorExitCondition GetExitCondition() {
			return new ReachedTargetExitCondition( this );
		}
	}
}
