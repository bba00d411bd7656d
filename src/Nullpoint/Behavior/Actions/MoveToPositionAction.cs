/*
 * Moves the agent along a path and cancels the action if pathing fails. Start passes no
 * destination to StartNewMove. The PathFailed handler is removed before the base exit runs.
 */
using UnityEngine;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class MoveToPositionAction : BaseMovementAction
    {
        Vector3 position;

        public MoveToPositionAction(AIBehaviors actor, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {

        }

        public override void Start()
        {
            base.Start();
            agent.PathFailed += Cancel;
            agent.StartNewMove();
        }

        protected override void OnExit()
        {
            // Unsubscribing here keeps a later path failure on the shared agent from calling
            // Cancel on this action after it has exited.
            agent.PathFailed -= Cancel;
            base.OnExit();
        }
    }
}
