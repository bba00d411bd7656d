/*
 * The plane under the level that covers the free space around it. Clicks on it count as clicks
 * on nothing, and an entity whose hitbox falls into it is killed.
 */
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class KillPlane : MonoBehaviour
    {
        public static KillPlane current;

        void Awake()
        {
            current = this;
        }

        void OnTriggerEnter(Collider other)
        {
            HitBoxModule hitbox = other.GetComponent<HitBoxModule>();
            if (hitbox != null && !hitbox.Entity.healthMod.IsDead())
            {
                hitbox.Kill(this);
            }
        }
    }
}
