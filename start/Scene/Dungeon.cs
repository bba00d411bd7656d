// The dungeon's tile prefabs, which the dungeon generator lays side by side: rooms with a floor and walls, open to the next room.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	public static class Dungeon
	{
		public const float Size = 16f;

		public static List<GameObject> Tiles()
		{
			using (Engine.AssetScope())
			{
				var tiles = new List<GameObject> { Room("Entrance", false, true), Room("Hall", true, true), Room("Deep Room", true, false) };
				// What each area places in the rooms (tile-local positions; a room spans -8..8 on x and z).
				Survivors.Place(tiles);
				Items.Place(tiles);
				Enemies.Place(tiles);
				World.Place(tiles);
				return tiles;
			}
		}

		static GameObject Room(string name, bool openWest, bool openEast)
		{
			GameObject tile = Make.Go(name);
			Transform floors = Make.Go("Floors", tile.transform).transform;
			// Clicks on the floor are move orders (right) or clear the selection (left).
			floors.gameObject.AddComponent<RENNOTIA.Nullpoint.UI.MoveInputHandler>();
			// An inventory item dragged onto the floor is dropped there.
			floors.gameObject.AddComponent<RENNOTIA.Nullpoint.UI.GroundDropHandler>();
			Block("Floor", floors, Layer.Floor, new Vector3(0f, -0.5f, 0f), new Vector3(Size, 1f, Size)).isStatic = true;
			Transform walls = Make.Go("Walls", tile.transform).transform;
			float h = Size / 2f;
			Wall(walls, new Vector3(0f, 1.5f, h), new Vector3(Size, 3f, 0.5f));
			Wall(walls, new Vector3(0f, 1.5f, -h), new Vector3(Size, 3f, 0.5f));
			Side(walls, -h, openWest);
			Side(walls, h, openEast);
			return tile;
		}

		// A side wall, with a 4 m wide opening in its middle when the room opens that way.
		static void Side(Transform walls, float x, bool open)
		{
			if (!open)
			{
				Wall(walls, new Vector3(x, 1.5f, 0f), new Vector3(0.5f, 3f, Size));
				return;
			}
			float part = (Size - 4f) / 2f;
			Wall(walls, new Vector3(x, 1.5f, (Size - part) / 2f), new Vector3(0.5f, 3f, part));
			Wall(walls, new Vector3(x, 1.5f, -(Size - part) / 2f), new Vector3(0.5f, 3f, part));
		}

		static void Wall(Transform parent, Vector3 position, Vector3 size)
		{
			GameObject wall = Block("Wall", parent, Layer.Wall, position, size);
			wall.tag = "Unwalkable";
			wall.isStatic = true;
			// Sight and the line of fire stop at walls: the game looks for them on these layers.
			foreach (int layer in new[] { Layer.LOSBlocker, Layer.WallRendered })
				Make.Go("Wall Face", wall.transform, layer).AddComponent<BoxCollider>();
		}

		public static GameObject Block(string name, Transform parent, int layer, Vector3 position, Vector3 size)
		{
			GameObject go = Make.Go(name, parent, layer);
			go.transform.localPosition = position;
			go.transform.localScale = size;
			go.AddComponent<BoxCollider>();
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}
}
