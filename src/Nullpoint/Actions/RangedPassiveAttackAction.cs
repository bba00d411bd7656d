/*
 * Supplies the ranged firing rule for PassiveAttackAction. A target held from the previous frame
 * is tested against the weapon's maximum range, while a newly chosen target must first be inside
 * engagement range. Either way, a shot needs the target within the attack angle and a clear
 * line-of-sight raycast to its targeting position. Each outcome writes a status into internalState
 * for ToString.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Infantry passive attack behaviors for anything that has a distance
    /// </summary>
	public class RangedPassiveAttackAction : PassiveAttackAction
    {
        public RangedPassiveAttackAction(CrewAgentBehaviors owner) : base(owner)
		{}

		protected override void PassiveAttack()
		{
			// For the same target as last frame, the max-range test is used instead of the
			// engagement-range test.
			if (prevTarget == Owner.TargetEntity)
			{
				if (_weaponModule.IsInMaxRange(Owner.TargetEntity.Position))
				{
					if (_agentMotor.WithinAngle(Owner.TargetEntity.Position, _weaponModule.Weapon.Item.AttackAngle))
					{
						// The raycast aims at TargetingPosition rather than Position, the same
						// point that SimpleAttack is given.
						if (_weaponModule.DoLineOfSightRaycast(Owner.TargetEntity.TargetingPosition.position))
						{
							_weaponModule.SimpleAttack(Owner.TargetEntity.TargetingPosition);
                            internalState = "Attacking";
						}
                        else
                        {
                            internalState = "LOS Blocked";
                        }
					}
                    else
                    {
                        internalState = "Out of Angle";
                    }
				}
                else
                {
                    internalState = "Out of Max Range";
                }
			}
			else if (_weaponModule.IsTargetWithinEngagementRange(Owner.TargetEntity.Position)) //Prioritize checking for hits that we would've had previously
			{
				// The angle test here uses Owner.Target, which GetClosest set to this entity's
				// Position.
				if (_agentMotor.WithinAngle(Owner.Target, _weaponModule.Weapon.Item.AttackAngle))
				{
					if (_weaponModule.DoLineOfSightRaycast(Owner.TargetEntity.TargetingPosition.position))
					{
						_weaponModule.SimpleAttack(Owner.TargetEntity.TargetingPosition);
                        internalState = "Attacking";
					}
                    else
                    {
                        internalState = "LOS Blocked";
                    }
				}
                else
                {
                    internalState = "Outside Angle";
                }
			}
            else
            {
                internalState = "Out of Engagement Range";
            }
		}
	}
}
