/*
 * Evaluation node that returns 0 as soon as any entity visible to the AI matches the aggro mask.
 * It returns 1 if none match or nothing is visible.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[BehaviorNodeMenu("Eval/Has Targets In LOS")]
	public class EvaluateTargetsInLOSNode : EvaluationBehaviorNode 
	{
		public Visibility aggroMask;

		public override OutputRule OutputRule
		{
			get { return OutputRule.Static(2); }
		}


		private string[] outputLabels = { "True", "False" };
		public override string[] OutputLabels
		{
			get { return this.outputLabels; }
		}


		public override int Evaluate(IBehaviorActor actor)
		{
			var ai = actor as AIBehaviors;
			// The visible set is copied to an array, and the scan stops at the first match.
			var targets = ai.Entity.los_Manager.VisibleEntities.ToArray();

			for (int  i = 0; i < targets.Length; i++) {
				var vEntity = targets[ i ];

				if ( vEntity.EvaluateMask( this.aggroMask ) ) {
					return 0;
				}
			}

			return 1; 
		}
	}
}
