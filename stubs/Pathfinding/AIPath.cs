// Stand-in for the A* package's AIPath: asks its Seeker for a path to the target every repathRate seconds; the steering helpers the game's agent builds on.
using System;
using System.Collections;
using Pathfinding.RVO;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
	[RequireComponent(typeof(Seeker))]
	public class AIPath : MonoBehaviour
	{
		public Transform target;
		public float repathRate = 0.5f;
		public bool canMove = true;
		public float Speed = 3f;
		// Share of the remaining turn taken per second.
		public float turningSpeed = 5f;
		public float slowdownDistance = 0.6f;
		public float pickNextWaypointDist = 2f;
		public float forwardLook = 1f;
		public float endReachedDistance = 0.2f;
		protected float minMoveScale = 0.05f;

		[NonSerialized] protected Seeker seeker;
		[NonSerialized] protected Transform tr;
		[NonSerialized] protected CharacterController controller;
		[NonSerialized] protected RVOController rvoController;
		[NonSerialized] protected Path path;
		[NonSerialized] protected int currentWaypointIndex;
		[NonSerialized] protected bool targetReached;
		[NonSerialized] protected Vector3 targetDirection;
		[NonSerialized] protected Vector3 targetPoint;
		[NonSerialized] protected Vector3 lastFoundWaypointPosition;
		[NonSerialized] protected float lastFoundWaypointTime;
		[NonSerialized] float _lastRepath = float.NegativeInfinity;
		[NonSerialized] Coroutine _repath;

		protected virtual void Awake()
		{
			seeker = GetComponent<Seeker>();
			tr = transform;
			controller = GetComponent<CharacterController>();
			rvoController = GetComponent<RVOController>();
		}

		protected virtual void Start()
		{
			_repath ??= StartCoroutine(RepeatSearch());
		}

		protected virtual void OnEnable()
		{
			if (started)
				_repath ??= StartCoroutine(RepeatSearch());
		}

		protected virtual void OnDisable()
		{
			if (_repath != null)
				StopCoroutine(_repath);
			_repath = null;
		}

		IEnumerator RepeatSearch()
		{
			while (true)
			{
				if (target != null && Time.time - _lastRepath >= repathRate)
					SearchPath();
				yield return null;
			}
		}

		public virtual void SearchPath()
		{
			_lastRepath = Time.time;
			seeker.StartPath(GetFeetPosition(), target.position, OnPathComplete);
		}

		// A failed path leaves the one being followed in place.
		public virtual void OnPathComplete(Path p)
		{
			if (p.error)
				return;
			path = p;
			currentWaypointIndex = 0;
			targetReached = false;
		}

		public virtual void OnTargetReached() { }

		public virtual Vector3 GetFeetPosition() => tr.position;

		// The game's agent does its own steering.
		public virtual void Update() { }

		// The point forwardLook ahead of p's nearest point on segment a-b (less the farther p is from it), at p's height.
		protected Vector3 CalculateTargetPoint(Vector3 p, Vector3 a, Vector3 b)
		{
			a.y = p.y;
			b.y = p.y;
			Vector3 ab = b - a;
			float length = ab.magnitude;
			if (length == 0f)
				return a;
			float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / (length * length));
			float ahead = Mathf.Clamp(forwardLook - (a + ab * t - p).magnitude, 0f, forwardLook);
			return a + ab * Mathf.Clamp01(t + ahead / length);
		}

		protected float XZSqrMagnitude(Vector3 a, Vector3 b) => XZ.SqrDistance(a, b);

		// Turns about the up axis towards dir at turningSpeed.
		protected virtual void RotateTowards(Vector3 dir)
		{
			dir.y = 0f;
			if (dir == Vector3.zero)
				return;
			tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime);
		}
	}
}
