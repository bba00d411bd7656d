/*
 * Action node that starts a WanderAction for the AI, passing its minimum and maximum distances
 * (defaults 3 and 10) and the gathered exit conditions.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Behavior.Actions;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[System.Serializable]
	[BehaviorNodeMenu("Action/Wander")]
	public class WanderNode : ActionBehaviorNode 
	{
		public float minDistance = 3f;
		public float maxDistance = 10f;

		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			return new WanderAction(actor as AIBehaviors, minDistance, maxDistance, this.GatherExitConditions(actor), this);
		}
	}
}
