using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    public class AmmoItem : ConsumableItem
    {
        public Sprite AmmoTypeIcon;     // Icon to be used regardless of amount.

        public override CommandAction Use(CompoundEntity user, InventorySlot owner)
        {
            // If the agent does not have an active weapon, you can't reload.
            if (user.weaponMod.Weapon == null) return null;
            // Can't reload if the weapon demands something else.
            if (!user.weaponMod.Weapon.RequestReload())
                return null;
            // We reload from the Action NOT here. This just returns the reloadAction.
            return user.agent.GetReloadCommandAction(user.behavior as CrewAgentBehaviors, owner);
        }

        public override CommandAction OnPickup(CompoundEntity user, InventorySlot owner)
        {
            var weapon = user.weaponMod.Weapon;
            if (weapon != null && weapon.Ammo == 0 && weapon.Item.Ammo == this && weapon.RequestReload())
            {
                return new ReloadAction(user.behavior as CrewAgentBehaviors, owner);
            }
            return null;
        }
    }
}
