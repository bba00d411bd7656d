/*
 * Exit-condition node that creates a TargetExitedLOSExitCondition. Its attribute declares
 * MovementContextData as its context type, which is the type that condition builds for its exit.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ContextData;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[OutputsContextType(typeof(MovementContextData))]
	[BehaviorNodeMenu("Exit Conditions/Target Exit LOS")]
	public class TargetExitedLOSExitConditionNode : ExitConditionBehaviorNode {
		public override BehaviorExitCondition GetExitCondition() {
			return new RENNOTIA.Nullpoint.Behavior.ExitConditions.TargetExitedLOSExitCondition( this );
		}
	}
}
