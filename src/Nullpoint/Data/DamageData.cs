/*
 * Damage payload that records the attacking weapon module and caches its transform, controller,
 * item and position. It serves as both positional and source-entity context.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior.ContextData;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Data
{
	[System.Serializable]
	public class DamageData : IPositionalContextData, ISourceEntityContextData
	{
		// damage to deal
		public float damage;

		public WeaponModule source;
		public Transform sourceTransform;
		public WeaponController sourceWeapon;
		public Vector3 origin;
		public WeaponItem weaponItem;

		public bool showDamageFX;
		public Transform fxParent;

		public bool fromBleedOut;

		public void SetSource(WeaponModule weaponModule)
		{
			source = weaponModule;
			sourceTransform = source.transform;
			sourceWeapon = source.Weapon;
			weaponItem = source.Weapon.Item;
			// Origin is copied now, so later movement of the weapon does not change GetPosition.
			origin = sourceTransform.position;
		}

		public Vector3 GetPosition()
		{
			return origin;
		}

		public VisibleEntity GetSource()
		{
			return source.Entity;
		}

		public T GetSource<T>() where T : VisibleEntity
		{
			// Returns null when the entity is not a T.
			return source.Entity as T;
		}
	}
}
