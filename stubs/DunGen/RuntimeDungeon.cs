// Stand-in for DunGen.RuntimeDungeon, DungeonGenerator and GenerationStatus (dungeon generation package): lays the given tile prefabs side by side along +X.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunGen
{
	public enum GenerationStatus { NotStarted, MainPath, Complete, Failed }

	public class RuntimeDungeon : MonoBehaviour
	{
		public DungeonGenerator Generator = new DungeonGenerator();
	}

	[Serializable]
	public class DungeonGenerator
	{
		// Filled by the start: the tiles of the main path, in order.
		public List<GameObject> TilePrefabs = new List<GameObject>();
		// Parent of the generated tiles; made at the origin when none is given.
		public GameObject Root;

		public GenerationStatus Status { get; private set; }

		public void Generate()
		{
			Status = GenerationStatus.MainPath;
			if (TilePrefabs.Count == 0)
			{
				Debug.LogError("DungeonGenerator: no tile prefabs to place.");
				Status = GenerationStatus.Failed;
				return;
			}
			if (Root == null)
				Root = new GameObject("Dungeon");

			var tiles = new List<Tile>();
			float nextMinX = 0f;
			for (int i = 0; i < TilePrefabs.Count; i++)
			{
				GameObject go = UnityEngine.Object.Instantiate(TilePrefabs[i], Root.transform);
				Tile tile = go.GetComponent<Tile>() ?? go.AddComponent<Tile>();
				Bounds bounds = Tile.Measure(go);
				if (i > 0)
				{
					// Butt this tile's west edge against the previous tile's east edge.
					var shift = new Vector3(nextMinX - bounds.min.x, 0f, 0f);
					go.transform.position += shift;
					bounds.center += shift;
				}
				nextMinX = bounds.max.x;

				tile.Placement.Bounds = bounds;
				tile.Placement.IsOnMainPath = true;
				tile.Placement.PathDepth = i;
				tile.Placement.NormalizedPathDepth = TilePrefabs.Count > 1 ? i / (float)(TilePrefabs.Count - 1) : 0f;
				if (i > 0)
				{
					tile.adjacent.Add(tiles[i - 1]);
					tiles[i - 1].adjacent.Add(tile);
				}
				tiles.Add(tile);
			}
			Status = GenerationStatus.Complete;
		}
	}
}
