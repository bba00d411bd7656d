// Stand-in for UnityEngine.Physics and RaycastHit: ray and sphere queries over the live colliders, IgnoreCollision, and the frame's physics step (rigidbody motion, trigger enter/exit).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
	/// <summary>
	/// Unity's enum also has Ignore = 1, which this stub does not declare; a 1 cast to this type
	/// matches neither case in Accepts, so triggers are still left out, as Unity's Ignore would do.
	/// </summary>
	public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider => m_Collider;
		public Transform transform => m_Collider != null ? m_Collider.transform : null;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		/// <summary>
		/// Unity exposes Physics.gravity as a public property that scripts can read and set; here
		/// it is an internal read-only field fixed at (0, -9.81, 0).
		/// </summary>
		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool queriesHitTriggers { get; set; } = true;

		// Per layer, the layers it collides with (set by the host).
		internal static readonly int[] LayerCollisions = Enumerable.Repeat(AllLayers, 32).ToArray();
		static readonly HashSet<long> _ignored = new HashSet<long>();
		static List<(Collider a, Collider b)> _touching = new List<(Collider, Collider)>();

		// Queries.

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Nearest(Hits(origin, direction, maxDistance, c => Accepts(c, layerMask, queryTriggerInteraction)), out hitInfo);

		// All hits, in no particular order.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Hits(origin, direction, maxDistance, c => Accepts(c, layerMask, queryTriggerInteraction)).ToArray();

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Shape sphere = Shape.Capsule(position, position, radius);
			return LiveColliders().Where(c => Accepts(c, layerMask, queryTriggerInteraction) && Shape.Overlap(sphere, c.WorldShape())).ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore)
				_ignored.Add(Key(collider1, collider2));
			else
				_ignored.Remove(Key(collider1, collider2));
		}

		static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if ((layerMask & (1 << c.gameObject.layer)) == 0)
				return false;
			return !c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
		}

		static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && !col.destroyed && col.enabled)
							list.Add(col);
			return list;
		}

		static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> accept)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return hits;
			foreach (Collider c in LiveColliders())
				if (accept(c) && c.WorldShape().Raycast(origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance)
					hits.Add(new RaycastHit { m_Collider = c, point = origin + dir * distance, normal = normal, distance = distance });
			return hits;
		}

		static bool Nearest(List<RaycastHit> hits, out RaycastHit nearest)
		{
			nearest = default;
			foreach (RaycastHit hit in hits)
				if (nearest.m_Collider is null || hit.distance < nearest.distance)
					nearest = hit;
			return !(nearest.m_Collider is null);
		}

		// A ray against the solid colliders that self touches: no triggers, none of its own, none ignored with it.
		internal static bool SolidCast(Vector3 origin, Vector3 direction, float distance, Collider self, Func<Collider, bool> own, out RaycastHit hit)
		{
			int layer = self.gameObject.layer;
			return Nearest(Hits(origin, direction, distance, c => !c.isTrigger && !own(c) && Collides(self, c, layer, c.gameObject.layer)), out hit);
		}

		static bool Collides(Collider a, Collider b, int layerA, int layerB)
			=> (LayerCollisions[layerA] & (1 << layerB)) != 0 && !_ignored.Contains(Key(a, b));

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? x << 32 | (uint)y : y << 32 | (uint)x;
		}

		// The frame's step: bodies move, then triggers report what started and stopped touching.

		internal static void Step(float deltaTime)
		{
			var moves = new List<(int depth, Rigidbody body, Vector3 to)>();
			foreach (GameObject go in Engine.SceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Rigidbody rb && !rb.destroyed && !rb.isKinematic)
							moves.Add((Depth(rb.transform), rb, rb.Step(deltaTime)));
			// Parents first, so every body ends where it moved itself.
			foreach (var move in moves.OrderBy(m => m.depth))
				if (!move.body.transform.position.Equals(move.to))
					move.body.transform.position = move.to;
			// After bodies move, only trigger messages are worked out; unlike Unity, this step
			// never sends OnCollisionEnter, OnCollisionStay or OnCollisionExit.
			UpdateTriggers();
		}

		static int Depth(Transform t) => t.parent == null ? 0 : 1 + Depth(t.parent);

		// A pair reports when one side is a trigger and one side has a Rigidbody (or is a CharacterController).
		static void UpdateTriggers()
		{
			List<Collider> live = LiveColliders();
			int n = live.Count;
			var shapes = new Shape[n];
			var lo = new Vector3[n];
			var hi = new Vector3[n];
			var bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				shapes[i] = live[i].WorldShape();
				Bounds box = shapes[i].bounds;
				lo[i] = box.min;
				hi[i] = box.max;
				bodies[i] = live[i].attachedRigidbody;
			}
			var now = new List<(Collider a, Collider b)>();
			for (int i = 0; i < n; i++)
			{
				if (!live[i].isTrigger)
					continue;
				for (int j = 0; j < n; j++)
				{
					if (lo[i].x > hi[j].x || lo[j].x > hi[i].x || lo[i].y > hi[j].y || lo[j].y > hi[i].y || lo[i].z > hi[j].z || lo[j].z > hi[i].z)
						continue;
					Collider a = live[i], b = live[j];
					if (i == j || b.isTrigger && j < i)
						continue;
					if (bodies[i] is null && bodies[j] is null && !(a is CharacterController) && !(b is CharacterController))
						continue;
					if (!(bodies[i] is null) && ReferenceEquals(bodies[i], bodies[j]))
						continue;
					if (Collides(a, b, a.gameObject.layer, b.gameObject.layer) && Shape.Overlap(shapes[i], shapes[j]))
						now.Add((a, b));
				}
			}

			var nowKeys = new HashSet<long>(now.Select(p => Key(p.a, p.b)));
			var beforeKeys = new HashSet<long>(_touching.Select(p => Key(p.a, p.b)));
			List<(Collider a, Collider b)> before = _touching;
			_touching = now;
			// A side that was destroyed gets no exit (its components are gone); a disabled or deactivated side does.
			foreach (var (a, b) in before)
				if (!nowKeys.Contains(Key(a, b)) && !Gone(a) && !Gone(b))
					Notify(a, b, "OnTriggerExit");
			// Only enter and exit are sent; Unity also sends OnTriggerStay every physics step to
			// pairs that remain touching, which this stub never does.
			foreach (var (a, b) in now)
				if (!beforeKeys.Contains(Key(a, b)))
					Notify(a, b, "OnTriggerEnter");
		}

		static bool Gone(Collider c) => c.destroyed || c.gameObject == null;

		static void Notify(Collider a, Collider b, string message)
		{
			Tell(a, b, message);
			Tell(b, a, message);
		}

		// To every MonoBehaviour (enabled or not) on the collider's object, and on its Rigidbody's object when that is another.
		static void Tell(Collider self, Collider other, string message)
		{
			Dispatch(self.gameObject, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject)
				Dispatch(rb.gameObject, message, other);
		}

		static void Dispatch(GameObject go, string message, Collider other)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Send(c, message, other);
		}
	}
}
