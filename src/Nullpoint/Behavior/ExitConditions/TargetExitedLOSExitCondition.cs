/*
 * Exit condition that fires when the AI's current target leaves its line of sight. It is driven by
 * the LOS manager's LostSight event, not by per-frame polling. Subscribe hooks the handler and
 * Unsubscribe removes it. While hooked, the handler builds movement context for each lost entity
 * and, only for the current target, asks the AI to exit with it.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ContextData;


namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
	public class TargetExitedLOSExitCondition : NpExitCondition 
	{
		public TargetExitedLOSExitCondition(ExitConditionBehaviorNode owner) : base( owner )
		{

		}


		public override EvaluationType EvaluationType 
		{ 
			get { return EvaluationType.Event; }
		}


		public override bool Evaluate(BehaviorAction action)
		{
			// Polling never triggers an exit here; the exit comes only from OnLOSExit.
			return false;
		}


		void OnLOSExit(VisibleEntity entity) {
			var ce = entity as CompoundEntity;
			// A compound entity is wrapped whole; any other entity is reduced to its position at
			// the moment it was lost, with a zero vector.
			this.context = (ce != null)
				? new MovementContextData(ce)
				: new MovementContextData(entity.transform.position, Vector3.zero);

			// The context field is overwritten for every lost entity, but an exit is requested
			// only for the current target.
			if ( entity == ai.TargetEntity ) {
				this.ai.ExitAction( this, this.context );	
			}
		}


		public override void Subscribe (BehaviorAction action)
		{
			base.Subscribe (action);

			this.ai.Entity.los_Manager.LostSight += this.OnLOSExit;
		}


		public override void Unsubscribe (BehaviorAction action)
		{
			this.ai.Entity.los_Manager.LostSight -= this.OnLOSExit;
		}
	}
}
