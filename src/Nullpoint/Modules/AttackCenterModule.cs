/*
 * Exposes a transform that attackers aim at instead of the entity's own transform.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(DestructableEntity))]
    public class AttackCenterModule : BaseModule<DestructableEntity> 
	{
        public Transform center;
	}
}
