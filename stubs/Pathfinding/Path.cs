// Stand-in for the A* package's paths and Seeker (Path, ABPath, PathState, PathCompleteState, OnPathDelegate, Seeker): AstarPath computes queued paths on its graph and returns them in its Update.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public enum PathState { Created, PathQueue, Returned }
	public enum PathCompleteState { NotCalculated, Error, Complete }

	public class Path
	{
		// From the start point (clamped to the graph) over the corners to the end point (clamped to the graph).
		public List<Vector3> vectorPath;
		public OnPathDelegate callback;
		public string errorLog = "";
		internal PathState state;

		public PathCompleteState CompleteState { get; internal set; }
		public bool error => CompleteState == PathCompleteState.Error;

		public PathState GetState() => state;

		public float GetTotalLength()
		{
			float length = 0f;
			for (int i = 1; vectorPath != null && i < vectorPath.Count; i++)
				length += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
			return length;
		}

		// Paths are never pooled and reused here, so a claim holds nothing beyond the caller's own reference.
		public void Claim(object o) { }
		public void Release(object o) { }
	}

	public class ABPath : Path
	{
		public Vector3 originalStartPoint;
		public Vector3 originalEndPoint;

		public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null) =>
			new ABPath { originalStartPoint = start, originalEndPoint = end, callback = callback };
	}

	// Starts paths for its object; only the latest one it started reaches the callback.
	public class Seeker : MonoBehaviour
	{
		[System.NonSerialized] Path _latest;

		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
		{
			ABPath p = ABPath.Construct(start, end);
			_latest = p;
			p.callback = done =>
			{
				if (this != null && done == _latest)
					callback?.Invoke(done);
			};
			AstarPath.StartPath(p);
			return p;
		}
	}
}
