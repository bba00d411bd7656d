/*
 * Modifier node that tries to equip a configured weapon on the AI entity and branches on the
 * result: output 0 when equipped, output 1 when not. Equipping is attempted only when the
 * animation module has a Fire layer for the weapon. Either kind of failure is logged, and control
 * passes straight on to the chosen child.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using LanleVan.Vignette.Graph;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior.ExitConditions;
using RENNOTIA.Nullpoint.Items;


namespace RENNOTIA.Nullpoint.Behavior.Nodes 
{
	[BehaviorNodeMenu("Modifier/Equip Weapon")]
	public class EquipWeaponNode : ModifierBehaviorNode 
	{
		public WeaponItem weapon;

		/// <summary>
		/// Label order matches the path indices used in Enter: 0 for success and 1 for failure.
		/// </summary>
		private string[] outputLabels = { "Weapon Equipped", "Equip Failed" };
		public override string[] OutputLabels
		{
			get { return this.outputLabels; }
		}


		public override OutputRule OutputRule 
		{
			get { return OutputRule.Static(2); }
		}


		public override BehaviorAction Enter(IBehaviorActor actor, object context)
		{
			var ai = actor as AIBehaviors;

			bool success = false;
			if ( ai.Entity.animationMod.HasWeaponLayer( this.weapon, LayerType.Fire ) ) {
				// Reaching here means the animation layer exists, so a false result is reported as
				// the weapon missing from the inventory.
				success = ai.Entity.inventory.EquipWeaponByWeaponItem( this.weapon );

				if ( !success ) {
					Debug.LogWarning( string.Format( "{0} failed to equip weapon: {1} because its not in the entity's inventory.", actor.Name, ((weapon == null) ? "null" : weapon.name) ) );
				}
			}
			else {
				Debug.LogWarning( string.Format( "{0} failed to equip weapon: {1} because animation layer: {2} is unsupported.", actor.Name, this.weapon.name, this.weapon.AnimationType ) );
			}

			// The chosen child is entered in the same call, so this node returns the next node's
			// action.
			return this.ExitByPath( success ? 0 : 1, actor, null, context ).Enter(actor, context);
		}
	}
}
