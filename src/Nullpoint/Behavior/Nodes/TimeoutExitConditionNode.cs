/*
 * Exit-condition node that creates a TimeoutExitCondition with an exit time drawn at random
 * between minExitTime and maxExitTime.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Timeout")]
	public class TimeoutExitConditionNode : ExitConditionBehaviorNode {
		public float minExitTime;
		public float maxExitTime;

		public override BehaviorExitCondition GetExitCondition() {
			// Random.value lies in [0, 1], so min 2 and max 6 with a draw of 0.25 give 3. Each
			// call draws anew.
			float exitTime = Mathf.Lerp( this.minExitTime, this.maxExitTime, Random.value );

			return new TimeoutExitCondition( exitTime, this );
		}
	}
}
