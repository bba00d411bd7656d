/*
 * Pickup for a weapon item whose inventory state carries the ammo and durability read from the
 * serialized weapon controller. Interact claims the pickup through the base, then offers that
 * state to the entity's inventory. When the inventory reports a first empty slot or the state is
 * invalid, it hides the root, leaves line of sight and calls Equip. Equip and Drop switch the
 * collider, layer, interactivity and GUI module between the carried and lying states.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class WeaponPickup : PickupIEO<WeaponItem>
    {
        #pragma warning disable 0649
        [SerializeField] private WeaponController weaponController;
        #pragma warning restore 0649

        public override bool Interact(CompoundEntity entity)
        {
            if (!base.Interact(entity)) return false;

            var inv = entity.inventory;
            if (entity.inventory == null)
            {
                User = null;
                return false;
            }

            WeaponItemState newItemState = new WeaponItemState(item, weaponController.Ammo, weaponController.Durability);
            if (inv.AddItem(newItemState, null, false, out var firstEmptyAddSlot))
            {
                // in this case the amount to grab was fewer than the slot's capacity so the pickup is used up.
                if (firstEmptyAddSlot || !newItemState.Valid)
                {
                    root.SetActive(false);
                    RemoveFromAllLOS();
                    // Equip disables the collider and clears interactive, so the pickup cannot be
                    // claimed again until Drop.
                    Equip();
                }

                User = null;
                return true;
            }

            User = null;
            return false;
        }

        public override void BreakInteraction(CompoundEntity entity)
        {
            base.BreakInteraction(entity);
        }

        public override void Drop()
        {
            User = null;
            interactive = true;
            guiModule.Drop();
            Collider.enabled = true;
            gameObject.layer = activeLayer;
        }

        public override void Equip()
        {
            Collider.enabled = false;
            gameObject.layer = inactiveLayer;
            interactive = false;
            guiModule.Equip();

        }
    }
}
