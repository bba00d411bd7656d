/*
 * Carries the runtime data of one inventory item, separate from the Item it refers to. The base
 * class is valid whenever it has an item and otherwise does nothing: zero capacity and amount, no
 * merging, no depletion and no dropping. ConsumableItemState adds a stack amount clamped to the
 * item's slot capacity, merges stacks of the same item and spawns a consumable pickup when
 * dropped. WeaponItemState adds ammo and durability and never merges. It hands itself to a spawned
 * WeaponController, which later copies its values back through the Sync methods.
 */
namespace RENNOTIA.Nullpoint.Inventory
{
    using System;
    using Combat;
    using Items;
    using Environment;
    using UnityEngine;
    using Object = UnityEngine.Object;

    [Serializable]
    public class ItemState
    {
        [SerializeField]
        private readonly Item _item;

        /// <summary>
        /// Protected, so states are created only through the subclasses.
        /// </summary>
        protected ItemState(Item item)
        {
            _item = item;
        }

        public Item Item
        {
            get
            {
                return _item;
            }
        }

        public virtual bool Valid
        {
            get
            {
                return _item != null;
            }
        }

        public virtual int Capacity
        {
            get
            {
                return 0;
            }
        }

        public virtual int Amount
        {
            get
            {
                return 0;
            }
        }

        public virtual bool Combine(ItemState itemStateToApply)
        {
            return false;
        }

        public virtual void Deplete(int amount)
        {
        }

        public virtual void Drop(Vector3 position)
        {
        }
    }

    [Serializable]
    public class ConsumableItemState : ItemState
    {
        [SerializeField]
        private readonly ConsumableItem _consumableItem;

        [SerializeField]
        private int _amount;

        public ConsumableItemState(ConsumableItem item, int amount)
            : base(item)
        {
            _consumableItem = item;
            // Amounts above capacity are cut down to it: a capacity of 10 and an amount of 15 give
            // a stack of 10.
            _amount = Mathf.Min(item.SlotCapacity, amount);
        }

        public ConsumableItem ConsumableItem
        {
            get
            {
                return _consumableItem;
            }
        }
        public override int Amount
        {
            get
            {
                return _amount;
            }
        }

        public override bool Valid
        {
            get
            {
                // Depleting can take the amount to 0 or below, which makes the state invalid and
                // lets InventorySlot clear it.
                return base.Valid && _amount > 0;
            }
        }

        public override int Capacity
        {
            get
            {
                return _consumableItem.SlotCapacity;
            }
        }

        public override bool Combine(ItemState itemStateToApply)
        {
            if (itemStateToApply.Item == Item)
            {
                var consumableItemState = (ConsumableItemState)itemStateToApply;
                var amount = consumableItemState._amount;
                // Example: capacity 10, this stack 7 and incoming 5 give amountCanAccept 3; the
                // incoming state keeps 2 and this stack becomes 10. A full stack accepts nothing,
                // and Combine returns false.
                var amountCanAccept = Capacity - _amount;

                if (amountCanAccept > 0)
                {
                    consumableItemState._amount = Mathf.Max(0, amount - amountCanAccept);
                    _amount += Mathf.Min(amount, amountCanAccept);
                    return true;
                }
            }

            return false;
        }

        public override void Deplete(int amount)
        {
            _amount -= amount;
        }

        public override void Drop(Vector3 position)
        {
            if (_consumableItem.CannotDrop)
                return;

            // The pickup is spawned at the given position with no rotation and receives this
            // state, so it carries the current amount.
            var consumablePickup = Object.Instantiate(_consumableItem.pickupPrefabAsset, position, Quaternion.identity);
            var pickup = consumablePickup.GetComponentInChildren<ConsumablePickupIEO>();
            pickup.SetFromItemState(this);
        }
    }

    [Serializable]
    public class WeaponItemState : ItemState
    {
        [SerializeField]
        private readonly WeaponItem _weaponItem;

        [SerializeField]
        private int _ammo;

        [SerializeField]
        private int _durability;

        public WeaponItemState(WeaponItem item, int ammo, int durability)
            : base(item)
        {
            _weaponItem = item;
            _ammo = ammo;
            _durability = durability;
        }
        public int Ammo
        {
            get
            {
                return _ammo;
            }
        }

        public int Durability
        {
            get
            {
                return _durability;
            }
        }

        public override bool Valid
        {
            get
            {
                // Durability only invalidates the weapon when its item uses durability; otherwise
                // the weapon is valid whenever it has an item.
                if (_weaponItem.UseDurability && _durability <= 0)
                    return false;

                return base.Valid;
            }
        }

        public override void Drop(Vector3 position)
        {
            if (_weaponItem.CannotDrop)
                return;

            // The spawned weapon's controller is given this state, so its ammo and durability
            // carry over.
            var weapon = Object.Instantiate(_weaponItem.pickupPrefabAsset, position, Quaternion.identity);
            var weaponController = weapon.GetComponentInChildren<WeaponController>();
            weaponController.SetFromItemState(this);
        }

        /// <summary>
        /// Copies the live value from the controller back into the state, the reverse of what Drop
        /// hands over.
        /// </summary>
        public void SyncAmmo(WeaponController weaponController)
        {
            _ammo = weaponController.Ammo;
        }

        public void SyncDurability(WeaponController weaponController)
        {
            _durability = weaponController.Durability;
        }
    }
}
