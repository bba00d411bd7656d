// Stand-in for UnityEngine.Light, ParticleSystem, ReflectionProbe, StaticBatchingUtility and Gizmos: they keep the values the code sets and draw, bake or batch nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float range = 10f;
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float time;
	}

	public class ReflectionProbe : Behaviour
	{
		public Vector3 size = new Vector3(10f, 10f, 10f);
		public Vector3 center;

		// The probe's box in world space: axis-aligned at its position, rotation ignored.
		public Bounds bounds => new Bounds(transform.position + center, size);

		public void RenderProbe() { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
