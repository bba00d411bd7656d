/*
 * Shows one entity's inventory through a fixed array of slot widgets; array index i is linked to
 * the inventory slot with id i. Awake numbers the slots and points them back here. SetEntity then
 * relinks every slot and moves the selection subscriptions to the new entity. Drag and drop on the
 * slots calls Swap, Trade and Drop, which pass the request on to the entity's inventory or crew
 * behavior.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
	public class InventoryGUI : MonoBehaviour
	{
		private CompoundEntity Entity;
		public AudioClip GUI_InventoryClick;
		public InventorySlotGUI[] ItemSlots;

		//Assigns on awake.
		private void Awake()
		{
			for (int i = 0; i < ItemSlots.Length; i++)
			{
				// Slot widgets are numbered by array position, which must match the inventory's
				// slot ids.
				ItemSlots[i].SetLinkedSlotID(i);
				ItemSlots[i].SetGUI(this);
			}
		}

		private void FullInventoryUpdate()
		{
			for (int i = 0; i < ItemSlots.Length; i++)
			{

				Inventory.InventorySlot slot = null;
				if (Entity != null && Entity.inventory != null)
				{
					// With no entity or no inventory, every slot is linked to null and shows as
					// empty.
					slot = Entity.inventory.GetSlotById(i);
				}

				ItemSlots[i].SetLinkedSlot(slot);
			}
		}

		public void SetEntity(CompoundEntity newEntity)
		{
			//Remove events from old

			//Set New
			UnregisterEvents();
			// Events were removed while Entity still named the old entity, before it is replaced
			// here.
			Entity = newEntity;
			FullInventoryUpdate();
			RegisterEvents();
		}

		public void Swap(int fromId, int toId)
		{
			Entity.inventory.Swap(fromId, toId);
		}

		public void Drop(Inventory.InventorySlot slot)
		{
			// Skip dropping this..
			if (!slot.Item || slot.Item.CannotDrop)
			{
				return;
			}

			// Only entities with crew behavior act on the request; others ignore it.
			var crewBehavior = Entity.behavior as Behavior.CrewAgentBehaviors;
			if (crewBehavior != null)
			{
				crewBehavior.CommandDropInventoryItem(slot);
			}
		}

		public void Trade(int slotId, InventoryGUI recipient, int? slotPreference)
		{
			Trade(slotId, recipient.Entity, slotPreference);
		}

		public void Trade(int slotId, CompoundEntity recipient, int? slotPreference)
		{
			// A trade with the same entity is logged as a warning and not sent.
			if (recipient == Entity)
			{
				Actions.ActionDebugger.LogWarning(Entity.behavior, Entity, "'{0}' attemped a trade with itself.", Entity.RichTextName);
				return;
			}
			var crewBehavior = Entity.behavior as Behavior.CrewAgentBehaviors;
			if (crewBehavior != null)
			{
				crewBehavior.CommandTradeInventoryItem(slotId, recipient, slotPreference);
			}
		}

		private void OnEnable()
		{
			RegisterEvents();
		}

		private void OnDisable()
		{
			UnregisterEvents();
		}

		private void RegisterEvents()
		{
			if (Entity != null && Entity.selectableMod != null)
			{
				Entity.selectableMod.SelectedEvent += OnSelected;
				Entity.selectableMod.DeselectedEvent += OnDeselected;
			}
		}

		private void UnregisterEvents()
		{
			if (Entity != null && Entity.selectableMod != null)
			{
				Entity.selectableMod.SelectedEvent -= OnSelected;
				Entity.selectableMod.DeselectedEvent -= OnDeselected;
			}
		}

		private void OnSelected()
		{
		}

		private void OnDeselected()
		{
		}

		private void SetInventoryVisibility(bool active)
		{
			for (int i = 0; i < ItemSlots.Length; i++)
			{
				ItemSlots[i].gameObject.SetActive(active);
			}
		}

		public void OpenItemMenu(Inventory.InventorySlot slot, Vector3 position)
		{
			Managers.CrewInputController.current.ClearUseOnMode();
			MenuGUIManager.current.ActivateItemMenu(position, Entity, slot);
			PlayInventoryAudioClick();
		}

		private void PlayInventoryAudioClick()
		{
			if (GUI_InventoryClick != null && GUIAudioManager.current != null)
			{
				GUIAudioManager.current.PlaySound(GUI_InventoryClick);
			}
		}
	}
}
