using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    public class MedKitItem : ConsumableItem
    {
        // In future implementation this will be flawed because there presumably could be more than one type of medkit in the game.
        // Health should be adjusted by some modifier, something a Player character would have, such as an auto-med-injector or emergency medicine knowledge.
        [Tooltip("Amount of health to restore")]
        public float health;
        // We apply health over time with small doses to simulate multiple injections of
        [Tooltip("Amount of time that health will be applied over")]
        public float applicationTime;
        public override CommandAction Use(CompoundEntity user, Inventory.InventorySlot owner)
        {
            // cannot use a medkit if your HP is full
            if (!user.healthMod.RequestUseMedKit())
                return null;
            return user.agent.GetApplyMedkitCommandAction(user.behavior as CrewAgentBehaviors, owner, user.healthMod);
        }

        public override CommandAction UseOn(CompoundEntity user, Inventory.InventorySlot owner, CompoundEntity recipient)
        {
            return new ApplyMedkitAction(user.behavior as CrewAgentBehaviors, owner, recipient.healthMod);
        }
    }
}
