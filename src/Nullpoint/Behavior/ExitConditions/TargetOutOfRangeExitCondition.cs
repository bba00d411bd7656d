/*
 * Per-frame exit condition that reports true once the AI's target is out of range, measured
 * through the AI entity's weapon module. When useWeaponRange is set, the weapon's own max range is
 * used. Otherwise the configured distance is passed in.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
	public class TargetOutOfRangeExitCondition : NpExitCondition 
	{
		private bool useWeaponRange = false;
		private float distance = 0;

		public TargetOutOfRangeExitCondition(bool useWeaponRange, float distance, ExitConditionBehaviorNode owner) : base( owner )
		{
			this.useWeaponRange = useWeaponRange;
			this.distance = distance;
		}


		public override EvaluationType EvaluationType 
		{ 
			get { return EvaluationType.Update; }
		}


		public override bool Evaluate(BehaviorAction action)
		{
			// With no target or no weapon module, the condition stays false rather than throwing.
			if ( ai.TargetEntity == null ) 
				return false;

			if ( ai.Entity.weaponMod == null ) 
				return false;

			if ( this.useWeaponRange ) 
				return !ai.Entity.weaponMod.IsInMaxRange( ai.TargetEntity.Position );
			else 
				return !ai.Entity.weaponMod.IsInMaxRange( ai.TargetEntity.Position, this.distance );
		}


		public override void Subscribe (BehaviorAction action)
		{
			base.Subscribe (action);
		}


		public override void Unsubscribe (BehaviorAction action)
		{

		}
	}
}
