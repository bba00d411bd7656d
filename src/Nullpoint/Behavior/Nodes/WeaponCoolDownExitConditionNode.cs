/*
 * Exit-condition node that creates a WeaponCoolDownExitCondition, which exits once the weapon's
 * ready-to-fire state equals the isReadyToFire flag.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Exit Conditions/Weapon Cooldown")]
	public class WeaponCoolDownExitConditionNode : ExitConditionBehaviorNode {
		public bool isReadyToFire;

		public override BehaviorExitCondition GetExitCondition() {
			return new WeaponCoolDownExitCondition( this.isReadyToFire, this );
		}
	}
}
