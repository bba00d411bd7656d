/*
 * Idle action that only stops any A* move the agent is following when it starts, then does nothing
 * until an exit condition ends it.
 */
namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class IdleAction : NpAction
    {
        public IdleAction(AIBehaviors actor, RENNOTIA.Behavior.BehaviorExitCondition[] exitConditions, RENNOTIA.Behavior.Nodes.ActionBehaviorNode node) : base(actor, exitConditions, node)
        {

        }

        public override void Start()
        {
            base.Start();
            aiActor.Entity.agent.CancelAStarMove();
        }

    }
}
