// Stand-in for UnityEngine.EventSystems.BaseInputModule, PointerInputModule and StandaloneInputModule: the mouse (Input) over the topmost UI graphic under it or else over what a physics ray from the main camera hits, turned into pointer enter/exit, down/up/click, drag and drop events.
using System;
using System.Collections.Generic;
using UnityEngine.Host;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem => GetComponent<EventSystem>();

		public abstract void Process();
		public virtual void UpdateModule() { }
		public virtual bool ShouldActivateModule() => isActiveAndEnabled;
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		[NonSerialized] readonly PointerEventData[] _buttons = new PointerEventData[3];

		// What the pointer is over: the topmost UI graphic under it that a canvas's raycaster hits, else the first physics hit.
		RaycastResult Raycast(Vector2 position)
		{
			foreach (GraphicRaycaster raycaster in FindObjectsOfType<GraphicRaycaster>())
				if (raycaster.isActiveAndEnabled && raycaster.Raycast(position) is Graphic ui)
					return new RaycastResult { gameObject = ui.gameObject, worldPosition = ui.transform.position };
			Camera cam = Camera.main;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(position), out RaycastHit hit, cam.farClipPlane, cam.cullingMask & HostUI.worldEventMask))
				return new RaycastResult { gameObject = hit.collider.gameObject, distance = hit.distance, worldPosition = hit.point };
			return new RaycastResult();
		}

		// One pointer state per mouse button (left, right, middle); enter/exit follows the left one.
		protected void ProcessMouseEvent()
		{
			Vector2 position = Input.mousePosition;
			RaycastResult over = Raycast(position);
			for (int i = 0; i < _buttons.Length; i++)
			{
				PointerEventData data = _buttons[i] ??= new PointerEventData(eventSystem) { button = (PointerEventData.InputButton)i, position = position };
				data.delta = position - data.position;
				data.position = position;
				data.pointerCurrentRaycast = over;
			}
			EnterExit(_buttons[0], over.gameObject);
			for (int i = 0; i < _buttons.Length; i++)
			{
				Press(_buttons[i], Input.GetMouseButtonDown(i), Input.GetMouseButtonUp(i));
				Drag(_buttons[i]);
			}
		}

		static List<GameObject> Chain(GameObject go)
		{
			var chain = new List<GameObject>();
			for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
				chain.Add(t.gameObject);
			return chain;
		}

		// Exit goes to the objects (and parents) the pointer left, enter to those it entered; shared parents get neither.
		static void EnterExit(PointerEventData data, GameObject target)
		{
			if (target == data.pointerEnter)
				return;
			List<GameObject> left = Chain(data.pointerEnter), entered = Chain(target);
			foreach (GameObject go in left)
				if (!entered.Contains(go))
					ExecuteEvents.Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
			data.pointerEnter = target;
			foreach (GameObject go in entered)
				if (!left.Contains(go))
					ExecuteEvents.Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
		}

		void Press(PointerEventData data, bool down, bool up)
		{
			GameObject over = data.pointerCurrentRaycast.gameObject;
			if (down)
			{
				data.eligibleForClick = true;
				data.dragging = false;
				data.delta = Vector2.zero;
				data.pressPosition = data.position;
				data.pointerPressRaycast = data.pointerCurrentRaycast;
				EventSystem es = eventSystem;
				if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject)
					es.SetSelectedGameObject(null);
				data.pointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data)) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
			}
			if (up)
			{
				ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
				// A click only when released over the object that took the press (or a child of it).
				if (data.eligibleForClick && data.pointerPress != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(over) == data.pointerPress)
					ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
				else if (data.dragging)
					ExecuteEvents.ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(data));
				if (data.dragging)
					ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
				data.eligibleForClick = false;
				data.dragging = false;
				data.pointerPress = null;
				data.pointerDrag = null;
			}
		}

		// While held and moving: the drag begins past the event system's threshold; the press then lets go of a different pressed object.
		void Drag(PointerEventData data)
		{
			if (data.pointerDrag == null || data.delta == Vector2.zero)
				return;
			float threshold = eventSystem.pixelDragThreshold;
			if (!data.dragging && (data.position - data.pressPosition).sqrMagnitude >= threshold * threshold)
			{
				ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
				data.dragging = true;
			}
			if (!data.dragging)
				return;
			if (data.pointerPress != data.pointerDrag)
			{
				ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
				data.eligibleForClick = false;
				data.pointerPress = null;
			}
			ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
		}
	}

	public class StandaloneInputModule : PointerInputModule
	{
		[NonSerialized] Vector2 _mouse, _lastMouse;

		public override void UpdateModule()
		{
			_lastMouse = _mouse;
			_mouse = Input.mousePosition;
		}

		public override bool ShouldActivateModule() => base.ShouldActivateModule()
			&& (_mouse != _lastMouse || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2));

		// The selected object (an input field) takes its update first, then the mouse.
		public override void Process()
		{
			EventSystem es = eventSystem;
			ExecuteEvents.Execute<IUpdateSelectedHandler>(es.currentSelectedGameObject, h => h.OnUpdateSelected(new BaseEventData(es)));
			ProcessMouseEvent();
		}
	}
}
