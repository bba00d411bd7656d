// Stand-in for UnityEngine.EventSystems.EventSystem, UIBehaviour, the event data, the handler interfaces and the dispatch to handlers: once a frame the current input module processes the pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold = 10;
		[NonSerialized] GameObject _selected;
		[NonSerialized] bool _selecting;

		// The first enabled event system.
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject => _selected;
		public BaseInputModule currentInputModule { get; private set; }

		protected override void OnEnable()
		{
			if (current == null)
				current = this;
		}

		/// <summary>
		/// Disabling the current system leaves current null even while another event system is
		/// enabled. Unity keeps a list of enabled event systems and falls back to the next one.
		/// </summary>
		protected override void OnDisable()
		{
			if (current == this)
				current = null;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			// A nested call made from inside a select or deselect handler is dropped silently
			// here. Unity logs an error for it before returning.
			if (_selecting || selected == _selected)
				return;
			_selecting = true;
			var data = new BaseEventData(this);
			ExecuteEvents.Execute<IDeselectHandler>(_selected, h => h.OnDeselect(data));
			_selected = selected;
			ExecuteEvents.Execute<ISelectHandler>(_selected, h => h.OnSelect(data));
			_selecting = false;
		}

		// Called by the engine once a frame after LateUpdate.
		internal static void StepCurrent()
		{
			EventSystem es = current;
			if (es == null || !es.isActiveAndEnabled)
				return;
			try
			{
				es.Step();
			}
			catch (Exception e)
			{
				Engine.Exceptions.Add(e);
				Debug.LogException(e);
			}
		}

		// Every enabled module updates; the first that asks to be active becomes current (else the current one stays), then it processes.
		void Step()
		{
			var modules = new List<BaseInputModule>();
			foreach (BaseInputModule m in GetComponents<BaseInputModule>())
				if (m.isActiveAndEnabled)
					modules.Add(m);
			foreach (BaseInputModule m in modules)
				m.UpdateModule();
			BaseInputModule next = modules.Find(m => m.ShouldActivateModule());
			if (next == null)
				next = modules.Contains(currentInputModule) ? currentInputModule : modules.Count > 0 ? modules[0] : null;
			currentInputModule = next;
			// The chosen module runs Process on the same frame it becomes current, and neither
			// ActivateModule nor DeactivateModule is called. Unity switches modules without
			// processing on that frame.
			if (next != null)
				next.Process();
		}
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is ignored, while Unity's event data keeps it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
		public bool eligibleForClick { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public float distance;
		public Vector3 worldPosition;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

	// Events go to the active, enabled handler components of one object, or of the nearest object up the parents that has one.
	internal static class ExecuteEvents
	{
		static bool Live(Component c) => !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);

		public static bool Execute<T>(GameObject target, Action<T> handle) where T : class
		{
			if (target == null)
				return false;
			bool handled = false;
			foreach (Component c in target.components.ToArray())
			{
				if (!(c is T handler) || !Live(c))
					continue;
				handled = true;
				try
				{
					handle(handler);
				}
				catch (Exception e)
				{
					Engine.Exceptions.Add(e);
					Debug.LogException(e);
				}
			}
			return handled;
		}

		public static GameObject GetEventHandler<T>(GameObject target)
		{
			for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
				if (t.gameObject.components.Exists(c => c is T && Live(c)))
					return t.gameObject;
			return null;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> handle) where T : class
		{
			GameObject handler = GetEventHandler<T>(target);
			Execute(handler, handle);
			return handler;
		}
	}
}
