/*
 * Pickups that hold a stack of one consumable item, whose amount comes from the inspector, from
 * SetFromItemState or from Randomize. Interact first claims the pickup through the base PickupIEO,
 * then offers a new item state carrying the stored amount to the entity's inventory. If the
 * inventory reports a first empty slot, or the state is no longer valid, the pickup is hidden,
 * removed from line of sight and made non-interactive. Otherwise the amount left in the state is
 * written back, so a later pickup offers only the rest. User is cleared on every path after a
 * successful claim.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public abstract class ConsumablePickupIEO : PickupIEO<ConsumableItem>
    {
        [Tooltip("Amount contained in this pickup")]
        [SerializeField] 
        protected int _amount;
        public int Amount { get => _amount; }

        public void SetFromItemState(ConsumableItemState itemState)
        {
            // The pickup takes on both the item and the amount of the given state, so a dropped
            // stack keeps its count.
            item = itemState.ConsumableItem;
            _amount = itemState.Amount;
            if (audioSource != null && item.EquipSFX != null) audioSource.PlayOneShot(item.EquipSFX);

        }
    }

    public abstract class ConsumablePickupIEO<T> : ConsumablePickupIEO where T : ConsumableItem
    {
        public override bool Interact(CompoundEntity entity)
        {
            if (!base.Interact(entity)) return false;

            // Without an inventory the claim made by base.Interact is released before failing.
            var inv = entity.inventory;
            if (entity.inventory == null)
            {
                User = null;
                return false;
            }

            // A fresh state is built on each attempt from the current amount, so the remainder
            // read back below reflects only this attempt.
            ConsumableItemState newItemState = new ConsumableItemState(item, _amount);
            if (inv.AddItem(newItemState, null, false, out var firstEmptyAddSlot))
            {
                // in this case the amount to grab was fewer than the slot's capacity so the pickup is used up.
                if (firstEmptyAddSlot || !newItemState.Valid)
                {
                    root.SetActive(false);
                    RemoveFromAllLOS();
                    interactive = false;
                }
                // Some amount of the item was taken, but the slot is not fully satisfied. Update the value.
                else
                {
                    _amount = newItemState.Amount;
                }

                User = null;
                audioSource.PlayOneShot(OnCompleteSFX);
                return true;
            }

            User = null;
            return false;
        }

        public override void BreakInteraction(CompoundEntity entity)
        {
            base.BreakInteraction(entity);
        }

        public override void Cancel(CompoundEntity entity)
        {
            base.Cancel(entity);
        }

        public override void Drop()
        {
            guiModule.Drop();
        }


        public override void Equip()
        {
            guiModule.Equip();
        }

        /// <summary>
        /// Overwrites the amount directly; no check against the item's slot capacity is made here.
        /// </summary>
        public void Randomize(int value)
        {
            _amount = value;
        }
    }
}
