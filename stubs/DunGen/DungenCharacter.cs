// Stand-in for DunGen.DungenCharacter (dungeon generation package): tracks which generated tile a character stands on.
using System;
using UnityEngine;

namespace DunGen
{
	public class DungenCharacter : MonoBehaviour
	{
		public event Action<DungenCharacter, Tile, Tile> OnTileChanged;

		Tile currentTile;

		void Update()
		{
			Vector3 p = transform.position;
			if (currentTile != null && currentTile.isActiveAndEnabled && Over(currentTile, p))
				return;
			foreach (Tile tile in Tile.Live)
			{
				if (tile != currentTile && Over(tile, p))
				{
					Tile previous = currentTile;
					currentTile = tile;
					OnTileChanged?.Invoke(this, previous, tile);
					return;
				}
			}
		}

		// Tiles lie side by side on the ground, so only x and z decide.
		static bool Over(Tile tile, Vector3 p)
		{
			Bounds b = tile.Placement.Bounds;
			return p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z;
		}
	}
}
