// Stand-in for UnityEngine.UI.Selectable, Button, Slider and InputField: pressed, dragged and typed into through the event system; interactable unless a CanvasGroup above says otherwise.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
	{
		[SerializeField] bool m_Interactable = true;

		/// <summary>
		/// Turning this off leaves the object selected. Unity's setter also deselects it when it is
		/// the event system's current selection.
		/// </summary>
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }

		/// <summary>
		/// Every enabled group up the parents counts, because this CanvasGroup has no
		/// ignoreParentGroups, unlike Unity's.
		/// </summary>
		public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Allows(gameObject, g => g.interactable);

		public virtual void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		// A left press selects it.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
				Select();
		}

		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Slider : Selectable, IDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float value { get => m_Value; set => Set(value); }

		public float normalizedValue
		{
			get => m_MaxValue == m_MinValue ? 0f : Mathf.Clamp01((m_Value - m_MinValue) / (m_MaxValue - m_MinValue));
			set => Set(Mathf.Lerp(m_MinValue, m_MaxValue, value));
		}

		// Clamped; onValueChanged only when the value changes.
		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (v == m_Value)
				return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			Track(eventData);
		}

		public void OnDrag(PointerEventData eventData) => Track(eventData);

		// The value follows the pointer across the slider's rect, left (min) to right (max).
		void Track(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable() || !(transform is RectTransform rect))
				return;
			var corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			// This uses the slider's own world corners and always runs left to right. Unity
			// measures along the handle or fill container rect and honours the slider's direction.
			float width = corners[2].x - corners[0].x;
			if (width > 0f)
				normalizedValue = (eventData.position.x - corners[0].x) / width;
		}
	}

	public class InputField : Selectable, IUpdateSelectedHandler
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[NonSerialized] bool _focused, _replaceAll;

		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public bool isFocused => _focused;

		public string text
		{
			get => m_Text;
			set
			{
				value ??= "";
				if (value == m_Text)
					return;
				m_Text = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		// Focus selects the whole text, so what is typed first replaces it.
		public void ActivateInputField()
		{
			// Focus takes effect at once here. Unity only flags it and focuses on the next
			// LateUpdate.
			if (IsActive() && IsInteractable())
				_focused = _replaceAll = true;
		}

		public void DeactivateInputField()
		{
			if (!_focused)
				return;
			_focused = false;
			if (IsInteractable())
				m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData) => ActivateInputField();
		public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();

		protected override void OnDisable()
		{
			DeactivateInputField();
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				EventSystem.current.SetSelectedGameObject(null);
		}

		// While focused: this frame's typed text (backspace deletes), then Return ends the edit and deselects.
		public void OnUpdateSelected(BaseEventData eventData)
		{
			if (!_focused)
				return;
			string t = m_Text;
			foreach (char c in Input.inputString)
			{
				if (c == '\b')
					t = _replaceAll || t.Length == 0 ? "" : t.Substring(0, t.Length - 1);
				else if (c != '\n' && c != '\r')
					t = (_replaceAll ? "" : t) + c;
				_replaceAll = false;
			}
			text = t;
			if (Input.GetKeyDown(KeyCode.Return))
			{
				DeactivateInputField();
				if (EventSystem.current != null)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}
	}
}
