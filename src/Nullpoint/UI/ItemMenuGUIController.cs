/*
 * Shows a context menu for one inventory slot. Activate records the entity, slot and item,
 * subscribes to the slot's SlotChanged event, fills in the icon, name and flavor text, and chooses
 * which highlight and buttons to show from the slot and item types. It then positions the menu
 * through the base Activate. If the menu overlaps the right edge of the screen, it mirrors the
 * pivot horizontally and reverses the layout children. The Use and Drop handlers forward commands
 * to the entity's CrewAgentBehaviors, and Dismiss unsubscribes from the slot. The menu closes
 * itself when the slot empties or holds a different item.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class ItemMenuGUIController : MenuGUIController
    {
        RectTransform _rectTransform;
        Vector2 _originalPivot;
        /// <summary>
        /// Starts empty, so the reorder loops in Activate run zero times when no LayoutGroup is
        /// assigned.
        /// </summary>
        Transform[] _originalChildOrder = new Transform[0];

        public Image ItemGraphic;
        public Text ItemName;
        public Text ItemFlavor;

        public Button UseButton;
        public Button ReloadButton;
        public Button DropButton;
        public RectTransform LayoutGroup;

        public RectTransform ItemSlotHighlight;
        public RectTransform WeaponSlotHighlight;

        CompoundEntity _refEntity;
        InventorySlot _refSlot;
        Item _refItem;


        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            // Captured once, so each activation restores from the true original rather than from a
            // pivot flipped by an earlier activation.
            _originalPivot = _rectTransform.pivot;
            if (LayoutGroup != null)
            {
                // Snapshot of the children's order at Awake; later reordering always indexes from
                // this snapshot, not from the current hierarchy.
                _originalChildOrder = new Transform[LayoutGroup.childCount];
                for (int i = 0; i < _originalChildOrder.Length; i++)
                {
                    _originalChildOrder[i] = LayoutGroup.GetChild(i);
                }
            }
        }
        void OnSlotChanged (ItemState itemState)
        {
            // Closes when the slot is emptied or now holds a different item than the one the menu
            // was opened for, for example after an item swap.
            if (itemState == null || itemState.Item == null || itemState.Item != _refItem)
            {
                Dismiss();
            }
        }

        public override void Dismiss ()
        {
            // Unsubscribing stops later changes to this slot from calling OnSlotChanged after the
            // menu has closed or moved on. This relies on Activate having already set _refSlot.
            _refSlot.SlotChanged -= OnSlotChanged;

            base.Dismiss();
        }

        public void Activate (Vector3 rectPos, CompoundEntity entity, InventorySlot slot)
        {
            _refEntity = entity;
            _refSlot = slot;
            // Kept for the identity comparison in OnSlotChanged. The slot must hold an item here,
            // because ApplySlotData and the button setup below dereference it.
            _refItem = slot.Item;

            _refSlot.SlotChanged += OnSlotChanged;

            ApplySlotData();

            // Exactly one of the two highlights is shown, chosen by whether the slot is the active
            // weapon slot.
            WeaponSlotHighlight.gameObject.SetActive(_refSlot is ActiveWeaponSlot);
            ItemSlotHighlight.gameObject.SetActive(!(_refSlot is ActiveWeaponSlot));

            // Reload appears only for a weapon in the active weapon slot, Use only for
            // non-weapons, and Drop only when the item allows dropping.
            ReloadButton.gameObject.SetActive(_refSlot.Item is WeaponItem && _refSlot is ActiveWeaponSlot);
            UseButton.gameObject.SetActive(!(_refSlot.Item is WeaponItem));
            DropButton.gameObject.SetActive(!_refSlot.Item.CannotDrop);

            // The base Activate moves the menu to rectPos and shows it. For a focus menu, it first
            // claims the blocker layer, dismissing whichever menu held it.
            Activate(rectPos);

            // The default pivot and order are restored before the overlap check, so the check
            // measures the unflipped layout rather than a flip left from a previous activation.
            _rectTransform.pivot = _originalPivot;
            // Only the first Length-1 children are placed; the last one ends in the remaining
            // final slot. With [C,A,B] and an original order A,B,C: A goes to index 0 and B to
            // index 1, leaving C at index 2.
            for (int i = 0; i < _originalChildOrder.Length - 1; i++)
            {
                _originalChildOrder[i].SetSiblingIndex(i);
            }

            var overlapCondition = ScreenOverlapUtility.CheckOnScreenOverlaps(_rectTransform);
            // Any overlap flag on the right side (top or bottom) triggers the flip; the flags are
            // tested with a bitwise AND.
            if ((overlapCondition & (ScreenOverlapUtility.Overlaps.TopRight | ScreenOverlapUtility.Overlaps.BottomRight)) > 0)
            {
                // Mirrors only the x pivot. For example, a pivot of (0, 1) becomes (1, 1), so the
                // menu extends left of its anchor instead of right.
                _rectTransform.pivot = new Vector2(1 - _originalPivot.x, _originalPivot.y);
                if (LayoutGroup != null)
                {
                    for (int i = 0; i < _originalChildOrder.Length - 1; i++)
                    {
                        // Reverses the order. With A,B,C: A moves to index 2, giving B,C,A, then B
                        // moves to index 1, giving C,B,A.
                        _originalChildOrder[i].SetSiblingIndex(_originalChildOrder.Length - 1 - i);
                    }
                }
            }
        }

        /// <summary>
        /// The menu stays open when the slot is not the active weapon slot or when Reload reports
        /// false.
        /// </summary>
        public void ReloadAction()
        {
            var activeSlot = _refSlot as ActiveWeaponSlot;
            var reloaded = false;
            if (activeSlot != null)
            {
                reloaded = activeSlot.Reload();
            }
            if (reloaded)
            {
                Dismiss();
            }
        }

        public void UseAction()
        {
            // The Use command and its sound happen only when the entity's behavior is
            // CrewAgentBehaviors; the menu is dismissed either way.
            var controller = _refEntity.behavior as Behavior.CrewAgentBehaviors;
            if (controller != null)
            {
                controller.CommandUseInventoryItem(_refSlot);
                _refEntity.inventory.TriggerUseSFX(_refSlot.Item);
            }
            Dismiss();
        }

        public void DropAction()
        {
            // As with Use, the drop command is issued only to CrewAgentBehaviors, and the menu
            // closes regardless.
            var controller = _refEntity.behavior as Behavior.CrewAgentBehaviors;
            if (controller != null)
            {
                controller.CommandDropInventoryItem(_refSlot);
            }
            Dismiss();
        }

        void ApplySlotData()
        {
            // The large icon is preferred, with the regular icon as the fallback.
            if (_refSlot.Item.LargeIcon != null)
            {
                ItemGraphic.sprite = _refSlot.Item.LargeIcon;
            }
            else
            {
                ItemGraphic.sprite = _refSlot.Item.Icon;
            }
            
            ItemName.text = _refSlot.Item.Name;
            ItemFlavor.text = _refSlot.Item.Flavor;
        }
    }
}
