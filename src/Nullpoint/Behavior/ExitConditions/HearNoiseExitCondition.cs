/*
 * An event-driven exit for sounds. The entity's hearing module calls OnHearSound for each hearable
 * event, and the condition exits with that event as context when the event matches the aggro mask.
 * Evaluate always returns false. With no hearing module, subscribing and unsubscribing only log an
 * error.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Hearing;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class HearNoiseExitCondition : NpExitCondition
    {

        [EnumFlags]
        Hearable aggroMask;

        public HearNoiseExitCondition(Hearable aggroMask, ExitConditionBehaviorNode owner) : base(owner)
        {
            this.aggroMask = aggroMask;
        }

        public override EvaluationType EvaluationType
        {
            get { return EvaluationType.Event; }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return false;
        }

        void OnHearSound(HearableEvent hEvent)
        {
            // Context is overwritten by every heard event, including events that are filtered out
            // below.
            context = hEvent;
            if (hEvent.EvaluateMask(aggroMask))
            {
                ai.ExitAction(this, context);
            }
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);

            if(ai.Entity.hearingMod != null)
            {
                ai.Entity.hearingMod.RegisterForHearableEvents(OnHearSound);
            }
            else
            {
                Debug.LogError(string.Format("{0} can't subscribe to hearing module because it doesn't exist.", ai.Entity.name));
            }
        }

        /// <summary>
        /// Unregisters the same handler that Subscribe registered. With no hearing module, the
        /// subscribe message is logged here as well.
        /// </summary>
        public override void Unsubscribe(BehaviorAction action)
        {
            if (ai.Entity.hearingMod != null)
            {
                ai.Entity.hearingMod.UnregisterForHearableEvents(OnHearSound);
            }
            else
            {
                Debug.LogError(string.Format("{0} can't subscribe to hearing module because it doesn't exist.", ai.Entity.name));
            }
        }
    }
}
