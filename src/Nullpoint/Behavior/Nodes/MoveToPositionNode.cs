/*
 * Action node that starts a MoveToPositionAction with the gathered exit conditions. The direct
 * cast means a non-AIBehaviors actor throws instead of passing null.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.Actions;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;


namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
	[System.Serializable]
	[BehaviorNodeMenu("Action/Move To Position")]
	public class MoveToPositionNode : ActionBehaviorNode 
	{
		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			return new MoveToPositionAction((AIBehaviors)actor, this.GatherExitConditions(actor), this);
		}
	}
}
