/*
 * Polled each update. It is true once the current target entity has a health module that reports
 * death. A null target or a missing health module gives false.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TargetDiedExitCondition : NpExitCondition
    {
        public TargetDiedExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {
            
        }

        public override EvaluationType EvaluationType
        {
            get { return EvaluationType.Update; }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return ai.TargetEntity != null && ai.TargetEntity.healthMod != null && ai.TargetEntity.healthMod.IsDead();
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
