/*
 * Base for nodes that adjust something and then pass control on. Enter immediately enters the node
 * Exit picks, which is the child on output 0. Derived classes can route by another output through
 * ExitByPath.
 */
using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior.Nodes
{
    [System.Serializable]
    public abstract class ModifierBehaviorNode : BehaviorNode
    {
        public override OutputRule OutputRule { get { return OutputRule.Static(1); } }

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            return Exit(actor, null, context).Enter(actor, context);
        }

        public override BehaviorNode Exit(IBehaviorActor actor, BehaviorExitCondition exitCondition, object context)
        {
            return ExitByPath(0, actor, exitCondition, context);
        }

        /// <summary>
        /// Returns the child at the given output, or the graph entry when there are no children or
        /// that slot is null. The output must be below the child count, so output 1 with a single
        /// child throws.
        /// </summary>
        protected virtual BehaviorNode ExitByPath(int output, IBehaviorActor actor, BehaviorExitCondition exitCondition,
            object context)
        {
            if (BehaviorNodeChildren == null || BehaviorNodeChildren.Length == 0)
            {
                return Graph.GetEntry();
            }

            return BehaviorNodeChildren[output] != null ? BehaviorNodeChildren[output] : Graph.GetEntry();
        }
        
        public override bool SupportsLookahead<T>()
        {
            return true;
        }
    }
}
