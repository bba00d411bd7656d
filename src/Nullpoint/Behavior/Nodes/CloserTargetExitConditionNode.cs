/*
 * Exit-condition node that creates a CloserTargetExitCondition from its aggro mask and check
 * interval, logging a warning when the mask has no flags set.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[OutputsContextType(typeof(DestructableEntity))]
	[BehaviorNodeMenu("Exit Conditions/Closer Target")]
	public class CloserTargetExitConditionNode : ExitConditionBehaviorNode {

		[EnumFlags] 
		public Visibility aggroMask;

		/// <summary>
		/// Passed straight to the condition; defaults to 2.
		/// </summary>
		public float checkInterval = 2f;

		public override BehaviorExitCondition GetExitCondition() {
			// A zero mask still builds the condition; the only effect is the warning.
			if ( (int)this.aggroMask == 0 ) {
				Debug.LogWarning( string.Format( "aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", this.name, this.NodeID ) );
			}

			return new RENNOTIA.Nullpoint.Behavior.ExitConditions.CloserTargetExitCondition( this.aggroMask, this.checkInterval, this );
		}
	}
}
