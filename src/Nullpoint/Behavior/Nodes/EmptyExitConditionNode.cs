/*
 * Exit-condition node that creates a fresh EmptyExitCondition, owned by this node, each time one
 * is requested.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Empty Exit")]
	public class EmptyExitConditionNode : ExitConditionBehaviorNode {

		public override BehaviorExitCondition GetExitCondition() {
			return new RENNOTIA.Nullpoint.Behavior.ExitConditions.EmptyExitCondition( this );
		}
	}
}
