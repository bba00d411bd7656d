/*
 * Wanders without end by chaining random moves: start, every arrival and every path failure each
 * call DoMove. The handlers are hooked in Start and removed in OnExit.
 */
using UnityEngine;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class WanderAction : BaseMovementAction
    {
        /// <summary>
        /// Defaults of 3 and 10. The constructor always overwrites both with its arguments.
        /// </summary>
        float minDistance = 3.0f;
        float maxDistance = 10.0f;

        public WanderAction(AIBehaviors actor, float minDistance, float maxDistance, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions
        , ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            this.minDistance = minDistance;
            this.maxDistance = maxDistance;
        }

        public override void Start()
        {
            base.Start();
            agent.ReachedTarget += ReachedTarget;
            agent.PathFailed += PathFailed;

            DoMove();
        }

        /// <summary>
        /// Retrying on failure means a failing path leads straight into a fresh random pick rather
        /// than ending the action.
        /// </summary>
        void PathFailed()
        {
            DoMove();
        }

        void ReachedTarget()
        {
            DoMove();
        }

        /// <summary>
        /// Each move is picked around the agent's current feet position, not around a fixed home.
        /// The destination is staged on the agent first, and then the parameterless StartNewMove
        /// starts the move.
        /// </summary>
        void DoMove()
        {
            Vector3 dest = GetRandomDirDest(agent.GetFeetPosition(), minDistance, maxDistance, true);
            agent.StagePossibleMove(dest);
            ActionDebugger.Log(aiActor, aiActor, "'{0}' in {1} requesting a new move to {2}", aiActor.RichTextName, RichTextName, dest.ToString());
            agent.StartNewMove();
        }

        public override void Cancel()
        {
            ActionDebugger.Log(aiActor, aiActor, "'{0}' '{1}' Canceled!", aiActor.RichTextName, RichTextName);
            base.Cancel();
        }

        protected override void OnExit()
        {
            agent.ReachedTarget -= ReachedTarget;
            agent.PathFailed -= PathFailed;
            base.OnExit();
        }
        
    }
}
