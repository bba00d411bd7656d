// Stand-in for DunGen.Tile and TilePlacementData (dungeon generation package): where a generated tile sits on the path, and its neighbours.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunGen
{
	public class TilePlacementData
	{
		public Bounds Bounds;
		public bool IsOnMainPath;
		public int PathDepth;
		public float NormalizedPathDepth;
	}

	public class Tile : MonoBehaviour
	{
		// Enabled tiles in the scene, for DungenCharacter.
		internal static readonly List<Tile> Live = new List<Tile>();

		[NonSerialized] public TilePlacementData Placement = new TilePlacementData();
		[NonSerialized] internal List<Tile> adjacent = new List<Tile>();

		public List<Tile> GetAdjactedTiles() => new List<Tile>(adjacent);

		void OnEnable() => Live.Add(this);
		void OnDisable() => Live.Remove(this);

		// World bounds of the tile's colliders and renderers.
		internal static Bounds Measure(GameObject go)
		{
			Bounds? total = null;
			foreach (Collider c in go.GetComponentsInChildren<Collider>())
				total = Add(total, c.bounds);
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
				total = Add(total, r.bounds);
			return total ?? new Bounds(go.transform.position, Vector3.zero);
		}

		static Bounds Add(Bounds? total, Bounds b)
		{
			if (!total.HasValue)
				return b;
			Bounds t = total.Value;
			t.Encapsulate(b);
			return t;
		}
	}
}
