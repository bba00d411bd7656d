/*
 * Holds an entity's items in a fixed array of slots. Slot 0 is the active weapon slot, tied to the
 * entity's weapon module, and the rest are plain slots. Awake builds the slots and routes every
 * slot's SlotChanged to the InventoryUpdated callback. AddItem places incoming item states by
 * preference, then by stacking, then in free space, and may queue an automatic use action. Use,
 * Trade, Drop and Swap then act on those slots. Lookups match slots by item reference, and
 * multi-slot matches are ordered by ascending amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using UnityEngine.Assertions;

namespace RENNOTIA.Nullpoint.Inventory
{
    [RequireComponent(typeof(CompoundEntity))]
    public class InventoryModule : BaseModule
    {
        /// <summary>
        /// Counts only the ordinary slots. Awake adds one more for the weapon slot, so the array
        /// holds four.
        /// </summary>
        private const int NUM_SLOTS = 3;

        /// <summary>
        /// Awake replaces this array, so any serialized contents are discarded.
        /// </summary>
        [SerializeField] private InventorySlot[] _slots;

        public ActiveWeaponSlot ActiveWeaponSlot
        {
            // The cast uses as, so this yields null if slot 0 is not an ActiveWeaponSlot.
            get { return _slots[0] as ActiveWeaponSlot; }
        }

        /// <summary>
        /// Start places these by matching index, so entry i goes into slot i and index 0 targets
        /// the weapon slot. Null entries are skipped, and entries past the slot count are ignored.
        /// </summary>
        [SerializeField] private Item[] _initialItems;

        /// <summary>
        /// Raised without arguments whenever any slot reports SlotChanged.
        /// </summary>
        public Action InventoryUpdated;

        protected override void Awake()
        {
            base.Awake();

            _slots = new InventorySlot[1 + NUM_SLOTS];
            for(int i = 0; i < _slots.Length; i++)
            {
                if (i == 0)
                {
                    _slots[i] = new ActiveWeaponSlot(i, Entity.weaponMod);
                }
                else
                {
                    _slots[i] = new InventorySlot(i);
                }
                _slots[i].SlotChanged += InventoryUpdate;
            }
        }

        private void Start()
        {
            if (_initialItems != null && _initialItems.Length > 0)
            {
                for (int i = 0; i < _initialItems.Length; i++)
                {
                    if(_initialItems[i] && i < _slots.Length)
                    {
                        bool ownership;
                        // The ownership result is not used for starting items.
                        _slots[i].Assign(_initialItems[i].GenerateDefaultItemState(), out ownership);
                    }
                }
            }
        }
        
        public void Swap(int fromId, int toId)
        {
            // Neither id is bounds-checked, so both must be valid slot indices.
            _slots[fromId].SwapContents(_slots[toId]);
        }

		public InventorySlot GetSlotById(int id)
		{
			// An out-of-range id returns null instead of throwing.
			if (id >= 0 && id < _slots.Length)
			{
				return _slots[id];
			}

			return null;
		}

		public InventorySlot GetSlotByItemState(ItemState itemState)
		{
			// Returns the first slot whose item state equals the given one, or null if none does.
			for (int i = 0; i < _slots.Length; i++)
			{
				// is it this slot?
                if(_slots[i].ItemState == itemState)
				{
					return _slots[i];
				}
			}

			return null;
		}

        private void InventoryUpdate(ItemState itemState)
        {
            if (InventoryUpdated != null)
            {
                InventoryUpdated();
            }
        }

        /// <summary>
        /// Tries three passes in turn: the preferred slot, then slots already holding the same
        /// item, then empty slots. Each pass runs only while ownership has not been taken and the
        /// state is still valid. It returns false if no Assign call succeeded. The out flag
        /// reflects the last Assign call that ran.
        /// </summary>
        public bool AddItem(ItemState itemState, int? slotPreference, bool isTrade, out bool tookOwnershipOfItemState)
        {
            bool anyChanges = false;
            bool weaponItemSwapped = false;
            tookOwnershipOfItemState = false;
            if (slotPreference.HasValue)
            {
                // The preferred index is not bounds-checked and must be a valid slot index.
                InventorySlot slot = _slots[slotPreference.Value];
                if (slot.Assign(itemState, out tookOwnershipOfItemState))
                {
                    anyChanges = true;
                    if (slot is ActiveWeaponSlot)
                    {
                        weaponItemSwapped = true;
                    }
                }
            }
            
            // honor stacking for consumable & ammo items
            if (!tookOwnershipOfItemState && itemState.Valid)
            {
                // Matches come sorted by ascending amount, so the smallest stacks are offered the
                // item first.
                List<InventorySlot> slots = GetSlotsContainingItem(itemState.Item);

                for (int i = 0; i < slots.Count; i++)
                {
                    DebugLog(this, "amount in slot = {0}, slot capacity = {1}, amount to add = {2}", slots[i].Amount, slots[i].Capacity, itemState.Amount);
                    if (slots[i].Assign(itemState, out tookOwnershipOfItemState))
                    {
                        anyChanges = true;
                        if (slots[i] is ActiveWeaponSlot)
                        {
                            weaponItemSwapped = true;
                        }
                    }
                    // Stop as soon as a slot took ownership or the item state has become invalid.
                    if (tookOwnershipOfItemState || !itemState.Valid)
                    {
                        break;
                    }
                }
            }
            
            if (!tookOwnershipOfItemState && itemState.Valid)
            {
                // The empty-slot scan wraps around. With preference 2 and four slots it visits 2,
                // 3, 0, 1; without a preference it visits 0 through 3.
                int start = slotPreference.HasValue ? slotPreference.Value : 0;
                for (int i = start; i < _slots.Length + start; i++)
                {
                    InventorySlot slot = _slots[i % _slots.Length];
                    // Occupied slots are skipped, because the null check short-circuits before
                    // Assign.
                    if (slot.Item == null && slot.Assign(itemState, out tookOwnershipOfItemState))
                    {
                        anyChanges = true;
                        if (slot is ActiveWeaponSlot)
                        {
                            weaponItemSwapped = true;
                        }
                    }
                    if (tookOwnershipOfItemState || !itemState.Valid)
                    {
                        break;
                    }
                }
            }
            
            if (!anyChanges)
            {
                return false;
            }
            
            var item = itemState.Item as ConsumableItem;
            if (item != null && item.autoUseOnPickup)
            {
                List<InventorySlot> slots = GetSlotsContainingItem(itemState.Item);
                if (slots.Count > 0)
                {
                    // Runs on the first matching slot, which after sorting is the one with the
                    // smallest amount.
                    var action = item.OnPickup(Entity, slots[0]);
                    if (action != null)
                    {
                        // During a trade the pickup action is inserted into the current command
                        // action; otherwise it is set to run when that action exits.
                        if (isTrade)
                        {
                            Entity.behavior.CurrentCommandAction.Insert(action);	
                        } else {
                            Entity.behavior.CurrentCommandAction.SetExitAction(action);
                        }
                    }
                }
            }
            
            // Plays the equip sound only when the weapon slot was not changed.
            if (!weaponItemSwapped)
            {
                TriggerEquipSFX(itemState.Item);
            }

            return true;
        }

        public void DropAll()
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                // Every slot is dropped at this object's position, empty ones included.
                Drop(_slots[i], transform.position);
            }
        }

        public bool Contains(Item item)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                // Contains(null) returns true whenever any slot is empty, since slots are compared
                // by item.
                if (_slots[i].Item == item)
                {
                    return true;
                }
            }

            return false;
        }

        private InventorySlot GetEmptySlot()
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                if(_slots[i].Item == null)
                {
                    return _slots[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Draws from matching slots, starting with the largest stack. Example: stacks of 2 and 5
        /// with a request of 6. The 5-stack is less than 6, so it is emptied and 5 is taken. The
        /// 2-stack is not less than the remaining 1, so 1 is depleted and 6 is returned. If the
        /// total is short, every stack is emptied and that total is returned; with no matching slot
        /// the result is 0.
        /// </summary>
        public int Use(ConsumableItem item, int amountRequested)
        {
            List<InventorySlot> slots = GetSlotsContainingItem(item);
            if (slots.Count > 0)
            {
                int amountRemaining = 0;
                for (int i = slots.Count - 1; i >= 0; i--)
                {
                    if (slots[i].Amount < amountRequested - amountRemaining)
                    {
                        amountRemaining += slots[i].Amount;
                        slots[i].Deplete(slots[i].Amount);
                    }
                    else
                    {
                        slots[i].Deplete(amountRequested - amountRemaining);
                        return amountRequested;
                    }
                }
                return amountRemaining;
            }
            return 0;
        }

        public int Use(InventorySlot slot, int amountRequested)
        {
            // Clamps the request to what the slot holds, and returns the amount actually removed.
            int amount = Math.Min(slot.Amount, amountRequested);
            slot.Deplete(amount);
            return amount;
        }

        public void Drop(InventorySlot slot, Vector3 position)
        {
            slot.Drop(position);
        }

        public void Trade(int slot, InventoryModule recipient, int? slotPreference)
        {
            var itemSlot = _slots[slot];
            bool tookOwnership;
            // isTrade makes any pickup action join the recipient's current command. This slot is
            // cleared only if the add succeeded and the recipient took ownership.
            if (recipient.AddItem(itemSlot.ItemState, slotPreference, true, out tookOwnership) && tookOwnership)
            {
                itemSlot.Clear();
            }
            else if (itemSlot.Amount > 0)
            {
                itemSlot.Deplete(0); // Reports what is left after a part went over.
            }
        }

        /// <summary>
        /// A null item collects the empty slots. The ascending sort by amount is what AddItem and
        /// Use depend on.
        /// </summary>
        public List<InventorySlot> GetSlotsContainingItem(Item item)
        {
            var slots = new List<InventorySlot>();
            for (int i = 0; i < _slots.Length; i++)
            {
                if (_slots[i].Item == item)
                {
                    slots.Add(_slots[i]);
                }
            }
            if (slots.Count > 1)
            {
                slots.Sort((a, b) => a.Amount.CompareTo(b.Amount));
            }
            return slots;
        }

        public int GetTotalCountOfType(ConsumableItem item)
        {
            int count = 0;

            // Adds the amounts of all slots holding this item.
            for (int i = 0; i < _slots.Length; i++)
            {
                if (_slots[i].Item == item)
                {
                    count += _slots[i].Amount;
                }
            }

            return count;
        }

        public void TriggerEquipSFX(Item item)
        {
            if(item.EquipSFX != null && Entity.soundListener != null)
            {
                Entity.soundListener.PlaySound(item.EquipSFX);
            }
        }

        public void TriggerUseSFX(Item item)
        {
            if (item.UseSFX != null && Entity.soundListener != null)
            {
                Entity.soundListener.PlaySound(item.UseSFX);
            }
        }

        public bool EquipWeaponByWeaponItem(WeaponItem weaponItem)
        {
            // The first slot holding the weapon is swapped into slot 0. Returns true if the weapon
            // is held, including when it already sits there, and false otherwise.
            for (int i = 0; i < _slots.Length; i++)
            {
                if (_slots[i].Item == weaponItem)
                {
                    if(i == 0)
                    {
                        return true;
                    }
                    Swap(i, 0);
                    return true;
                }
            }
            return false;
        }
        
        public bool IsWeaponEquipped(WeaponItem weaponItem)
        {
            // A null weapon is rejected, so it never matches an empty weapon slot.
            if (weaponItem == null) {
                return false;
            }
            return _slots[0].Item == weaponItem;
        }
    }
}
