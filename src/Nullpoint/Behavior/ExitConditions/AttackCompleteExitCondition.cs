/*
 * An event-driven exit that fires when the entity's weapon module raises AttackComplete. Evaluate
 * always returns false, so this condition only exits through the event. The handler builds
 * movement context from the current target and passes it to ExitAction.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class AttackCompleteExitCondition : NpExitCondition
    {
        public AttackCompleteExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {
            
        }

        public override EvaluationType EvaluationType
        {
            get{ return EvaluationType.Event; }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return false;
        }

        /// <summary>
        /// The context is chosen in order. A CompoundEntity target gives full entity data.
        /// Otherwise a target transform gives its position with zero velocity. With neither, the
        /// context is null and an error is logged.
        /// </summary>
        void OnAttackComplete()
        {
            CompoundEntity e = ai.TargetEntity as CompoundEntity;
            if (e != null)
            {
                context = new ContextData.MovementContextData(e);
            }
            else if (ai.Target != null)
            {
                context = new ContextData.MovementContextData(ai.Target.position, Vector3.zero);
            }
            else
            {
                Debug.LogError(string.Format("{0} completed its attack but entity has no target, this may create context issues.", ai.Entity.name));
                context = null;
            }
            ai.ExitAction(this, context);
        }

        public override void Subscribe(BehaviorAction action)
        {
            // base.Subscribe must run first because it sets ai, which the weapon-module lookup
            // below reads.
            base.Subscribe(action);

            if (ai.Entity.weaponMod != null)
            {
                ai.Entity.weaponMod.AttackComplete += OnAttackComplete;
            }
            else
            {
                Debug.LogError(string.Format("{0} can't subscribe to weapon module because it doesn't exist.", ai.Entity.name));
            }
        }

        /// <summary>
        /// Without a weapon module there is no handler to remove. The same subscribe message is
        /// logged in that case too.
        /// </summary>
        public override void Unsubscribe(BehaviorAction action)
        {
            if (ai.Entity.weaponMod != null)
            {
                ai.Entity.weaponMod.AttackComplete -= OnAttackComplete;
            }
            else
            {
                Debug.LogError(string.Format("{0} can't subscribe to weapon module because it doesn't exist.", ai.Entity.name));
            }
        }
    }
}
