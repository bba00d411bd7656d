// Stand-in for UnityEngine.Rigidbody and ForceMode: velocity, forces and gravity move a non-kinematic body each physics step; it comes to rest on the first solid collider in its way.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		[NonSerialized] Vector3 _velocity;
		// Force and Acceleration act over the next step.
		[NonSerialized] Vector3 _acceleration;

		public Vector3 velocity { get => _velocity; set => _velocity = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: _acceleration += force / mass; break;
				case ForceMode.Acceleration: _acceleration += force; break;
				case ForceMode.Impulse: _velocity += force / mass; break;
				case ForceMode.VelocityChange: _velocity += force; break;
			}
		}

		// Pushes away from the explosion (lowered by upwardsModifier), falling off linearly to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 position = transform.position;
			float distance = Vector3.Distance(position, explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius)
				return;
			Vector3 direction = (position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(direction * explosionForce * (explosionRadius > 0f ? 1f - distance / explosionRadius : 1f), mode);
		}

		// Integrates the velocity and returns where the body goes this step.
		internal Vector3 Step(float dt)
		{
			_velocity += (_acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			_acceleration = Vector3.zero;
			Vector3 step = _velocity * dt;
			float length = step.magnitude;
			Collider first = null;
			Bounds box = default;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.Live || c.isTrigger || c.attachedRigidbody != this)
					continue;
				if (first == null)
					box = c.bounds;
				else
					box.Encapsulate(c.bounds);
				first = first ?? c;
			}
			if (length > 0f && first != null)
			{
				// Cast from the centre of the body's solid colliders, past their extent along the motion.
				Vector3 dir = step / length, e = box.extents;
				float reach = MathF.Abs(dir.x) * e.x + MathF.Abs(dir.y) * e.y + MathF.Abs(dir.z) * e.z;
				Transform root = transform.root;
				if (Physics.SolidCast(box.center, dir, reach + length, first, c => c.attachedRigidbody is Rigidbody rb && rb.transform.root == root, out RaycastHit hit))
				{
					step = dir * MathF.Max(0f, hit.distance - reach);
					_velocity = Vector3.zero;
				}
			}
			return transform.position + step;
		}
	}
}
