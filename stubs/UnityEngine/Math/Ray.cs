// Stand-in for UnityEngine.Ray (engine maths).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		// The direction is stored normalized.
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}
}
