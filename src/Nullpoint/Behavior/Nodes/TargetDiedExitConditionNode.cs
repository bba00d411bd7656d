/*
 * Exit-condition node that creates a fresh TargetDiedExitCondition, owned by this node, each time
 * one is requested.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Target Died")]
	public class TargetDiedExitConditionNode : ExitConditionBehaviorNode {

		public override BehaviorExitCondition GetExitCondition() {
			return new TargetDiedExitCondition( this );
		}
	}
}
