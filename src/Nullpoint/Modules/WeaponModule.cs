/*
 * Drives an entity's equipped weapon: mounting and unmounting it, range, angle and line-of-sight
 * checks, firing, spread, and timed reloads from the inventory. EquipWeapon parents the weapon to
 * the mount point, subscribes to its ammo and durability changes and relays them through
 * AmmoUpdated and DurabilityUpdated; UnequipWeapon reverses each of those steps. Reload checks the
 * ammo source and starts ReloadRoutine, which reports Progress each frame and draws ammo from the
 * inventory when the timer runs out. Melee swings and ranged shots are timed by animation events,
 * which reach the weapon only when their named animator layer is active.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Combat;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(CompoundEntity))]
    public class WeaponModule : BaseModule
    {
        /// <summary>
        /// Only stored and returned here; nothing in this class reads it when firing or reloading.
        /// </summary>
        private bool _infiniteAmmo = false;
        public bool InfiniteAmmo
        {
            get
            {
                return _infiniteAmmo;
            }
            set
            {
                _infiniteAmmo = value;
            }
        }
        /// <summary>
        /// Raised with the new weapon after it is mounted, and with null after an unequip.
        /// </summary>
        public System.Action<WeaponController> EquipmentChanged;
        /// <summary>
        /// Raised with the weapon's ammo count when the weapon reports an ammo change and after
        /// each reload that runs to completion.
        /// </summary>
        public System.Action<int> AmmoUpdated;
        public System.Action<int> DurabilityUpdated;
        /// <summary>
        /// ReloadComplete fires when the reload timer finishes, even if the inventory supplied no
        /// ammo. ReloadFailed fires when the weapon is cleared or swapped during a reload.
        /// </summary>
        public System.Action ReloadComplete;
        public System.Action ReloadFailed;
        public System.Action AttackComplete;

        /// <summary>
        /// Raised by the animation event handlers just before the weapon acts. MeleeAttack is
        /// raised both at melee start and at the hit frame.
        /// </summary>
        public System.Action RangedAttack;
        public System.Action MeleeAttack;

        [Tooltip("The transform that a weapon is parented to when equipped.")]
        public Transform _weaponMountPoint;

        public Transform[] extraWeaponMountPoints;

        /// <summary>
        /// Can be preset in the Inspector or set by EquipWeapon. Start re-equips a preset weapon so
        /// it is mounted and subscribed like one equipped at runtime.
        /// </summary>
        public WeaponController Weapon;

        AnimationModule _animMod;
        WorryModule _worryMod;
        InventoryModule inventory;
        StatsModule stats;

        [EnumFlags]
        [Tooltip("Only objects with visibility layers contained within this mask will receive damage from this weapon.")]
        public Visibility DamageMask;

        [Tooltip("Used for raycasts to determine whether or not anything stands between this Entity and its current target.")]
        public LayerMask layerMask;

        /// <summary>
        /// Fraction of the current reload elapsed. ReloadRoutine writes it each frame, and every
        /// Reload call resets it to 0, even a call that then fails. It can end slightly above 1,
        /// because the timer can pass ClipReloadTime by up to one frame's delta.
        /// </summary>
        public float Progress
        {
            get;
            private set;
        }

        private void TriggerEquipSFX()
        {
            if (Weapon != null && Weapon.Item != null && Weapon.Item.EquipSFX != null && Entity.soundListener != null)
            {
                Entity.soundListener.PlaySound(Weapon.Item.EquipSFX);
            }
        }

        private void TriggerBrokenSFX()
        {
            if (Weapon != null && Weapon.Item != null && Weapon.Item.BrokenSFX != null && Entity.soundListener != null)
            {
                Entity.soundListener.PlaySound(Weapon.Item.BrokenSFX);
            }
        }

        /// <summary>
        /// EquipWeapon runs before the sibling modules are cached. It only uses Entity.behavior and
        /// the sound listener, so it does not depend on them. A null Weapon makes the call do
        /// nothing.
        /// </summary>
        public void Start()
        {
            EquipWeapon(Weapon, true);
            _animMod = Entity.animationMod;
            _worryMod = Entity.worryMod;
            inventory = Entity.inventory;
            stats = Entity.stats;
        }

        /// <summary>
        /// Casts from the fire point toward the target, only as far as the target, against the
        /// Default, WallRendered and Door layers. Any hit in that span counts as blocked. The debug
        /// rays are drawn MaxRange long: grey when blocked, and green when clear for a tracked
        /// behavior.
        /// </summary>
        public bool DoLineOfSightRaycast(Vector3 AttackTarget)
        {
            if (Weapon == null)
            {
                return false;
            }

            Vector3 direction = AttackTarget - Weapon.FirePoint.position;
            Ray ray = new Ray(Weapon.FirePoint.position, direction);
            RaycastHit hit;
            int mask = Layer.GetMask(Layer.Default, Layer.WallRendered, Layer.Door);

            bool hasLoS = Physics.Raycast(ray, out hit, direction.magnitude, mask) == false;

            if (hasLoS == false)
            {
                Debug.DrawRay(Weapon.FirePoint.position, direction.normalized * Weapon.Item.MaxRange, Color.grey, 1);
                return false;
            }

            if (ActionDebugger.IsTracked(Entity.behavior))
            {
                Debug.DrawRay(Weapon.FirePoint.position, direction.normalized * Weapon.Item.MaxRange, Color.green, 1);
            }

            return true;
        }

        void Update()
        {
            // While the agent is not moving, a melee weapon is re-aligned every frame; ranged
            // weapons are never re-aligned here.
            if(Entity.agent.MoveState != MovableAgent.MoveStateType.Moving && Weapon != null)
            {
                if(Weapon.IsMelee)
                {
                    Weapon.UpdateForAngle();
                }
            }
        }

        /// <summary>
        /// The range checks use different bounds. Engagement and ideal ranges are only upper
        /// limits, while IsTargetWithinMaxRange also requires at least MinRange. With MinRange 2
        /// and MaxRange 15, a target 1 unit away fails IsTargetWithinMaxRange but passes
        /// IsInMaxRange.
        /// </summary>
        public bool IsTargetWithinEngagementRange(Transform target)
        {
            if(Weapon == null || target == null)
            {
                return false;
            }

            float dist = GetDistanceToTarget(target);
            return dist <= Weapon.Item.EngagementRange;
        }

        public bool IsTargetWithinMaxRange(Transform target)
        {
            if(Weapon == null || target == null)
            {
                return false;
            }

            float dist = GetDistanceToTarget(target);
            return dist <= Weapon.Item.MaxRange && dist >= Weapon.Item.MinRange;
        }

        public bool IsTargetWithinIdealRange(Transform target)
        {
            if(Weapon == null || target == null)
            {
                return false;
            }

            float dist = GetDistanceToTarget(target);
            return dist <= Weapon.Item.IdealRange;
        }

        /// <summary>
        /// deployed selects DeployedAttackAngle instead of AttackAngle. The cone test itself is
        /// done by the agent.
        /// </summary>
        public bool IsTargetWithinAngle(Transform target, bool deployed)
        {
            if(Weapon == null || target == null)
            {
                return false;
            }

            return Entity.agent.WithinAngle(target, deployed ? Weapon.Item.DeployedAttackAngle: Weapon.Item.AttackAngle);
        }

        /// <summary>
        /// Needs a mount point: without one, the weapon is left untouched and a warning is logged.
        /// A null weapon does nothing. The weapon snaps to the mount's origin and rotation, with
        /// physics off, before its change events are hooked up.
        /// </summary>
        public void EquipWeapon(WeaponController newWeapon, bool playSound = true)
        {
            if (newWeapon != null && _weaponMountPoint != null)
            {
                this.Weapon = newWeapon;

                Weapon.transform.SetParent(_weaponMountPoint, false);
                Weapon.transform.localPosition = Vector3.zero;
                Weapon.transform.localRotation = Quaternion.identity;

                // Get rid of physics.
                Weapon.UnemployPhysics();
                Weapon.SetOwner(this);
                Weapon.DurabilityChanged += OnWeaponDurabilityModified;
                Weapon.AmmoChanged += OnWeaponAmmoModified;
                if (EquipmentChanged != null)
                {
                    EquipmentChanged(this.Weapon);
                }

                // If the item returns a reload action on equip, that action replaces the
                // behavior's current command action.
                ReloadAction action = Weapon.Item.OnEquip(Entity);
                if (action != null)
                {
                    Entity.behavior.CurrentCommandAction.Override(action);
                }

                if (playSound == true)
                {
                    TriggerEquipSFX();
                }
            }
            else if (newWeapon != null && _weaponMountPoint == null)
            {
                Debug.LogWarning("Failed to equip weapon on " + gameObject.name + ", No legal mount point defined.");
            }
        }

        /// <summary>
        /// With worldPositionStays true, the weapon keeps its world pose when detached and gets its
        /// physics back. Handlers are removed before Weapon is cleared, so the dropped weapon's
        /// events no longer reach this module. The equip sound is reused for unequipping.
        /// </summary>
        public void UnequipWeapon(bool playSound = true)
        {
            if (Weapon != null)
            {
                if (playSound == true)
                {
                    TriggerEquipSFX();
                }
                Weapon.transform.SetParent(null, true);
                Weapon.EmployPhysics();
                Weapon.SetOwner(null);
                Weapon.DurabilityChanged -= OnWeaponDurabilityModified;
                Weapon.AmmoChanged -= OnWeaponAmmoModified;
                Weapon = null;

                if (EquipmentChanged != null)
                {
                    EquipmentChanged(null);
                }
            }
        }

        /// <summary>
        /// Reached through the DurabilityChanged subscription made in EquipWeapon.
        /// </summary>
        public void OnWeaponDurabilityModified()
        {
            if (DurabilityUpdated != null)
            {
                DurabilityUpdated(Weapon.Durability);
            }
        }

        public void OnWeaponAmmoModified()
        {
            if (AmmoUpdated != null)
            {
                if (Weapon != null)
                {
                    AmmoUpdated(Weapon.Ammo);
                }
            }
        }

        /// <summary>
        /// Acts only when the weapon reports ready. For projectile and melee types, it fires and
        /// sets the animator's Fire trigger. If a reload is needed instead, it only logs whether
        /// ammo exists and neither fires nor starts a reload. Every ready call raises worry to its
        /// maximum, even one that did not fire.
        /// </summary>
        public void SimpleAttack(Transform AttackTarget)
        {
            if (Weapon != null && Weapon.IsReadyToFire())
            {
                switch (Weapon.Item.WeaponType)
                {
                    case WeaponItem.EnumWeaponType.Projectile:
                    case WeaponItem.EnumWeaponType.Melee:
                        if (Weapon.NeedsReload() == true)
                        {
                            ActionDebugger.Log(Entity.behavior, this, "'{0}' needs to reload!", RichTextName);

                            if (Weapon.CheckAmmo() == true)
                            {
                                ActionDebugger.Log(Entity.behavior, this, "'{0}' will reload.", RichTextName);
                            }
                            else
                            {
                                ActionDebugger.Log(Entity.behavior, this, "'{0}' has no ammo!.", RichTextName);
                            }

                        }
                        else
                        {
                            Weapon.FireWeapon(AttackTarget);
                            if (_animMod)
                            {
                                _animMod.AgentAnimator.SetTrigger("Fire");
                            }
                        }
                        break;

                    default:
                        break;
                }

                if (_worryMod)
                {
                    _worryMod.AddWorry(_worryMod.MaxWorry);
                }
            }
        }

        /// <summary>
        /// Returns an offset to add to the aim point, along up plus the horizontal side axis
        /// perpendicular to the aim. Example: BaseSpread 2 and AccuracyMod 1.5, not deployed, give
        /// 3. At 10 units with MaxRange 20 this becomes 1.5, and a random factor of 0.5 gives 0.75,
        /// so the result is (up + side) * 0.75. Needs an equipped weapon and a mount point.
        /// </summary>
        public Vector3 GetSpreadVariance(Vector3 AttackTarget)
        {
            //Shoot Target
            Vector3 aim = AttackTarget - _weaponMountPoint.position;
            //Side:
            Vector3 attackside = Vector3.Cross(aim, Vector3.up).normalized;
            //Distance:
            float dist = Vector3.Distance(AttackTarget, _weaponMountPoint.position);

            float spread = 0;
            if(stats == null)
            {
                spread = Mathf.Clamp(Weapon.Item.BaseSpread, 0, float.MaxValue);
            }
            else
            {
                float deployBonus = Entity.agent.MoveState == MovableAgent.MoveStateType.Deployed ? stats.DeployBonus : 1f;
                spread = Mathf.Clamp(Weapon.Item.BaseSpread * stats.AccuracyMod * deployBonus, 0, float.MaxValue);
            }
            // Spread scales linearly with distance: full at MaxRange, half at half range, and
            // larger beyond it.
            spread *= dist / Weapon.Item.MaxRange;
            spread *= UnityEngine.Random.Range(-1f, 1f);

            if (ActionDebugger.IsTracked(Entity.behavior))
            {
                Debug.DrawRay(_weaponMountPoint.position, aim, Color.blue, 15);
                Debug.DrawRay(AttackTarget, attackside, Color.red, 15);
                Debug.DrawRay(AttackTarget, Vector3.up, Color.green, 15);
                Debug.DrawLine(_weaponMountPoint.position, AttackTarget, Color.cyan, 15);
            }

            // up and side are perpendicular unit vectors, so the offset's length is about 1.41
            // times the absolute spread. Positive and negative spreads push the shot toward
            // opposite diagonals.
            return (Vector3.up + attackside) * spread;
        }

        /// <summary>
        /// A null target gives float.MaxValue, so every range comparison fails. Distance is
        /// measured from the entity's Position transform.
        /// </summary>
        public float GetDistanceToTarget(Transform target)
        {
            if (target == null)
            {
                return float.MaxValue;
            }

            return Vector3.Distance(Entity.Position.position, target.position);
        }

        public bool IsInIdealRange(Transform target)
        {
            if (target != null && Weapon != null)
            {
                return (GetDistanceToTarget(target) <= Weapon.Item.IdealRange);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike IsTargetWithinMaxRange, this ignores MinRange. The two-argument overload lets a
        /// caller reuse a distance it has already computed.
        /// </summary>
        public bool IsInMaxRange(Transform target)
        {
            return IsInMaxRange(target, GetDistanceToTarget(target));
        }

        public bool IsInMaxRange(Transform target, float dist)
        {
            if (target != null && Entity.weaponMod.Weapon != null)
            {
                return dist <= Weapon.Item.MaxRange;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Melee weapons aim at the entity's Position and ranged ones at its TargetingPosition.
        /// entity must not be null while a weapon is equipped.
        /// </summary>
        public Transform GetIdealTargetTransform(DestructableEntity entity)
        {
            if(Weapon == null)
            {
                return null;
            }
            else
            {
                return Weapon.IsMelee ? entity.Position : entity.TargetingPosition;
            }
        }

        /// <summary>
        /// No null checks here: Target and Weapon must both be set. Distance is measured from this
        /// module's own transform.
        /// </summary>
        public bool IsOutsideMinRange(Transform Target)
        {
            return (Vector3.Distance(transform.position, Target.position) >= Weapon.Item.MinRange);
        }

        /// <summary>
        /// StopAllCoroutines ends any running ReloadRoutine on this component without raising
        /// ReloadFailed or ReloadComplete.
        /// </summary>
        public void CancelReload()
        {
            if (Weapon != null)
            {
                Weapon.CancelReloadRequest();
            }

            StopAllCoroutines();
        }

        /// <summary>
        /// Runs the timer against the weapon captured at start. If Weapon is cleared or swapped on
        /// any frame, including after the loop, the captured weapon's reload request is cancelled
        /// and ReloadFailed fires. If ClipReloadTime is 0 or less, the loop is skipped and the
        /// reload finishes inside the StartCoroutine call.
        /// </summary>
        System.Collections.IEnumerator ReloadRoutine(InventorySlot slot)
        {
            float t = 0f;

            WeaponController wc = Weapon;

            while (t < wc.Item.ClipReloadTime)
            {
                if (Weapon == null || Weapon != wc)
                {
                    wc.CancelReloadRequest();
                    if (ReloadFailed != null)
                    {
                        ReloadFailed();
                    }
                    yield break;
                }
                t += Time.deltaTime;
                Progress = t / wc.Item.ClipReloadTime;
                yield return null;
            }
            if (Weapon == null || Weapon != wc)
            {
                wc.CancelReloadRequest();
                if (ReloadFailed != null)
                {
                    ReloadFailed();
                }
                yield break;
            }

            int amount = 0;

            // Requests only the missing rounds: ClipSize 30 with 12 loaded asks for 18. The weapon
            // is loaded with whatever amount the inventory actually hands back. A null slot draws
            // from any matching ammo; otherwise only that slot is used.
            if(slot == null)
            {
                amount = inventory.Use(wc.Item.Ammo, wc.Item.ClipSize - wc.Ammo);
            }
            else
            {
                amount = inventory.Use(slot, wc.Item.ClipSize - wc.Ammo);
            }

            if (amount > 0)
            {
                wc.Reload(amount);
            }

            if (ReloadComplete != null)
            {
                 ReloadComplete();
            }

            if (AmmoUpdated != null)
            {
                AmmoUpdated(wc.Ammo);
            }
        }

        /// <summary>
        /// A null slot falls back to the any-stack Reload. The slot must hold exactly the weapon's
        /// ammo item. Returns true once the coroutine has started, not once ammo is loaded.
        /// </summary>
        public bool Reload(InventorySlot slot)
        {
            if(slot == null)
            {
                return Reload();
            }

            // Always set progress.
            Progress = 0;

            if (Weapon == null || Weapon.Item.Ammo == null)
            {
                return false;
            }

            if(slot.Item != Weapon.Item.Ammo)
            {
                return false;
            }

            StartCoroutine(ReloadRoutine(slot));
            return true;
        }

        /// <summary>
        /// Fails when the weapon takes no ammo or the inventory holds none of its ammo item.
        /// </summary>
        bool Reload()
        {
            // Always set progress.
            Progress = 0;

            if (Weapon == null || Weapon.Item.Ammo == null)
            {
                return false;
            }

            if (inventory.Contains(Weapon.Item.Ammo) == false)
            {
                return false;
            }

            StartCoroutine(ReloadRoutine(null));
            return true;
        }

        #region ANIMATION EVENTS
        /// <summary>
        /// Each animation event handler acts only while a weapon is equipped. If the event's string
        /// names an animator layer, it acts only while that layer is active, so clips on inactive
        /// layers trigger nothing. An empty string always passes.
        /// </summary>
        void AnimEvent_UpdateForAngle(AnimationEvent eventInfo) 
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter))
                {
                    Weapon.UpdateForAngle();
                }
            }
        }
        void AnimEvent_StartMelee(AnimationEvent eventInfo) 
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter))
                {
                    if(MeleeAttack != null)
                    {
                        MeleeAttack();
                    }
                    Weapon.StartMelee();
                }
            }
        }
        /// <summary>
        /// MeleeAttack is raised here as well as in AnimEvent_StartMelee, so a swing with both
        /// events raises it twice.
        /// </summary>
        void AnimEvent_MeleeHit(AnimationEvent eventInfo) 
        {
            if (Weapon != null)
            {
                
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter))
                {
                    if (MeleeAttack != null)
                    {
                        MeleeAttack();
                    }
                    Weapon.MeleeHit();
                }
            }
        }
        void AnimEvent_StopMelee(AnimationEvent eventInfo) 
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter))
                {
                    Weapon.StopMelee();
                }
            }
        }

        void AnimEvent_ExecuteRanged(AnimationEvent eventInfo)
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter))
                {
                    if (RangedAttack != null)
                    {
                        RangedAttack();
                    }
                    Weapon.ExecuteRanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Editor gizmos at the agent's feet: spheres for max and engagement range, and two lines
        /// for the attack cone's edges at half the angle on each side of forward. The deployed
        /// angle is shown while the agent is deployed.
        /// </summary>
        void OnDrawGizmos()
        {
            if(Weapon == null)
            {
                return;
            }

            // Max Range
            Gizmos.color = Color.red + new Color(0, .5f, 0, 0);
            Gizmos.DrawWireSphere(Entity.agent.GetFeetPosition(), Weapon.Item.MaxRange);

            // Engagement Range
            Gizmos.color = Color.green + new Color(.5f, 0, 0, 0);
            Gizmos.DrawWireSphere(Entity.agent.GetFeetPosition(), Weapon.Item.EngagementRange);

            // Attack Angle
            Vector3 feet = Entity.agent.GetFeetPosition();
            Gizmos.color = Color.red;
            float angle = Entity.agent.MoveState == MovableAgent.MoveStateType.Deployed ? Weapon.Item.DeployedAttackAngle : Weapon.Item.AttackAngle;
            Quaternion lr = Quaternion.AngleAxis(angle / 2, Vector3.up);
            Quaternion rr = Quaternion.AngleAxis(-angle / 2, Vector3.up);
            Gizmos.DrawRay(feet, lr * transform.forward * Weapon.Item.MaxRange);
            Gizmos.DrawRay(feet, rr * transform.forward * Weapon.Item.MaxRange);
        }
    }
}
