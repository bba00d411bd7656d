/*
 * A Unity UI button that raises a separate serialized event on right click and keeps the normal
 * left-click behavior.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
	public class RightClickButton : Button
	{
		[SerializeField]
		private ButtonClickedEvent m_OnRightClick = new ButtonClickedEvent();

		private void RightClick()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}

			m_OnRightClick.Invoke();
		}

		/// <summary>
		/// Right clicks are ignored while the button is inactive or not interactable. Middle clicks
		/// do nothing, and any other button value throws.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData)
		{
			switch(eventData.button)
			{
				case PointerEventData.InputButton.Left:
					base.OnPointerClick(eventData);
					break;
				case PointerEventData.InputButton.Right:
					RightClick();
					break;
				case PointerEventData.InputButton.Middle:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
