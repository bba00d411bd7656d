/*
 * Keeps the list of VisibleEntity objects, filtered by aggroMask, that are currently inside this
 * trigger collider. Entities are added on trigger enter and removed on trigger exit or through the
 * static ForceRemovedFromLOS event, which the volume listens to only while enabled. Subclasses
 * hook AddEntity and RemoveEntity to react to changes, and other code reads a snapshot through
 * VisibleEntities.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    [RequireComponent(typeof(Collider))]
    public class DetectionVolume : MonoBehaviour
    {
        [EnumFlags]
        [SerializeField]
        protected Visibility aggroMask;

        private Collider _collider;

        // Currently visible (detected) entities
        [System.NonSerialized]
        protected List<VisibleEntity> visibleEntities = new List<VisibleEntity>();

        public VisibleEntity[] VisibleEntities
        {
            get
            {
                // Returns a copy, so callers may hold or iterate it while the live list changes.
                return visibleEntities.ToArray();
            }
        }

        protected virtual void Awake()
        {
            _collider = GetComponent<Collider>();
            // A collider that is not a trigger never raises the trigger callbacks this class
            // depends on, so the object is disabled instead.
            if (!_collider.isTrigger)
            {
                Debug.LogError("Collider should be set to a trigger. Deactivating this GameObject.", this);
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnEnable()
        {
            // The event is static, so the handler is removed again in OnDisable to keep a disabled
            // or destroyed volume from being called.
            VisibleEntity.ForceRemovedFromLOS += OnEntityForceRemovedFromLOS;
        }

        protected virtual void OnDisable()
        {
            VisibleEntity.ForceRemovedFromLOS -= OnEntityForceRemovedFromLOS;
        }

        protected virtual void OnEntityForceRemovedFromLOS(VisibleEntity entity)
        {
            if (entity != null && entity.EvaluateMask(aggroMask))
            {
                if (visibleEntities.Contains(entity)) RemoveEntity(entity);
            }
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            VisibleEntity occludee = other.GetComponent<VisibleEntity>();
            if (occludee != null && occludee.EvaluateMask(aggroMask))
            {
                // A duplicate enter is logged and ignored, so the list never holds an entity
                // twice.
                if (!visibleEntities.Contains(occludee)) AddEntity(occludee);
                else Debug.LogWarning("Received OnTriggerEnter for VisibleEntity '" + occludee.RichTextName + "' but the Entity is already considered contained within this volume.", this);
            }
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            VisibleEntity occludee = other.GetComponent<VisibleEntity>();
            if (occludee != null && occludee.EvaluateMask(aggroMask))
            {
                // An exit for an entity that was never added is logged, and the list is left
                // unchanged.
                if (visibleEntities.Contains(occludee)) RemoveEntity(occludee);
                else Debug.LogWarning("Received OnTriggerExit for VisibleEntity '" + occludee.RichTextName + "' but the Entity is not considered contained within this volume.", this);
            }
        }

        /// <summary>
        /// The base versions only change the list; subclass overrides add their own reactions on
        /// top.
        /// </summary>
        protected virtual void AddEntity(VisibleEntity entity)
        {
            visibleEntities.Add(entity);
        }

        protected virtual void RemoveEntity(VisibleEntity entity)
        {
            visibleEntities.Remove(entity);
        }
    }
}
