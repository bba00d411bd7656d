/*
 * Base for branching nodes: a derived node's Evaluate returns an output index for the actor, and
 * Exit follows the child at that index, falling back to the graph entry. Entering never stops
 * here; the node evaluates and enters the chosen child at once. GetExitConditionNodes runs the
 * same evaluation ahead of time so an action node can learn which exit conditions apply, and it
 * recurses through nested evaluation nodes. The child arrays are filled by the collect methods
 * during graph collection and are read by output index.
 */
using System; 
using UnityEngine; 
using System.Collections.Generic;
using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior.Nodes
{
    [System.Serializable]
    public abstract class EvaluationBehaviorNode : BehaviorNode, ICollectEvaluationNodes, ICollectExitConditionNodes, ICollectJumpNodes
    {
        /// <summary>
        /// Returns a result, based on logic supplied by the derived node.
        /// </summary>
        /// <returns>The ouput to evaluate.</returns>
        public abstract int Evaluate(IBehaviorActor actor);

        /// <summary>
        /// GetExitConditionNodes indexes this array by the Evaluate result, so it needs a slot for
        /// every output the node can return.
        /// </summary>
        [SerializeField] protected ExitConditionBehaviorNode[] childExitConditionNodes;
        [SerializeField] protected ExitConditionNodePathBinding exitConditionPathBinding;
        [SerializeField] protected EvaluationBehaviorNode[] childEvaluationNodes;
        [SerializeField] protected EvaluationNodePathBinding evaluationPathBinding;
        [SerializeField] protected BehaviorJumpNode[] childJumpNodes;
        [SerializeField] protected JumpNodePathBinding jumpPathBinding;

        /// <summary>
        /// Every entry evaluates again, so the branch taken reflects the actor's state at that
        /// moment.
        /// </summary>
        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            return Exit(actor, null, context).Enter(actor, context);
        }

        public override BehaviorNode Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
        {
            if (BehaviorNodeChildren == null || BehaviorNodeChildren.Length == 0)
            {
                return Graph.GetEntry();
            }

            int eval = Evaluate(actor);
            // The result indexes BehaviorNodeChildren directly: Evaluate returning 1 picks the
            // second child. The value must lie between 0 and the child count minus one, or
            // indexing throws.
            BehaviorNode node = BehaviorNodeChildren[eval];

            return node != null ? node : Graph.GetEntry();
        }

        public List<ExitConditionBehaviorNode> GetExitConditionNodes(IBehaviorActor actor)
        {
            // Evaluate is called here separately from Exit, so a node whose result changes between
            // calls can look ahead along one branch and later exit along another.
            int eval = Evaluate(actor);
            List<ExitConditionBehaviorNode> exitNodes = new List<ExitConditionBehaviorNode>();

            // If the evaluation results in going to an exit node, add this to our exit nodes.
            if (childExitConditionNodes[eval] != null)
            {
                // An exit-condition node on the chosen output ends the search at once.
                exitNodes.Add(childExitConditionNodes[eval]);
                return exitNodes;
            }
 
            // Check if the evaluation results in another evaluation node, we need to get the exit nodes from that 
            // correct evaluation node.  
            for (int i = 0; i < childEvaluationNodes.Length; i++)
            {
                // The binding maps each child evaluation node to its output index; the first child
                // on the chosen output is followed and its result is returned.
                if (evaluationPathBinding[childEvaluationNodes[i]] == eval)
                { 
                     exitNodes.AddRange(childEvaluationNodes[i].GetExitConditionNodes(actor));
                     return exitNodes;
                }
            }
        

            // If none of these are the case, add all nodes matching the current output.
             EvaluationBehaviorNode[] evalNodes = evaluationPathBinding.GetAllKeysWithValue(eval);
             // Reached only when neither check above found a node for the output. Every evaluation
             // node the binding lists for that output adds its exit-condition nodes, and if there
             // are none the list comes back empty.
             for (int i = 0; i < evalNodes.Length; i++)
             {
                 exitNodes.AddRange(evalNodes[i].GetExitConditionNodes(actor));
             }

            return exitNodes;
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
        /// True for every T.
        /// </summary>
        public override bool SupportsLookahead<T>()
        {
            return true;
        }
    }
}
