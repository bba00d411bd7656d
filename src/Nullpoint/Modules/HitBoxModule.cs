using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    /**
     * Implementation Notes:
     * 
     * Just like a 'MonoBehaviour', this module needs to exist on the GameObject.
     * it holds a reference to the containing DestructableEntity and has a collider.
     *
    */

    [RequireComponent(typeof(Collider))]	
	public class HitBoxModule : BaseModule<DestructableEntity>
	{
		public Collider Collider
		{
			get;
			protected set;
		}
		
		protected override void Awake()
		{
			Entity = GetComponentInParent<DestructableEntity>();	
			Collider = GetComponent<Collider>();
		}

        public bool EvaluateFriendlyFire(Visibility layersToImpact)
        {
            return Entity.EvaluateMask(layersToImpact);
        }

		public void Kill(KillPlane killPlane)
		{
			var dd = new DamageData
			{
				fromBleedOut = false,
				damage = Entity.healthMod.CurrentHealth() + 1,
				fxParent = Entity.transform,
				showDamageFX = false,
				origin = killPlane.transform.position,
				source = null,
				sourceTransform = killPlane.transform,
				sourceWeapon = null,
				weaponItem = null
			};	
				
			Entity.healthMod.RemoveHealth(dd);
		}
    }
}
