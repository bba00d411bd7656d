/*
 * Makes an entity pickable and routes pointer input on it. It registers with Selections on Awake
 * while IsSelectable is set and unregisters on destroy or when made unselectable; Selections calls
 * SetSelected to add or remove the marker object, raise the events and play the sounds. A left
 * click replaces or toggles the selection unless changes are blocked. Any non-middle click while
 * the crew controls wait for a use-item target issues that command on this entity instead.
 * Right-button down, drag and release are passed to the crew controls as move input.
 */
using System;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
    [AddComponentMenu("Simple Tools/Selectable")]
	[RequireComponent(typeof(CompoundEntity))]
    public class Selectable : RENNOTIA.Nullpoint.Modules.BaseModule, IPointerClickHandler, IPointerDownHandler,
        IPointerUpHandler, IEndDragHandler, IDragHandler
    {
		#region delegates

        public delegate void SelectionAction();

        /// <summary>
        /// Played through GUIAudioManager.current on selection, but only when SelectedEvent has at
        /// least one subscriber.
        /// </summary>
        public AudioClip SelectedClip;

        public AudioClip DeselectedClip;

        public event SelectionAction SelectedEvent;

        public event SelectionAction DeselectedEvent;
		#endregion

        /// <summary>
        /// Read in Awake to decide registration; change it at runtime through SetSelectable so the
        /// registry is updated too.
        /// </summary>
        public bool IsSelectable = true;

        bool selected;
        /// <summary>
        /// Marker created by Selections.AddPrefabInstance; stays null when no prefab is set and is
        /// destroyed on deselection.
        /// </summary>
        GameObject selectionObject;

        #region Initialization

        protected override void Awake()
        {
            base.Awake();
            // Runs after base.Awake; an entity unselectable at this point is never registered
            // until SetSelectable(true).
            if (this.IsSelectable)
            {
                Selections.Add(this);
            }
        }

        /// <summary>
        /// The entity leaves the current selection at once, but the registry array only drops it on
        /// the next UpdateList.
        /// </summary>
        void OnDestroy()
        {
            // remove the selectable
            Selections.Remove(this);
        }

        public void SetSelectable(bool newSelectableState)
        {
            // Only a real change of state touches the registry, so repeated calls with the same
            // value queue nothing.
            if (IsSelectable && !newSelectableState)
            {
                Selections.Remove(this);
            }
            else if (!IsSelectable && newSelectableState)
            {
                Selections.Add(this);
            }
            IsSelectable = newSelectableState;
        }
        #endregion

        #region State Modification

        public bool IsSelected()
        {
            return selected;
        }

        /// <summary>
        /// Selecting creates a marker parented to this transform and deselecting destroys the
        /// stored one; events and sounds follow the marker change.
        /// </summary>
        public void SetSelected(bool s)
        {
            selected = s;
            if (selected)
            {
                selectionObject = Selections.AddPrefabInstance(transform);
            }
            else
            {
                if (selectionObject != null) Destroy(selectionObject);
            }

            if (selected && SelectedEvent != null)
            {
                SelectedEvent();

                if (this.SelectedClip != null && GUIAudioManager.current != null)
                {
                    GUIAudioManager.current.PlaySound(this.SelectedClip);
                }
            }
            else if (!selected && DeselectedEvent != null)
            {
                DeselectedEvent();

                if (this.DeselectedClip != null && GUIAudioManager.current != null)
                {
                    GUIAudioManager.current.PlaySound(this.DeselectedClip);
                }
            }
        }

		#endregion

        public void OnPointerClick(PointerEventData eventData)
        {
            // A non-null owner means the crew controls are waiting for a target to use an item on.
            var owner = CrewInputController.current.UseOnEventOwner;
            if (owner != null && eventData.button != PointerEventData.InputButton.Middle)
            {
                // Use-on mode ends for any non-middle click, even on an unselectable entity, which
                // then falls through to normal left-click selection.
                CrewInputController.current.ClearUseOnMode();
                if (IsSelectable)
                {
                    owner.CommandUseItemOnAgent(Entity);
                    return;
                }
            }

            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!Selections.IsChangeBlocked())
            {
                // Without multi-select the selection becomes just this unit; with it, clicking an
                // already selected unit deselects it.
                Selections.AddSelection(this,!Selections.IsMultiPressed());
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                // Left and middle presses do nothing here; selection happens in OnPointerClick.
                case PointerEventData.InputButton.Left:

                    break;
                case PointerEventData.InputButton.Right:
                    Actions.ActionDebugger.Log(Entity.behavior, this, "Right Pointer Down occurred on '{0}'",
                        RichTextName);
                    CrewInputController.current.OnMovePointerDown(eventData);
                    break;
                case PointerEventData.InputButton.Middle:

                    break;
                default:
                    // Any other button value throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:

                    break;
                case PointerEventData.InputButton.Right:
                    CrewInputController.current.OnMovePointerUp(eventData);
                    break;
                case PointerEventData.InputButton.Middle:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:

                    break;
                case PointerEventData.InputButton.Right:
                    CrewInputController.current.OnMoveDrag(eventData);
                    break;
                case PointerEventData.InputButton.Middle:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:

                    break;
                case PointerEventData.InputButton.Right:
                    // The end of a right drag goes to the same handler as a right release.
                    CrewInputController.current.OnMovePointerUp(eventData);
                    break;
                case PointerEventData.InputButton.Middle:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
