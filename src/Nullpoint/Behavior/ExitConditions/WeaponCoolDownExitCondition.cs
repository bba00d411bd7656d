/*
 * Per-frame exit condition that exits when the weapon's ready-to-fire state matches the configured
 * flag. It can wait either until the weapon is ready or until it is not.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.ExitConditions 
{
	public class WeaponCoolDownExitCondition : NpExitCondition 
	{
		private WeaponModule weapon;
		private bool isReadyToFire;
		
		public WeaponCoolDownExitCondition(bool isReadyToFire, ExitConditionBehaviorNode owner) : base( owner )
		{
			this.isReadyToFire = isReadyToFire;
		}


		public override EvaluationType EvaluationType 
		{ 
			get { return EvaluationType.Update; }
		}


		public override bool Evaluate(BehaviorAction action)
		{
			return this.weapon.Weapon.IsReadyToFire() == isReadyToFire;
		}


		public override void Subscribe (BehaviorAction action)
		{
			base.Subscribe (action);

			// The weapon module is captured here, so Subscribe must run before any Evaluate.
			this.weapon = ai.Entity.weaponMod;
		}


		public override void Unsubscribe (BehaviorAction action)
		{

		}
	}
}
