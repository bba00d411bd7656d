/*
 * Applies one hit of a weapon or projectile to a target through the target's own modules: health
 * damage, poise damage and knockback, and spawns the hit or fizzle effect at the point of impact.
 */
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Combat
{
    public static class CombatEvalUtils
    {
        /// <summary>
        /// Removes damage from the target's health. Returns false when no damage was dealt (the
        /// target has no health, is dead or invulnerable, or the damage is not positive), which
        /// makes the caller use its fizzle effect.
        /// </summary>
        /// <param name="fxParent">Where the target's damaged effect appears: the hitting object.</param>
        public static bool DealDamage(DestructableEntity target, float damage, DamageData damageData, Transform fxParent)
        {
            HealthModule health = target.healthMod;
            if (health == null || health.IsDead() || health.Invulnerable || damage <= 0.0f)
            {
                return false;
            }

            damageData.damage = damage;
            damageData.showDamageFX = true;
            damageData.fxParent = fxParent;
            // The damage comes from where its source stands now.
            if (damageData.sourceTransform != null)
            {
                damageData.origin = damageData.sourceTransform.position;
            }

            health.RemoveHealth(damageData);
            return true;
        }

        public static void DealPoiseDamage(DestructableEntity target, float poiseDamage)
        {
            if (target.poiseMod != null && poiseDamage > 0.0f)
            {
                target.poiseMod.RemovePoise(poiseDamage);
            }
        }

        public static void ApplyKnockBack(DestructableEntity target, Vector3 direction, float force)
        {
            if (target.knockbackMod != null)
            {
                target.knockbackMod.Knockback(direction, force);
            }
        }

        public static void GenerateHitEffect(GameObject effect, Vector3 position, Quaternion rotation)
        {
            Object.Instantiate(effect, position, rotation);
        }
    }
}
