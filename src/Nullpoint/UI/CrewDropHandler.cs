/*
 * Accepts left-button drops of inventory items onto a crew entity. The dragged item's source GUI
 * trades its linked slot to this entity, and then the drag is ended here. Other dragged objects
 * and other buttons are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.UI
{
    [RequireComponent(typeof(CompoundEntity), typeof(InventoryModule))]
    public class CrewDropHandler : MonoBehaviour, IDropHandler
    {
        private CompoundEntity _compoundEntity;

        void Awake()
        {
            _compoundEntity = GetComponent<CompoundEntity>();
        }

        #region IDropHandler Members

        public void OnDrop(PointerEventData eventData)
        {
            if (!Draggable.ObjectBeingDragged || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            InventoryItemGUI invUI = Draggable.ObjectBeingDragged.GetComponent<InventoryItemGUI>();
            Debug.Log("Crew Drop Recieved.");
            if (invUI == null)
            {
                return;
            }

            invUI.Slot.inventoryGUI.Trade(invUI.Slot.GetLinkedSlotID(), _compoundEntity, null);
            // The drag end is called directly, so the dragged object finishes its drag after the
            // trade.
            Draggable.ObjectBeingDragged.OnEndDrag(eventData);
        }

        #endregion
    }
}
