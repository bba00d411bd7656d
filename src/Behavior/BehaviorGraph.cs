/*
 * Prepares a behaviour graph for use: it gathers every node, records the entry as a BehaviorNode,
 * gives each BehaviorNode an array of its children as BehaviorNodes (one per output), and lets
 * nodes that implement the collect interfaces build their own exit-condition, evaluation and jump
 * lists. Initialize runs this collection once and then tells every node the graph has started.
 * Because of that order, nodes already have filled child arrays when OnGraphStarted runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic; 
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Behavior
{
    public class BehaviorGraph : VignetteGraph
    {
        /// <summary>
        /// Serialized, so the entry survives between loads; CollectAllNodes overwrites it, and it
        /// becomes null when Entry is not a BehaviorNode.
        /// </summary>
        [SerializeField]
        private BehaviorNode _entry; 

        /// <summary>
        /// Not serialized, so a freshly loaded graph always starts uninitialized and Initialize
        /// runs again for it.
        /// </summary>
        [NonSerialized]
        protected bool initialized;
        public bool Initialized 
        { get { return initialized; } } 

        public virtual void Initialize()
        {
            // Ensure the graph is only initialized once
            if (initialized) { return; }
            initialized = true;
            
            // Must come before the OnGraphStarted loop, since that loop walks allNodes and the
            // nodes rely on the child arrays built here.
            CollectAllNodes();
            
            for (int i = 0; i < allNodes.Count; i++)
            {
                allNodes[i].OnGraphStarted(this);
            }    
        }
          
        public BehaviorNode GetEntry()
        {
            return _entry;
        }
        
        public override void CollectAllNodes()
        {
            base.CollectAllNodes();
            
            _entry = Entry as BehaviorNode;

            for (int i = 0; i < allNodes.Count; i++)
            {
                // One slot per output, null where the child is missing or not a BehaviorNode, so
                // indexes match the outputs: Children [A, null, B] stays [A, null, B].
                List<BehaviorNode> children = new System.Collections.Generic.List<BehaviorNode>(); 
                for (int j = 0; j < allNodes[i].Children.Length; j++)
                {
                    BehaviorNode child = allNodes[i].Children[j] as BehaviorNode;
                    children.Add(child);
                } 

                BehaviorNode node = allNodes[i] as BehaviorNode;
                if (node != null)
                {
                    node.BehaviorNodeChildren = children.ToArray(); 

                    // Runs only after BehaviorNodeChildren is set for this node, and always in the
                    // order exit condition, evaluation, jump.
                    ICollectExitConditionNodes exitNodesInterface = node as ICollectExitConditionNodes;
                    if (exitNodesInterface != null)
                    {
                        exitNodesInterface.CollectExitConditionNodes();
                    }

                    ICollectEvaluationNodes evalNodesInterface = node as ICollectEvaluationNodes;
                    if (evalNodesInterface != null)
                    {
                        evalNodesInterface.CollectEvaluationNodes();
                    }

                    ICollectJumpNodes jumpNodesInterface = node as ICollectJumpNodes;
                    if (jumpNodesInterface != null)
                    {
                        jumpNodesInterface.CollectJumpNodes();
                    }
                }
            }   
        } 
    }
}
