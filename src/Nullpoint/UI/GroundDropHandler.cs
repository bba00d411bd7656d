/*
 * Treats a left-button drop of an inventory item on the ground as a request to drop that item from
 * its owner's inventory.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
    /// <summary>
    /// Drop handler for specifically for the ground.
    /// </summary>
    public class GroundDropHandler : MonoBehaviour, IDropHandler
    {
        public void OnDrop(PointerEventData eventData)
        {
            //Trying to drag, and left-click
            if (!Draggable.ObjectBeingDragged || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            var itemGUI = Draggable.ObjectBeingDragged.GetComponent<InventoryItemGUI>();
            Debug.Log("Ground Drop Recieved.");
            //No inventory ..
            if (itemGUI == null)
            {
                return;
            }
            // The dragged widget's slot supplies both the owning inventory display and the
            // inventory slot to drop.
            itemGUI.Slot.inventoryGUI.Drop(itemGUI.Slot.LinkedSlot);
            // The drag is ended here so the widget returns to its original parent and blocks
            // raycasts again.
            Draggable.ObjectBeingDragged.OnEndDrag(eventData);
            
        }

    }
}
