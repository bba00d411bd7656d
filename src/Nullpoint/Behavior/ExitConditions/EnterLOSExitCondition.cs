/*
 * Exits when the line-of-sight manager reports a newly seen entity that matches the aggro mask and
 * is a living DestructableEntity.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class EnterLOSExitCondition : NpExitCondition
    {
        [EnumFlags]
        Visibility aggroMask;


        public EnterLOSExitCondition(Visibility aggroMask, ExitConditionBehaviorNode owner) : base(owner)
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

        void OnLOSEnter(VisibleEntity entity)
        {
            // When the mask does not match, or the entity is not a DestructableEntity, enemy is
            // null.
            var enemy = entity.EvaluateMask(aggroMask) ? entity as DestructableEntity : null;
            // Context is replaced on every sighting, even one that does not lead to an exit.
            context = new EntityData(enemy);
            // The exit needs a health module that does not report death. Entities without a health
            // module never trigger it.
            if (enemy != null && enemy.healthMod != null && !enemy.healthMod.IsDead())
            {
                ai.ExitAction(this, context);
            }
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
            ai.Entity.los_Manager.GainedSight += OnLOSEnter;
        }

        public override void Unsubscribe(BehaviorAction action)
        {
            ai.Entity.los_Manager.GainedSight -= OnLOSEnter;
        }
    }
}
