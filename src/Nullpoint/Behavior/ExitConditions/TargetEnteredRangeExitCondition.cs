/*
 * Polled each update. It is true when the target is within the weapon module's max range. Without
 * a target or a weapon module it returns false.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TargetEnteredRangeExitCondition : NpExitCondition
    {

        bool useWeaponRange;
        float distance;

        public TargetEnteredRangeExitCondition(bool useWeaponRange, float distance,
                                               ExitConditionBehaviorNode owner) : base(owner)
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
            if (ai.TargetEntity == null)
            {
                return false;
            }

            if (ai.Entity.weaponMod == null)
            {
                return false;
            }

            // With useWeaponRange, the weapon's own max range is used. Otherwise the fixed
            // distance argument passed to the constructor is used in its place.
            if (useWeaponRange)
            {
                return ai.Entity.weaponMod.IsInMaxRange(ai.TargetEntity.Position);
            }else
            {
                return ai.Entity.weaponMod.IsInMaxRange(ai.TargetEntity.Position, distance);
            }
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
        }

        public override void Unsubscribe(BehaviorAction action)
        {
        }
    }
}
