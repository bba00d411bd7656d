/*
 * Drives patrolling through a PatrolModule that holds the destination list. On its first start,
 * the list is built from the centres of the dungeon tile under the agent and its neighbouring
 * tiles. Start clears the actor's targets and hooks arrival and path failure. It moves only when
 * the module has more than one node. Each arrival advances to the module's next destination. Each
 * path failure swaps the current destination for a random wall-clipped point around the position
 * the agent had at Start.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Actions;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class PatrolAction : BaseMovementAction
    {

        PatrolModule patrolMod;
        Vector3 initialAgentPos;

        public PatrolAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            patrolMod = aiActor.Entity.GetModule<PatrolModule>();
        }

        public override void Start()
        {
            base.Start();

            // Saved as the centre for the replacement points used by HandlePathFailed.
            initialAgentPos = agent.GetFeetPosition();

            // Clears both target fields so that no chase or attack state carries over into the
            // patrol.
            aiActor.Entity.behavior.Target = null;
            aiActor.Entity.behavior.TargetEntity = null;

            // The module keeps its list across starts, so the tile chain is only built the first
            // time.
            if (!patrolMod.IsInitialized)
            {
                patrolMod.Initialize(GetNeighborDestinationChain(patrolMod.patrolNodeCount));
            }

            agent.ReachedTarget += OnTargetReached;
            agent.PathFailed += HandlePathFailed;

            // A single node or none gives no move, so the agent stays put. Arrival and failure
            // handlers stay hooked anyway.
            if(patrolMod.patrolNodeCount > 1)
            {
                agent.StartNewMove(patrolMod.CurrentDestination);
            }
        }

        /// <summary>
        /// Raycasts down up to 100 units from one unit above the agent's feet onto the Floor layer.
        /// It takes the DunGen.Tile from the grandparent of the floor collider's transform. The
        /// tile's bounds centre, flattened to y=0, is the first point in the chain. If no floor is
        /// hit, an error is logged and an empty array is returned.
        /// </summary>
        private Vector3[] GetNeighborDestinationChain(int chainLength)
        {
            List<Vector3> chain = new List<Vector3>();

            RaycastHit floorHit;

            if (Physics.Raycast(agent.GetFeetPosition() + Vector3.up, Vector3.down, out floorHit, 100, Layer.GetMask(Layer.Floor)))
            {
                Debug.Log(floorHit.collider.gameObject.name, floorHit.collider.gameObject);
                DunGen.Tile tile = floorHit.collider.gameObject.transform.parent.parent.GetComponent<DunGen.Tile>();

                chain.Add(new Vector3(tile.Placement.Bounds.center.x, 0, tile.Placement.Bounds.center.z));

                // Adds each adjacent tile's flattened centre unless an equal point is already in
                // the chain. The loop stops once the chain reaches chainLength or the neighbours
                // run out, so a tile with few neighbours gives a shorter chain.
                foreach (var adjTile in tile.GetAdjactedTiles())
                {
                    bool found = true;
                    foreach (var missionLocation in chain)
                    {
                        // Vector3 == compares within Unity's small tolerance, so tiles whose
                        // centres coincide on x and z count as duplicates.
                        if(missionLocation == new Vector3(adjTile.Placement.Bounds.center.x, 0, adjTile.Placement.Bounds.center.z))
                        {
                            found = false;
                        }
                    }
                        
                    if (found)
                    {
                        chain.Add(new Vector3(adjTile.Placement.Bounds.center.x, 0, adjTile.Placement.Bounds.center.z));
                        Debug.Log("Neighbor found! " + adjTile.Placement.Bounds.center, adjTile.gameObject);
                    }

                    if(chain.Count >= chainLength) { break; }
                }
            }else
            {
                Debug.LogError("No Floor?");
            }

            if (chain.Count <= 0)
            {
                Debug.LogError("patrol chain = 0");
            }

            return chain.ToArray();
        }

        protected override void OnExit()
        {
            agent.ReachedTarget -= OnTargetReached;
            agent.PathFailed -= HandlePathFailed;
            base.OnExit();
        }

        /// <summary>
        /// Replaces the current destination in the module rather than skipping it. The debug flag
        /// is passed as true, so the replacement ray is drawn.
        /// </summary>
        void HandlePathFailed()
        {
            patrolMod.ReplaceCurrentDestination(GetRandomDirDest(initialAgentPos, patrolMod.minDistance, patrolMod.maxDistance, true));
            agent.StartNewMove(patrolMod.CurrentDestination);
        }

        /// <summary>
        /// prevIndex is read before GetNewDestination so the log can show both the old and the new
        /// index.
        /// </summary>
        void OnTargetReached()
        {
            int prevIndex = patrolMod.CurrentDestinationIndex;
            // The new destination is written onto the agent's target position, and then a
            // parameterless StartNewMove is called.
            aiActor.Entity.agent.target.position = patrolMod.GetNewDestination();
            aiActor.Entity.agent.StartNewMove();

            ActionDebugger.Log(aiActor, aiActor,
                "'{0}' reached target node {1} in {2}. Updating target to {3}", aiActor.RichTextName,
                RichTextName, prevIndex, patrolMod.CurrentDestinationIndex);
        }

    }
}
