/*
 * Base for nodes that supply one exit condition to an action node through GetExitCondition. When
 * reached as ordinary flow, the node passes straight on to its single child, or to the graph entry
 * if there is none.
 */
using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior.Nodes
{
    [System.Serializable]
    public abstract class ExitConditionBehaviorNode : BehaviorNode
    {
        /// <summary>
        /// GatherExitConditions logs and skips a null result, so returning null drops the condition
        /// without stopping the action.
        /// </summary>
        public abstract BehaviorExitCondition GetExitCondition();

        public override OutputRule OutputRule 
        { 
            // Exactly one output, which Exit reads as the first child.
            get { return OutputRule.Static(1); } 
        }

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
        
        public override bool SupportsLookahead<T>()
        {
            return true;
        }
    }
}
