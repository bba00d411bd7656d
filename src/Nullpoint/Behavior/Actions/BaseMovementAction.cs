/*
 * Shared base for movement actions: it holds the entity's movement agent, cancels pathing on
 * Cancel, and returns the agent to its idle move state on exit. It also offers two ways to pick a
 * random destination around a point. GetRandomDestination retries until a downward ray finds
 * ground. GetRandomDirDest clips a single random ray against walls.
 */
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public abstract class BaseMovementAction : NpAction
    {

        protected MovableAgent agent;

        public BaseMovementAction(AIBehaviors actor, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            agent = aiActor.Entity.agent;
        }

        /// <summary>
        /// The A* move is cancelled before base.Cancel so the agent stops following the path as the
        /// action ends.
        /// </summary>
        public override void Cancel()
        {
            agent.CancelAStarMove();
            base.Cancel();
        }

        /// <summary>
        /// Runs for every subclass exit and puts the agent back in its idle move state, so no
        /// movement state outlives the action.
        /// </summary>
        protected override void OnExit()
        {
            aiActor.Entity.agent.IdleMoveState();
            base.OnExit();
        }

        /// <summary>
        /// Samples a point between minDist and maxDist from sourcePos in a random flat direction
        /// and keeps it only if a ray cast straight down from one unit above it hits anything.
        /// After 25 tries it gives up and returns the last candidate, even if no ground was found
        /// below it.
        /// </summary>
        protected Vector3 GetRandomDestination(Vector3 sourcePos, float minDist, float maxDist, bool debugVisualize = false)
        {
            Vector3 dir = Vector3.zero;
            Vector3 dest = Vector3.zero;
            float dist = maxDist;
            bool hit = false;
            int infLoopCount = 0;

            while (!hit)
            {
                infLoopCount++;
                if (infLoopCount > 25) { break; }

                // Example: with minDist 3 and maxDist 10, a roll of 6 in direction (1,0,0) from
                // (0,0,0) gives the candidate point (6,0,0).
                dist = Random.Range(minDist, maxDist);
                dir = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
                dest = sourcePos + (dir.normalized * dist);

                Vector3 rayStart = dest + Vector3.up;
                Vector3 rayDir = Vector3.down * 10f;

                // The cast distance is unbounded, so any collider anywhere below the point counts
                // as ground. The ten-unit rayDir length only affects the debug ray that is drawn.
                hit = Physics.Raycast(rayStart, rayDir, float.PositiveInfinity);

                if (debugVisualize)
                {
                    Debug.DrawRay(rayStart, rayDir, hit ? Color.green : Color.red, 10.0f);
                }
            }

            return dest;
        }

        /// <summary>
        /// Casts one ray from a point one unit above sourcePos, in a random flat direction and for
        /// a random length, against the Wall and Default layers. With no hit, it returns the
        /// full-length end point. The result keeps the raised height of one unit above the source.
        /// </summary>
        protected Vector3 GetRandomDirDest(Vector3 sourcePos, float minDist, float maxDist, bool debugVisualize = false)
        {
            Vector3 dir = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized;
            float dist = Random.Range(minDist, maxDist);
            RaycastHit hitInfo;

            Vector3 yOffsetSourcePos = sourcePos + Vector3.up;
            Vector3 dest = Vector3.zero;

            bool hit = Physics.Raycast(yOffsetSourcePos, dir, out hitInfo, dist, Layer.GetMask(Layer.Wall, Layer.Default));
            if (hit)
            {
                // Example: source (0,0,0), direction (1,0,0), wall hit at (5,1,0). The offset
                // (5,0,0) scaled by 0.9 is (4.5,0,0), so dest is (4.5,1,0), short of the wall
                // rather than on it.
                Vector3 raycastDir = hitInfo.point - yOffsetSourcePos;
                raycastDir *= 0.9f; //10% off raycast endpoint.
                dest = yOffsetSourcePos + raycastDir;

            }else
            {
                dest = yOffsetSourcePos + (dir * dist);
            }

            if (debugVisualize)
            {
                Debug.DrawLine(yOffsetSourcePos, dest, hit ? Color.green : Color.red, 10.0f);
            }

            return dest;
        }

    }
}
