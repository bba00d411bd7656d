/*
 * Exit-condition node that creates a TargetOutOfRangeExitCondition. With useWeapon true, the
 * default, the weapon's own range is used and distance is ignored.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Target Out Of Range")]
	public class TargetOutOfRangeExitConditionNode : ExitConditionBehaviorNode {
		public float distance;
		public bool useWeapon = true;

		public override BehaviorExitCondition GetExitCondition() {
			return new RENNOTIA.Nullpoint.Behavior.ExitConditions.TargetOutOfRangeExitCondition( this.useWeapon, this.distance, this );
		}
	}
}
