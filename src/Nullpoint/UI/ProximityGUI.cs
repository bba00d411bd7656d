using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI {

	/// <summary>
	/// Display contextual tips or upgrade information when approaching specified colliders attached to or near a unit.
	/// </summary>

	public class ProximityGUI : MonoBehaviour {
		
		public NoteGUIController	GUIPrefab;
		public bool ScreenSpaceNote = true;
		public NoteData NoteData;
		public bool TriggerOnce;
		public Transform WorldAnchor;
		
		private bool Triggered;
		private NoteGUIController NoteGUI;
		private int ViewCount;
		
		private void Start()
		{
			GameObject go = Instantiate(GUIPrefab.gameObject);
			NoteGUI = go.GetComponent<NoteGUIController>();

			if (!ScreenSpaceNote)
			{
				// World space note - attach to a world transform and update relative position.
				if (WorldAnchor != null)
				{
					go.transform.SetParent(WorldAnchor, false);
				}
				else
				{
					go.transform.SetParent(this.transform, false);
				}
				go.transform.localPosition = Vector3.zero;
			}
			else if(MenuGUIManager.current != null)
			{
				// Object hangs out screen-space in a persistent parent.
				go.transform.SetParent(MenuGUIManager.current.transform, false);
			}
			
			// Set-up our note (if specified)
			if (NoteData != null)
			{
				NoteGUI.ApplyNoteData(NoteData);
			}
		}

		void OnTriggerEnter(Collider col)
		{
			CompoundEntity ce = col.GetComponent<CompoundEntity>();
			if (ce != null && ce.VisibilityLayer == Visibility.Crew)
			{
				ViewCount++;
			}
			ProcessVisibility();
		}

		void ProcessVisibility()
		{
			if (!Triggered || !TriggerOnce) // Simple one-time only logic.
			{
				if (ViewCount > 0)
				{
					if (NoteGUI.IsHidden())
					{
						Triggered = true;
						NoteGUI.Show();
					}
				}
				else if (!NoteGUI.IsHidden())
				{
					NoteGUI.Hide();
				}
			}
			else if (ViewCount <= 0)
			{
				if (!NoteGUI.IsHidden())
				{
					NoteGUI.Hide();
				}
			}
		}
		
		void OnTriggerExit(Collider col)
		{
			CompoundEntity ce = col.GetComponent<CompoundEntity>();
			if (ce != null && ce.VisibilityLayer == Visibility.Crew)
			{
				ViewCount--;
			}
			ProcessVisibility();
		}
	}
}
