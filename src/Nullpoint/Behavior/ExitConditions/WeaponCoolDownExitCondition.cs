using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.ExitConditions 
{
	public class WeaponCoolDownExitCondition : NpExitCondition 
	{
		private WeaponModule weapon;
		private bool cooldown;
		
		public WeaponCoolDownExitCondition(bool cooldown, ExitConditionBehaviorNode owner) : base( owner )
		{
			this.cooldown = cooldown;
		}


		public override EvaluationType EvaluationType 
		{ 
			get { return EvaluationType.Update; }
		}


		public override bool Evaluate(BehaviorAction action)
		{
			return this.weapon.Weapon.IsReadyToFire() == cooldown;
		}


		public override void Subscribe (BehaviorAction action)
		{
			base.Subscribe (action);

			this.weapon = ai.Entity.weaponMod;
		}


		public override void Unsubscribe (BehaviorAction action)
		{

		}
	}
}
