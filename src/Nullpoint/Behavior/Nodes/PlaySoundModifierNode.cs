/*
 * Modifier node that plays a configured clip at a configured volume through the AI entity's sound
 * listener. It then exits through its single 'Out' output and enters the next node in the same
 * call.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using LanleVan.Vignette.Graph;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Modifier/Play Sound")]
	public class PlaySoundModifierNode : ModifierBehaviorNode {
		public AudioClip clip;
		public float volume = 1f;


		private string[] outputLabels = { "Out" };
		public override string[] OutputLabels
		{
			get { return this.outputLabels; }
		}


		public override OutputRule OutputRule
		{
			get { return OutputRule.Static(1); }
		}


		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			var ai = actor as AIBehaviors;
			ai.Entity.soundListener.PlaySound( this.clip, this.volume );


			// Exit picks the next node, and that node's Enter result becomes this node's result.
			return this.Exit(actor, null, context).Enter(actor, context);
		}
	}
}
