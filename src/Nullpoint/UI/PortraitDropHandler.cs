/*
 * Accepts left-button drops of inventory items on a crew portrait. It trades the item from its
 * source slot to that portrait's crew entity and then ends the drag. Drops with other buttons, or
 * of anything that is not an inventory item, are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{

	[RequireComponent(typeof(PortraitController))]
	public class PortraitDropHandler : MonoBehaviour, IDropHandler
	{
		private PortraitController _portraitController;

		private void Awake()
		{
			_portraitController = GetComponent<PortraitController>();
		}

		public void OnDrop(PointerEventData eventData)
		{
			if (!Draggable.ObjectBeingDragged || eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			InventoryItemGUI itemGUI = Draggable.ObjectBeingDragged.GetComponent<InventoryItemGUI>();
			Debug.Log("Portrait Drop Recieved.");
			if (itemGUI == null)
			{
				return;
			}

			itemGUI.Slot.inventoryGUI.Trade(itemGUI.Slot.GetLinkedSlotID(), _portraitController.myCrewEntity, null);
			Draggable.ObjectBeingDragged.OnEndDrag(eventData);
		}
	}
}
