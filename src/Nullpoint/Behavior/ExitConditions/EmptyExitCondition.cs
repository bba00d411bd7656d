/*
 * An exit condition that never fires by itself. It is event-driven, but it hooks no event, and
 * Evaluate returns false. Its inherited Subscribe only sets the actor and logs.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class EmptyExitCondition : NpExitCondition
    {
        public EmptyExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {

        }

        public override EvaluationType EvaluationType
        {
            get { return EvaluationType.Event; }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return false;
        }

        public override void Unsubscribe(BehaviorAction action)
        {
        }
    }
}
