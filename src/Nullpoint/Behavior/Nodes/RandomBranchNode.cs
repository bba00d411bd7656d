using UnityEngine;
using LanleVan.Vignette.Graph;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	/// <summary>
	/// Evaluation node with a variable number of outputs that picks a child index at random and
	/// logs the choice.
	/// </summary>
	[BehaviorNodeMenu("Eval/Random Branch")]
	public class RandomBranchNode : EvaluationBehaviorNode {
		public override OutputRule OutputRule {
			get { return OutputRule.Variable(); }
		}

		public override int Evaluate(IBehaviorActor actor) {
			// The upper bound is exclusive, so with 3 children the result is 0, 1 or 2.
			int rand = Random.Range( 0, this.Children.Length );
			Debug.Log(this.NodeID + " choosing random: " + rand );
			return rand;
		}
	}
}
