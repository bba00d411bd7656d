/*
 * Holds at most one ItemState for an inventory position and is the only path by which that state
 * is added, merged, used up, dropped or exchanged with another slot. Every change ends by raising
 * SlotChanged with the current state, or with null once the slot is emptied, so listeners can
 * redraw. Assign either fills an empty slot or asks the held state to Combine, and its out flag
 * tells the caller whether to stop holding the passed state. SwapContents builds on Assign and
 * falls back to exchanging states between the two slots.
 */
namespace RENNOTIA.Nullpoint.Inventory
{
    using System;
    using Items;
    using UnityEngine;

    [Serializable]
    public class InventorySlot
    {
        [SerializeField]
        protected ItemState _itemState;

        public InventorySlot(int slotId)
        {
            this.SlotId = slotId;
        }

        /// <summary>
        /// A public delegate field; SlotUpdate checks it for null before invoking, so a slot with
        /// no listeners still works.
        /// </summary>
        public Action<ItemState> SlotChanged;

        public ItemState ItemState
        {
            get
            {
                return _itemState;
            }
        }

        public Item Item
        {
            get
            {
                if (_itemState == null)
                    return null;

                return _itemState.Item;
            }
        }

        /// <summary>
        /// Returns -1 for an empty slot, unlike the 0 a base ItemState reports, so callers can tell
        /// "no item" from "item without capacity".
        /// </summary>
        public int Capacity
        {
            get
            {
                if (_itemState == null)
                    return -1;

                return _itemState.Capacity;
            }
        }

        public int Amount
        {
            get
            {
                if (_itemState == null)
                    return -1;

                return _itemState.Amount;
            }
        }

        public int SlotId
        {
            get;
            private set;
        }

        protected void SlotUpdate()
        {
            if (this.SlotChanged != null)
                this.SlotChanged(_itemState);
        }

        public virtual bool Assign(ItemState itemStateToAdd, out bool tookOwnershipOfItemState)
        {
            // A slot holding an invalid state, such as a consumable depleted to 0, counts as empty
            // and is overwritten.
            if (_itemState == null || _itemState.Valid == false)
            {
                Modules.BaseModule<CompoundEntity>.DebugLog(null, "Adding {0} to an empty slot.", itemStateToAdd.Item);
                _itemState = itemStateToAdd;
                tookOwnershipOfItemState = true;
                SlotUpdate();
                return true;
            }

            if (_itemState.Combine(itemStateToAdd))
            {
                Modules.BaseModule<CompoundEntity>.DebugLog(null, "Combined {0} with existing slot.", itemStateToAdd.Item);
                // Ownership passes only when the merge absorbed all of the incoming amount; any
                // leftover stays with the caller.
                tookOwnershipOfItemState = itemStateToAdd.Valid == false;
                SlotUpdate();
                return true;
            }

            tookOwnershipOfItemState = false;
            return false;
        }

        public virtual void Clear()
        {
            _itemState = null;
            SlotUpdate();
        }

        public virtual void Deplete(int amount)
        {
            _itemState.Deplete(amount);
            // A state that is no longer valid after depleting is removed, so listeners receive
            // null instead of the spent state.
            if (!_itemState.Valid)
            {
                Clear();
            }
            else
            {
                SlotUpdate();
            }
        }

        public virtual void Drop(UnityEngine.Vector3 position)
        {
            if (_itemState != null)
                _itemState.Drop(position);

            Clear();
        }

        protected virtual bool ReplaceContentsWith(ItemState itemState)
        {
            Clear();
            _itemState = itemState;
            SlotUpdate();
            return true;
        }

        public virtual void SwapContents(InventorySlot destinationSlot)
        {
            var couldTakeOwnership = false;

            // Try to move our contents to destination.
            if (destinationSlot.Assign(_itemState, out couldTakeOwnership))
            {
                // Skipped after a partial merge, which leaves the remainder in this slot and
                // reports its new amount.
                if (couldTakeOwnership)
                    Clear();

                SlotUpdate();
                return;
            }

            // Swap contents.
            var tempState = destinationSlot._itemState;
            if (destinationSlot.ReplaceContentsWith(_itemState))
                if (ReplaceContentsWith(tempState) == false)
                    destinationSlot.ReplaceContentsWith(tempState);
        }
    }
}
