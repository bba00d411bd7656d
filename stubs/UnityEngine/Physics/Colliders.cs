// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and CharacterController: shapes in world space from their transform.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds => WorldShape().bounds;

		// The nearest Rigidbody on this object or up its parents.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb)
						return rb;
				return null;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

		internal abstract Shape WorldShape();

		// Only enabled colliders on active objects take part in queries and contacts.
		internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

		internal static float MaxAbs(float a, float b) => MathF.Max(MathF.Abs(a), MathF.Abs(b));

		// World position, rotation and (lossy) scale in one walk up the hierarchy.
		internal static void Pose(Transform t, out Vector3 position, out Quaternion rotation, out Vector3 scale)
		{
			position = t.localPosition;
			rotation = t.localRotation;
			scale = t.localScale;
			if (t.parent == null)
				return;
			Pose(t.parent, out Vector3 pp, out Quaternion pr, out Vector3 ps);
			position = pp + pr * Vector3.Scale(ps, position);
			rotation = pr * rotation;
			scale = Vector3.Scale(ps, scale);
		}

		// A capsule along a world axis through a centre; a height below twice the radius leaves a sphere.
		internal static Shape Capsule(Vector3 center, Vector3 axis, float radius, float height)
		{
			Vector3 half = axis * MathF.Max(0f, height * 0.5f - radius);
			return Shape.Capsule(center - half, center + half, radius);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Shape WorldShape()
		{
			Pose(transform, out Vector3 p, out Quaternion r, out Vector3 s);
			Vector3 half = Vector3.Scale(size, s) * 0.5f;
			return Shape.Box(p + r * Vector3.Scale(s, center), r, new Vector3(MathF.Abs(half.x), MathF.Abs(half.y), MathF.Abs(half.z)));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Shape WorldShape()
		{
			Pose(transform, out Vector3 p, out Quaternion r, out Vector3 s);
			Vector3 c = p + r * Vector3.Scale(s, center);
			return Shape.Capsule(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// The axis of the capsule in local space: 0 = x, 1 = y, 2 = z.
		public int direction { get; set; } = 1;

		internal override Shape WorldShape()
		{
			Pose(transform, out Vector3 p, out Quaternion r, out Vector3 s);
			Vector3 local = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
			float across = direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z);
			return Capsule(p + r * Vector3.Scale(s, center), r * local, radius * across, height * MathF.Abs(along));
		}
	}

	public enum CollisionFlags { None = 0, Below = 4 }

	// An upright capsule that moves by Move/SimpleMove: it walks freely and lands on solid colliders below it.
	public class CharacterController : Collider
	{
		const float Gravity = 9.81f;

		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		[NonSerialized] Vector3 _velocity;
		[NonSerialized] bool _grounded;
		[NonSerialized] float _fallSpeed;

		public Vector3 velocity => _velocity;

		internal override Shape WorldShape()
		{
			Pose(transform, out Vector3 p, out Quaternion r, out Vector3 s);
			return Capsule(p + r * Vector3.Scale(s, center), Vector3.up, radius * MaxAbs(s.x, s.z), height * MathF.Abs(s.y));
		}

		// speed in units per second; y is ignored and gravity applies.
		public bool SimpleMove(Vector3 speed)
		{
			if (!Live)
				return false;
			float dt = Time.deltaTime;
			_fallSpeed = _grounded ? 0f : _fallSpeed + Gravity * dt;
			Move(new Vector3(speed.x * dt, -_fallSpeed * dt, speed.z * dt));
			return _grounded;
		}

		// Horizontal motion is free; downward motion stops on the first solid collider under the capsule's centre.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live)
				return CollisionFlags.None;
			Vector3 start = transform.position;
			Vector3 pos = start + new Vector3(motion.x, 0f, motion.z);
			_grounded = false;
			if (motion.y > 0f)
				pos.y += motion.y;
			else
			{
				Shape shape = WorldShape();
				Vector3 mid = (shape.a + shape.b) * 0.5f + (pos - start);
				float reach = (shape.b.y - shape.a.y) * 0.5f + shape.radius;
				float foot = mid.y - reach, target = foot + motion.y;
				if (Physics.SolidCast(mid, Vector3.down, reach - motion.y + 0.01f, this, c => c.transform.IsChildOf(transform), out RaycastHit ground) && target <= ground.point.y + 0.01f)
				{
					target = ground.point.y;
					_grounded = true;
				}
				pos.y += target - foot;
			}
			transform.position = pos;
			_velocity = Time.deltaTime > 0f ? (pos - start) / Time.deltaTime : Vector3.zero;
			return _grounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}
}
