/*
 * Modifier node that reconfigures the AI entity's line-of-sight manager, either resetting it to
 * standard or applying the node's settings. It then continues through the base modifier node.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Modules;


namespace RENNOTIA.Nullpoint.Behavior.Nodes {
	[BehaviorNodeMenu("Modifier/Set Agent LoS")]
	public class SetLoSTriggerSettingsNode : ModifierBehaviorNode 
	{
		public bool targetDefaults;
		public LoSTriggerSettings settings;

		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			var ai = actor as AIBehaviors;
			// When targetDefaults is set, the settings field is ignored.
			if ( this.targetDefaults ) {
				ai.Entity.los_Manager.SetToStandard();
			}
			else {
				ai.Entity.los_Manager.SetLoSTargeting( this.settings );
			}


			return base.Enter (actor, context);
		}
	}
}
