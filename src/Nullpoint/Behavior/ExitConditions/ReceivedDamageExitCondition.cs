/*
 * Exits when the health module reports damage from a source whose entity matches the aggro mask.
 * Evaluate always returns false.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class ReceivedDamageExitCondition : NpExitCondition
    {
        [EnumFlags]
        Visibility aggroMask;
        

        public ReceivedDamageExitCondition(Visibility aggroMask, ExitConditionBehaviorNode owner) : base(owner)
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

        void OnDamageReceived(DamageData data)
        {
            // The damage data becomes the context even when the source is filtered out.
            context = data;
            // data.source and its Entity are dereferenced without a check.
            if (data.source.Entity.EvaluateMask(aggroMask))
            {
                ai.ExitAction(this, context);
            }
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
            ai.Entity.healthMod.DamagedEvent += OnDamageReceived;
        }

        public override void Unsubscribe(BehaviorAction action)
        {
            ai.Entity.healthMod.DamagedEvent -= OnDamageReceived;
        }
    }
}
