/*
 * Inventory slot for the equipped weapon. Equipping instantiates the item's pickup prefab, takes
 * its WeaponController, and loads it from the slot's WeaponItemState. The controller then goes to
 * the weapon module, whose ammo and durability events copy values back into that state.
 * Unequipping detaches those handlers, unequips the module and destroys the instance.
 */
using System;

using LanleVan.Framework.Lock;

using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Utilities;


using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
	[System.Serializable]
	public class ActiveWeaponSlot : InventorySlot
	{
		[SerializeField]
		private WeaponItemState _weaponItemState;

		[SerializeField]
		private WeaponController _weaponController;

		[SerializeField]
		private readonly WeaponModule _weaponModule;

		public ActiveWeaponSlot(int slotId, WeaponModule weaponMod) : base(slotId)
		{
			_weaponModule = weaponMod;
		}

		public override bool Assign(ItemState itemStateToAdd, out bool tookOwnershipOfItemState)
		{
			// Check if we're reassigning a new item
			WeaponItemState weaponItemState = itemStateToAdd as WeaponItemState;
			if (weaponItemState != null)
			{
				// A new weapon takes the slot only when it is empty or its state is no longer
				// Valid. Otherwise it falls through to the checks below.
				if (_itemState == null || !_itemState.Valid)
				{
					_itemState = itemStateToAdd;
					_weaponItemState = weaponItemState;
					EquipWeapon();

					tookOwnershipOfItemState = true;
					SlotUpdate();
					return true;
				}
			}

			if (_weaponModule.Weapon != null && _weaponItemState != null && _weaponController != null)
			{
				ConsumableItemState ammoItemState = itemStateToAdd as ConsumableItemState;
				// Ammo matching the equipped weapon's ammo item starts a reload command, using the
				// inventory slot holding that ammo, if the controller accepts the reload.
				// Execution then continues to the combine step.
				if(ammoItemState != null && ammoItemState.Item == _weaponController.Item.Ammo && _weaponController.RequestReload())
				{
					CommandAction reloadAction = _weaponModule.Entity.agent.GetReloadCommandAction(_weaponModule.Entity.behavior as CrewAgentBehaviors, _weaponModule.Entity.inventory.GetSlotByItemState(ammoItemState));
					_weaponModule.Entity.behavior.CurrentCommandAction.Override(reloadAction);
				}
			}

			// Simple case of handling consumables
			if (_itemState != null && _itemState.Combine(itemStateToAdd))
			{
				// Ownership counts as taken only when the added state is no longer Valid after
				// combining.
				tookOwnershipOfItemState = !itemStateToAdd.Valid;
				SlotUpdate();
				return true;
			}

			tookOwnershipOfItemState = false;
			return false;
		}

		public bool Reload()
		{
			InventoryModule inventory = _weaponModule.Entity.inventory;
			// Fails without requesting a reload when the inventory holds none of the weapon's ammo
			// item.
			if (!inventory.Contains(_weaponController.Item.Ammo))
				return false;

			if (_weaponController.RequestReload())
			{
				CompoundEntity entity = _weaponModule.Entity;
				CommandAction reloadAction = entity.agent.GetReloadCommandAction(entity.behavior as CrewAgentBehaviors, null);
				entity.behavior.CurrentCommandAction.Override(reloadAction);
				return true;
			}

			return false;
		}

		public override void Clear()
		{
			// Unequips first, so handlers are detached and the instance destroyed before the slot
			// is emptied.
			UnequipWeapon();
			base.Clear();
		}

		public override void Deplete(int amount)
		{
			// The equipped weapon cannot be partly consumed, so this always throws.
			throw new InvalidOperationException("Cannot deplete the Active Weapon Slot");
		}

		public override void Drop(Vector3 position)
		{
			if (_itemState != null)
			{
				UnequipWeapon();
				_itemState.Drop(position);
			}

			// Calls base.Clear directly, since unequipping was handled above.
			base.Clear();
		}

		protected override bool ReplaceContentsWith(ItemState itemState)
		{
			WeaponItemState weaponItemState = itemState as WeaponItemState;
			if (weaponItemState == null)
				return false;

			// Clears first because EquipWeapon throws while a controller exists.
			Clear();

			_itemState = itemState;
			_weaponItemState = weaponItemState;

			EquipWeapon(false);
			SlotUpdate();

			return true;
		}

		private void EquipWeapon(bool playSound = true)
		{
			if (_weaponController)
				throw new Exception("Equipping a weapon when already equipped");

			// No matter which way we spawn in this weapon, it should be equipable
			GameObject weaponInstance = MonoBehaviour.Instantiate(_weaponItemState.Item.pickupPrefabAsset);

			// The controller may sit on a child of the prefab instance.
			_weaponController = weaponInstance.GetComponentInChildren<WeaponController>();

			WeaponPickup pickup = weaponInstance.GetComponentInChildren<WeaponPickup>();
			if (pickup)
			{
				pickup.Equip();
			}

			_weaponController.SetFromItemState(_weaponItemState);

			_weaponModule.EquipWeapon(_weaponController, playSound);
			// These handlers are removed in UnequipWeapon; equipping again without that would
			// register them twice.
			_weaponModule.AmmoUpdated += OnAmmoUpdated;
			_weaponModule.DurabilityUpdated += OnDurabilityUpdated;
		}

		private void UnequipWeapon(bool playSound = true)
		{
			// Does nothing when nothing is equipped, so repeated Clear calls do no further work.
			if (!_weaponController || _weaponItemState == null)
				return;

			_weaponModule.AmmoUpdated -= OnAmmoUpdated;
			_weaponModule.DurabilityUpdated -= OnDurabilityUpdated;

			_weaponModule.UnequipWeapon(playSound);

			MonoBehaviour.Destroy(_weaponController.gameObject);
			_weaponController = null;
			// Only weapon-specific references are reset; _itemState is left for base.Clear.
			_weaponItemState = null;
		}

		private void OnAmmoUpdated(int ammo)
		{
			_weaponItemState.SyncAmmo(_weaponController);
		}

		private void OnDurabilityUpdated(int durability)
		{
			_weaponItemState.SyncDurability(_weaponController);

			// A weapon whose synced state is no longer Valid is cleared from the slot, which also
			// destroys its instance.
			if (!_weaponItemState.Valid)
			{
				Clear();
			}
		}
	}
}
