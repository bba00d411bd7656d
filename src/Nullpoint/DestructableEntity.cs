/*
 * Entity that can be damaged and that caches its hitbox, health, knockback, poise, ragdoll,
 * attack-center and sound modules in Awake, so other code reads them as fields. Modules that are
 * absent stay null, which is why callers such as the crew attack command check attackCenterMod
 * before using it.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Nullpoint
{
    public class DestructableEntity : VisibleEntity
    {
        #region Hidden Components

        [HideInInspector]
        public HitBoxModule hitbox;

        [HideInInspector]
        public HealthModule healthMod;

        [HideInInspector]
        public KnockbackModule knockbackMod;

        [HideInInspector]
        public PoiseModule poiseMod;

        [HideInInspector]
        public RagdollModule ragdollMod;

        [HideInInspector]
        public AttackCenterModule attackCenterMod;

        [HideInInspector]
        public SoundEventListener soundListener;

        #endregion Hidden Components

        #region Public Modules

        public IDestructable destructable;

        #endregion Public Modules

        #region Runtime Properties
        public override Transform TargetingPosition
        {
            get
            {
                // The attack-center transform when present, otherwise the base targeting position.
                if (attackCenterMod != null)
                {
                    return attackCenterMod.center;
                }
                return base.TargetingPosition;
            }
        }

        #endregion Runtime Properties
        protected override void Awake()
        {
            base.Awake();
            // The hitbox is looked up in children; the other modules must sit on this GameObject,
            // except the sound listener, which falls back to a search of the children.
            hitbox = GetComponentInChildren<HitBoxModule>();
            healthMod = GetComponent<HealthModule>();
            knockbackMod = GetComponent<KnockbackModule>();
            ragdollMod = GetComponent<RagdollModule>();
            attackCenterMod = GetComponent<AttackCenterModule>();
            poiseMod = GetComponent<PoiseModule>();
            soundListener = GetComponent<SoundEventListener>();
            if (soundListener == null)
            {
                soundListener = GetComponentInChildren<SoundEventListener>();
            }
        }
    }
}
