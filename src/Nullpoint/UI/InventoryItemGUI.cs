/*
 * Links a dragged item widget back to the slot widget that owns it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
    public class InventoryItemGUI : MonoBehaviour
    {
        [HideInInspector]
        public InventorySlotGUI Slot;
    }
}
