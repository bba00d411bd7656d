/*
 * Evaluation node that counts the visible entities that match the aggro mask and lie within the
 * equipped weapon's max range. It compares that count (a) with numInRange (b) using the chosen
 * evaluator, giving output 0 when it holds and 1 otherwise.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Modules;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Eval/Evaluate Targets In Range Node")]
	public class EvaluateTargetsInRangeNode : EvaluationBehaviorNode {
		public Visibility aggroMask;
		public Evaluator evaluator;
		public int numInRange;
		private IntEvaluator intEval;
		public float health;

		public override OutputRule OutputRule
		{
			get { return OutputRule.Static(2); }
		}





		public override int Evaluate(IBehaviorActor actor)
		{
			var ai = actor as AIBehaviors;

			this.intEval = new IntEvaluator();
			this.intEval.a = 0;
			this.intEval.b = this.numInRange;

			foreach ( DestructableEntity item in ai.Entity.los_Manager.VisibleEntities ) {
				// An entity counts only if it passes the mask and its distance is at most the
				// weapon item's MaxRange. For example, two of three visible matches within range
				// give a = 2.
				if ( item.EvaluateMask( this.aggroMask ) && ai.Entity.weaponMod.GetDistanceToTarget( item.transform ) <= ai.Entity.weaponMod.Weapon.Item.MaxRange ) {
					this.intEval.a++;
				}
			}

			return (this.intEval.Evaluate( this.evaluator ))
				? 0
				: 1;
		}
	}
}
