// Stand-in for the A* package's Pathfinding.Util namespace, which the game imports: the flat (XZ) distance the graph and AIPath share.
using UnityEngine;

namespace Pathfinding.Util
{
	internal static class XZ
	{
		public static float SqrDistance(Vector3 a, Vector3 b)
		{
			float dx = b.x - a.x, dz = b.z - a.z;
			return dx * dx + dz * dz;
		}
	}
}
