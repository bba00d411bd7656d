/*
 * Evaluation node that checks whether the configured weapon item is equipped in the AI entity's
 * inventory. It takes the 'True' output (0) if so and 'False' (1) otherwise.
 */
using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Items;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[BehaviorNodeMenu("Eval/Evaluate Equipped Weapon")]
	public class EvaluateEquippedWeaponNode : EvaluationBehaviorNode 
	{
		public WeaponItem weapon;

		public override OutputRule OutputRule 
		{
			get { return OutputRule.Static(2); }
		}


		/// <summary>
		/// The labels line up with the indices Evaluate returns.
		/// </summary>
		private string[] outputLabels = { "True", "False" };
		public override string[] OutputLabels
		{
			get { return this.outputLabels; }
		}


		public override int Evaluate(IBehaviorActor actor)
		{
			var ai = actor as AIBehaviors;

			return ( ai.Entity.inventory.IsWeaponEquipped( this.weapon ) ) 
				? 0 
				: 1;
		}
	}
}
