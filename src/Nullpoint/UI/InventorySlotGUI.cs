/*
 * Displays one inventory slot as an icon and count, and acts as the drop target for dragged item
 * widgets. InventoryGUI assigns its index and owner, then links it to an inventory slot. That
 * slot's SlotChanged event keeps the icon and count current. A drop from the same inventory
 * becomes a swap of slot ids, while one from another inventory becomes a trade into this slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{


    public class InventorySlotGUI : MonoBehaviour, IDropHandler
    {
        public InventoryItemGUI itemGUI;

		public GameObject IconRoot;
		public Image ItemIcon;

		public Text ItemCount;

		[HideInInspector]
		public InventoryGUI inventoryGUI;

        private Inventory.InventorySlot _linkedSlot;
        public Inventory.InventorySlot LinkedSlot
        {
            get { return _linkedSlot; }
        }

        /// <summary>
        /// Index into the owning inventory; -1 until SetLinkedSlotID is called.
        /// </summary>
        private int linkedSlotID = -1;
        /// <summary>
        /// A count below 1 is never displayed, so -1 keeps the text blank until a slot is linked.
        /// </summary>
        private int _count = -1;
        private bool _showCount = true;

        public void SetGUI(InventoryGUI newGUI)
        {
            inventoryGUI = newGUI;
        }


        private void Awake()
        {
            if (itemGUI != null)
            {
                // Gives the child item widget a way back to this slot, which drop handlers read
                // from the dragged object.
                itemGUI.Slot = this;
            }
            ApplyCountText();
        }


		/// <summary>
		/// Applies the item count to the count text.
		/// </summary>
        private void ApplyCountText()
        {
            if (ItemCount != null)
            {
                // An amount of 1 shows as 1, while an empty slot, a zero amount or a weapon slot
                // shows nothing.
                if (_count < 1 || !_showCount)
                {
					ItemCount.text = string.Empty;
                }
                else
                {
                    ItemCount.text = _count.ToString();
                }
            }
        }

		/// <summary>
		/// Sets the slot identifier.
		/// </summary>
		/// <param name="id">Identifier.</param>
        public void SetLinkedSlotID(int id)
        {
            linkedSlotID = id;
        }

		/// <summary>
		/// Gets the slot identifier this element refers to.
		/// </summary>
		/// <returns>The linked slot identifier.</returns>
        public int GetLinkedSlotID()
        {
            return linkedSlotID;
        }

		/// <summary>
		/// Requests opening the item menu.
		/// </summary>
        public void RequestItemMenuOpen()
        {
            Managers.CrewInputController.current.ClearUseOnMode();
            inventoryGUI.OpenItemMenu(_linkedSlot, transform.position);
        }

        public void SetLinkedSlot(Inventory.InventorySlot slot)
        {
            // The old slot's handler is removed before the reference is replaced.
            if (_linkedSlot != null)
            {
                UnregisterEvents();
            }

            _linkedSlot = slot;
            // The display is refreshed right away rather than waiting for the next SlotChanged.
            OnSlotChanged(_linkedSlot == null ? null : _linkedSlot.ItemState);
            RegisterEvents();
        }


        private void OnEnable()
        {
            //Subscribe to linked Item element
            RegisterEvents();
        }

        private void OnDisable()
        {
            //Unsubscribe for safety
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            if (_linkedSlot != null)
            {
                // Removing before adding keeps a single subscription even though OnEnable and
                // SetLinkedSlot both call this.
                _linkedSlot.SlotChanged -= OnSlotChanged;
                _linkedSlot.SlotChanged += OnSlotChanged;
            }
        }

        private void UnregisterEvents()
        {
            if (_linkedSlot != null)
            {
                _linkedSlot.SlotChanged -= OnSlotChanged;
            }
        }

        private void OnSlotChanged(Inventory.ItemState itemState)
        {
            if (itemState == null || itemState.Item == null)
            {
				// An empty slot hides the icon and clears the count.
				IconRoot.SetActive(false);
                ItemIcon.sprite = null;
                _count = 0;
                _showCount = false;
            }
            else
            {
                var icon = itemState.Item.Icon;
				// The icon root is hidden when the item has no icon.
				IconRoot.SetActive(icon != null);

                ItemIcon.sprite = icon;

                _count = itemState.Amount;
                // Weapon states keep their amount but hide the count text.
                _showCount = !(itemState is Inventory.WeaponItemState);
            }
            ApplyCountText();
        }

		/// <summary>
		/// Handles what happens when someone drags onto this GUI element.
		/// </summary>
		/// <param name="eventData">event data passed by system</param>
        public void OnDrop(PointerEventData eventData)
        {
            //Trying to drag, and left-click
            if (!Draggable.ObjectBeingDragged || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // Only inventory item widgets are handled, and dropping an item back on its own slot
            // changes nothing.
            var draggedItemGUI = Draggable.ObjectBeingDragged.GetComponent<InventoryItemGUI>();
            Debug.Log("Drop Recieved.");
            //No inventory, or we dragged onto ourselves
            if (draggedItemGUI == null || draggedItemGUI == itemGUI)
            {
                return;
            }

            Debug.Log("Drop is not null, and isn't the same as my item.");
            //Swap the internal inventory
            if (draggedItemGUI.Slot.inventoryGUI == inventoryGUI)
            {
                Debug.Log("Drop is part of the same crew's inventory. Legal for an internal swap.");
                // Both ids index the same inventory, so InventoryGUI swaps the two slots directly.
                inventoryGUI.Swap(draggedItemGUI.Slot.GetLinkedSlotID(), linkedSlotID);
            }
            //Make a trade
            else
            {
                Debug.Log("Drop is part of another crew's inventory. Starting a trade.");
                // The dragged item's owner gives the item to this slot's entity, passing this
                // slot's id as the preferred target slot.
                draggedItemGUI.Slot.inventoryGUI.Trade(draggedItemGUI.Slot.GetLinkedSlotID(), inventoryGUI, linkedSlotID);
            }
            // Ending the drag here returns the dragged widget to its original parent and restores
            // its raycast blocking.
            Draggable.ObjectBeingDragged.OnEndDrag(eventData);
        }

    }
}
