using System;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// The interact routine called by either a CrewMember or PlayerDirector. Most IEOs are likely set to have A.I.'s interact
    /// automatically following action creation, but the Player was to have certain interactions be keybind specific, as described
    /// in the guiChain document. Of the IEOs are able to be interacted with concurrently. Those are the exception.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(Rigidbody))]
    public abstract class IEO : VisibleEntity
    {
        public enum IEOType
        {
            Basic,
            Pickup,
            Multi
        }

        protected int inactiveLayer { get { return Layer.Default; } }
        protected int activeLayer { get { return Layer.Entity; } }

        public bool Interactive { get { return interactive; } }
        public float Progress { get; protected set; }

        // --- Events ---
        /// <summary>
        /// This is called when the IEO is completed, and all necessary steps to utilize the end result have happened. In most interactions
        /// this is going to be an actual callback from a function. In the case of Pickups, this occurs when pick-up has been started.
        /// </summary>
        public System.Action InteractionComplete;

        /// <summary>
        /// This is called when the IEO was interrupted from it's preferred behavior. This likely means that something has occurred to cause
        /// this IEO to be cancelled, but not necessarily. We're leaving this implementation open. Furthermore, It will return the action
        /// that is to be ran directly following the event. If no Action is returned, we assume that none was attempted and all needs are now
        /// addressed.
        /// </summary>
        public System.Action<CommandAction> InteractionFail;

        /// <summary>
        /// This is called when some Entity has successfully claimed this IEO.
        /// </summary>
        public System.Action<CompoundEntity> Claimed;

        [SerializeField]
        protected bool interactive = true;

        public float interactionRange;
        public float interactionTime;

        [NonSerialized]
        public AudioSource audioSource;
        public AudioClip OnCompleteSFX;

        [NonSerialized]
        private Collider _collider; // Our collider component.

        public Collider Collider
        {
            get
            {
                if (_collider == null)
                    _collider = GetComponent<Collider>();
                return _collider;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
                Debug.LogError($"IEO '{name}' requires an AudioSource but no AudioSource was attached.", this);
        }

        /// <summary>
        /// Implement for positions relative to an IEO.
        /// </summary>
        public abstract UnityEngine.Vector3 InteractPosition { get; }

        public abstract IEOType ieoType {get;}

        /// <summary>
        /// Returns whether or not the entity is interacting with this IEO.
        /// </summary>
        /// <param name="entity">Entity to evaluate for.</param>
        /// <returns>True if the Entity is interacting with this IEO.</returns>
        public abstract bool IsInteracting(CompoundEntity entity);

        public bool IsInRange(Transform t)
        {
            float d = UnityEngine.Vector3.Distance(t.position, InteractPosition);
            return d <= interactionRange;
        }

        /// <summary>
        /// Perform all interaction tasks which trigger when your have started interacting with this IEO.
        /// </summary>
        /// <param name="entity">Entity interacting with this object. Can be the Player Director or an A.I Agent.</param>
        public abstract bool Interact(CompoundEntity entity);

        /// <summary>
        /// Structures for interaction use fail ubiquitously. For example, if either side have Movement type actions while interacting then the
        /// IEO will Cancel.
        /// </summary>
        /// <param name="entity">Entity being issued the action from this IEO.</param>
        public abstract void BreakInteraction(CompoundEntity entity);

        /// <summary>
        /// Cancels an interaction. For example, if an Action is being replaced. Not called for user canel. User cancel is encapsulated in the subclass design.
        /// </summary>
        /// <param name="entity">Entity canceling their interaction with this object. Can be the Player Director or an A.I Agent.</param>
        public abstract void Cancel(CompoundEntity entity);

        private void OnDrawGizmos()
        {
            if (!interactive) return;

            Gizmos.color = UnityEngine.Color.cyan;
            Gizmos.DrawWireSphere(InteractPosition, interactionRange);
        }
    }
}
