/*
 * Evaluation node that compares the AI entity's current health (a) with a configured threshold (b)
 * using the chosen evaluator, which defaults to LessThan. It gives output 0 when the comparison
 * holds and 1 otherwise.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Modules;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[BehaviorNodeMenu("Eval/Evaluate Health")]
	public class EvaluateHealthNode : EvaluationBehaviorNode 
	{
		public Evaluator eval = Evaluator.LessThan;
		public float health;


		public override OutputRule OutputRule 
		{
			get { return OutputRule.Static(2); }
		}


		public override int Evaluate(IBehaviorActor actor)
		{
			var ai = actor as AIBehaviors;
			// A new evaluator is created on each call, so nothing carries over between
			// evaluations.
			var healthEval = new FloatEvaluator();
			healthEval.a = ai.Entity.healthMod.CurrentHealth();
			healthEval.b = this.health;

			return (healthEval.Evaluate( this.eval ))
				? 0
				: 1;
		}
	}
}
