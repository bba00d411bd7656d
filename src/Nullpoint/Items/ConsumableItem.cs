/*
 * Abstract item used in stacks without durability. Subclasses must define Use and may override
 * UseOn and OnPickup; each returns a CommandAction, or null when nothing follows.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    /// <summary>
    /// A consumable item is shared in the sense that it does NOT have durability. MedKit, emergency ration, ammo, etc.
    /// </summary>
    public abstract class ConsumableItem : Item
    {
        [SerializeField] 
        private int slotCapacity;
        public int SlotCapacity { get => slotCapacity; }
        public bool canBeUsedOnOthers;

        [Tooltip("Amount of time to use this item.")]
        public float useTime;

        [Tooltip("If true, upon adding to an inventory slot the owner will attempt to use this item. (i.e. Auto-Reload)")]
        public bool autoUseOnPickup;

        public abstract CommandAction Use(CompoundEntity user, InventorySlot owner);
        public float useOnRadius = 1;

        public virtual CommandAction UseOn(CompoundEntity user, InventorySlot owner, CompoundEntity recipient)
        {
            Debug.LogError($"'Use On' action was requested from Item '{this.name}', but it does not implement the UseOn method.");
            // Returning null tells the caller that no action results; the log marks items used on
            // others that lack an override.
            return null;
        }

        public virtual CommandAction OnPickup(CompoundEntity entity, InventorySlot owner)
        {
            // By default a pickup triggers no action; subclasses return one to act immediately,
            // for example to reload.
            return null;
        }

        public override ItemState GenerateDefaultItemState()
        {
            // The default state is a full slot; for example, a slotCapacity of 30 gives a state
            // holding 30.
            return new ConsumableItemState(this, slotCapacity);
        }
    }
}
