/*
 * Tracks which VisibleEntity objects the parent CompoundEntity can see. A trigger SphereCollider
 * gathers mask-matching candidates into PossibleEntities; each LateUpdate, ProcessEntities tests
 * visible and candidate entities against a close radius, a forward cone and a blocker raycast,
 * moving them into or out of VisibleEntities and raising GainedSight or LostSight. The radius and
 * forward ranges ease toward targets chosen by the SetTo methods or SetLoSTargeting, and the
 * trigger's radius follows the larger of the two. Initialize runs from Start unless called
 * earlier, after Awake has found the parent entity.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using RENNOTIA.Nullpoint.Actions;
    using NullPoint.Utilities.Extensions;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Bundles target ranges and transition speeds for SetLoSTargeting(LoSTriggerSettings).
    /// </summary>
    [Serializable]
    public class LoSTriggerSettings
    {
        public float LoS_Radius;
        public float LoS_Forward;
        public float RadiusTransitionSpeed;
        public float ForwardTransitionSpeed;
    }

    /// <summary>
    /// This is the backbone of LoS processing. This does not process actual rendering,
    /// so OnBecameVisible and OnBecameInvisible will not work on VisibleEntity GameObjects.
    /// This requires a SphereCollider as a trigger to run OnTriggerEnter and OnTriggerExit.
    /// Otherwise, this could not process much of anything.
    /// </summary>
    [RequireComponent(typeof(SphereCollider))]
    public class LoSManager : BaseModule<CompoundEntity>
    {
        // Always sends VisibleEntity that lost/gained sight.
        public System.Action<VisibleEntity> GainedSight;

        public System.Action<VisibleEntity> LostSight;

        // Exposed LoS Variables
        [SerializeField]
        private bool VisibleRadiusLoS = false;
        /// <summary>
        /// When VisibleRadiusLoS is set, Update keeps this camera's far clip plane equal to the
        /// current radius range.
        /// </summary>
        public Camera RadiusCamera = null;

        [SerializeField]
        private bool VisibleForwardLoS = false;
        public Camera ForwardCamera = null;

        /// <summary>
        /// Only colliders on these layers are considered by the trigger callbacks.
        /// </summary>
        public LayerMask DetectionMask;
        public float LoS_Radius_Standard;
        public float LoS_Radius_Deployed;
        public float LoS_Radius_Interacting;

        /// <summary>
        /// Full cone angle in degrees; IsEntityVisibleInternal tests against half of it, so 90
        /// admits targets up to 45 degrees off forward.
        /// </summary>
        public float LoS_Forward_FoV;
        public float LoS_Forward_Standard;
        public float LoS_Forward_Deployed;
        public float LoS_Forward_Interacting;

        /// <summary>
        /// Rate at which the Lerp parameter grows; a transition completes after 1/speed seconds, so
        /// 1.0 takes one second.
        /// </summary>
        public float ForwardTransitionSpeed = 1.0f;
        public float RadiusTransitionSpeed = 1.0f;

        /// <summary>
        /// Transition speeds used only by SetToDead.
        /// </summary>
        public float ForwardDeathTransition = 1.0f;
        public float RadiusDeathTransition = 1.0f;

        [Tooltip("Similar to Layer, this is what types of VisibleEntity objects it will bother tracking.")]
        [EnumFlags]
        public Visibility visibilityMask;

        [Tooltip("The list of Game Objects currently visible to this manager. Updated at Runtime, and public for ease of use. Updating this in design time does nothing.")]
        // These list are public for ease of access only.
        // Do not update unless you wish to fake LoS.
        public List<VisibleEntity> VisibleEntities = new List<VisibleEntity>();

        [Tooltip("The list of Game Objects inside the trigger. Updated at Runtime, and public for ease of use. Updating this in design time does nothing.")]
        public List<VisibleEntity> PossibleEntities = new List<VisibleEntity>();

        /// <summary>
        /// Current ranges drive the visibility test and trigger size; Update moves them toward the
        /// targets.
        /// </summary>
        protected float _forwardLoS_Current = 0f;
        protected float _radiusLoS_Current = 0f;
        protected float _forwardLoS_Target = 0f;
        protected float _radiusLoS_Target = 0f;

        protected float _currentForwardTransSpeed = 1f;
        protected float _currentRadiusTransSpeed = 1f;

        /// <summary>
        /// Accumulated Lerp parameters, reset to zero by SetLoSTargeting; once one reaches 1 its
        /// current value equals the target exactly and that transition stops.
        /// </summary>
        protected float _timerRadius = 0f;
        protected float _timerForward = 0f;

        /// <summary>
        /// Set whenever a transition runs; nothing in this class resets it, so after the first
        /// transition UpdateMaxVision runs every Update.
        /// </summary>
        protected bool ShouldUpdateMaxVision = false;
        /// <summary>
        /// Lets Initialize be called before Start without Start running it again.
        /// </summary>
        protected bool initialized = false;

        /// <summary>
        /// The trigger sphere; its radius tracks the larger range so every entity either test could
        /// accept can reach PossibleEntities.
        /// </summary>
        protected SphereCollider _maxVision;

        /// <summary>
        /// Makes physics ignore contacts between the trigger and the owner's own
        /// CharacterController. Does nothing if the entity or controller is missing or either
        /// collider is disabled.
        /// </summary>
        public void OptimizeCollisions()
        {
            if (Entity == null ||
                Entity.controller == null ||
                !_maxVision.enabled ||
                !Entity.controller.enabled)
                return;

            Physics.IgnoreCollision(_maxVision, Entity.controller, true);
        }

        /// <summary>
        /// Pushes current ranges and facing to the display cameras, switches their LOS source
        /// components on or off, re-centres the trigger on the radius camera's local position and
        /// resizes it. Needs _maxVision from Awake.
        /// </summary>
        public void SetDisplayLOS(bool radius, bool forward)
        {
            if (RadiusCamera != null)
            {

                RadiusCamera.farClipPlane = _radiusLoS_Current;
                RadiusCamera.transform.rotation = transform.rotation;

                _maxVision.center = RadiusCamera.transform.localPosition;

                // The radius camera must carry a LOSSourceCube, as the result is used without a
                // null check; the forward camera likewise needs a LOSSource.
                RadiusCamera.GetComponent<LOS.LOSSourceCube>().enabled = radius;
            }

            if (ForwardCamera != null)
            {
                ForwardCamera.farClipPlane = _forwardLoS_Current;
                ForwardCamera.fieldOfView = LoS_Forward_FoV;

                ForwardCamera.transform.position = transform.position;
                ForwardCamera.transform.rotation = transform.rotation;

                ForwardCamera.GetComponent<LOS.LOSSource>().enabled = forward;
            }

            UpdateMaxVision();
        }

        /// <summary>
        /// Entity comes from the parent's CompoundEntity, not this object's, so the object must
        /// have a parent transform; base.Awake is not called.
        /// </summary>
        protected override void Awake()
        {
            _maxVision = GetComponent<SphereCollider>();

            Entity = this.transform.parent.GetComponent<CompoundEntity>();
        }

        /// <summary>
        /// Snaps both ranges to their standard values with no transition, then applies the display
        /// setup. A missing parent entity only logs a warning.
        /// </summary>
        public virtual void Initialize()
        {
            initialized = true;

            if (Entity == null)
            {
                Debug.LogWarning("LoSManager could not find parental CompoundEntity.", this);
            }
            else
            {
                OptimizeCollisions();
            }

            _radiusLoS_Target = LoS_Radius_Standard;
            _radiusLoS_Current = LoS_Radius_Standard;

            _forwardLoS_Target = LoS_Forward_Standard;
            _forwardLoS_Current = LoS_Forward_Standard;

            SetDisplayLOS(VisibleRadiusLoS, VisibleForwardLoS);
        }

        protected virtual void Start()
        {
            if (!initialized) Initialize();
        }

        protected virtual void Update()
        {
            // LoS shifting based on player state.
            if (_radiusLoS_Current != _radiusLoS_Target)
            {
                // Example: target 10 from 0 at speed 1 with 0.1 s frames: timer 0.1 gives 1, timer
                // 0.2 gives 1 + 9 × 0.2 = 2.8, and at timer 1 the value is exactly 10. Each step
                // lerps from the already moved value, so the approach speeds up. A speed of 0
                // leaves the value stuck.
                _timerRadius += Time.deltaTime * _currentRadiusTransSpeed;
                _radiusLoS_Current = Mathf.Lerp(_radiusLoS_Current, _radiusLoS_Target, _timerRadius);

                if (VisibleRadiusLoS && RadiusCamera != null)
                    RadiusCamera.farClipPlane = _radiusLoS_Current;
                                
                ShouldUpdateMaxVision = true;
            }

            if (_forwardLoS_Current != _forwardLoS_Target)
            {
                _timerForward += Time.deltaTime * _currentForwardTransSpeed;
                _forwardLoS_Current = Mathf.Lerp(_forwardLoS_Current, _forwardLoS_Target, _timerForward);

                if (VisibleForwardLoS && ForwardCamera != null)
                    ForwardCamera.farClipPlane = _forwardLoS_Current;

                ShouldUpdateMaxVision = true;
            }

            if (ShouldUpdateMaxVision)
            {
                UpdateMaxVision();
            }
        }

        protected virtual void LateUpdate()
        {
            // Membership is re-evaluated every frame, after all Update calls have moved the
            // ranges.
            ProcessEntities();
        }

        protected virtual void UpdateMaxVision()
        {
            // Example: forward 20 and radius 8 give a trigger radius of 20.
            if (_forwardLoS_Current > _radiusLoS_Current)
            {
                _maxVision.radius = _forwardLoS_Current;
            }
            else
            {
                _maxVision.radius = _radiusLoS_Current;
            }
        }

        public virtual void SetToDeploy()
        {
            SetLoSTargeting(LoS_Forward_Deployed, LoS_Radius_Deployed, ForwardTransitionSpeed, RadiusTransitionSpeed);
        }

        public virtual void SetToStandard()
        {
            SetLoSTargeting(LoS_Forward_Standard, LoS_Radius_Standard, ForwardTransitionSpeed, RadiusTransitionSpeed);
        }

        public virtual void SetToInteract()
        {
            SetLoSTargeting(LoS_Forward_Interacting, LoS_Radius_Interacting, ForwardTransitionSpeed, RadiusTransitionSpeed);
        }

        /// <summary>
        /// Shrinks both ranges to zero at the configured death speeds.
        /// </summary>
        public virtual void SetToDead()
        {
            SetLoSTargeting(0f, 0f, ForwardDeathTransition, RadiusDeathTransition);
        }

        /// <summary>
        /// Speed 1000 makes the timer reach 1 within about one frame, so sight drops almost at
        /// once.
        /// </summary>
        public virtual void SetToBlind()
        {
            SetLoSTargeting(0f, 0f, 1000f, 1000f);
        }

        public virtual void SetLoSTargeting(LoSTriggerSettings settings)
        {
            SetLoSTargeting(settings.LoS_Forward, settings.LoS_Radius, settings.ForwardTransitionSpeed, settings.RadiusTransitionSpeed);
        }

        /// <summary>
        /// Both timers restart even if only one target changes, so each transition starts again
        /// from its current value.
        /// </summary>
        public virtual void SetLoSTargeting(float forwardRadius, float radius, float forwardSpeed, float radiusSpeed)
        {
            _forwardLoS_Target = forwardRadius;
            _radiusLoS_Target = radius;

            _currentForwardTransSpeed = forwardSpeed;
            _currentRadiusTransSpeed = radiusSpeed;

            _timerRadius = 0;
            _timerForward = 0;
        }

        /// <summary>
        /// Checks if the given entity is among the visible entities.
        /// </summary>
        /// <param name="entity">The entity to find.</param>
        /// <returns>True if the entity is known by this LoSManager.</returns>
        public bool CanSee(VisibleEntity entity)
        {
            // Linear search of VisibleEntities only; entities inside the trigger but blocked are
            // not counted.
            return VisibleEntities.Contains(entity);
        }

        /// <summary>
        /// Will return true if ANY entity being seen contains any of the Layers listed.
        /// </summary>
        public bool CanSee(Visibility mask)
        {
            // Returns false when nothing is visible.
            for (int i = 0; i < VisibleEntities.Count; ++i)
            {
                if(VisibleEntities[i].EvaluateMask(mask))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns visible entity closest to the given position that is also within angle.
        /// </summary>
        public virtual T GetClosestWithinAngle<T>(Visibility mask, Vector3 position, float angle) where T : VisibleEntity
        {
            // Distance is measured from the given position, while the angle test is relative to
            // the owner's agent; returns null when nothing matches. The strict comparison keeps
            // the earlier entry on ties.
            float distance = float.MaxValue;
            T entity = null;

            for (int i = 0; i < VisibleEntities.Count; ++i)
            {
                var cast = VisibleEntities[i] as T;
                if (cast == null) continue;

                if (cast.EvaluateMask(mask))
                {
                    float checkDistance = Vector3.Distance(position, cast.transform.position);
                    if (checkDistance < distance && Entity.agent.WithinAngle(cast.Position, angle))
                    {
                        distance = checkDistance;
                        entity = cast;
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Returns visible entity closest to the given position.
        /// </summary>
        public virtual T GetClosest<T>(Visibility mask, Vector3 position) where T : VisibleEntity
        {
            // Same search without the angle test; returns null when nothing matches.
            float distance = float.MaxValue;
            T entity = null;

            for (int i = 0; i < VisibleEntities.Count; ++i)
            {
                var cast = VisibleEntities[i] as T;
                if (cast == null) continue;

                if (cast.EvaluateMask(mask))
                {
                    float checkDistance = Vector3.Distance(position, cast.transform.position);
                    if (checkDistance < distance)
                    {
                        distance = checkDistance;
                        entity = cast;
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Returns visible entity closest to the given position.
        /// </summary>
        public virtual VisibleEntity GetClosest(Visibility mask, Vector3 position)
        {
            return GetClosest<VisibleEntity>(mask, position);
        }

        protected virtual void ProcessEntities()
        {
            // Check for entities that blocked visibility.
            VisibleEntity[] visArray = VisibleEntities.ToArray();

            for (int i = 0; i < visArray.Length; ++i)
            {
                if (!IsEntityVisibleInternal(visArray[i]))
                {
                    // List.Remove receives whatever RelinquishedByLOS returns, so the entry leaves
                    // the list only if that is this same entity. LostSight fires after removal.
                    VisibleEntities.Remove(visArray[i].RelinquishedByLOS(this));

                    if(LostSight != null)
                    {
                        LostSight(visArray[i]);
                    }
                }
            }

            // Check for entities that are possibly entering.
            for (int j = 0; j < PossibleEntities.Count; ++j)
            {
                // The Contains check keeps VisibleEntities free of duplicates; this runs after
                // removals with unchanged ranges, so an entity dropped above fails again and is
                // not re-added this frame.
                if (!VisibleEntities.Contains(PossibleEntities[j]) &&
                    IsEntityVisibleInternal(PossibleEntities[j]))
                {
                    VisibleEntities.Add(PossibleEntities[j].AcquiredByLOS(this));

                    if(GainedSight != null)
                    {
                        GainedSight(PossibleEntities[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Decides visibility in two steps: a range test, then a raycast against the LOSBlocker and
        /// Door layers that runs only when the range test passes.
        /// </summary>
        protected virtual bool IsEntityVisibleInternal(VisibleEntity visEntity)
        {
            Transform position = Entity.Position;
            
            bool isWithinLoS = false;
            Vector3 directionToTarget = visEntity.Position.position - position.position;

            // When the radius is at least the forward range, every candidate passes the range
            // test, since candidates come from the trigger sphere.
            if (_radiusLoS_Current < _forwardLoS_Current)
            {
                // Check spherical cast.
                float distance = Vector3.Distance(position.position, visEntity.Position.position);
                // Beyond the radius only the angle is checked; the distance limit comes from the
                // trigger. Example: FoV 90 and a target 60 degrees off forward gives 60 > 45, so
                // it fails.
                if (distance <= _radiusLoS_Current)
                {
                    isWithinLoS = true;
                }
                else
                {
                    // check for FoV.
                    float viewAngle = Vector3.Angle(position.forward, Vector3.Normalize(directionToTarget));
                    if (viewAngle <= LoS_Forward_FoV / 2f)
                    {
                        isWithinLoS = true;
                    }
                }
            }
            else
            {
                isWithinLoS = true;
            }

            if (isWithinLoS)
            {
                // The ray runs from the owner toward the target for exactly the distance between
                // them, so a blocker or door anywhere in between hides it.
                if (Physics.Raycast(position.position, directionToTarget, directionToTarget.magnitude, Layer.GetMask(Layer.LOSBlocker, Layer.Door)))
                {
                    // Debug lines are drawn only for tracked behaviours: white when blocked, blue
                    // when clear.
                    if (ActionDebugger.IsTracked(Entity.behavior))
                        Debug.DrawLine(position.position, visEntity.Position.position, Color.white);
                    return false;
                }
                else
                {
                    if (ActionDebugger.IsTracked(Entity.behavior))
                        Debug.DrawLine(position.position, visEntity.Position.position, Color.blue);
                }
            }

            return isWithinLoS;
        }

        protected virtual void OnTriggerEnter(Collider hit)
        {
            // Only queues candidates; whether one is seen is decided in the next ProcessEntities.
            if (LayerMaskExtensions.IsInLayerMask(DetectionMask, hit.gameObject))
            {
                // Found as other CompoundEntity.
                var visEntity = hit.GetComponent<VisibleEntity>();
                // A detection-layer collider without a VisibleEntity is logged and ignored.
                if (visEntity == null)
                {
                    Debug.LogError(string.Format("No VisibilityEntity was found on GameObject '{0}' but yet it exists on an Entity layer.", hit.name), hit.gameObject);
                    return;
                }

                if (visEntity.EvaluateMask(visibilityMask))
                {
                    if (!PossibleEntities.Contains(visEntity))
                    {
                        PossibleEntities.Add(visEntity);
                    }
                }
                return;
            }
        }

        private void OnTriggerExit(Collider hit)
        {
            if (LayerMaskExtensions.IsInLayerMask(DetectionMask, hit.gameObject))
            {
                // Remove the entity.
                var visEntity = hit.GetComponent<VisibleEntity>();
                if (visEntity == null)
                {
                    Debug.LogError(string.Format("No VisibilityEntity was found on GameObject '{0}' but yet it exists on an Entity layer.", hit.name), hit.gameObject);
                    return;
                }

                // LostSight fires only for entities matching the mask, but the entity leaves
                // PossibleEntities regardless.
                if (visEntity.EvaluateMask(visibilityMask))
                {
                    if (VisibleEntities.Contains(visEntity))
                    {
                        VisibleEntities.Remove(visEntity.RelinquishedByLOS(this));

                        if (LostSight != null)
                        {
                            LostSight(visEntity);
                        }
                    }
                }

                PossibleEntities.Remove(visEntity);
            }
        }

        /// <summary>
        /// Drops the entity from both lists without calling RelinquishedByLOS or LostSight; since
        /// it also leaves PossibleEntities, it cannot be regained until it re-enters the trigger.
        /// </summary>
        public virtual void ForceLoseSight(VisibleEntity entity)
        {
            Actions.ActionDebugger.Log(Entity.behavior, this, "'{0}' forcing lose sight of '{1}'", Entity.RichTextName, entity.RichTextName);

            PossibleEntities.Remove(entity);
            VisibleEntities.Remove(entity);
        }
    }
}
