/*
 * Exit-condition node that creates a TargetEnteredRangeExitCondition from its weapon flag and
 * distance; useWeapon defaults to true.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Target Entered Range")]
	public class TargetEnteredRangeExitConditionNode : ExitConditionBehaviorNode {
		public float distance;
		public bool useWeapon = true;

		public override BehaviorExitCondition GetExitCondition() {
			return new TargetEnteredRangeExitCondition( this.useWeapon, this.distance, this );
		}
	}
}
