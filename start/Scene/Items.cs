// The items (ammo, medkit) as data assets, their pickups with randomised amounts, and the pickup spawn markers (ammo, medkit, rifle) in the Entrance and the Hall.
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace Start
{
	public static class Items
	{
		// Tile-local marker spots.
		public static readonly Vector3 EntranceAmmo = new Vector3(3f, 0f, 1.5f), EntranceMedkit = new Vector3(3f, 0f, -1.5f), EntranceRifle = new Vector3(3f, 0f, 4f);
		public static readonly Vector3 HallAmmo = new Vector3(2f, 0f, 2f), HallMedkit = new Vector3(2f, 0f, -2f);

		public static AmmoItem Ammo => Weapons.Ammo;
		public static MedKitItem Medkit { get; private set; }

		public static void Place(List<GameObject> tiles)
		{
			// The rifle's rounds (Weapons.Ammo): stacks of twelve, loaded at once when picked up with an empty clip.
			Ammo.Flavor = "A handful of rifle rounds.";
			Ammo.Icon = Ammo.AmmoTypeIcon = Make.Sprite("Ammo Icon");
			Ammo.autoUseOnPickup = true;
			Ammo.Set("slotCapacity", 12);
			Ammo.pickupPrefabAsset = Pickup<AmmoPickup>("Ammo Pickup", Ammo, 4, 10);

			Medkit = Make.Asset<MedKitItem>("Medkit");
			Medkit.Name = "Medkit";
			Medkit.Flavor = "Patches a wound up over a few seconds.";
			Medkit.Icon = Make.Sprite("Medkit Icon");
			Medkit.canBeUsedOnOthers = true;
			Medkit.useTime = 2f;
			Medkit.useOnRadius = 2f;
			Medkit.health = 5f;
			Medkit.applicationTime = 2f;
			Medkit.Set("slotCapacity", 3);
			Medkit.pickupPrefabAsset = Pickup<MedKitPickup>("Medkit Pickup", Medkit, 1, 2);

			Transform entrance = tiles.Find(t => t.name == "Entrance").transform, hall = tiles.Find(t => t.name == "Hall").transform;
			Marker(entrance, EntranceAmmo, Ammo.pickupPrefabAsset);
			Marker(entrance, EntranceMedkit, Medkit.pickupPrefabAsset);
			// The rifle lies with two to six rounds in its clip.
			GameObject rifle = Weapons.Rifle.pickupPrefabAsset;
			rifle.Add<IntRandomizer>(r => r.referencedBehavior = rifle.GetComponent<WeaponController>()).Set("min", 2).Set("max", 6);
			Marker(entrance, EntranceRifle, rifle);
			Marker(hall, HallAmmo, Ammo.pickupPrefabAsset);
			Marker(hall, HallMedkit, Medkit.pickupPrefabAsset);
		}

		// A consumable's pickup: clicked with the Pickup cursor, labelled with the item's name, its amount randomised between min and max when a marker spawns it.
		static GameObject Pickup<T>(string name, ConsumableItem item, int min, int max) where T : ConsumablePickupIEO
		{
			GameObject go = Make.Go(name, null, Layer.Pickup);
			go.Add<BoxCollider>(b => { b.size = new Vector3(1f, 2f, 1f); b.isTrigger = true; });
			go.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			go.Add<AudioSource>(a => a.playOnAwake = false);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			T pickup = go.Add<T>(p => { p.item = item; p.root = go; p.interactionRange = 1.5f; });
			go.Add<WorldUIModule>(w => w.Cursor = CursorManager.CursorType.Pickup);
			go.Add<PickupGUIModule>(g => g.Set("GUIMountRef", Make.Go("Label Mount", go.transform, new Vector3(0f, 1f, 0f)).transform).Set("GUIPrefab", UI.PickupLabel()));
			go.Add<IntRandomizer>(r => r.referencedBehavior = pickup).Set("min", min).Set("max", max);
			return go;
		}

		static void Marker(Transform tile, Vector3 position, GameObject pickup)
		{
			SpawnerToken token = Make.Asset<SpawnerToken>(pickup.name).Set("prefab", pickup);
			GameObject go = Make.Go("Pickup Spawn Marker", tile, position);
			go.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			go.Add<PickupSpawnMarker>(m => m.data = new List<SpawnerData> { new SpawnerData { token = token, probability = 1f } });
		}
	}
}
