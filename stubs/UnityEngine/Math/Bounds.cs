// Stand-in for UnityEngine.Bounds (engine maths).
using System;

namespace UnityEngine
{
	// An axis-aligned box given by its center and half size (extents).
	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		void SetMinMax(Vector3 lo, Vector3 hi)
		{
			extents = (hi - lo) * 0.5f;
			center = lo + extents;
		}

		// Grows to take in the point (the box's own center stays inside, even for an empty box).
		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		// The point of the box nearest to p (p itself when inside).
		public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));

		public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

		// Slab test; distance is where the ray enters the box, negative when it starts inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float loi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
				float hii = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (MathF.Abs(di) < 1e-12f)
				{
					if (oi < loi || oi > hii)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (loi - oi) / di, t2 = (hii - oi) / di;
				near = MathF.Max(near, MathF.Min(t1, t2));
				far = MathF.Min(far, MathF.Max(t1, t2));
			}
			bool hit = near <= far && far >= 0f;
			distance = hit ? near : 0f;
			return hit;
		}

		public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
		public static bool operator !=(Bounds a, Bounds b) => !(a == b);

		public bool Equals(Bounds other) => center.Equals(other.center) && extents.Equals(other.extents);
		public override bool Equals(object other) => other is Bounds b && Equals(b);
		public override int GetHashCode() => HashCode.Combine(center, extents);
		public override string ToString() => "Center: " + center + ", Extents: " + extents;
	}
}
