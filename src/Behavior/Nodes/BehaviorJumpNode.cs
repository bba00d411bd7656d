/*
 * A passthrough node that sends control straight on to its first child, falling back to the
 * graph's entry node when there is no usable child. Entering it enters that target immediately.
 * GetExitConditionNodes resolves the same route ahead of time, so an action node can gather exit
 * conditions through the jump.
 */
using System;
using UnityEngine;
using LanleVan.Vignette.Graph;
using System.Collections.Generic;

namespace RENNOTIA.Behavior.Nodes
{
    [System.Serializable]
    [BehaviorNodeMenu("Jump Node")]
    public class BehaviorJumpNode : BehaviorNode
    { 
        public override OutputRule OutputRule { get { return OutputRule.Passthrough(); } }

        /// <summary>
        /// Enters the next node at once with the same context, so each jump in a chain adds one
        /// nested Enter call.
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
                
            return BehaviorNodeChildren[0] != null ? BehaviorNodeChildren[0] : Graph.GetEntry();
        }

        public List<ExitConditionBehaviorNode> GetExitConditionNodes(IBehaviorActor actor)
        {
            List<ExitConditionBehaviorNode> exitNodes = new List<ExitConditionBehaviorNode>();

            // A missing first child gives an empty list here, whereas Exit falls back to the graph
            // entry.
            if (BehaviorNodeChildren == null  || BehaviorNodeChildren.Length == 0 || BehaviorNodeChildren[0] == null)
            {
                return exitNodes;
            }

            // Only the first child is examined. An exit-condition node is returned alone, an
            // evaluation or jump node is asked for its own exit-condition nodes for this actor,
            // and any other node type yields an empty list.
            ExitConditionBehaviorNode exitConditionNode = BehaviorNodeChildren[0] as ExitConditionBehaviorNode;
            if (exitConditionNode != null)
            {
                exitNodes.Add(exitConditionNode);
                return exitNodes;
            }

            EvaluationBehaviorNode evalNode = BehaviorNodeChildren[0] as EvaluationBehaviorNode;
            if (evalNode != null)
            {
                exitNodes.AddRange(evalNode.GetExitConditionNodes(actor));
                return exitNodes;
            }

            BehaviorJumpNode jumpNode = BehaviorNodeChildren[0] as BehaviorJumpNode;
            if (jumpNode != null)
            {
                exitNodes.AddRange(jumpNode.GetExitConditionNodes(actor));
                return exitNodes;
            }

            return exitNodes;
        }
    }
}
