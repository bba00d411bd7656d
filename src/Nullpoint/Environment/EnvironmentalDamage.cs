/*
 * Damages entities of the chosen visibility layers once each time they enter this trigger, by
 * passing a DamageData to their health module, and shows the volume as a translucent red box in
 * the editor.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint.Environment
{
    [RequireComponent(typeof(Collider))]
    public class EnvironmentalDamage : MonoBehaviour
    {
        Collider col;
        public Visibility aggroMask;
        public float damagePerCollision = 1f;

        public Collider Collider
        {
            get
            {
                // Cached on first use, so the gizmo works even when OnValidate has not run.
                if (col == null) col = GetComponent<Collider>();
                return col;
            }
        }

        void OnValidate()
        {
            col = GetComponent<Collider>();
        }

        /// <summary>
        /// Fires once per entry, not once per frame inside, so staying in the volume deals no
        /// further damage.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            DestructableEntity destructable = other.GetComponent<DestructableEntity>();
            if (destructable != null && destructable.EvaluateMask(aggroMask))
            {
                DamageData dmg = new DamageData();
                dmg.damage = damagePerCollision;
                dmg.origin = transform.position;
                dmg.sourceTransform = transform;
                dmg.fromBleedOut = false;
                dmg.showDamageFX = false;
                destructable.healthMod.RemoveHealth(dmg);
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
            // Bounds extents are half sizes, so extents of (1,2,1) draw a cube of size (2,4,2).
            Gizmos.DrawCube(Collider.bounds.center, Collider.bounds.extents * 2f);
        }
    }
}
