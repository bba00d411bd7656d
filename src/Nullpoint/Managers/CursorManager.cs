/*
 * Picks the system cursor from whatever the pointer hovers. Other components report hover through
 * OnPointerEnter, OnPointerExit and OnTargetDisable. Each frame, Update blocks selection changes
 * while state is Menu. In Primary state it drops a target once nothing is selected, or once the
 * pointer has left the target and moved beyond magnetismDistance. Command code reads the kept
 * target through GetCursorTarget, so a target survives small slips off it.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.SimpleSelect;
namespace RENNOTIA.Nullpoint.Managers
{
	/* CursorManager
	 *
	 * Handles what cursor should be displayed based on mouse targets.
	**/
	public class CursorManager : MonoBehaviour
	{
		public const string TAG_PLAYER = "Player";
		public const string TAG_ENEMY = "Enemy";
		public const string TAG_INTERACT = "Interact";
		public const string TAG_PICKUP = "Pickup";
		public const string TAG_DESTRUCTABLE = "Destructable";
		/// <summary>
		/// Assigned to this in Start.
		/// </summary>
		public static CursorManager current;
		public Texture2D Cursor_Default;
		public Texture2D Cursor_Attack;
		public Texture2D Cursor_Interact;
		public Texture2D Cursor_Pickup;
		public Texture2D Cursor_Unavailable;
		
		public Vector2 Default_hotSpot = Vector2.zero;
		public Vector2 Attack_hotSpot = Vector2.zero;
		public Vector2 Interact_hotSpot = Vector2.zero;
		public Vector2 Pickup_hotSpot = Vector2.zero;
		public Vector2 Unavailable_hotSpot = Vector2.zero;

		public CursorMode softwareCursor = CursorMode.Auto;
		public LayerMask EntityMask;
		/// <summary>
		/// Cached so Cursor.SetCursor is called only when the type actually changes.
		/// </summary>
		private CursorType Type;
		private Camera cam;

		private Transform _cursorTarget;
		private bool _overCursorTarget;
		private Vector2 _lastPositiveMouseOver = Vector2.zero;	// Keep track of when we lose track of our target un-gracefully.

		/// <summary>
		/// Measured in screen pixels against Input.mousePosition. With an exit at (100,100) and a
		/// value of 15, the target holds until the mouse is more than 15 pixels from that point.
		/// </summary>
		public float magnetismDistance = 15f;

		#region MonoBehaviour Methods
		/// <summary>
		/// Starts as Primary, the enum's default value. It is written by the crew input and crew
		/// menu controllers.
		/// </summary>
		public State state {
			get;
			set;
		}

		private void Start() 
		{
			current = this;
			Type = CursorType.Default;		// Start default
			Cursor.SetCursor(Cursor_Default, Default_hotSpot, softwareCursor);
			cam = Camera.main;
		}

		private void Update()
		{
			// For now, we want the cursor set default. We could probably change this to just return to the last state.
			CheckBlockSelections();

			// Secondary and Menu Cursors are run somewhere else.
			if (state == State.Primary) {
				ProcessCursorHover();
			}
		}

		private void CheckBlockSelections()
		{
			// Instantly set to default the cursor based on state.
			if (state == State.Menu) {
				// Acts once on entering Menu: it blocks selection changes, resets the cursor and
				// forgets the target.
				if (!Selections.IsChangeBlocked()) {
					Selections.SetBlockChange(true);
					SetCursorType(CursorType.Default);
					_cursorTarget = null;
				}
			}
			else {
				if (Selections.IsChangeBlocked()) {
					Selections.SetBlockChange(false);
				}
			}
		}
		#endregion

		#region Cursor Selection Behavior
		public void OnPointerEnter(Transform entityTransform, CursorType cursor)
		{
			_overCursorTarget = true;
			// The flag is set before the early return, so re-entering the current target cancels a
			// pending magnetism drop.
			if (entityTransform == _cursorTarget) {
				return;
			}
			_cursorTarget = entityTransform;
			SetCursorType(cursor);
		}

		public void OnPointerExit(Transform entityTransform, Vector2 eventPosition)
		{
			// Exits from other objects are ignored. The target itself is kept, and only the exit
			// position is recorded for the distance check.
			if (entityTransform != _cursorTarget) {
				return;
			}
			_overCursorTarget = false;
			_lastPositiveMouseOver = eventPosition;
		}

		public void OnTargetDisable(Transform entityTransform)
		{
			if (entityTransform != _cursorTarget) {
				return;
			}
			_overCursorTarget = false;
			_cursorTarget = null;
			SetCursorType(CursorType.Default);
		}

		private void ProcessCursorHover()
		{
			int count = Selections.GetSelectionCount();
			if (_cursorTarget != null) {
				// Any target is dropped when the selection is empty, since no command could use
				// it.
				if (count == 0 || (!_overCursorTarget && Vector2.Distance(Input.mousePosition, _lastPositiveMouseOver) > magnetismDistance)) {
					_cursorTarget = null;
					SetCursorType(CursorType.Default);
				}
			}
		}
		#endregion



		public Transform GetCursorTarget()
		{
			return _cursorTarget;
		}

		/// <summary>
		/// Returns null both when there is no target and when the target lacks a component of type
		/// T.
		/// </summary>
		public T GetCursorTarget<T>() where T: MonoBehaviour
		{
			if (_cursorTarget == null) {
				return null;
			}
			return _cursorTarget.GetComponent<T>();
		}
		

		// Cursor Methods

		/* SetCursorType(CursorType)
		 * Manages sets the type of cursor.
		*/
		
		private void SetCursorType(CursorType newType)
		{
			// Setting the current type again is a no-op.
			if (newType != Type) {
				switch (newType) {
				case CursorType.Default:
					Type = CursorType.Default;
					Cursor.SetCursor(Cursor_Default, Default_hotSpot, softwareCursor);
					break;
				case CursorType.Attack:
					Type = CursorType.Attack;
					Cursor.SetCursor(Cursor_Attack, Attack_hotSpot, softwareCursor);
					break;
				case CursorType.Interact:
					Type = CursorType.Interact;
					Cursor.SetCursor(Cursor_Interact, Interact_hotSpot, softwareCursor);
					break;
				case CursorType.Pickup:
					Type = CursorType.Pickup;
					Cursor.SetCursor(Cursor_Pickup, Pickup_hotSpot, softwareCursor);
					break;
				case CursorType.Unavailable:
					Type = CursorType.Unavailable;
					Cursor.SetCursor(Cursor_Unavailable, Unavailable_hotSpot, softwareCursor);
					break;
				}
			}
		}
		
		/* CursorType GetCursorType()
		 * Returns the current CursorType enum number indicator.
		*/
		public CursorType GetCursorType()
		{
			return Type;
		}

		public enum CursorType
		{
			Default,
			Attack,
			Interact,
			Pickup,
			Unavailable
		}

		public enum State
		{
			Primary,
			Secondary,
			Menu,
		}
	}
}
