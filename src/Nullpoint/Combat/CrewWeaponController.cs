/*
 * Weapon controller for crew-held weapons that copies ownership and physics changes onto a pickup
 * component and a separate physical collider: gaining an owner equips the pickup and losing one
 * drops it.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Combat
{
    public class CrewWeaponController : WeaponController
    {
        [SerializeField]
        private WeaponPickup pickup;

        [SerializeField]
        private Collider physicalCollision;

        public Collider PhysicalCollision
        {
            get { return physicalCollision; }
        }

        public override void SetOwner(WeaponModule Owner)
        {
            base.SetOwner(Owner);
            // Read after base.SetOwner, so it reflects the stored owner.
            if(_owner == null)
            {
                pickup.Drop();
            }
            else
            {
                pickup.Equip();
            }
        }

        public override void EmployPhysics()
        {
            base.EmployPhysics();
            physicalCollision.enabled = true;
        }

        public override void UnemployPhysics()
        {
            base.UnemployPhysics();
            physicalCollision.enabled = false;
        }
    }
}
