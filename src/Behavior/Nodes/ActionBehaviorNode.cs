/*
 * Base for nodes that carry out an action and can be left along a variable number of outputs.
 * During graph collection each action node gathers the exit-condition, evaluation and jump nodes
 * linked to it, using one path binding per kind. GatherExitConditions flattens these into the
 * conditions that can end the action for a given actor. Exit-condition nodes count directly, while
 * evaluation and jump nodes contribute whatever exit-condition nodes they resolve to. When one of
 * those conditions fires, Exit hands control to the node that owns it.
 */
using System;
using UnityEngine;
using System.Collections.Generic; 
using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior.Nodes
{
    [System.Serializable]
    public abstract class ActionBehaviorNode : BehaviorNode, ICollectEvaluationNodes, ICollectExitConditionNodes, ICollectJumpNodes
    {
        /// <summary>
        /// Filled by CollectExitConditionNodes. GatherExitConditions reads all three arrays and
        /// expects the collect methods to have run, so that none of them is null.
        /// </summary>
        [SerializeField] protected ExitConditionBehaviorNode[] childExitConditionNodes;
        [SerializeField] protected ExitConditionNodePathBinding exitConditionPathBinding;
        [SerializeField] protected EvaluationBehaviorNode[] childEvaluationNodes;
        [SerializeField] protected EvaluationNodePathBinding evaluationPathBinding;
        [SerializeField] protected BehaviorJumpNode[] childJumpNodes;
        [SerializeField] protected JumpNodePathBinding jumpPathBinding; 
        
        /// <summary>
        /// The output count is variable, unlike the single fixed output of exit-condition and
        /// modifier nodes.
        /// </summary>
        public override OutputRule OutputRule
        { 
            get { return OutputRule.Variable(); } 
        }

        public void CollectEvaluationNodes()
        {
            childEvaluationNodes = this.CollectNodesOfType<EvaluationBehaviorNode>
                (evaluationPathBinding, typeof(ActionBehaviorNode));
        }

        public void CollectExitConditionNodes()
        {
            childExitConditionNodes = this.CollectNodesOfType<ExitConditionBehaviorNode>
                (exitConditionPathBinding, typeof(ActionBehaviorNode));
        }

        public void CollectJumpNodes()
        {
            childJumpNodes = this.CollectNodesOfType<BehaviorJumpNode>
                (jumpPathBinding, typeof(ActionBehaviorNode));
        }

        /// <summary>
        /// Iterates through all of the child Exit Condition nodes, collecting the ExitCondition in each node.
        /// </summary>
        /// <returns>Array of all Exit Conditions</returns>
        public BehaviorExitCondition[] GatherExitConditions(IBehaviorActor actor)
        {
            // Exit-condition nodes linked directly are kept as they are; null slots are skipped.
            List<ExitConditionBehaviorNode> exitConditionNodes = new List<ExitConditionBehaviorNode>();
            
            for (int i = 0; i < childExitConditionNodes.Length; i++)
            {
                if (childExitConditionNodes[i] != null)
                { 
                    exitConditionNodes.Add(childExitConditionNodes[i]);
                }
            }

            for (int i = 0; i < childEvaluationNodes.Length; i++)
            {
                if (childEvaluationNodes[i] != null)
                {
                    // An evaluation node adds only the exit-condition nodes on the branch its
                    // Evaluate picks for this actor, so the result can change from call to call.
                    exitConditionNodes.AddRange(childEvaluationNodes[i].GetExitConditionNodes(actor));
                }
            }

            for (int i = 0; i < childJumpNodes.Length; i++)
            {
                if (childJumpNodes[i] != null)
                {
                    // A jump node is followed through its first child, which may lead on through
                    // further evaluation or jump nodes.
                    exitConditionNodes.AddRange(childJumpNodes[i].GetExitConditionNodes(actor));
                }
            }

            List<BehaviorExitCondition> exitConditions = new List<BehaviorExitCondition>();
            for (int i = 0; i < exitConditionNodes.Count; i++)
            {
                // Nothing removes duplicates, so a node reached along two paths yields its
                // condition twice.
                BehaviorExitCondition exitCondition = exitConditionNodes[i].GetExitCondition();

                // A null condition is logged with the node's name and ID, using the actor's
                // implementor as log context, and then skipped so the other conditions are still
                // returned.
                if (exitCondition == null)
                {
                    Debug.LogError(string.Format("Received a null ExitCondition from Node '{0}' at ID {1}.",
                        exitConditionNodes[i].name, exitConditionNodes[i].NodeID), actor.Implementor);
                    continue;
                }

                exitConditions.Add(exitCondition);
            }
            
            return exitConditions.ToArray();
        }

        public override bool SupportsLookahead<T>()
        {
            // IsAssignableFrom makes this true when T is ExitConditionBehaviorNode,
            // ModifierBehaviorNode or a type either derives from, such as BehaviorNode. T =
            // EvaluationBehaviorNode gives false.
            if (typeof(T).IsAssignableFrom(typeof(ExitConditionBehaviorNode)) ||
                typeof(T).IsAssignableFrom(typeof(ModifierBehaviorNode)))
            {
                return true;
            }

            return false;
        }

        public override BehaviorNode Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
        {
            // Control goes to the node that owns the fired condition, so exitCondition must not be
            // null here; context is not used.
            return exitCondition.Owner;
        }
    }
}
