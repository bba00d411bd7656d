// Stand-in for UnityEngine.Plane (engine maths).
using System;

namespace UnityEngine
{
	// Points p with Dot(normal, p) + distance == 0.
	[Serializable]
	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		// enter is the distance along the ray to the plane; true only when that lies ahead of the origin.
		// A ray parallel to the plane gives false with enter 0; a plane behind gives false with enter negative.
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			float toPlane = -Vector3.Dot(ray.origin, normal) - distance;
			if (MathF.Abs(along) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = toPlane / along;
			return enter > 0f;
		}
	}
}
