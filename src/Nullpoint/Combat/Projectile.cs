/*
 * Flies a trigger-collider projectile in a straight line after Launch and resolves what it touches
 * in OnTriggerEnter: direct and poise damage, knockback or ragdoll force, hit or fizzle effects
 * and sounds, and optional splash damage to other hitboxes within a radius. Update counts time
 * alive, arms the projectile after the weapon's ArmTime and removes it at the weapon's lifespan or
 * a fixed cap. Launch must run before the first trigger contact, because the hit path reads
 * _weaponItem and _myWeaponOwner. CleanUp is the only way the projectile removes itself, and it
 * unparents any trail first so the trail is not destroyed with it.
 */
using System;
using UnityEngine;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Actions;
using System.Collections.Generic;

namespace RENNOTIA.Nullpoint.Combat {
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Collider))]
    public class Projectile : MonoBehaviour {

        /// <summary>
        /// Lifetime cap in seconds, used when no weapon item has been set or its Lifespan is zero.
        /// </summary>
        private const float MAX_LIFE = 5.0f;

        [Tooltip("The Prefab for a standalone Audio Source instantiated so that a sound can be played after the particle has been cleaned up.")]
        public AudioSource OneShotAudioPrefab;

        private WeaponItem _weaponItem;
        private Rigidbody _rigidbody;
        private Collider _myCollider;

        public Collider Collider { get { return _myCollider; } }

        /// <summary>
        /// Set only by Launch. Until then Update does not advance timeAlive, and trigger hits deal
        /// no damage.
        /// </summary>
        private bool _active;
        private float timeAlive;

        /// <summary>
        /// Position as of the last Update. OnTriggerEnter uses it to find the point on the other
        /// collider's bounds nearest to where the projectile came from.
        /// </summary>
        private Vector3 _prevPosition;
        /// <summary>
        /// Starts armed. Launch disarms it only when the weapon has a positive ArmTime, and Update
        /// re-arms it once timeAlive reaches that time.
        /// </summary>
        private bool _armed = true;

        private Transform _myWeapon;
        private WeaponModule _myWeaponOwner;

        // Pierce? Store a list of what has been hit when a hitbox is hit
        // Don't hit again if it's been added to the list.
        private List<DestructableEntity> _entitiesHit = new List<DestructableEntity>();

        private GameObject _myTrail;
        public void SetTrail(GameObject trail) { _myTrail = trail; }

        private DamageData damageData;

        /// <summary>
        /// Forces the projectile layer and a trigger collider so contacts arrive through
        /// OnTriggerEnter. The DamageData object is created once and reused for every hit.
        /// </summary>
        public void Awake() {
            _active = false;
            _rigidbody = GetComponent<Rigidbody>();
            gameObject.layer = Layer.Projectile;

            _myCollider = GetComponent<Collider>();
            _myCollider.isTrigger = true;

            damageData = new DamageData();
        }

        private void Update() {
            if (_active) {
                timeAlive += Time.deltaTime;
                _prevPosition = transform.position;
            }
            // With a weapon item, its ArmTime and Lifespan drive arming and removal. Without one,
            // only MAX_LIFE applies.
            if (_weaponItem != null) {
                if (timeAlive >= _weaponItem.ArmTime && !_armed) {
                    _armed = true;
                }
                if (_weaponItem.Lifespan != 0.0f && timeAlive >= _weaponItem.Lifespan) {
                    CleanUp();
                }
                if (_weaponItem.Lifespan == 0.0f && timeAlive > MAX_LIFE) {
                    CleanUp();
                }
            } else if (timeAlive >= MAX_LIFE) {
                CleanUp();
            }
        }

        /// <summary>
        /// Stores the weapon and owner, records the owner as the damage source, aims at targetPos
        /// and gives the body a fixed speed of ProjectileSpeed along its forward axis.
        /// </summary>
        public void Launch(WeaponItem item, Vector3 targetPos, Transform weapon, WeaponModule owner) {
            damageData.SetSource(owner);

            _weaponItem = item;
            _myWeapon = weapon;
            _myWeaponOwner = owner;
            _prevPosition = transform.position;

            // Gravity projectiles switch to a solid collider and use Rigidbody gravity, so their
            // path curves instead of staying straight.
            if (_weaponItem.HasGravity) {
                _myCollider.isTrigger = false;
                _rigidbody.useGravity = true;
                Debug.LogWarning("No Collision event is accounted for but projectile is no longer a Trigger volume.");
            }

            transform.LookAt(targetPos, Vector3.up);
            // Without VerticalMovement, pitch and roll are zeroed and only the heading is kept.
            // For example, a target 3 units above the muzzle is still fired at horizontally.
            if (!_weaponItem.VerticalMovement) {
                transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
            }
            // Velocity is set only here. After this, only physics (gravity when enabled) changes
            // it.
            _rigidbody.velocity = transform.forward * _weaponItem.ProjectileSpeed;
            _active = true;
            if (_weaponItem.ArmTime > 0.0f) {
                _armed = false;
            }
        }

        /// <summary>
        /// Colliders with a HitBoxModule take the hit path. Anything else counts as a miss: it
        /// spawns the fizzle effect and removes the projectile.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            bool successfulHit = false;
            Vector3 hitPosition = other.ClosestPointOnBounds(_prevPosition);
            HitBoxModule hit = other.GetComponent<HitBoxModule>();
            if (hit != null) {
                ActionDebugger.Log(_myWeaponOwner.Entity.behavior, this, "Projectile collided with hitbox of '{0}'", hit.RichTextName);

                DestructableEntity entity = hit.Entity;
                // A target refused by ShouldHit ends the handler with no effects, sounds or
                // cleanup, so the projectile keeps flying through it.
                if (!ShouldHit(entity)) return;

                // An unarmed or inactive projectile skips damage but still runs the effects,
                // sounds, splash and cleanup below. successfulHit stays false, so the fizzle
                // variants are used.
                if(_active && _armed)
                {
                    float dmg = _weaponItem.DirectDamage;                    

                    // The result of DealDamage decides whether the hit or the fizzle effect and
                    // sound are used below.
                    successfulHit = CombatEvalUtils.DealDamage(entity, dmg, damageData, transform);
                    CombatEvalUtils.DealPoiseDamage(entity, _weaponItem.PoiseDamage);

                    // if the way we apply damage triggers death, we should no-op the rest of this 
                    if (!entity.healthMod.IsDead()) {

                        // Knockback applies only when the target has no poise module or its poise
                        // is used up.
                        if (hit.Entity.poiseMod == null || hit.Entity.poiseMod.IsPoiseEmpty())
                        {
                            // apply a knockback force in the relative direction.
                            CombatEvalUtils.ApplyKnockBack(entity, transform.forward, _weaponItem.KnockbackForce);
                        }
                    } else {
                        // A target killed by this hit gets the full knockback force on its ragdoll
                        // instead.
                        if (entity.ragdollMod != null) {
                            entity.ragdollMod.ApplyForceToRagdoll(transform.forward * _weaponItem.KnockbackForce);
                        }
                    }
                }

                // If we hit
                if (successfulHit && _weaponItem.OnHitEffect != null) {
                    CombatEvalUtils.GenerateHitEffect(_weaponItem.OnHitEffect, hitPosition, Quaternion.identity);
                    // Else we fizzle!
                } else if (!successfulHit && _weaponItem.OnHitFizzleEffect != null) {
                    CombatEvalUtils.GenerateHitEffect(_weaponItem.OnHitFizzleEffect, hitPosition, Quaternion.identity);
                }
                
                // HANDLE AUDIO
                if (successfulHit && _weaponItem.OnHitSFX != null)
                {
                    // Both hit and fizzle sounds need OneShotAudioPrefab, because the projectile
                    // may be destroyed right after and cannot keep playing audio itself.
                    if(OneShotAudioPrefab != null)
                        GenerateOneShotSound(_weaponItem.OnHitSFX);
                }
                else if (!successfulHit && _weaponItem.OnHitFizzleSFX != null && OneShotAudioPrefab != null)
                {
                    GenerateOneShotSound(_weaponItem.OnHitFizzleSFX);
                }

                // Splash needs both a positive SplashDamage and a positive SplashRadius. It runs
                // even when the direct hit dealt no damage.
                if (_weaponItem.SplashDamage > 0.0f && _weaponItem.SplashRadius > 0.0f) {
                    GenerateSplashDamage(other);
                }

                // Piercing projectiles survive the hit and keep flying.
                if (!_weaponItem.Piercing) {
                    CleanUp();
                }

            } else {

                // If we missed	
                if (_weaponItem.OnHitFizzleEffect != null) {
                    CombatEvalUtils.GenerateHitEffect(_weaponItem.OnHitFizzleEffect, hitPosition, Quaternion.identity);
                }

                CleanUp();
            }
        }

        // For sounds that generate from things disappearing
        private void GenerateOneShotSound(AudioClip sound)
        {
            // == SOUND GENERATION == 
            GameObject soundBox = GameObject.Instantiate(OneShotAudioPrefab.gameObject);
            // Plays the clip on a separate spawned AudioSource so the sound continues after this
            // projectile is gone. The spawned object removes itself one second after the clip
            // ends, for example after 3.5 s for a 2.5 s clip.
            AudioSource soundCaster = soundBox.GetComponent<AudioSource>();

            if (soundCaster != null)
            {
                soundCaster.PlayOneShot(sound);
            }
            // Destroy the sound source once the audio clip is over.                            
            Destroy(soundBox, sound.length + 1.0f);
        }

        // Once we're done firing (death, pierce, impact), we need to cleanup!
        private void CleanUp() {
            // WAIT!!! Detatch our trail first!
            if (_myTrail != null) {
                // The trail is detached before Destroy because destroying a GameObject also
                // destroys its children.
                _myTrail.transform.SetParent(null);
            }
            Destroy(gameObject);
        }

        private bool ShouldHit(DestructableEntity hitEntity)
        {
            // A null entity passes. An entity already listed in _entitiesHit is refused. Otherwise
            // the owner's DamageMask decides, and an entity it accepts is listed.
            if (hitEntity == null) return true;

            if (_entitiesHit.Contains(hitEntity)) return false;

            bool inDamageMask = hitEntity.EvaluateMask(_myWeaponOwner.DamageMask);
            if (inDamageMask) _entitiesHit.Add(hitEntity);
            return inDamageMask;
        }

        // Projectiles that have a splash radius will create an OverlapSphere to generate further DealDamage receive calls
        // Could most likely change to NonAlloc returns if we have performance issues
        private void GenerateSplashDamage(Collider excludedOriginal) {
            // Collects every collider within SplashRadius of the projectile. It skips the collider
            // hit directly and any collider without a HitBoxModule, then applies SplashDamage and
            // poise damage to each target that ShouldHit accepts.
            Collider[] overlaps = Physics.OverlapSphere(transform.position, _weaponItem.SplashRadius);
            float dmg = _weaponItem.SplashDamage;

            foreach (Collider col in overlaps) {
                HitBoxModule hitbox = col.GetComponent<HitBoxModule>();
                if (col != excludedOriginal && hitbox != null) {
                    DestructableEntity hitEntity = hitbox.Entity;
                    if (!ShouldHit(hitEntity)) continue;

                    // Damage? Damagae.
                    CombatEvalUtils.DealDamage(hitEntity, dmg, damageData, transform);
                    CombatEvalUtils.DealPoiseDamage(hitEntity, _weaponItem.PoiseDamage);

                    // Knockback?
                    Vector3 directionVec = col.transform.position - transform.position;
                    float distance = Vector3.Distance(col.transform.position, transform.position);
                    // Dividing by the distance normalizes the direction. Knockback then falls off
                    // linearly with distance, to none at the radius and beyond: with radius 4,
                    // distance 1 and KnockbackForce 10, falloff is 0.75 and the push is 7.5.
                    directionVec /= distance; // Normalize
                    float falloff = Mathf.Max(0.0f, 1.0f - (distance / _weaponItem.SplashRadius));
                    float splashKnockback = _weaponItem.KnockbackForce * falloff;
                    // Only targets killed by the splash use this boost: their ragdoll gets the
                    // full, undiminished force plus 2 units upward.
                    Vector3 boost = new Vector3(0.0f, 2.0f, 0.0f);

                    // IF WE DIDN't ALREADY KILL HIM
                    if (!hitEntity.healthMod.IsDead()) {
                        if (hitbox.Entity.poiseMod == null || hitbox.Entity.poiseMod.IsPoiseEmpty())
                        {
                            CombatEvalUtils.ApplyKnockBack(hitEntity, directionVec, splashKnockback);
                        }
                    } else {
                        // Apply Force to Ragdoll and a little bit of extra
                        if (hitEntity.ragdollMod != null)
                            hitEntity.ragdollMod.ApplyForceToRagdoll((directionVec * _weaponItem.KnockbackForce) + boost);
                    }
                }
            }
        }
    }
}
