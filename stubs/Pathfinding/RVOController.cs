// Stand-in for the A* package's RVOController: moves its transform at the velocity last asked of it, capped at maxSpeed (no avoidance between agents).
using System;
using UnityEngine;

namespace Pathfinding.RVO
{
	public class RVOController : MonoBehaviour
	{
		public float maxSpeed = 10f;

		[NonSerialized] Vector3 _velocity;

		public Vector3 velocity => _velocity;
		public Vector3 position => transform.position;

		public void Move(Vector3 vel)
		{
			_velocity = vel.magnitude > maxSpeed ? vel.normalized * maxSpeed : vel;
		}

		void Update()
		{
			transform.position += _velocity * Time.deltaTime;
		}
	}
}
