// The weapons as data assets: the crew's rifle (its ammo type, its pickup with the weapon controller, its projectile) and the enemy's claws, built on first use and shared by every boot (nothing changes them at run time); the weapon layers and knockback state of the animator controllers.
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.MecanimBehaviours;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	public static class Weapons
	{
		static AmmoItem _ammo;
		static WeaponItem _rifle, _claws;

		/// <summary>The rounds the rifle takes (the item of the ammo pickups).</summary>
		public static AmmoItem Ammo
		{
			get
			{
				if (_ammo == null)
				{
					_ammo = Make.Asset<AmmoItem>("Ammo");
					_ammo.Name = "Ammo";
				}
				return _ammo;
			}
		}

		/// <summary>The crew's ranged weapon: a clip of six, fired through the crew's "Weapon01 Fire" layer.</summary>
		public static WeaponItem Rifle
		{
			get
			{
				if (_rifle != null)
					return _rifle;
				_rifle = Make.Asset<WeaponItem>("Rifle").Set("ammo", Ammo);
				_rifle.Name = "Rifle";
				_rifle.Flavor = "Six rounds to a clip.";
				_rifle.Icon = _rifle.LargeIcon = Make.Sprite("Rifle Icon");
				_rifle.AnimationType = WeaponItem.WeaponAnimationType.Weapon01;
				_rifle.WeaponType = WeaponItem.EnumWeaponType.Projectile;
				_rifle.HasClip = true;
				_rifle.ClipSize = 6;
				_rifle.RefireRate = 1f;
				_rifle.MaxRange = 10f;
				_rifle.EngagementRange = 8f;
				_rifle.DirectDamage = 3f;
				_rifle.PoiseDamage = 4f;
				_rifle.KnockbackForce = 2f;
				_rifle.ProjectileSpeed = 24f;
				_rifle.Lifespan = 1f;
				_rifle.VerticalMovement = false;
				_rifle.ProjectileVisual = Projectile();
				_rifle.FireSFX = Make.Clip("Rifle Shot");
				_rifle.EmptyClipSFX = Make.Clip("Rifle Click", 0.1f);
				_rifle.pickupPrefabAsset = Pickup(_rifle);
				return _rifle;
			}
		}

		/// <summary>The enemy's melee weapon, swung through its "Weapon02 Fire" layer.</summary>
		public static WeaponItem Claws
		{
			get
			{
				if (_claws != null)
					return _claws;
				_claws = Make.Asset<WeaponItem>("Claws");
				_claws.Name = "Claws";
				_claws.AnimationType = WeaponItem.WeaponAnimationType.Weapon02;
				_claws.WeaponType = WeaponItem.EnumWeaponType.Melee;
				_claws.RefireRate = 1.5f;
				_claws.AttackAngle = 30f;
				_claws.MaxRange = 1.5f;
				_claws.EngagementRange = 1.5f;
				_claws.DirectDamage = 2f;
				_claws.PoiseDamage = 5f;
				_claws.KnockbackForce = 1f;
				_claws.NoiseIntensity = 5f;
				_claws.CannotDrop = true;
				return _claws;
			}
		}

		// A round: a small trigger flown by its rigidbody.
		static GameObject Projectile()
		{
			using (Engine.AssetScope())
			{
				GameObject go = Make.Go("Rifle Round", null, Layer.Projectile);
				go.Add<SphereCollider>(c => { c.radius = 0.1f; c.isTrigger = true; });
				go.Add<Rigidbody>(r => r.useGravity = false);
				go.AddComponent<MeshRenderer>();
				go.AddComponent<Projectile>();
				return go;
			}
		}

		// The rifle lying on the ground: a pickup (trigger for the cursor) whose weapon controller fires from its muzzle once equipped.
		static GameObject Pickup(WeaponItem item)
		{
			using (Engine.AssetScope())
			{
				GameObject go = Make.Go(item.Name, null, Layer.Pickup);
				go.Add<BoxCollider>(b => { b.size = new Vector3(1f, 1f, 1f); b.isTrigger = true; });
				BoxCollider body = go.AddComponent<BoxCollider>();
				body.center = new Vector3(0f, 0.1f, 0f);
				body.size = new Vector3(0.2f, 0.2f, 1f);
				go.Add<Rigidbody>(r => r.useGravity = true);
				AudioSource source = go.Add<AudioSource>(a => a.playOnAwake = false);
				go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
				Transform muzzle = Make.Go("Muzzle", go.transform, new Vector3(0f, 0f, 0.6f)).transform;
				var controller = go.AddComponent<CrewWeaponController>();
				WeaponPickup pickup = go.Add<WeaponPickup>(p => { p.item = item; p.root = go; p.interactionRange = 1.5f; });
				pickup.Set("weaponController", controller);
				controller.Set("item", item).Set("pickup", pickup).Set("physicalCollision", body);
				controller.FirePoint = muzzle;
				controller.source = source;
				go.Add<WorldUIModule>(w => w.Cursor = CursorManager.CursorType.Pickup);
				go.Add<PickupGUIModule>(g => g.Set("GUIMountRef", Make.Go("Label Mount", go.transform, new Vector3(0f, 1f, 0f)).transform).Set("GUIPrefab", UI.PickupLabel()));
				return go;
			}
		}

		/// <summary>
		/// A weapon's animator layers: "&lt;AnimationType&gt; Pose", and "&lt;AnimationType&gt; Fire" where the Fire trigger plays
		/// "Standing Fire" (the clip events given, AttackBehaviour telling the attack is complete when it ends). The animation
		/// module weighs them in while the weapon is equipped.
		/// </summary>
		public static void AddLayers(RuntimeAnimatorController c, WeaponItem item, float length, params AnimationEvent[] events)
		{
			string type = item.AnimationType.ToString();
			c.AddLayer(type + " Pose", 0f).AddState("Pose", 1f, true);
			RuntimeAnimatorController.Layer fire = c.AddLayer(type + " Fire", 0f);
			RuntimeAnimatorController.State ready = fire.AddState("Ready", 1f, true);
			RuntimeAnimatorController.State shot = fire.AddState("Standing Fire", length);
			shot.behaviours.Add(ScriptableObject.CreateInstance<AttackBehaviour>());
			foreach (AnimationEvent e in events)
			{
				e.stringParameter = fire.name;
				shot.clip.AddEvent(e);
			}
			ready.AddTransition(shot).AddCondition(AnimatorConditionMode.If, 0f, "Fire");
			shot.AddTransition(ready).ExitTime(1f);
		}

		/// <summary>A base-layer "Knockback" state the Knockback bool leads to from the given states; its KnockbackBehaviour clears the bool as it ends.</summary>
		public static void AddKnockback(RuntimeAnimatorController.Layer layer, RuntimeAnimatorController.State back, params RuntimeAnimatorController.State[] from)
		{
			RuntimeAnimatorController.State knockback = layer.AddState("Knockback", 0.4f);
			knockback.behaviours.Add(ScriptableObject.CreateInstance<KnockbackBehaviour>());
			foreach (RuntimeAnimatorController.State state in from)
				state.AddTransition(knockback).AddCondition(AnimatorConditionMode.If, 0f, "Knockback");
			knockback.AddTransition(back).ExitTime(1f);
		}

		/// <summary>The claws as a weapon an enemy holds at its mount point: a trigger in front of it, on while a swing hits.</summary>
		public static EnemyWeaponController ClawsController(Transform mount)
		{
			GameObject go = Make.Go("Claws", mount, Layer.Projectile);
			go.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			SphereCollider reach = go.Add<SphereCollider>(c => { c.radius = 0.9f; c.isTrigger = true; });
			EnemyWeaponController controller = go.AddComponent<EnemyWeaponController>();
			controller.Set("item", Claws).Set("meleeCollider", reach);
			return controller;
		}
	}
}
