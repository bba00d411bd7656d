/*
 * Exit-condition node that builds a ReceivedDamageExitCondition from its aggro mask, which
 * defaults to Crew. It logs a warning when the mask has been cleared to no flags.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Received Damage")]
	public class ReceivedDamageExitConditionNode : ExitConditionBehaviorNode {
		[EnumFlags]
		public Visibility aggroMask = Visibility.Crew;

		public override BehaviorExitCondition GetExitCondition() {
			// The condition is still created when the mask is zero.
			if ( (int)this.aggroMask == 0  ) {
				Debug.LogWarning( string.Format( "aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", this.name, this.NodeID ) );
			}

			return new RENNOTIA.Nullpoint.Behavior.ExitConditions.ReceivedDamageExitCondition( this.aggroMask, this );
		}
	}
}
