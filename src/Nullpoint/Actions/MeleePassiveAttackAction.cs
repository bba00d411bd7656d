/*
 * Supplies the melee strike rule for the PassiveAttackAction loop, which has already chosen and
 * focused a live target before PassiveAttack runs. A target within maximum range is struck when it
 * lies inside the weapon's attack angle. A target that is only within engagement range makes the
 * member walk toward it through a MoveAction.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Infantry passive attack behaviors for melee
    /// </summary>
    public class MeleePassiveAttackAction : PassiveAttackAction
    {
        public MeleePassiveAttackAction(CrewAgentBehaviors owner) : base(owner)
        {}

        protected override void PassiveAttack()
        {
            //melee units don't care about weapons, all kinds will swing at target
            //if an arm isn't available, the attack simply isn't executed
            if(_weaponModule.IsTargetWithinMaxRange(Owner.TargetEntity.Position))
            {
                // A target inside max range but outside the angle gets no attack this frame, and
                // the FocusTarget call in the base Update keeps turning the agent toward it.
                if(_agentMotor.WithinAngle(Owner.Target, _weaponModule.Weapon.Item.AttackAngle))
                {
                    _weaponModule.SimpleAttack(Owner.TargetEntity.Position);
                }
            }
            //if closest target is within engagement range but still not within max range
            else if(_weaponModule.IsTargetWithinEngagementRange(Owner.TargetEntity.Position))
            {
                // The target's current position goes into the motor target because
                // MoveAction.Start plans its path to _agentMotor.target.
                owner.Entity.agent.target.position = Owner.TargetEntity.Position.position;
                Override(new MoveAction(owner));
            }
        }
    }
}
