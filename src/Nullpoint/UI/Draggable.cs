using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.UI
{
	[RequireComponent(typeof(CanvasGroup))]
	[RequireComponent(typeof(RectTransform))]
	public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		//Class that works kind of like a static singleton.
		public static Draggable ObjectBeingDragged;
		private static Transform _dragAnchorTransform;

		//Because this element gets reparented while it's being dragged, the parent 
		// and child position need to be tracked so it can snap back.
		private Vector3 _startLocalPosition;
		private Transform _startParent;

		private CanvasGroup _canvasGroup;

		[Tooltip("If true, this draggable object will always snap back to its original position. If false, the object will be able to be dragged around the screen normally.")]
		public bool SnapBack = true;

		public static void SetDragAnchor(DragAnchor anchor)
		{
			if (_dragAnchorTransform != null)
			{
				Debug.LogError("Drag Anchor being set when it is already set.");
			}

			_dragAnchorTransform = anchor.transform;
		}

		private void Start()
		{
			//Get the canvas group that's tied to this object
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			CrewInputController.current.ClearUseOnMode();

			//Before moving, record the object position 
			_startParent = transform.parent;
			_startLocalPosition = transform.localPosition;

			//Parent the element to the the drag anchor, so it sits on top of everything 
			transform.SetParent(_dragAnchorTransform, true);

			//Set the static so that other elements can see this item
			ObjectBeingDragged = this;

			//Allow raycasts to pass through this element.
			_canvasGroup.blocksRaycasts = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			//Just move with the cursor.
			transform.position = eventData.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			//Move back to parent
			transform.SetParent(_startParent, true);

			if (SnapBack)
			{
				transform.localPosition = _startLocalPosition;
			}

			//No more being dragged.
			ObjectBeingDragged = null;

			//Stop passing Raycasts through
			_canvasGroup.blocksRaycasts = true;
		}
	}
}
