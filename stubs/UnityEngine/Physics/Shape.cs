// Stand-in for the physics engine's collision shapes: an oriented box or a capsule (a sphere is a capsule of zero length) in world space, with overlap and ray tests.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Box and Capsule fill one of two field sets, and isBox picks which set the other members
	/// read. Overlap dispatches on the pair: two capsules touch when their segments come within the
	/// sum of radii, two boxes go through a separating-axis test that skips near-zero cross axes,
	/// and a box against a capsule uses a 30-step ternary search along the capsule's segment for
	/// the least distance to the box. Raycast uses slabs for a box, and for a capsule takes the
	/// nearest of its two end spheres and side, with the normal pointing away from the segment.
	/// Bounds sums each rotated axis's absolute components times its half size.
	/// </summary>
	internal struct Shape
	{
		public bool isBox;
		public Vector3 center, u0, u1, u2, half; // box: centre, unit axes, half sizes
		public Vector3 a, b;                     // capsule: segment ends
		public float radius;

		public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half) => new Shape
		{
			isBox = true, center = center, half = half,
			u0 = rotation * Vector3.right, u1 = rotation * Vector3.up, u2 = rotation * Vector3.forward,
		};

		public static Shape Capsule(Vector3 a, Vector3 b, float radius) => new Shape { a = a, b = b, radius = radius };

		public Bounds bounds
		{
			get
			{
				if (!isBox)
				{
					Vector3 r = new Vector3(radius, radius, radius);
					return new Bounds((a + b) * 0.5f, Vector3.Max(a, b) - Vector3.Min(a, b) + r * 2f);
				}
				Vector3 e = Abs(u0) * half.x + Abs(u1) * half.y + Abs(u2) * half.z;
				return new Bounds(center, e * 2f);
			}
		}

		static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));
		Vector3 Axis(int i) => i == 0 ? u0 : i == 1 ? u1 : u2;
		float Half(int i) => i == 0 ? half.x : i == 1 ? half.y : half.z;

		// Box: the nearest point of the box to p.
		Vector3 BoxClosest(Vector3 p)
		{
			Vector3 d = p - center, q = center;
			for (int i = 0; i < 3; i++)
			{
				Vector3 u = Axis(i);
				float e = Half(i);
				q += u * Math.Clamp(Vector3.Dot(d, u), -e, e);
			}
			return q;
		}

		static Vector3 SegmentClosest(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = Vector3.Dot(ab, ab);
			return len < 1e-12f ? a : a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / len, 0f, 1f);
		}

		static float SegmentSegmentSqr(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
			float s, t;
			if (a < 1e-12f && e < 1e-12f)
				return r.sqrMagnitude;
			if (a < 1e-12f)
			{
				s = 0f;
				t = Math.Clamp(f / e, 0f, 1f);
			}
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f)
				{
					t = 0f;
					s = Math.Clamp(-c / a, 0f, 1f);
				}
				else
				{
					float bb = Vector3.Dot(d1, d2), denom = a * e - bb * bb;
					s = denom > 1e-12f ? Math.Clamp((bb * f - c * e) / denom, 0f, 1f) : 0f;
					t = (bb * s + f) / e;
					if (t < 0f)
					{
						t = 0f;
						s = Math.Clamp(-c / a, 0f, 1f);
					}
					else if (t > 1f)
					{
						t = 1f;
						s = Math.Clamp((bb - c) / a, 0f, 1f);
					}
				}
			}
			return (p1 + d1 * s - (p2 + d2 * t)).sqrMagnitude;
		}

		// Box to segment distance: the distance to a convex set along a segment is convex, so a ternary search finds its minimum.
		float BoxSegmentDistance(Vector3 p, Vector3 q)
		{
			if ((q - p).sqrMagnitude < 1e-12f)
				return BoxDistance(p);
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 30; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (BoxDistance(Vector3.Lerp(p, q, m1)) <= BoxDistance(Vector3.Lerp(p, q, m2)))
					hi = m2;
				else
					lo = m1;
			}
			return BoxDistance(Vector3.Lerp(p, q, (lo + hi) * 0.5f));
		}

		float BoxDistance(Vector3 p) => (p - BoxClosest(p)).magnitude;

		public static bool Overlap(Shape s, Shape t)
		{
			if (!s.isBox && !t.isBox)
			{
				float r = s.radius + t.radius;
				return SegmentSegmentSqr(s.a, s.b, t.a, t.b) <= r * r;
			}
			if (s.isBox && t.isBox)
				return BoxesOverlap(s, t);
			Shape box = s.isBox ? s : t, capsule = s.isBox ? t : s;
			return box.BoxSegmentDistance(capsule.a, capsule.b) <= capsule.radius;
		}

		// Separating axis test over the 15 candidate axes of two boxes.
		static bool BoxesOverlap(Shape s, Shape t)
		{
			Vector3 d = t.center - s.center;
			for (int i = 0; i < 15; i++)
			{
				Vector3 axis = i < 3 ? s.Axis(i) : i < 6 ? t.Axis(i - 3) : Vector3.Cross(s.Axis((i - 6) / 3), t.Axis((i - 6) % 3));
				if (axis.sqrMagnitude < 1e-8f)
					continue;
				float rs = 0f, rt = 0f;
				for (int k = 0; k < 3; k++)
				{
					rs += s.Half(k) * MathF.Abs(Vector3.Dot(s.Axis(k), axis));
					rt += t.Half(k) * MathF.Abs(Vector3.Dot(t.Axis(k), axis));
				}
				if (MathF.Abs(Vector3.Dot(d, axis)) > rs + rt)
					return false;
			}
			return true;
		}

		// The first point where a ray (unit direction) enters the shape; a ray that starts inside does not hit it.
		public bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = float.PositiveInfinity;
			normal = Vector3.zero;
			return isBox ? RaycastBox(origin, dir, ref distance, ref normal) : RaycastCapsule(origin, dir, ref distance, ref normal);
		}

		bool RaycastBox(Vector3 origin, Vector3 dir, ref float distance, ref Vector3 normal)
		{
			Vector3 o = origin - center;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				Vector3 u = Axis(i);
				float e = Half(i), oi = Vector3.Dot(o, u), di = Vector3.Dot(dir, u);
				inside &= MathF.Abs(oi) < e;
				if (MathF.Abs(di) < 1e-9f)
				{
					if (MathF.Abs(oi) > e)
						return false;
					continue;
				}
				float t1 = (-e - oi) / di, t2 = (e - oi) / di;
				if (MathF.Min(t1, t2) > near)
				{
					near = MathF.Min(t1, t2);
					normal = di > 0f ? -u : u;
				}
				far = MathF.Min(far, MathF.Max(t1, t2));
			}
			if (inside || near > far || near < 0f)
				return false;
			distance = near;
			return true;
		}

		bool RaycastCapsule(Vector3 origin, Vector3 dir, ref float distance, ref Vector3 normal)
		{
			if ((origin - SegmentClosest(a, b, origin)).sqrMagnitude < radius * radius)
				return false;
			SphereEntry(a, origin, dir, ref distance);
			SphereEntry(b, origin, dir, ref distance);
			// The side of the cylinder between the two ends.
			Vector3 ba = b - a, oa = origin - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, dir), baoa = Vector3.Dot(ba, oa);
			float qa = baba - bard * bard;
			if (baba > 1e-12f && qa > 1e-9f)
			{
				float qb = baba * Vector3.Dot(dir, oa) - baoa * bard;
				float qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - radius * radius * baba;
				float h = qb * qb - qa * qc;
				if (h >= 0f)
				{
					float t = (-qb - MathF.Sqrt(h)) / qa, y = baoa + t * bard;
					if (t >= 0f && y > 0f && y < baba && t < distance)
						distance = t;
				}
			}
			if (float.IsPositiveInfinity(distance))
				return false;
			Vector3 p = origin + dir * distance;
			normal = (p - SegmentClosest(a, b, p)).normalized;
			return true;
		}

		void SphereEntry(Vector3 c, Vector3 origin, Vector3 dir, ref float distance)
		{
			Vector3 oc = origin - c;
			float qb = Vector3.Dot(dir, oc), h = qb * qb - (Vector3.Dot(oc, oc) - radius * radius);
			if (h < 0f)
				return;
			float t = -qb - MathF.Sqrt(h);
			if (t >= 0f && t < distance)
				distance = t;
		}
	}
}
