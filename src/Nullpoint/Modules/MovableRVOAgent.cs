/*
 * Moves an RVO-controlled agent toward a point. SetTarget stores the destination and asks the
 * Seeker for a path. OnPathComplete keeps that path and chooses a starting waypoint. Update then
 * steers toward the current waypoint every frame through the RVOController. Once a search has
 * returned, Update repaths again after a randomized delay. PathFailed fires on a path error, and
 * TargetReached fires once per SetTarget when the controller comes within endReachedDistance of
 * the destination.
 */
using RENNOTIA.Nullpoint;
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent (typeof (RVOController))]
	[RequireComponent(typeof(Seeker))]
	public class MovableRVOAgent : BaseModule<CompoundEntity>
	{
		public float repathRate = 1;
		public float endReachedDistance = 0.2f;

		private bool canSearchAgain = false;
		public Action PathFailed;
		
		public Action TargetReached;
		
		protected float nextRepath;

		private Boolean targetReached = true;
		public float moveNextDist = 1;
		
		private Vector3 target;
		private RVOController controller;
		private Path path;
		private List<Vector3> vectorPath;
		private int wp;
		private Seeker seeker;
		

		public float distanceFromTarget {get; private set;}


		
		MeshRenderer[] rends;
		
		protected override void Awake () {
			seeker = GetComponent<Seeker>();
			controller = GetComponent<RVOController>();
		}


		void Start () {
			
		}

		protected virtual void OnTargetReached()
		{
			targetReached = true;
			if (TargetReached != null)
				TargetReached();
		}
		
		
		public void SetTarget(Vector3 target)
		{
			targetReached = false;
			this.target = target;
			RecalculatePath();
		}
		
		public void RecalculatePath()
		{
			canSearchAgain = false;
			// Random.value lies in 0..1, so the delay is 0.5 to 1.5 times repathRate (0.5–1.5 s
			// for the default 1). This spreads repaths across frames.
			nextRepath = Time.time + repathRate * (UnityEngine.Random.value + 0.5f);
			seeker.StartPath (transform.position, target, OnPathComplete);
		}
	
		public void OnPathComplete (Path _p)
		{
			ABPath p = _p as ABPath;
			canSearchAgain = true;

			// In case we get a valid path, save it
			if (path != null) path.Release (this);
			path = p;
			// Claiming keeps the pooled path alive while this agent holds it. The previous path
			// was released just above, so only one path stays claimed.
			p.Claim (this);
			
			if (p.error) {
				wp = 0;
				vectorPath = null;
				
				if (PathFailed != null)
					PathFailed();
				
				return;
			}

			Vector3 start = p.originalStartPoint;
			
			// The start is levelled to the agent's height, so d is the horizontal distance the
			// agent moved while the search ran.
			start.y = transform.position.y;
			float d = (transform.position-start).magnitude;
			
			wp = 0;
			vectorPath = p.vectorPath;
			
			Vector3 res;
			// Samples points from the path start toward the agent, spaced 0.6×moveNextDist apart,
			// and skips every waypoint within moveNextDist of a sample. This drops waypoints the
			// agent already passed. The wp-- re-tests the current waypoint at each sample. For
			// example, d = 1.5 with moveNextDist = 1 samples at 0, 0.6 and 1.2.
			for (float i=0;i<=d;) {
				wp--;
				
				Vector3 pos = start + (transform.position-start).normalized*i;
				Vector3 diff;
				
				do {
					wp++;
					res = vectorPath[wp];
					res.y = pos.y;
					
					diff = pos-res;
					
				} while (diff.sqrMagnitude < moveNextDist*moveNextDist && wp != vectorPath.Count-1);
				
				i += moveNextDist*0.6f;
			}
			
		}

		public void Update () {
			if (Time.time >= nextRepath && canSearchAgain) {
				RecalculatePath();
			}
			
			Vector3 dir = Vector3.zero;
			
			Vector3 position = transform.position;
			if (vectorPath != null && vectorPath.Count != 0)
			{
				Vector3 offsetVector = vectorPath[wp];
				offsetVector.y = position.y;
				
				while ((position-offsetVector).sqrMagnitude < moveNextDist*moveNextDist) {
					if (wp == vectorPath.Count-1) break;
					wp++;
					offsetVector = vectorPath[wp];
					offsetVector.y = position.y;
				}
				
				dir = offsetVector - position;
				
				var magnitude = dir.magnitude;
				if (magnitude > 0)
				{
					// The step length is the smaller of the distance to the waypoint and maxSpeed.
					// For example, a waypoint 0.3 away with maxSpeed 2 gives a move of length 0.3.
					var speed = Mathf.Min(magnitude, controller.maxSpeed);
					dir *= speed / magnitude;
				}
			}
			
			distanceFromTarget = Vector3.Distance( controller.position, target );
			
			controller.Move(dir);
			
			// The flag is cleared only by SetTarget, so the event fires once per target.
			if (!targetReached)
			{
				if (distanceFromTarget <= endReachedDistance)
				{
						OnTargetReached();
				}
			}
		}
	}
}
