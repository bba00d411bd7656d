/*
 * Action node that on entry starts a ChaseTargetAction for the actor cast as AIBehaviors, with the
 * exit conditions this node gathers for that actor.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.Actions;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[System.Serializable]
	[BehaviorNodeMenu("Action/Chase Target")]
	public class ChaseTargetNode : ActionBehaviorNode 
	{
		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			return new ChaseTargetAction(actor as AIBehaviors, this.GatherExitConditions(actor), this);
		}
	}
}
