/*
 * Makes the actor follow its target entity by re-pathing to the target's latest position. The
 * constructor points the actor's Target at the entity's transform and takes a snapshot of its
 * position. Start hooks ReachedTarget so each arrival triggers another move, and hooks PathFailed
 * to cancel the action. While it runs, OnUpdate refreshes the last known position every frame but
 * issues a new move at most once per interval. Both handlers are removed in OnExit.
 */
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class ChaseTargetAction : BaseMovementAction
    {

        MovableAgent motor;
        /// <summary>
        /// prevTargetPosition holds the position from the previous update, not from the previous
        /// move, so a move is only issued when the target moved during the last frame.
        /// </summary>
        Vector3 prevTargetPosition;
        Vector3 targetLastKnownPosition;

        float nextTime;
        /// <summary>
        /// The re-path throttle is in seconds of Time.time. nextTime starts at 0, so the first
        /// OnUpdate check passes at once.
        /// </summary>
        float interval = 1.5f;

        public ChaseTargetAction(AIBehaviors actor, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            motor = aiActor.Entity.agent;
            aiActor.Target = aiActor.TargetEntity.Position;
            targetLastKnownPosition = aiActor.TargetEntity.Position.position;
            prevTargetPosition = targetLastKnownPosition;
        }

        public override void Start()
        {
            base.Start();

            if (ActionDebugger.IsTracked(aiActor))
            {
                Debug.DrawLine(aiActor.transform.position, targetLastKnownPosition, Color.yellow, 3.0f);
            }

            motor.ReachedTarget += ContinueToChase;
            motor.PathFailed += Cancel;

            ContinueToChase();
        }

        /// <summary>
        /// Issues a move to the last known position only when no move request is already pending,
        /// so repeated arrivals or calls never stack requests.
        /// </summary>
        protected virtual void ContinueToChase()
        {
            if (!motor.MoveRequestPending)
            {
                motor.StartNewMove(targetLastKnownPosition);
            }
        }

        protected override void OnExit()
        {
            base.OnExit();

            motor.ReachedTarget -= ContinueToChase;
            motor.PathFailed -= Cancel;
        }

        public override void Complete()
        {
            base.Complete();
        }

        public override void Override(RENNOTIA.Behavior.BehaviorAction action)
        {
            base.Override(action);
        }

        public override void Cancel()
        {
            base.Cancel();
            motor.CancelAStarMove();
        }

        /// <summary>
        /// Each frame shifts the positions along: prev takes the old snapshot and last takes the
        /// live position. Example: with interval 1.5 and a check at t=2.0, the next check is at
        /// t=3.5. At that check a move starts only if the agent is not already facing the target
        /// within the weapon's attack angle, no request is pending, and the target moved since the
        /// previous frame.
        /// </summary>
        protected override void OnUpdate()
        {
            if (aiActor.Target != null)
            {
                prevTargetPosition = targetLastKnownPosition;
                targetLastKnownPosition = aiActor.Target.position;

                if (Time.time >= nextTime)
                {
                    nextTime = Time.time + interval;
                    if (!motor.WithinAngle(aiActor.Target, aiActor.Entity.weaponMod.Weapon.Item.AttackAngle) && !motor.MoveRequestPending
                     && targetLastKnownPosition != prevTargetPosition)
                    {
                        motor.StartNewMove(targetLastKnownPosition);
                    }
                }
            }
        }
    }
}
