using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.Util;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent (typeof (CharacterController))]
	[RequireComponent (typeof (Seeker))]
	public class MovableAgent : AIPath
	{
		public Action ReachedTarget;
		public Action PathFailed;
		public Action<bool> Deployed;
		
		public Action MoveStarted;
		public Action MoveStopped;

		private Transform focus;
		protected Vector3 _orientDirection;
		protected Vector3 _desiredVelocity;
		
		protected TargetReticleController targetVisuals;
        protected AnimationModule _animMod;
		
		public Transform spawnLocation;
		
		private Path currentPath;
		
		private GraphNode _prevNode;
		private GraphNode _currentNode;

		private Vector3 _prevPosition;
        [NonSerialized] private int _legalArea;

        private NNConstraint getNearestConstraint;
		

        [Tooltip ("The speed under which the agent will set itself to no speed.")]
        public float sleepVelocity = 0.4F;

		/** The default speed of this agent. */
		[Tooltip ("The default speed of this agent.")]
		[SerializeField] private float defaultSpeed = 3;

		public CompoundEntity Entity {get; private set; }

		public GraphNode PreviousNode { get { return _prevNode; } }
		public GraphNode CurrentNode { get { return _currentNode; } }
		
		public bool MoveRequestPending { get; private set; }

        public enum OrientModeType
        {
            Simple,
            Fixed,
            Focus
        }
        public enum MoveStateType
        {
            Idle, // Ready to be moved, but also 'off the clock'
            Moving, // Currently moving to/has a path set to it's target location.

            Deployed, // Locked in place until exited deployment mode.

            Locked // Not ready to be moved. "Shut down" the speed control in this case.

        }
		protected MoveStateType _moveState;
		public MoveStateType MoveState
		{
			get { return _moveState; }
			protected set
			{
				if (_moveState != value)
				{
					if (_moveState == MoveStateType.Moving && MoveStopped != null)
						MoveStopped();
					else if (value == MoveStateType.Moving && MoveStarted != null)
						MoveStarted();
				}
				_moveState = value;
			}
		}

        public OrientModeType OrientMode = OrientModeType.Simple;


		public bool TurnInPlaceMode = false;
		private bool turningInPlace;
		
		

		public float DefaultSpeed { get { return defaultSpeed; } }

		public float TurnInPlaceAngle = 90.0f;
		public float TurnInPlaceCompleteAngle = 20.0f;
        protected bool _isTurningDisabled;
        protected float _prevTurningSpeed;

        protected override void Awake()
		{
			base.Awake();
			Speed = defaultSpeed;

            Entity = GetComponent<CompoundEntity>();
            _animMod = GetComponent<AnimationModule>();
			
			
			if (target == null)
			{
				GameObject go = Instantiate(Resources.Load ("AgentMoveTarget")) as GameObject;
           		go.name = name + " MoveTarget";
				
           		target = go.transform;
				target.position = transform.position;
				
				targetVisuals = target.GetComponent<TargetReticleController>();
			
				// Initialize Squad Manager GUI Icon
				if (targetVisuals != null)
					targetVisuals.InitializeDeployGUI(Entity);
				
			}
				
		}
	
		protected override void Start()
		{
			MoveRequestPending = false;
			
			base.Start();
		}

        public void EnterDeploy()
        {
            MoveState = MoveStateType.Deployed;
            if (Deployed != null)
                Deployed(true);
        }
		
		public void ExitDeploy()
        {
            MoveState = MoveStateType.Idle;
            if (Deployed != null)
                Deployed(false);
        }

		public void DisableTurning()
		{
			if (!_isTurningDisabled)
			{
				_prevTurningSpeed = turningSpeed;
				turningSpeed = 0;
				_isTurningDisabled = true;
			}
		}

		public void EnableTurning()
		{
			if (_isTurningDisabled)
			{
				turningSpeed = _prevTurningSpeed;
				_isTurningDisabled = false;
			}
		}

		private void GetNode()
		{
			NNInfo info = AstarPath.active.GetNearest(transform.position);
			_currentNode = info.node;
		}
		
		public Vector3 GetNearestPointOnGraph()
		{
			return GetNearestPointOnGraph(GetFeetPosition());
		}
		
		public Vector3 GetNearestPointOnGraph(Transform t)
		{
			return GetNearestPointOnGraph(t.position);
		}

		public Vector3 GetNearestPointOnGraph(Vector3 pos)
		{
			return AstarPath.active.GetNearest(pos, getNearestConstraint).clampedPosition;
		}
		
		public Vector3 GetPositionFromTargetAtRange(Transform target, float range)
		{
			Vector3 directionFromTarget = Vector3.Normalize(GetFeetPosition() - target.position);
			return target.position + directionFromTarget * range;
		}


		public override void OnPathComplete(Path p)
		{
			MoveRequestPending = false;
			base.OnPathComplete(p);
			currentPath = p;

			if (p.error)
			{
				ActionDebugger.LogError(Entity.behavior, this, "'{0}' [{1}] pathfinding resulted in an error: '{2}'", Entity.RichTextName, Entity.behavior.LogState(), p.errorLog);

				if (PathFailed != null)
					PathFailed();
			}
		}


		public override void OnTargetReached()
		{
			ClearTargetVisuals();

			if (ReachedTarget != null)
				ReachedTarget();
		}
		
		public override Vector3 GetFeetPosition()
		{
			return tr.position;
		}
		

		private void UpdateVelocityAndMove()
		{
			// The main agent movement code seen here already existed in the A*Pathfinder scripts for the equivalent component, so I'll be short on comments.
			_desiredVelocity = Vector3.zero;

			var nextPosition = GetFeetPosition();
			Vector3 velocity2D = CalculateAgentVelocity(nextPosition);

			velocity2D.y = 0;
			if (velocity2D.sqrMagnitude <= (sleepVelocity * sleepVelocity))
				velocity2D = Vector3.zero;
			
			if (_animMod.AgentAnimator.applyRootMotion)
				_desiredVelocity = velocity2D;
			else if (rvoController != null)
			{
				// Use RVO for movement
				rvoController.Move(velocity2D);
				_desiredVelocity = rvoController.velocity;
			}
			else if (controller != null)
			{
				controller.SimpleMove(velocity2D);
				_desiredVelocity = controller.velocity;
			}
		}

		// This variation is a reworking of the A*Pathfinding's AIPath's CalculateVelocity, WITHOUT the side effects.
		protected Vector3 CalculateAgentVelocity(Vector3 currentPosition)
		{
			if (path == null || path.vectorPath == null || path.vectorPath.Count == 0) return Vector3.zero;

			List<Vector3> vPath = path.vectorPath;

			if (vPath.Count == 1) vPath.Insert(0, currentPosition);

			if (currentWaypointIndex >= vPath.Count) { currentWaypointIndex = vPath.Count-1; }

			if (currentWaypointIndex <= 1) currentWaypointIndex = 1;

			while (true)
			{
				if (currentWaypointIndex < vPath.Count - 1)
				{
					float dist = XZSqrMagnitude(vPath[currentWaypointIndex], currentPosition);
					if (dist < pickNextWaypointDist * pickNextWaypointDist)
					{
						lastFoundWaypointPosition = currentPosition;
						lastFoundWaypointTime = Time.time;
						currentWaypointIndex++;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}

			Vector3 dir = vPath[currentWaypointIndex] - vPath[currentWaypointIndex-1];
			Vector3 targetPoint_ = CalculateTargetPoint(currentPosition, vPath[currentWaypointIndex-1], vPath[currentWaypointIndex]);
			dir = targetPoint_ - currentPosition;
			dir.y = 0;
			float targetDist = dir.magnitude;

			float slowdown = Mathf.Clamp01(targetDist / slowdownDistance);
			targetDirection = dir;
			targetPoint = targetPoint_;

			if (currentWaypointIndex == vPath.Count - 1 && targetDist <= endReachedDistance)
			{
				if (!targetReached)
				{
					targetReached = true;
					OnTargetReached();
				}

				// Send a move request of zero (stop)
				return Vector3.zero;
			}

			Vector3 forward;

			if (OrientMode == OrientModeType.Simple)
			{
				forward = tr.forward;
			}
			else
			{
				forward = Vector3.Normalize(targetPoint - tr.position);
			}

			// How fast to move towards the target point
			var dot = Vector3.Dot(dir.normalized, forward);
            float s;

            if (OrientMode == OrientModeType.Simple)
                s = Speed * Mathf.Max(dot, minMoveScale) * slowdown;
            else
                s = Speed * slowdown;
			
			
			if (Time.deltaTime > 0)
			{
				s = Mathf.Clamp(s, 0, targetDist / (Time.deltaTime * 2));
			}

			// Turn In Place
			if (TurnInPlaceMode)
			{
				if (!turningInPlace && Vector3.Angle(transform.forward, dir) >= TurnInPlaceAngle)
					turningInPlace = true;

				if (turningInPlace && Vector3.Angle(transform.forward, dir) <= TurnInPlaceCompleteAngle)
					turningInPlace = false;

				if (turningInPlace)
					s = 0.0f;
			}

			// Velocity                
			return forward * s;
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable ();
			
			GetNode();
			_prevNode = _currentNode;

			_legalArea = (int)_currentNode.Area;
			getNearestConstraint = new NNConstraint();
			getNearestConstraint.walkable = true;
			getNearestConstraint.constrainArea = true;
			getNearestConstraint.area = _legalArea;
		}




		public override void Update ()
		{
			_prevNode = _currentNode;
			
			if (canMove && MoveState == MoveStateType.Moving)
				UpdateVelocityAndMove();
			else
			// Deployed agents don't move unless they're in combat, so we intercept this here.
			 if (MoveState != MoveStateType.Deployed)
				_desiredVelocity = Vector3.zero;

			UpdateAnimations();
		}

		private void LateUpdate()
		{
			GetNode();

			if (_currentNode.Area != _legalArea)
			{
				transform.position = _prevPosition;
				GetNode();
			}
				

			UpdateOrientation ();
			_prevPosition = transform.position;
		}

		protected void UpdateOrientation ()
		{
			if (OrientMode == OrientModeType.Simple)
			{
				if (MoveState == MoveStateType.Moving)
					RotateTowards(targetDirection);
			}
			else if (OrientMode == OrientModeType.Fixed)
			{
                RotateTowards(_orientDirection);
			}
			else if (OrientMode == OrientModeType.Focus)
			{
				if (focus != null)
				{
					Vector3 lookDir = focus.position - transform.position;
					lookDir = Vector3.Normalize(lookDir);
					
					RotateTowards(lookDir);
				}
				else
				{
					Debug.LogError(string.Format("Agent '{0}' attempting to look at a Focus Target, but has no Focus Transform set.", name), this);
					OrientMode = OrientModeType.Simple;
				}
			}
		}



		protected virtual void UpdateAnimations()
		{
			Vector3 relVelocity = tr.InverseTransformDirection(_desiredVelocity);
			relVelocity.y = 0;
			_animMod.SetTargetVelocity(relVelocity.magnitude);
			
			_animMod.AgentAnimator.SetInteger("State", (int)MoveState);
		}

		public void SetTargetOrientation(Vector3 targetDirection)
		{
			_orientDirection = targetDirection;
		}
		
		public void LoseFocus()
		{
			focus = null;
			OrientMode = OrientModeType.Simple;
		}
		
		public void Focus(Transform t)
		{
			focus = t;
		}
        public void Focus(VisibleEntity e)
		{
			focus = e.TargetingPosition;
		}

		public void StartNewMove()
		{
			if (ActionDebugger.IsTracked(Entity.behavior))
				Debug.DrawLine(transform.position, target.position, Color.magenta, 2);

			MoveRequestPending = true;

			SearchPath ();
			OrientMode = OrientModeType.Simple;
			MoveState = MoveStateType.Moving;
		}

		public void StartNewMove(Vector3 TargetPosition)
		{
			StagePossibleMove(TargetPosition);
			StartNewMove();
		}

		public void StartNewMove(Vector3 TargetDirection, bool DeployAfterMove)
		{
			ActionDebugger.Log(Entity.behavior, this, "'{0}' Starting a new move with the possibility of deployment.", name);
			MoveRequestPending = true;

			SearchPath ();
			OrientMode = OrientModeType.Simple;

			_orientDirection = TargetDirection;
			MoveState = MoveStateType.Moving;
		}
		
		public bool VisualsActivated()
		{
			if (targetVisuals != null)
			{
				return targetVisuals.IsActivated();
			}
			
			return false;
		}
		
		public void ActivateTargetVisuals(bool directionVisual, bool replayParticles)
		{
			if (targetVisuals != null)
				targetVisuals.ActivateVisuals(directionVisual, replayParticles);
		}

		

		/// <summary>
		/// Clears the target visuals.
		/// </summary>
		public void ClearTargetVisuals()
		{
			if (targetVisuals != null)
				targetVisuals.CleanUp();
		}

		public void IdleMoveState()
		{
            MoveState = MoveStateType.Idle;
		}





		public void StagePossibleMove(Vector3 NewPosition)
		{
			target.position = NewPosition;
		}

		/// <summary>
		/// Cancels the current move. This resets the target back to the agent's current position, and disables all visuals.
		/// </summary>
		public void CancelAStarMove()
		{
			ClearTargetVisuals();
			
			if (MoveState != MoveStateType.Locked)
            	MoveState = MoveStateType.Idle;
		}

        public virtual void Kill()
        {
            CancelAStarMove();
            canMove = false;
            MoveState = MoveStateType.Locked;
            OrientMode = OrientModeType.Simple;

            target.gameObject.SetActive(false); // Hides target ref and deploy visuals from enemies
        }


		/// <summary>
		/// Determines if the agent is in Tolerance of the specified angle from TargetDirection, and returns.
		/// </summary>
		/// <returns><c>true</c> if this instance is within Tolerance the specified TargetDir AccuracyTolerance; otherwise, <c>false</c>.</returns>
		/// <param name="AccuracyTolerance">The size of the rotation bias in Degrees.</param>
		public bool WithinAngle(Vector3 TargetDir, float AccuracyTolerance)
		{
			// Create a rotation for our TargetDir and return it
			Quaternion targetRotation = Quaternion.FromToRotation(Vector3.forward, TargetDir);
			
			// Get the angle between our rotation and the target rotation
			float angleBetween = Quaternion.Angle(transform.rotation, targetRotation);
			if (Mathf.Abs(angleBetween) <= AccuracyTolerance / 2)
			{
				// We're within tolerance.
				return true;
			}
			else
			{
				// We're outside tolerance.
				return false;
			}
		}
		
		/// <summary>
		/// Determines if the agent is within tolerance of the the specified angle from Target, and returns.
		/// </summary>
		/// <returns><c>true</c> if this instance is within al ining with the specified Target and Tolerance.</returns>
		/// <param name="Target">The Target to rotate towards.</param>
		/// <param name="AccuracyTolerance">The size of the rotation bias in Degrees.</param>
		public bool WithinAngle(Transform Target, float AccuracyTolerance)
		{
			if (Target == null)
				return false;
			
			// We need to align on a flat plane, so we set the y to this character's y.
			Vector3 levelTargetPos = Target.position;
			levelTargetPos.y = transform.position.y;
			
			
			// The given target direction is relative to our character, so we figure out where the target is relative to our position.
			Vector3 targetDir = levelTargetPos - transform.position;
			
			
			return WithinAngle(targetDir, AccuracyTolerance);
		}


		public void AdjustMaxSpeed(float amount)
		{
			defaultSpeed += amount;
			Speed += amount;
		}


        /// <summary>
        /// Gets the correct reload command action, wich is mostly a wrapper for checking if this agent is deployed.
        /// </summary>
        /// <returns>The reload command action.</returns>
		public CommandAction GetReloadCommandAction(CrewAgentBehaviors crew, InventorySlot slot = null)
        {
            CommandAction ga;

		    if (MoveState == MoveStateType.Deployed)
				ga = new DeployedReloadAction(crew, slot);
			else
				ga = new ReloadAction(crew, slot);

            return ga;
        }

        public CommandAction GetApplyMedkitCommandAction(CrewAgentBehaviors behavior, InventorySlot medkitSlot, HealthModule target)
        {
            CommandAction ga;
            
            if (MoveState == MoveStateType.Deployed)
                ga = new DeployedApplyMedkitAction(behavior, medkitSlot, target);
            else 
                ga = new ApplyMedkitAction(behavior, medkitSlot, target);

            return ga;
        }
		
		private void OnDrawGizmos()
		{
			if (currentPath == null)
				return;
			
			for (int i = 0; i < currentPath.vectorPath.Count; i++)
			{
				Gizmos.color = Color.cyan;
				Vector3 p = currentPath.vectorPath[i];
				Gizmos.DrawWireSphere(p, 0.2F);

				Gizmos.color = Color.blue;
				if (i < currentPath.vectorPath.Count - 1)
					Gizmos.DrawLine(p, currentPath.vectorPath[i+1]);
			}
		}
	}
}
