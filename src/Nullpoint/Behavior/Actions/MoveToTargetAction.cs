/*
 * Moves once to where the target entity was when the action started.
 */
using UnityEngine;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class MoveToTargetAction : BaseMovementAction
    {
        public MoveToTargetAction(AIBehaviors actor, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            // Points the actor's Target at the target entity's transform. Start then reads only
            // its position at that moment and does not re-path afterwards.
            aiActor.Target = aiActor.TargetEntity.Position;
        }

        public override void Start()
        {
            base.Start();
            agent.StartNewMove(aiActor.Target.position);
        }
    }
}
