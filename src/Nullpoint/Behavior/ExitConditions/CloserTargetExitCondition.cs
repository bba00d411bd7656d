/*
 * Polled each update. Every checkInterval seconds it asks the line-of-sight manager for the
 * closest DestructableEntity that matches the aggro mask, measured from the agent's feet. It exits
 * with that entity as context when the entity is not the current target. The manager is read in
 * Subscribe, so Evaluate depends on Subscribe having run first.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class CloserTargetExitCondition : NpExitCondition
    {
        LoSManager los;

        Visibility aggroMask = Visibility.Crew;

        float checkInterval;
        float t;

        public CloserTargetExitCondition(Visibility aggroMask, float checkInterval, ExitConditionBehaviorNode owner) : base(owner)
        {
            this.aggroMask = aggroMask;
            this.checkInterval = checkInterval;
        }

        public override EvaluationType EvaluationType
        {
            get { return EvaluationType.Update; }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            // Example: with a checkInterval of 0.5 at 60 frames per second, the check passes after
            // about 30 frames. t is then set to 0, not reduced by the interval, so any overshoot
            // is dropped.
            t += Time.deltaTime;

            if(t >= checkInterval)
            {
                t = 0;
                DestructableEntity closest = los.GetClosest<DestructableEntity>(aggroMask, ai.Entity.agent.GetFeetPosition());
                // A null result or the current target itself gives false, so the condition only
                // fires on a change of target.
                if (closest != null && closest != ai.TargetEntity)
                {
                    context = new EntityData(closest);
                    return true;
                }
            }

            return false;
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
            los = ai.Entity.los_Manager;
        }

        public override void Unsubscribe(BehaviorAction action)
        {
        }
    }
}
