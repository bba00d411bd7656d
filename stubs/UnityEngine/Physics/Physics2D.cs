// Stand-in for UnityEngine.Physics2D, RaycastHit2D and Collider2D: the game adds no 2D colliders, so a 2D ray has nothing to hit.
namespace UnityEngine
{
	public class Collider2D : Behaviour { }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = Physics.DefaultRaycastLayers;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => default;
	}
}
