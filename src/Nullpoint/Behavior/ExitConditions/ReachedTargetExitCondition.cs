/*
 * Exits with the actor's Target transform as context whenever the movement agent raises
 * ReachedTarget. Evaluate always returns false.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class ReachedTargetExitCondition : NpExitCondition
    {
        public ReachedTargetExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {

        }

        public override EvaluationType EvaluationType
        {
            get
            {
                return EvaluationType.Event;
            }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return false;
        }

        void OnTargetReached()
        {
            // The context is the Target transform itself, so later readers see its position at
            // that time, not at the arrival.
            context = ai.Target;
            ai.ExitAction(this, context);
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
            ai.Entity.agent.ReachedTarget += OnTargetReached;
        }

        public override void Unsubscribe(BehaviorAction action)
        {
            ai.Entity.agent.ReachedTarget -= OnTargetReached;
        }
    }
}
