/*
 * Receives pointer events on the play area and routes them by mouse button. A left click interacts
 * when the cursor shows a non-default type, and otherwise may clear the selection. A left drag
 * builds a box selection, drawn in OnGUI. Right-button press, drag, release and end of drag go to
 * CrewInputController's move handlers. _selectionDragging is set during a left drag and cleared
 * when it ends; it stops a click from clearing the selection while a drag is flagged, and it gates
 * the GUI drawing. Any button other than left, right or middle throws ArgumentOutOfRangeException.
 */
using System;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static RENNOTIA.Nullpoint.SimpleSelect.Selections;

namespace RENNOTIA.Nullpoint.UI
{
    public class MoveInputHandler : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IEndDragHandler, IDragHandler
    {
        private bool _rightPointerTrackedDown = false;
        private bool _selectionDragging = false;

        public void OnPointerClick(PointerEventData eventData)
        {
            var cursor = CursorManager.current.GetCursorType();

            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    // A special cursor type means the pointer is over something interactable, so
                    // the click goes to the crew input controller with that cursor type.
                    if(cursor != CursorManager.CursorType.Default)
                    {
                        CrewInputController.current.OnClickInteract(cursor);
                    }
                    else if (!_selectionDragging && EmptyClickClears())
                    {
                        ClearSelection();
                    }
                    break;
                case PointerEventData.InputButton.Right:
                    // Right clicks only trigger interactions; movement on the right button comes
                    // from the press, drag and release handlers.
                    if(cursor != CursorManager.CursorType.Default)
                        CrewInputController.current.OnClickInteract(cursor);
                    break;
                case PointerEventData.InputButton.Middle:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    break;
                case PointerEventData.InputButton.Right:
                    // A right press begins a move command; it continues through OnMoveDrag and
                    // ends in OnMovePointerUp.
                    CrewInputController.current.OnMovePointerDown(eventData);
                    break;
                case PointerEventData.InputButton.Middle:
                    break;
                default:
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
                    // Set on every drag event and cleared only in OnEndDrag.
                    _selectionDragging = true;
                    // Passes IsImmediateSelect() as the third argument during the drag. When that
                    // is false, OnEndDrag repeats the call once with true for the final rectangle.
                    Selections.DragSelection(eventData.pressPosition, eventData.position, IsImmediateSelect());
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
                    _selectionDragging = false;
                    if (IsImmediateSelect() == false)
                    {
                        Selections.DragSelection(eventData.pressPosition, eventData.position, true);
                    }
                    break;
                case PointerEventData.InputButton.Right:
                    // Ending a right drag also reports OnMovePointerUp to the crew input
                    // controller.
                    CrewInputController.current.OnMovePointerUp(eventData);
                    break;
                case PointerEventData.InputButton.Middle:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region OnGUI

        private void OnGUI()
        {
            // The selection rectangle is drawn only while a left drag is in progress.
            if(_selectionDragging)
            {
                Selections.DrawGUI();
            }
        }

        #endregion
    }
}
