/*
 * Turns keyboard and pointer input into orders for the selected crew. Update re-reads the
 * selection every frame and maps digit keys to crew groups: Alt+digit forms a group, Ctrl+digit
 * recalls one, and plain 1–5 focus. A move follows press, drag and release through the bound
 * pointer handlers. The press places and orients a formation clone and stages each agent on a
 * node. A drag past MinDragDistance switches to a directional deploy with a facing. The release
 * sends the orders. Use-on mode, held in useOnEventOwner, suppresses move orders until a command
 * or a click on the kill plane clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.Managers
{
	public class CrewInputController : MonoBehaviour
	{
		/// <summary>
		/// Returns a fresh list built from the array last read in Start or Update, so callers
		/// cannot change the array this class iterates.
		/// </summary>
		public List<Selectable> SelectedAgents { get { return new List<Selectable>(selectedAgents); } }
		public CrewAgentBehaviors UseOnEventOwner { get { return useOnEventOwner; } }

		/// <summary>
		/// Assigned to this in Start, so it points at whichever instance started most recently.
		/// </summary>
		public static CrewInputController current;
		public AudioClip MoveOrderClip;
		public LayerMask MovementMask;
		public LayerMask EntityMask;
		public FormationMold DefaultFormation;
		/// <summary>
		/// Distance in world units between the press point and the flattened drag point; shorter
		/// drags stay plain moves.
		/// </summary>
		public float MinDragDistance = 1f;
		[Tooltip("If true, the Formation will try to face itself 'forward' relative to the average position of the selection group.")]
		public bool UpdateFormationOrientOnClick = true;  // Refaces Formation to forward (based on group center mass)

		// Privates
		private bool _directionalMoveCommand;
		/// <summary>
		/// Unit direction from an agent's staged target to the drag point, recomputed for each
		/// agent in OnMoveDrag, so it ends up holding the value for the last selected agent. Deploy
		/// orders use it on release.
		/// </summary>
		private Vector3 _orientTarget;
		private float _dragDistance;
		/// <summary>
		/// Ground point of the last press; updated only when the raycast against MovementMask hits.
		/// </summary>
		private Vector3 _downClickPos;
		private Camera _cam;
		/// <summary>
		/// Set by a press with a non-empty selection and cleared on release. Drag and release do
		/// nothing without it, so a release that started elsewhere issues no orders.
		/// </summary>
		private bool _moveInProgress;
		private CursorManager _cursorManager;
		/// <summary>
		/// Runtime clone of DefaultFormation that is moved and rotated on every press. It stays
		/// null when the default is missing or has no nodes.
		/// </summary>
		private FormationMold _currentFormation;
		private Selectable[] selectedAgents;
		/// <summary>
		/// True when the press landed on one of the selected agents. It turns a directional release
		/// into deploy-in-place instead of move-and-deploy.
		/// </summary>
		private bool rightClickOccuredOnSelected;
		private Selectable clickedSelectable;
		[System.NonSerialized]
		private CrewAgentBehaviors useOnEventOwner;
		public UseOnIcon useOnIcon;

		#region Monobehaviour Methods
		public void Start()
		{
			current = this;
			_cam = Camera.main;
			selectedAgents = Selections.GetSelected();

			if (_cursorManager == null) {
				_cursorManager = GetComponentInChildren<CursorManager>();
			}
			if (_cursorManager == null) {
				Debug.LogError("No Cursor Manager has been found by the Input Controller.");
			}

			// The scene doesn't really care about which Formation clone it begins with, 
			// so we just clone the providec prefab for later modification. 
			if (DefaultFormation == null || DefaultFormation.FormationNodes.Count == 0) {
                Debug.LogError("Invalid Default Formation has been hooked up to the Crew Input Controller.");
			} else {
				// Clones the formation so that moving and rotating it per order leaves the
				// assigned prefab untouched.
				_currentFormation = Instantiate(DefaultFormation).GetComponent<FormationMold>();
			}
		}

		private void Update()
		{
			// Refreshed every frame so the group keys and the pointer handlers work on the current
			// selection.
			selectedAgents = Selections.GetSelected();

			// Alt + Key modifiers for groups.
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) {
				if (Input.GetKeyDown(KeyCode.Alpha1)) 
					CrewManager.current.FormGroup(0, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha2)) 
					CrewManager.current.FormGroup(1, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha3)) 
					CrewManager.current.FormGroup(2, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha4)) 
					CrewManager.current.FormGroup(3, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha5)) 
					CrewManager.current.FormGroup(4, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha6)) 
					CrewManager.current.FormGroup(5, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha7)) 
					CrewManager.current.FormGroup(6, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha8)) 
					CrewManager.current.FormGroup(7, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha9)) 
					CrewManager.current.FormGroup(8, selectedAgents);
				if (Input.GetKeyDown(KeyCode.Alpha0)) 
					CrewManager.current.FormGroup(9, selectedAgents);
			}
			else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
				if (Input.GetKeyDown(KeyCode.Alpha1)) 
					CrewManager.current.GetGroup(0);
				if (Input.GetKeyDown(KeyCode.Alpha2)) 
					CrewManager.current.GetGroup(1);
				if (Input.GetKeyDown(KeyCode.Alpha3)) 
					CrewManager.current.GetGroup(2);
				if (Input.GetKeyDown(KeyCode.Alpha4)) 
					CrewManager.current.GetGroup(3);
				if (Input.GetKeyDown(KeyCode.Alpha5)) 
					CrewManager.current.GetGroup(4);
				if (Input.GetKeyDown(KeyCode.Alpha6)) 
					CrewManager.current.GetGroup(5);
				if (Input.GetKeyDown(KeyCode.Alpha7)) 
					CrewManager.current.GetGroup(6);
				if (Input.GetKeyDown(KeyCode.Alpha8)) 
					CrewManager.current.GetGroup(7);
				if (Input.GetKeyDown(KeyCode.Alpha9)) 
					CrewManager.current.GetGroup(8);
				if (Input.GetKeyDown(KeyCode.Alpha0)) 
					CrewManager.current.GetGroup(9);
			}
			else {
				if (Input.GetKeyDown(KeyCode.Alpha1)) 
					CrewManager.current.Focus(0);
				if (Input.GetKeyDown(KeyCode.Alpha2)) 
					CrewManager.current.Focus(1);
				if (Input.GetKeyDown(KeyCode.Alpha3)) 
					CrewManager.current.Focus(2);
				if (Input.GetKeyDown(KeyCode.Alpha4)) 
					CrewManager.current.Focus(3);
				if (Input.GetKeyDown(KeyCode.Alpha5)) 
					CrewManager.current.Focus(4);
			}
		}
		#endregion

		#region Interactions
		private void ProcessInteractCommands()
		{
			// Use-on mode is cleared only when something is selected. The target is the
			// CursorManager hover target, and nothing is ordered if it has no IEO component.
			if (Selections.GetSelectionCount() > 0) {
				ClearUseOnMode();
				IEO interactable = _cursorManager.GetCursorTarget<IEO>();
				if (interactable != null) {
					foreach (Selectable unit in selectedAgents) {
						CrewAgentBehaviors behave = unit.Entity.behavior as CrewAgentBehaviors;
						if (behave != null) {
							behave.CommandInteract(interactable);
						}
						else {
							Debug.LogError("Interract Command Failed. No Behavior Component on " + unit.name);
						}
					}
				}
			}
		}

		private void ProcessPickupCommands()
		{
			if (Selections.GetSelectionCount() > 0) {
				ClearUseOnMode();
				// A null pickup skips every agent inside the loop, so no order and no error is
				// produced.
				PickupIEO pickup = _cursorManager.GetCursorTarget<PickupIEO>();
				
				foreach (Selectable unit in selectedAgents) {
					if (pickup != null) {
						CrewAgentBehaviors behave = unit.Entity.behavior as CrewAgentBehaviors;
						if (behave != null) {
							behave.CommandPickup(pickup);
						}
						else {
							Debug.LogError("Attack Command Failed. No Behavior Component on " + unit.name);
						}
					}
				}
			}
		}

		private void ProcessAttackCommands()
		{
			if (Selections.GetSelectionCount() > 0) {
				ClearUseOnMode();
				// Takes the raw hover transform with no component check. Behaviors are cast to
				// BasicBehaviors here, unlike the CrewAgentBehaviors cast used by interact and
				// pickup.
				Transform combatTarget = _cursorManager.GetCursorTarget();
				
				foreach (Selectable unit in selectedAgents) {
					if (combatTarget != null) {
						BasicBehaviors behave = unit.Entity.behavior as BasicBehaviors;
						if (behave != null) {
							behave.CommandAttack(combatTarget);
						}
						else {
							Debug.LogError("Attack Command Failed. No Behavior Component on " + unit.name);
						}
					}
				}
			}
		}
		#endregion


		#region Movement
		// Gets bound to the MoveOptions handler.
		public void OnMovePointerDown(PointerEventData eventData)
		{
			// Clear the use on mode if the moving click was in free space.
			// The killplane is made to cover just that and nothing else.
			if (eventData.pointerCurrentRaycast.gameObject == KillPlane.current.gameObject) {
				ClearUseOnMode();
			}

			// Reset on every press; set below only if the raycast object is one of the selected
			// agents.
			rightClickOccuredOnSelected = false;
			if (Selections.GetSelectionCount() > 0) {
				_moveInProgress = true;
				if (MoveOrderClip != null && GUIAudioManager.current != null) {
					GUIAudioManager.current.PlaySound(MoveOrderClip);
				}
				_directionalMoveCommand = false;
				// Moves the formation root to the ground hit and records _downClickPos. On a miss,
				// both keep their previous values.
				UpdateTargetToCursorPosition(eventData, _currentFormation.transform);

                // Refaces the formation before we assign agents to nodes.
                if (UpdateFormationOrientOnClick) {
                    // Faces the formation from the group centre toward the click on the horizontal
                    // plane. For a centre of (0,0,0) and a click at (10,0,0), the formation looks
                    // down +x.
                    Vector3 averagePos = GetSelectedAgentsAveragePosition();
                    Vector3 averageDir = _downClickPos - averagePos;
                    averageDir.y = 0;
                    _currentFormation.transform.rotation = Quaternion.LookRotation(averageDir);
                    Debug.DrawLine(averagePos, _downClickPos, Color.red, 2f);
                }
                
                // Must follow the rotation, because the node world positions read here depend on
                // it.
                ApplySelectedTargetsToFormation(_currentFormation);

				// Null when the press hit ground or the kill plane rather than a selectable.
				clickedSelectable = eventData.pointerCurrentRaycast.gameObject.GetComponent<Selectable>();
				
				foreach (Selectable s in selectedAgents) {
					if (clickedSelectable == s) {
						rightClickOccuredOnSelected = true;
					}

					MovableAgent agent = s.Entity.agent;
					// Resets each agent to non-directional target visuals at press time; the drag
					// may switch them to the directional form.
					agent.ActivateTargetVisuals(false, true);
					_directionalMoveCommand = false;
				}
			}
		}
		
		// Gets bound to the MoveOptions Handler.
		// Checks for Directional Up Events.
		public void OnMovePointerUp(PointerEventData eventData)
		{
			// OnUp gets called even if the initial click is outside of the MoveOn
			// Setting this back here to always be up, if it has it will be updated
			// next frame. This is basically osmosis dependencies.
			_cursorManager.state = CursorManager.State.Primary;

			// Ignores releases with no matching press, after the cursor state has already been
			// restored.
			if (!_moveInProgress) {
				return;
			}
			_moveInProgress = false;
			
			if (Selections.GetSelectionCount() > 0) {
				foreach (Selectable s in selectedAgents) {
					// Reads the state left by the press and drag: _directionalMoveCommand,
					// _orientTarget and rightClickOccuredOnSelected.
					IssueMoveCommand(s.Entity);

					MovableAgent agent = s.Entity.agent;
					
					// Don't display visuals for repeat orders.
					if (!agent.VisualsActivated()) {
						agent.ActivateTargetVisuals(_directionalMoveCommand, true);
					}
				}
			}
		}
		
		// Binds to window drag event.
		public void OnMoveDrag(PointerEventData eventData)
		{
			if (!_moveInProgress) {
				return;
			}
			
			if (Selections.GetSelectionCount() > 0) {
				// Secondary stops CursorManager from running hover processing during the drag;
				// OnMovePointerUp puts it back to Primary.
				_cursorManager.state = CursorManager.State.Secondary;
				RaycastHit hit;
				if (Physics.Raycast(_cam.ScreenPointToRay(eventData.position), out hit, Mathf.Infinity, MovementMask.value)) {
					Vector3 dragPoint = hit.point;
					// Flattened to the press height so the threshold measures horizontal spread.
					// Example: a press at (0,0,0) and a drag at (0.6,0,0.8) give 1.0, which meets
					// a MinDragDistance of 1 and makes the move directional.
					dragPoint.y = _downClickPos.y;

					// Deploy orientation only plz.
					
					bool distAchieved = Vector3.Distance(dragPoint, _downClickPos) >= MinDragDistance;
					
					foreach (Selectable s in selectedAgents) {
						MovableAgent agent = s.Entity.agent;
						Transform target = agent.target;
						
						if (distAchieved) {
							agent.ActivateTargetVisuals(true, false);  // only render dir strike, not FoW
							_directionalMoveCommand = true;
							
							// Turns each agent's staged target to face the drag point, so every
							// agent gets its own facing, while _orientTarget keeps only the last
							// one.
							target.LookAt(dragPoint);
							_orientTarget = dragPoint - target.position;
							_orientTarget = _orientTarget / _orientTarget.magnitude;
						}
						else {
							agent.ActivateTargetVisuals(false, false);  // just undo the deploy visuals
							_directionalMoveCommand = false;
						}
					}
				}
			}
		}
		#endregion

		#region Core Move Functions

		/*
		 * ApplySelectedTargetsToFormation
		 * Loops through the selected agents and assigns them missions to the nodes of the defined formation.
		**/
		private void ApplySelectedTargetsToFormation(FormationMold formation)
		{
			// Agents cycle through the nodes in selection order. With 3 nodes and 5 agents, the
			// nodes used are 0, 1, 2, 0, 1, so extra agents share node positions.
			int index = 0;
			int numNodes = formation.FormationNodes.Count;
			// With no nodes, every agent is staged at the formation root.
			if (numNodes < 1) {
				Debug.LogWarning("Warning: Applying Targets to a Formation with no Nodes.");
				foreach (Selectable unit in selectedAgents) {
					MovableAgent agent = unit.Entity.agent;
					if (agent != null) {
						// Only stages a position; the order goes out on release through
						// IssueMoveCommand.
						agent.StagePossibleMove(formation.transform.position);
					}
					else {
						Debug.LogWarning("Input Controller attempting to update a Target Move Position of agent: " + unit.name + ", but " +
						"cannot find an InfantryAIAgent component.");
					}
				}
			}
			else {
				foreach (Selectable unit in selectedAgents) {
					MovableAgent agent = unit.GetComponent<MovableAgent>();
					if (agent != null) {
						Transform node = formation.FormationNodes[index];
						agent.StagePossibleMove(node.position);
					} else {
						Debug.LogWarning("Input Controller attempting to update a Target Move Position of agent: " + unit.name + ", but " +
							"cannot find an InfantryAIAgent component.");
					}
					
					if (index == formation.FormationNodes.Count-1) {
						index = 0;
					}
					else {
						index++;
					}
				}
			}
		}



		/*
		 * GetSelecteAgentsAveragePosition()
		 * Returns the average center point of the selected agents.
		**/
		private Vector3 GetSelectedAgentsAveragePosition()
		{
			Vector3 average = Vector3.zero;
			foreach (Selectable unit in selectedAgents) {
				average += (unit.transform.position);
			}
			// Arithmetic mean of the transform positions. It divides by the array length, and the
			// only caller runs it after checking that the selection count is above zero.
			return average / selectedAgents.Length;
		}

		public void UpdateTargetToCursorPosition(PointerEventData eventData, Transform target)
		{
			Vector3 clickPos;
			if (GetCursorPosition(eventData, out clickPos)) {
				target.position = clickPos;
				_downClickPos = clickPos;
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Returns false and Vector3.zero on a miss, so callers must check the result before using
		/// the point.
		/// </summary>
		private bool GetCursorPosition(PointerEventData eventData, out UnityEngine.Vector3 point)
		{
			RaycastHit hit;
			if (Physics.Raycast(_cam.ScreenPointToRay(eventData.position), out hit, Mathf.Infinity, MovementMask.value)) {
				point = hit.point;
				return true;
			}
			point = Vector3.zero;
			return false;
		}

		public void ClearUseOnMode()
		{
			useOnEventOwner = null;
			// Dereferences useOnIcon, so it must be assigned in the scene.
			useOnIcon.enabled = false;
		}

		public void EngageUseOnMode(CrewAgentBehaviors user, Sprite sprite)
		{
			Debug.Log ("UseOn Mode invoked by " + user.name);
			// Selects the user before recording it as owner and showing its sprite on the icon.
			Selections.AddSelection(user.Entity.selectableMod, true);
			useOnEventOwner = user;
			useOnIcon.SetImage(sprite);
			useOnIcon.enabled = true;
		}

		public void IssueMoveCommand(CompoundEntity entity)
		{
			if (useOnEventOwner != null) {
				return;
			}

			CrewAgentBehaviors agent = entity.behavior as CrewAgentBehaviors;

			// There are three outcomes. A directional order with the press on a selected agent
			// deploys in place facing _orientTarget. Any other directional order moves and then
			// deploys. A plain click calls CommandMove. Entities whose behavior is not
			// CrewAgentBehaviors get no order.
			if (_directionalMoveCommand) {
				if (agent != null) {
					if (rightClickOccuredOnSelected) {
						agent.CommandDeployInPlace(_orientTarget);
					}
					else {
						agent.CommandMoveAndDeploy(_orientTarget, false);
					}
				}
			}
			else {
				if (agent != null) {
					agent.CommandMove();
				}
			}
		}
		#endregion

		// Called by buttons.
		public void OnClickInteract(CursorManager.CursorType cursor)
		{
			switch (cursor) {
			case CursorManager.CursorType.Attack:
				ProcessAttackCommands();
				break;
			case CursorManager.CursorType.Interact:
				ProcessInteractCommands();
				break;
			case CursorManager.CursorType.Pickup:
				ProcessPickupCommands();
				break;
			// Default and Unavailable cursors issue nothing.
			default:
				break;
			}
		}

	}
}
