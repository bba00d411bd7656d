// Stand-in for the A* package's AstarPath component: holds the graph, scans it, applies graph updates at once and returns the queued paths in its Update.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public AstarData astarData = new AstarData();

	readonly List<Path> _queue = new List<Path>();

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (ReferenceEquals(active, this))
			active = null;
	}

	public void Scan() => astarData.recastGraph.Scan();

	public NNInfo GetNearest(Vector3 position) => GetNearest(position, NNConstraint.None);
	public NNInfo GetNearest(Vector3 position, NNConstraint constraint) => astarData.recastGraph.GetNearest(position, constraint);

	public void UpdateGraphs(GraphUpdateObject ob) => astarData.recastGraph.Apply(ob);

	public static void StartPath(Path p)
	{
		p.state = PathState.PathQueue;
		active._queue.Add(p);
	}

	// Paths queued before this frame's pass are computed and returned one by one; the rest wait for the next frame.
	void Update()
	{
		for (int n = _queue.Count; n > 0; n--)
		{
			Path p = _queue[0];
			_queue.RemoveAt(0);
			astarData.recastGraph.Calculate((ABPath)p);
			p.state = PathState.Returned;
			p.callback?.Invoke(p);
		}
	}
}
