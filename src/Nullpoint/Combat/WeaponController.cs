/*
 * Runs one held weapon for its owning WeaponModule. A ranged shot spawns projectiles from
 * FirePoint, and a melee swing turns on a trigger collider that damages the hitboxes it touches.
 * FireWeapon stores the target and arms the refire timer. The shot itself happens later through
 * ExecuteRanged, or for melee through StartMelee, MeleeHit and StopMelee. The shared
 * _refireTracker gates IsReadyToFire, and ammo and durability counters fall with each use and
 * raise their change events. Reloading is a handshake: RequestReload takes a lock, and Reload or
 * CancelReloadRequest releases it.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Combat
{
    /// <summary>
    /// The Rigidbody getter below depends on this attribute to find a component on the same object.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class WeaponController : MonoBehaviour, IRandomizable<int>
    {
        public AudioSource source;
        public AudioSource OneShotAudioPrefab;
        [Tooltip("Scriptable Object Data reference to the stats of this weapon.")]
        [SerializeField]
        private WeaponItem item = null;
        [Tooltip("Point from which the projectile and muzzle flash will originate.")]
        public Transform FirePoint;
        /// <summary>
        /// Stored by FireWeapon so that a later ExecuteRanged call can fire at the same transform.
        /// </summary>
        private Transform _firingTarget;
        /// <summary>
        /// Stays false from SetupMeleeAttack until MeleeHit; hitboxes touched in that gap are
        /// queued in _hitsForLater rather than damaged at once.
        /// </summary>
        private bool _meleeActive;
        private DamageData _damageData;
        /// <summary>
        /// The time after which IsReadyToFire returns true. For example, a shot at 10.0 s with
        /// RefireRate 0.5 sets it to 10.5, so the weapon is ready only once Time.time exceeds 10.5.
        /// </summary>
        private float _refireTracker;
        private int _currentClipRemaining;
        private bool _disabled;
        private int _currentDurability;
        /// <summary>
        /// Colliders already handled during the current swing, so each one is struck at most once
        /// until StopMelee clears the list.
        /// </summary>
        private List<Collider> _hitColliders = new List<Collider>();
        private List<HitBoxModule> _hitsForLater = new List<HitBoxModule>();
        /// <summary>
        /// Set by SetupMeleeAttack from the owner's feet toward the target, and read by
        /// UpdateForAngle.
        /// </summary>
        private Vector3 _meleeDir = Vector3.zero;

        public Action DurabilityChanged;
        public Action AmmoChanged;

        public WeaponItem Item { get { return item; } }
        public int Ammo { get { return _currentClipRemaining; } }
        public bool Reloading { get; protected set; }

        public int Durability
        {
            get { return _currentDurability; }
            private set { _currentDurability = value; }
        }

        protected WeaponModule _owner;
        [SerializeField]
        private Collider meleeCollider;
        public Collider MeleeCollider { get { return meleeCollider; } }


        private bool _suppressedFire = false;

        [NonSerialized]
        protected Rigidbody weaponRigidbody;
        /// <summary>
        /// Fetched once and cached; RequireComponent ensures a Rigidbody exists to find.
        /// </summary>
        public Rigidbody Rigidbody
        {
            get
            {
                if (weaponRigidbody == null)
                {
                    weaponRigidbody = transform.GetComponent<Rigidbody>();
                }
                return weaponRigidbody;
            }
        }

        public bool IsMelee { get { return Item.WeaponType == WeaponItem.EnumWeaponType.Melee; } }

        /// <summary>
        /// Both EmployPhysics and UnemployPhysics switch the melee trigger off, so it is live only
        /// between StartMelee and StopMelee.
        /// </summary>
        public virtual void EmployPhysics()
        {
            Rigidbody.isKinematic = false;
            Rigidbody.useGravity = true;
            if (meleeCollider != null)
                meleeCollider.enabled = false;
        }

        public virtual void UnemployPhysics()
        {
            Rigidbody.isKinematic = true;
            Rigidbody.useGravity = false;
            if (meleeCollider != null)
                meleeCollider.enabled = false;
        }

        public void SuppressFire(bool isSuppressed)
        {
            _suppressedFire = isSuppressed;
        }

        public PassiveAttackAction GetPassiveAttackAction(CrewAgentBehaviors crewBehavior)
        {
            return (IsMelee) ? 
                (PassiveAttackAction)new MeleePassiveAttackAction(crewBehavior) 
                : (PassiveAttackAction)new RangedPassiveAttackAction(crewBehavior);
        }

        /// <summary>
        /// ResetDurability reads Item, so the serialized item must already be assigned when Awake
        /// runs.
        /// </summary>
        protected virtual void Awake()
        {
            Reloading = false;
            ResetDurability();
            EmployPhysics();
        } 

        /// <summary>
        /// A non-null owner is required before any attack, ammo or durability path runs, because
        /// those paths dereference _owner. Each owner gets a fresh DamageData with itself as the
        /// source, and a null owner clears it.
        /// </summary>
        public virtual void SetOwner(WeaponModule Owner)
        {
            _owner = Owner;

            if(_owner != null)
            {
                _damageData = new DamageData();
                _damageData.SetSource(_owner);
            }
            else
            {
                _damageData = null;
            }
        }

        /// <summary>
        /// Overwrites the clip count directly, without raising AmmoChanged.
        /// </summary>
        public void Randomize(int value)
        {
            _currentClipRemaining = value;
        }

        /// <summary>
        /// Restores saved ammo and durability without raising either change event.
        /// </summary>
        public void SetFromItemState(WeaponItemState weaponItemState)
        {
            _currentClipRemaining = weaponItemState.Ammo;
            Durability = weaponItemState.Durability;
        }

        // Use this for initialization
        void Start()
        {
            if (item == null)
            {
                Debug.LogError("Weapon: " + gameObject.name + " has no Weapon Stats Assigned.");
            }
            // Because IsReadyToFire uses a strict comparison, the weapon is not ready until some
            // time after Start.
            _refireTracker = Time.time;

            if(FirePoint == null)
            {
                // Falls back to this object's transform so that projectiles and muzzle flashes
                // always have an origin.
                FirePoint = transform;
            }
        }

        public void DisableWeapon()
        {
            _disabled = true;
        }

        public void EnableWeapon()
        {
            _disabled = false;
        }

        /// <summary>
        /// Only prepares the attack. For ranged weapons no projectile is spawned here;
        /// ExecuteRanged fires at the stored target.
        /// </summary>
        public void FireWeapon(Transform firingTarget)
        {
            _firingTarget = firingTarget;
            if (IsMelee) { SetupMeleeAttack(firingTarget); }
            else { SetupRangedAttack(firingTarget); }
        }

        public void ResetDurability()
        {
            Durability = Item.MaxDurability;
            if(DurabilityChanged != null) { DurabilityChanged(); }
        }

        public bool IsBroken()
        {
            return Durability <= 0;
        }

        /// <summary>
        /// Skipped when the item does not track durability or the owner has infinite ammo. The
        /// count keeps falling below zero, and the break sound plays on any use that leaves it at
        /// or below zero.
        /// </summary>
        private void UseDurability()
        {
            if (Item.UseDurability && !_owner.InfiniteAmmo)
            {
                Durability--;

                if(IsBroken() && item.BreakSFX != null && source != null)
                {
                    source.PlayOneShot(item.BreakSFX);
                }

                if (DurabilityChanged != null) { DurabilityChanged(); }
            }
        }

        /// <summary>
        /// Weapons without a clip, or owners with infinite ammo, never lose rounds.
        /// </summary>
        private void UseAmmo()
        {
            if (item.HasClip && !_owner.InfiniteAmmo)
            {
                _currentClipRemaining--;
                if (AmmoChanged != null) { AmmoChanged(); }
            }
        }

        private void RangedAtack(Transform firingTarget)
        {
            // Does nothing, not even reset the timer, while the weapon is disabled or a clipped
            // weapon is empty; a weapon without a clip is never limited by ammo.
            if(!_disabled && (!item.HasClip || _currentClipRemaining > 0))
            {
                Debug.Log("Executing range attack on frame:" + Time.frameCount);
                _refireTracker = Time.time + item.RefireRate;
                ExecuteHearableEvent();

                if(!item.BurstFire)
                {
                    GenerateProjectile(firingTarget.position + _owner.GetSpreadVariance(firingTarget.position));
                    UseAmmo();
                    UseDurability();
                }
                else
                {
                    // Burst mode hands ammo use and durability use to the coroutine, which spends
                    // ammo per shot and durability once per burst.
                    StartCoroutine(BurstFire(firingTarget));
                }
            }
        }

        /// <summary>
        /// Boolean whether or not the weapon requires a reload. 
        /// </summary>
        public bool NeedsReload()
        {
            // Reports only the state. Unlike CheckAmmo, it neither checks the inventory nor queues
            // anything.
            if (!IsBroken() && item.HasClip && _currentClipRemaining <= 0 && item.Ammo != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns whether or not the combatant needs to cease attack and reload a new clip. 
        /// </summary>
        public bool CheckAmmo()
        {
            // With matching ammo in the inventory and the reload lock acquired, this inserts a
            // reload command and returns true. Without that ammo it plays the empty click and
            // cancels the current command. The lock stays held until Reload or CancelReloadRequest
            // runs, and until then later calls cannot queue another reload.
            if(!IsBroken() && item.HasClip && _currentClipRemaining <= 0 && item.Ammo != null && _owner.Entity.inventory != null)
            {
                if (_owner.Entity.inventory.Contains(Item.Ammo))
                {
                    if(RequestReload())
                    {
                        CommandAction reloadCommand = _owner.Entity.agent.GetReloadCommandAction(_owner.Entity.behavior as CrewAgentBehaviors, null);
                        _owner.Entity.behavior.CurrentCommandAction.Insert(reloadCommand);
                        return true;
                    }
                }
                else if(IsReadyToFire())
                {
                    // Pushing the timer forward limits the empty click to once per refire
                    // interval.
                    _refireTracker = Time.time + item.RefireRate;
                    source.PlayOneShot(item.EmptyClipSFX);
                    _owner.Entity.behavior.CurrentCommandAction.Cancel();
                }
            }
            return false;
        }

        private void ExecuteHearableEvent()
        {
            if(_owner.Entity.hearableMod != null)
            {
                // The noise comes from the owner's position, not the weapon's, at the item's noise
                // intensity.
                _owner.Entity.hearableMod.MakeNoise(_owner.Entity.Position, _owner.Entity.hearableMod.HearableLayer, Item.NoiseIntensity);
            }
        }

        private void SetupMeleeAttack(Transform firingTarget)
        {
            // Cleared here so that contacts made before MeleeHit are deferred rather than applied.
            _meleeActive = false;
            _meleeDir = firingTarget.position - _owner.Entity.agent.GetFeetPosition();
            // A fixed orient mode keeps the agent facing the swing direction rather than turning
            // on its own.
            _owner.Entity.agent.OrientMode = MovableAgent.OrientModeType.Fixed;
            _owner.Entity.agent.SetTargetOrientation(_meleeDir);
            _refireTracker = Time.time + item.RefireRate;
        }

        private void SetupRangedAttack(Transform fireTarget)
        {
            _refireTracker = Time.time + item.RefireRate;
        }

        public void UpdateForAngle()
        {
            // Feeds the swing angle to the animator parameter "AttackAngle".
            _owner.Entity.animationMod.AgentAnimator.SetFloat("AttackAngle", GetAngle(_meleeDir));
        }

        private float GetAngle(Vector3 dir)
        {
            // Compares the rotation from world forward to dir against the owner's rotation.
            // Quaternion.Angle already returns 0 to 180 degrees; for example, an owner facing
            // world forward with dir pointing right gives 90.
            Quaternion lookRot = Quaternion.FromToRotation(Vector3.forward, dir);
            float angle = Quaternion.Angle(_owner.transform.rotation, lookRot);
            return Mathf.Abs(angle);
        }

        /// <summary>
        /// Returns true if the weapon is ready to reload, and locks the state from requesting reload more than once. 
        /// </summary>
        public bool RequestReload()
        {
            // The first caller gets true and holds the lock, and every later call returns false
            // until the lock is released.
            if (Reloading) { return false; }
            Reloading = true;
            return true;
        }

        /// <summary>
        /// Call this if the RequestReload fails.
        /// </summary>
        public void CancelReloadRequest()
        {
            Reloading = false;
        }

        /// <summary>
        /// Resets the ammo amount, and resets reload flag. Throws exception if this is called and we're not in state of reloading.
        /// </summary>
        /// <exception cref="InvalidOperationException"/>
        public void Reload(int amount)
        {
            // Reload must follow a successful RequestReload.
            if (!Reloading) { throw new InvalidOperationException("Reload function was called but the internal state 'Reloading' is currently False. This should not be possible."); }
            // Adds to whatever remains, with no cap against clip size and without raising
            // AmmoChanged.
            _currentClipRemaining += (amount);
            Reloading = false;
        }

        private IEnumerator BurstFire(Transform fireTarget)
        {
            // Stops early once a clipped weapon runs dry; for example, ShotsInBurst 3 with 2
            // rounds left fires twice and then breaks. The wait also follows the last shot that
            // fires.
            int i = item.ShotsInBurst;
            while (i > 0){
                if (item.HasClip && _currentClipRemaining <= 0) { break; }
                // Here ammo is spent before the projectile spawns, the reverse of the single-shot
                // order.
                UseAmmo();
                GenerateProjectile(fireTarget.position + _owner.GetSpreadVariance(fireTarget.position));
                yield return new WaitForSeconds(item.RefireInBurst);
                i--;
            }
            // Runs once per burst, however many shots actually fired.
            UseDurability();
        }

        private void GenerateProjectile(Vector3 TargetPosition)
        {
            GameObject projectile = Instantiate(item.ProjectileVisual, FirePoint.position, FirePoint.rotation);
            Projectile proj = projectile.GetComponent<Projectile>();

            // Unless the item may damage its user, the projectile ignores the owner's own hitbox
            // so that it cannot strike its shooter at the muzzle.
            if (!item.DamagesSelf)
            {
                Physics.IgnoreCollision(proj.Collider, _owner.Entity.hitbox.Collider);
            }

            if(item.ProjectileTrail != null)
            {
                GameObject trailChild = GameObject.Instantiate<GameObject>(item.ProjectileTrail);
                proj.SetTrail(trailChild);
                // With worldPositionStays false, the trail keeps its prefab-local offset relative
                // to the projectile.
                trailChild.transform.SetParent(proj.transform, false);
            }

            proj.Launch(item, TargetPosition, transform, _owner);

            GenerateMuzzleFlash(TargetPosition);
            if (item.FireSFX != null && source != null) { source.PlayOneShot(item.FireSFX); }
        }

        private void GenerateMuzzleFlash(Vector3 TargetPosition)
        {
            if(item.MuzzleFlash != null)
            {
                // Aims the flash from the fire point toward the target rather than along
                // FirePoint's own rotation.
                Quaternion rotation = Quaternion.LookRotation(TargetPosition - FirePoint.position);
                GameObject muzzleFlash = Instantiate(item.MuzzleFlash, FirePoint.position, rotation);
                
                if(muzzleFlash.GetComponent<ParticleSystem>() != null)
                {
                    // A flash with a particle system lives for that system's duration; any other
                    // flash is removed after one second.
                    Destroy(muzzleFlash, muzzleFlash.GetComponent<ParticleSystem>().duration);
                }
                else
                {
                    Destroy(muzzleFlash, 1f);
                }
            }
        }

        public bool IsReadyToFire()
        {
            // Requires the refire time to have strictly passed, and a suppressed weapon is never
            // ready.
            return _refireTracker < Time.time && !_suppressedFire;
        }

        public void ExecuteRanged()
        {
            // Reuses the target from the last FireWeapon call, so FireWeapon must run first.
            RangedAtack(_firingTarget);
        }

        public void StartMelee()
        {
            if(meleeCollider != null)
                meleeCollider.enabled = true;
        }

        public void MeleeHit()
        {
            _meleeActive = true;
            // Applies damage to every hitbox that entered the trigger before the damaging moment
            // of the swing.
            for(int i = 0; i < _hitsForLater.Count; i++) { DealMeleeDamage(_hitsForLater[i]); }
            _hitsForLater.Clear();
        }

        public void StopMelee()
        {
            _meleeActive = false;
            if (meleeCollider != null) { meleeCollider.enabled = false; }
            // Clearing both lists lets the next swing strike the same targets again.
            _hitColliders.Clear();
            _hitsForLater.Clear();
        }

        private void GenerateOneShotSound(AudioClip sound, Vector3 position)
        {
            GameObject soundObject = Instantiate<GameObject>(OneShotAudioPrefab.gameObject);
            soundObject.transform.position = position;
            AudioSource audioSource = soundObject.GetComponent<AudioSource>();
            if(audioSource != null) { audioSource.PlayOneShot(sound); }
            // The temporary sound object outlives its clip by one second before it is destroyed.
            GameObject.Destroy(soundObject, sound.length + 1f);
        }
        private void OnTriggerEnter(Collider other)
        {
           AssessMeleeHit(other);
        }

        private void AssessMeleeHit(Collider other)
        {
            if (_hitColliders.Contains(other) == false) { 
                HitBoxModule hitbox = other.GetComponent<HitBoxModule>();
                if (hitbox != null) {
                    // Contacts with no entity, with an entity that fails the owner's damage mask,
                    // or with the owner itself are rejected. They are not recorded in
                    // _hitColliders, so they are tested again on re-entry.
                    if (hitbox.Entity == null || hitbox.Entity.EvaluateMask(_owner.DamageMask) == false || hitbox.Entity == _owner.Entity) { return; }
                    _hitColliders.Add(other);
                    if (_meleeActive) { DealMeleeDamage(hitbox); }
                    else { _hitsForLater.Add(hitbox); }
                }
            }
        }

        /// <summary>
        /// Deals HP and poise damage, spawns an effect and sound at the target's bounds point
        /// nearest the weapon, makes noise, applies force, then spends durability. Each target hit
        /// costs its own durability, so one swing that hits three targets spends three.
        /// </summary>
        private void DealMeleeDamage(HitBoxModule hitbox)
        {
            //Damage HP
            bool hit = CombatEvalUtils.DealDamage(hitbox.Entity, item.DirectDamage, _damageData, transform);
            //Damage Poise
            CombatEvalUtils.DealPoiseDamage(hitbox.Entity, item.PoiseDamage);

            //Find the closest point on the bounds of the hit object so we can generate an impact effect.
            Vector3 impactPoint = hitbox.GetComponent<Collider>().ClosestPointOnBounds(transform.position);

            //Generate Hit or Hit fizzle effect.
            if(hit && item.OnHitEffect != null) { CombatEvalUtils.GenerateHitEffect(item.OnHitEffect, impactPoint, Quaternion.identity); }
            else if(!hit && item.OnHitFizzleEffect != null) { CombatEvalUtils.GenerateHitEffect(item.OnHitFizzleEffect, impactPoint, Quaternion.identity); }

            //Expand Hearable Event
            ExecuteHearableEvent();

            // Force follows the owner's facing, not the line from weapon to target.
            Vector3 swingForceDir = _owner.transform.forward;

            ActionDebugger.Log(_owner.Entity.behavior, this, "------------------PROCESSING MELEE HIT.");

            //Alter Knockback && Apply ragdoll force, if target is dead.
            if (hitbox.Entity.healthMod.IsDead() == false)
            {
                // A living target is knocked back only when it has no poise module or its poise is
                // empty. A dead target with a ragdoll gets the swing force on the ragdoll instead.
                if(hitbox.Entity.poiseMod == null || hitbox.Entity.poiseMod.IsPoiseEmpty())
                {
                    ActionDebugger.Log(_owner.Entity.behavior, this, "------------APPLYING MELEE KNOCKBACK.");
                    CombatEvalUtils.ApplyKnockBack(hitbox.Entity, swingForceDir, _damageData.weaponItem.KnockbackForce);
                }
            }
            else if(hitbox.Entity.ragdollMod != null) { hitbox.Entity.ragdollMod.ApplyForceToRagdoll(swingForceDir * _damageData.weaponItem.KnockbackForce); }


            
            //Create on hit sound.
            if(hit && _damageData.weaponItem.OnHitSFX != null)
            {
                // Sounds play through a spawned object at the impact point, and only when
                // OneShotAudioPrefab is set.
                if(OneShotAudioPrefab != null) { GenerateOneShotSound(_damageData.weaponItem.OnHitSFX, impactPoint); }
            }
            else if(!hit && _damageData.weaponItem.OnHitFizzleSFX != null)
            {
                if (OneShotAudioPrefab != null) { GenerateOneShotSound(_damageData.weaponItem.OnHitFizzleSFX, impactPoint); }
            }

            

            UseDurability();
        }
    }
}
