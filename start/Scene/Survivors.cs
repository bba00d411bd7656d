// The survivors the dungeon holds: crew spawn markers whose survivors cower until a crew member recruits them.
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Environment.Spawning;
using UnityEngine;

namespace Start
{
	public static class Survivors
	{
		// Tile-local marker spots: two in the Entrance, three in the Hall (with the first member that is one more than the crew's cap of five).
		static readonly Vector3[] EntranceSpots = { new Vector3(-5f, 0f, 0f), new Vector3(0f, 0f, -5f) };
		static readonly Vector3[] HallSpots = { new Vector3(-4f, 0f, -4f), new Vector3(-6f, 0f, 6f), new Vector3(4f, 0f, 4f) };

		public static void Place(List<GameObject> tiles)
		{
			SpawnerToken survivor = Make.Asset<SpawnerToken>("Survivor").Set("prefab", Crew.Prefab());
			foreach (Vector3 spot in EntranceSpots)
				Marker(tiles.Find(t => t.name == "Entrance").transform, spot, survivor);
			foreach (Vector3 spot in HallSpots)
				Marker(tiles.Find(t => t.name == "Hall").transform, spot, survivor);
		}

		static void Marker(Transform tile, Vector3 position, SpawnerToken survivor)
		{
			GameObject go = Make.Go("Crew Spawn Marker", tile, position);
			go.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			go.Add<CrewSpawnMarker>(m => m.data = new List<SpawnerData> { new SpawnerData { token = survivor, probability = 1f } });
		}
	}
}
