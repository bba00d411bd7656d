using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    /// <summary>
    /// General weapon item class. Designed so as to not have the PICKUP instance know anything about what underlying configuration is there. Presumably this
    /// document could be evolved to give greater and greater degrees of freedom in how weapons operate. As such, it is important to have this document not make
    /// assumptions about what WeaponType we are dealing with in code, but rather to use switch sequences for those cases. Default cases should be to throw out an error.
    /// 
    /// Weapon VISUAL references and INSTANCES should NOT be kept in this document. This, after all, is IEO data which is common amongst all instances. It would not make
    /// sense to have a holster with an unholstered gun as a generalization. These visual representations need to be sorted by instances of a gun equipped, which should be kept
    /// elsewhere and update in the Weapon Controller.
    /// </summary>
    public class WeaponItem : Item
    {
        public enum WeaponAnimationType
        {
            Weapon01,
            Weapon02,
            Weapon03,
            Weapon04
        }

        public enum EnumWeaponType
        {
            Projectile,
            Melee,
            Raycast,
            Other
        }

        public enum EnumProjectileType
        {
            Linear,             // traveling in a direct line
            Arc,
            Seeking             // Hunting after a set target with a limited turn radius. 
        }

        #region INSTANCE_TAG
        public WeaponAnimationType AnimationType;

        [Tooltip("The type of weapon this is. used to determine the animations of agents carrying them.")]
        [Header("Weapon Settings:")]
        public EnumWeaponType WeaponType = EnumWeaponType.Other;

        // This was supposed to be set in the weapon prefab but it's best
        // to have it set here to allow for multiple of the weapon item's asset
        // to be using different tweaks from one another.
        [Tooltip("How much noise firing this weapon produces.")]
        public float NoiseIntensity = 10f;
        #endregion

        #region GENERAL_VALUES_TAG
        [SerializeField]
        [Tooltip("Type of ammo this weapon takes. Null if Melee.")]
        private AmmoItem ammo;
        public AmmoItem Ammo { get => ammo; }

        [Tooltip("Does this use a clip-based reload?")]
        public bool HasClip;

        [Tooltip("Number of shots to a clip.")]
        public int ClipSize = 10;

        [Tooltip("How long it takes to reload a clip.")]
        public float ClipReloadTime = 2;

        [Tooltip("Time between instances of firing the weapon.")]
        public float RefireRate = 1;

        public bool BurstFire = false;  // Does this weapon fire many shots at a time?

        public int ShotsInBurst = 3;    // If BurstFire is true this is how many shots will occur
                                        // in each burst.

        public float RefireInBurst = 0.3f; // This is the time
                                        // between each shot in the
                                        // burst.


        [Tooltip("Used in angle evaluations for whether or not an attack can happen")]
        public float AttackAngle = 15;

        [Tooltip("Used in angle evaluations when deployed.")]
        public float DeployedAttackAngle = 50;

        [Tooltip("Time penalty incurred for deploying with this weapon equipped.")]
        public float DeploymentPenalty = 1;

        [Tooltip("Time penalty incurred for undeploying with this weapon equipped.")]
        public float UndeploymentPenalty = 1;

        [Tooltip("Used by the Behavior settings to determine the absolute maximum range of this weapon.")]
        public float MaxRange = 10;

        [Tooltip("If within this range and in Free Fire mode the agent will engage the target. If Ranged the agent will only fire once the target crosses this threshold, but if Melee the agent will close the gap to be within Max Range.")]
        public float EngagementRange = 10;

        public float DirectDamage = 1;              // This is the damage inflicted by the weapon should it hit.
        public float PoiseDamage = 1;               // Poise damage is a threshold of essentially how much stun
                                                    // this item incurs amongst how many shots fire.

        [Header("Ease of Use Settings")]
        public float MinRange = 0;                  // This is supposed to be the minimum range for AI to maneuver
                                                    // during a combat scenario. If the AI is closer than this to it's 
                                                    // target, it will maneuver away.

        [Tooltip("Amount of variance over max distance this weapon can deviate from its true target. > 0 is less accurate, < 0 is more accurate.")]
        public float BaseSpread = 0;                // Dynamically generated spread is calculated by this value over
                                                    // the approximated distance of the target.

        public float KnockbackForce = 0;            // The amount of 'back' that a projectile has when it successfully hits an entity.
        #endregion

        #region Visual_TAG
        [Header("Visuals:")]
        public GameObject ProjectileVisual;         // Is this projectile a model or a particle effect?
        public GameObject ProjectileTrail;          // Does this projectile or weapon have any special effects
                                                    // applied to it? Things like firing a predator.
        [Tooltip("Effect generated on a SUCCESSFUL hit.")]
        public GameObject OnHitEffect;              // Effect generated on a SUCCESSFUL hit.
        [Tooltip("Effect generated on a hit that does no damage. This includes hittings walls etc.")]
        public GameObject OnHitFizzleEffect;        // Effect generated on a hit that does no damage. This includes hittings walls etc.
        public GameObject MuzzleFlash;              // muzzle flash particle thingy thing.
        #endregion

        #region PROJECTILE_TAG
        [Header("Projectile Settings:")]
        public EnumProjectileType ProjectileType;   // Linear, arc, or seeking === Easier to produce from triangulation.
        public float SplashRadius;                  // Is this number greater than 0, then the projectile excerts damage
                                                    // at the radius around the SplashDamage epicenter.
        public float SplashDamage;                  // Maximum amount of damage inflicted by a splash damage weapon.
        public float Lifespan;                      // Max duration of the projectile before fizzling. Used primarily
                                                    // for determining arc length.
        [Tooltip("Does this object pierce entities? If so, this projectile can hit multiple targets in a row.")]
        public bool Piercing;                       // Does this projectile permeate objects? if so, it can hit
                                                    // multiple targets.
        [Tooltip("Time before which the projectile fizzles on contact with anything.")]
        public float ArmTime;                       // Prevents early-explode syndrome.
        public float ProjectileSpeed = 5f;          // How fast the projectile travels.
        [Tooltip("Is the projecile allowed to vertically deviate.")]
        public bool VerticalMovement = true;        // Is the projectile allowed to vertically deviate.
        [Tooltip("Can this weapon hurt the user?")]
        public bool DamagesSelf;                    // Does anything spawned from this document belong to the user and be incapable of doing them harm?
        [Tooltip("Do projectiles generated have gravity?")]
        public bool HasGravity;                     // does the projectile have gravity?
        #endregion

        #region Sound_TAG
        [Header("Audio:")]
        // This is an important distinction from the audioSource.clip params.
        public AudioClip FireSFX;
        // Be mindful of source falloff as them being late receiving damage is interesting, but pesky.
        public AudioClip OnHitSFX;
        public AudioClip OnHitFizzleSFX;
        public AudioClip EmptyClipSFX;
        public AudioClip BreakSFX;
        #endregion

        #region Durability_TAG
        [Header("Durability Settings:")]
        public bool UseDurability; // Does the weapon lose HP over time?
        public int MaxDurability = 10;

        #endregion

        /// <summary>
        /// Determines the optimal distance for a hostile entity given some weapon scenario
        /// </summary>
        public float IdealRange { get => WeaponType == EnumWeaponType.Melee ? MaxRange : EngagementRange; }

        public override ItemState GenerateDefaultItemState()
        {
            return new WeaponItemState(this, (HasClip) ? ClipSize : 0, MaxDurability);
        }

        /// <summary>
        /// Common requests made when a Weapon is equipped for an agent to action.
        /// </summary>
        /// <param name="user"></param>
        public ReloadAction OnEquip(CompoundEntity user)
        {
            // Delay reload request until the entity is moving on their own.
            if (WeaponType != EnumWeaponType.Melee)
                if (user.agent.MoveState == MovableAgent.MoveStateType.Idle || user.agent.MoveState == MovableAgent.MoveStateType.Deployed)
                    if (HasClip && user.weaponMod.Weapon.Ammo == 0 && user.inventory.Contains(ammo) && user.weaponMod.Weapon.RequestReload())
                        return new ReloadAction(user.behavior as CrewAgentBehaviors, user.inventory.GetSlotsContainingItem(ammo)[0]);
            return null;
        }
    }
}
