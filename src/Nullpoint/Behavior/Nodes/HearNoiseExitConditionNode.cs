/*
 * Exit-condition node that builds a HearNoiseExitCondition from its Hearable aggro mask, logging a
 * warning when the mask has no flags.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;
using RENNOTIA.Nullpoint.Hearing;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Hear Noise")]
	public class HearNoiseExitConditionNode : ExitConditionBehaviorNode {
		[EnumFlags]
		public Hearable aggroMask;

		public override BehaviorExitCondition GetExitCondition() {

			// A zero mask is let through; the warning is its only effect.
			if ( (int)this.aggroMask == 0  ) {
				Debug.LogWarning( string.Format( "aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", this.name, this.NodeID ) );
			}

			return new HearNoiseExitCondition( this.aggroMask, this );
		}
	}
}
