/*
 * A crew detail menu that puts the cursor into Menu state while enabled, which blocks selection
 * changes, and back to Primary when disabled. Each frame it keeps a viewer transform placed at an
 * offset from the chosen crew member and turned to face it.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
	public class CrewMenuGUIController : MenuGUIController
	{
		[SerializeField] private SurvivorDetailUI _survivorDetailUI;
		[SerializeField] private Transform _crewViewer;
		[SerializeField] private Vector3 _crewViewerOffset;
		private Transform _crewTransform;

		void OnEnable()
		{
			if (RENNOTIA.Nullpoint.Managers.CursorManager.current) {
				RENNOTIA.Nullpoint.Managers.CursorManager.current.state = RENNOTIA.Nullpoint.Managers.CursorManager.State.Menu;
			}
		}

		void OnDisable()
		{
			if (RENNOTIA.Nullpoint.Managers.CursorManager.current) {
				RENNOTIA.Nullpoint.Managers.CursorManager.current.state = RENNOTIA.Nullpoint.Managers.CursorManager.State.Primary;
			}
		}

		// Gets called as a side effect of view being clicked.
		// Also called by CrewGroupGUI.
		public void Activate(CompoundEntity crewEntity)
		{
			// The transform is stored before Activate so Update can follow it from the first
			// frame.
			_crewTransform = crewEntity.transform;
			Activate();
			_survivorDetailUI.SetEntity(crewEntity);
		}

		void Update()
		{
			// Move to a GUI Follow Log.
			if (_crewTransform) {
				_crewViewer.position = _crewTransform.TransformPoint(_crewViewerOffset);
				// The 180-degree turn about y points the viewer back toward the crew member's
				// front.
				_crewViewer.rotation = _crewTransform.rotation * Quaternion.Euler(0, 180f, 0);
			}
		}

	}
}
