/*
 * Evaluation node that compares the weapon module's distance to the AI's target with a configured
 * distance using the chosen evaluator. It returns output 0 when the comparison holds and 1
 * otherwise.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Eval/Evaluate Distance To Target")]
	public class EvalDistanceToTargetNode : EvaluationBehaviorNode {
		public Evaluator evaluator = Evaluator.LessThanEqualTo;
		public float distance;
		private FloatEvaluator floatEval;

		public override OutputRule OutputRule {
			get { return OutputRule.Static(2); }
		}


		public override int Evaluate(IBehaviorActor actor) {
			AIBehaviors ai = (AIBehaviors)actor;

			// A fresh evaluator is built on every call; the measured distance goes in a and the
			// configured one in b.
			this.floatEval = new FloatEvaluator();
			this.floatEval.a = ai.Entity.weaponMod.GetDistanceToTarget( ai.TargetEntity.Position );
			this.floatEval.b = this.distance;

			return (this.floatEval.Evaluate( this.evaluator ))
				? 0
				: 1;
		}
	}
}
