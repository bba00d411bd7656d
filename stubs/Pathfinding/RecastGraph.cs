// Stand-in for the A* package's graph data (AstarData, RecastGraph, GraphNode, NNConstraint, NNInfo, GraphUpdateObject, RecastMeshObj): a grid of walkable cells over the forced bounds.
using System;
using System.Collections.Generic;
using Pathfinding.Util;
using UnityEngine;
using UnityEngine.Host;

namespace Pathfinding
{
	public class AstarData
	{
		public RecastGraph recastGraph = new RecastGraph();
	}

	// Marks its object as an obstacle for the scan.
	public class RecastMeshObj : MonoBehaviour { }

	public class GraphNode
	{
		public Vector3 position;
		public bool Walkable = true;
		// The connected region of the scanned surface the node belongs to (1, 2, ...).
		public uint Area;
		internal int index;
	}

	public class NNConstraint
	{
		public bool constrainWalkability = true;
		public bool walkable = true;
		public bool constrainArea;
		public int area = -1;

		public static NNConstraint None => new NNConstraint { constrainWalkability = false };

		internal bool Suitable(GraphNode node) => (!constrainWalkability || node.Walkable == walkable) && (!constrainArea || area < 0 || node.Area == area);
	}

	public struct NNInfo
	{
		public GraphNode node;
		public Vector3 clampedPosition;
	}

	public class GraphUpdateObject
	{
		public Bounds bounds;
		public bool modifyWalkability;
		public bool setWalkability;
		// Re-checks the obstacles inside the bounds before the walkability is set.
		public bool updatePhysics = true;

		public GraphUpdateObject(Bounds b) { bounds = b; }
	}

	// The graph is a grid of square cells over the forced bounds (in XZ), at the bottom of the bounds. A cell
	// that an obstacle covers has no node, the way a navmesh has no surface there; a graph update only turns
	// the walkability of existing nodes on and off, so areas (connected regions) change only with the surface.
	public class RecastGraph
	{
		public Vector3 forcedBoundsCenter;
		public Vector3 forcedBoundsSize;
		public float cellSize = 0.5f;

		[NonSerialized] GraphNode[] nodes = new GraphNode[0];
		[NonSerialized] int width, depth;
		[NonSerialized] Vector3 origin;

		static readonly int[] DX = { 1, -1, 0, 0, 1, 1, -1, -1 }, DZ = { 0, 0, 1, -1, 1, -1, 1, -1 };

		// Fits the forced bounds around every active renderer in the scene.
		public void SnapForceBoundsToScene()
		{
			Renderer[] renderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
			if (renderers.Length == 0)
				return;
			Bounds b = renderers[0].bounds;
			foreach (Renderer r in renderers)
				b.Encapsulate(r.bounds);
			forcedBoundsCenter = b.center;
			forcedBoundsSize = b.size;
		}

		internal void Scan()
		{
			width = Mathf.Max(0, Mathf.CeilToInt(forcedBoundsSize.x / cellSize));
			depth = Mathf.Max(0, Mathf.CeilToInt(forcedBoundsSize.z / cellSize));
			origin = forcedBoundsCenter - forcedBoundsSize * 0.5f;
			nodes = new GraphNode[width * depth];
			Rebuild(0, 0, width - 1, depth - 1);
		}

		internal void Apply(GraphUpdateObject guo)
		{
			if (!Cells(guo.bounds, out int x0, out int z0, out int x1, out int z1))
				return;
			if (guo.updatePhysics)
				Rebuild(x0, z0, x1, z1);
			if (guo.modifyWalkability)
				for (int z = z0; z <= z1; z++)
					for (int x = x0; x <= x1; x++)
						if (nodes[z * width + x] != null)
							nodes[z * width + x].Walkable = guo.setWalkability;
		}

		// Fresh walkable nodes in the cells, then none where an obstacle covers a cell; then the areas again.
		void Rebuild(int x0, int z0, int x1, int z1)
		{
			for (int z = z0; z <= z1; z++)
				for (int x = x0; x <= x1; x++)
				{
					int i = z * width + x;
					nodes[i] ??= new GraphNode { index = i, position = origin + new Vector3((x + 0.5f) * cellSize, 0f, (z + 0.5f) * cellSize) };
					nodes[i].Walkable = true;
				}
			foreach (Bounds b in Obstacles())
				if (Cells(b, out int ox0, out int oz0, out int ox1, out int oz1))
					for (int z = Math.Max(z0, oz0); z <= Math.Min(z1, oz1); z++)
						for (int x = Math.Max(x0, ox0); x <= Math.Min(x1, ox1); x++)
							nodes[z * width + x] = null;
			FloodAreas();
		}

		// The world boxes of the solid colliders and the renderers of active objects carrying a RecastMeshObj.
		static List<Bounds> Obstacles()
		{
			var list = new List<Bounds>();
			foreach (GameObject go in Engine.SceneObjects)
			{
				if (!go.activeInHierarchy || go.GetComponent<RecastMeshObj>() == null)
					continue;
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled && !c.isTrigger)
						list.Add(c.bounds);
				foreach (Renderer r in go.GetComponents<Renderer>())
					if (r.enabled)
						list.Add(r.bounds);
			}
			return list;
		}

		void FloodAreas()
		{
			foreach (GraphNode n in nodes)
				if (n != null)
					n.Area = 0;
			uint area = 0;
			var stack = new Stack<int>();
			foreach (GraphNode seed in nodes)
			{
				if (seed == null || seed.Area != 0)
					continue;
				seed.Area = ++area;
				stack.Push(seed.index);
				while (stack.Count > 0)
				{
					int i = stack.Pop();
					for (int d = 0; d < 8; d++)
					{
						if (!Step(i, d, false))
							continue;
						GraphNode n = nodes[i + DZ[d] * width + DX[d]];
						if (n.Area == 0)
						{
							n.Area = area;
							stack.Push(n.index);
						}
					}
				}
			}
		}

		// The cells whose squares overlap the box in XZ.
		bool Cells(Bounds b, out int x0, out int z0, out int x1, out int z1)
		{
			x0 = Math.Max(0, Mathf.FloorToInt((b.min.x - origin.x) / cellSize));
			z0 = Math.Max(0, Mathf.FloorToInt((b.min.z - origin.z) / cellSize));
			x1 = Math.Min(width - 1, Mathf.CeilToInt((b.max.x - origin.x) / cellSize) - 1);
			z1 = Math.Min(depth - 1, Mathf.CeilToInt((b.max.z - origin.z) / cellSize) - 1);
			return x0 <= x1 && z0 <= z1;
		}

		bool Open(int x, int z, bool walkable)
		{
			if (x < 0 || z < 0 || x >= width || z >= depth)
				return false;
			GraphNode n = nodes[z * width + x];
			return n != null && (!walkable || n.Walkable);
		}

		// A move to one of the eight neighbours; a diagonal one may not cut a corner of a closed cell.
		bool Step(int i, int d, bool walkable)
		{
			int x = i % width, z = i / width;
			return Open(x + DX[d], z + DZ[d], walkable) && (d < 4 || Open(x + DX[d], z, walkable) && Open(x, z + DZ[d], walkable));
		}

		// The point of the node's cell nearest to p (a hair inside the cell), at the graph's height.
		Vector3 Clamp(GraphNode n, Vector3 p)
		{
			float h = cellSize * 0.499f;
			Vector3 c = n.position;
			return new Vector3(Mathf.Clamp(p.x, c.x - h, c.x + h), c.y, Mathf.Clamp(p.z, c.z - h, c.z + h));
		}

		// Searches rings of cells around p's cell outwards until no nearer cell can follow.
		internal NNInfo GetNearest(Vector3 p, NNConstraint constraint)
		{
			var info = new NNInfo();
			if (nodes.Length == 0)
				return info;
			int cx = Mathf.Clamp(Mathf.FloorToInt((p.x - origin.x) / cellSize), 0, width - 1);
			int cz = Mathf.Clamp(Mathf.FloorToInt((p.z - origin.z) / cellSize), 0, depth - 1);
			float best = float.PositiveInfinity;
			void Visit(int x, int z)
			{
				if (x < 0 || z < 0 || x >= width || z >= depth)
					return;
				GraphNode n = nodes[z * width + x];
				if (n == null || constraint != null && !constraint.Suitable(n))
					return;
				Vector3 q = Clamp(n, p);
				float d = XZ.SqrDistance(p, q);
				if (d < best)
				{
					best = d;
					info.node = n;
					info.clampedPosition = q;
				}
			}
			for (int r = 0; r <= Math.Max(width, depth); r++)
			{
				float reach = (r - 1) * cellSize;
				if (r > 1 && reach * reach > best)
					break;
				for (int x = cx - r; x <= cx + r; x++)
				{
					Visit(x, cz - r);
					if (r > 0)
						Visit(x, cz + r);
				}
				for (int z = cz - r + 1; z <= cz + r - 1; z++)
				{
					Visit(cx - r, z);
					Visit(cx + r, z);
				}
			}
			return info;
		}

		// The end is the node nearest the end point in the start's area (the package's default end constraint); where that is cut off
		// (a closed door), the path ends at the node nearest the end point that the start reaches.
		internal void Calculate(ABPath p)
		{
			NNInfo start = GetNearest(p.originalStartPoint, new NNConstraint());
			NNInfo end = start.node == null ? start : GetNearest(p.originalEndPoint, new NNConstraint { constrainArea = true, area = (int)start.node.Area });
			if (end.node == null)
			{
				p.errorLog = "Couldn't find a walkable node near the start or end point";
				p.CompleteState = PathCompleteState.Error;
				return;
			}
			List<GraphNode> route = Search(start.node.index, end.node.index, p.originalEndPoint);
			GraphNode last = route[route.Count - 1];
			var points = new List<Vector3> { start.clampedPosition };
			for (int i = 1; i < route.Count - 1; i++)
				points.Add(route[i].position);
			points.Add(last == end.node ? end.clampedPosition : Clamp(last, p.originalEndPoint));
			p.vectorPath = Smooth(points);
			p.CompleteState = PathCompleteState.Complete;
		}

		// A* over walkable nodes, eight neighbours, octile distance as the estimate; when the goal is out of reach, the route to the
		// reached node nearest to the end point.
		List<GraphNode> Search(int start, int goal, Vector3 end)
		{
			var cost = new float[nodes.Length];
			var from = new int[nodes.Length];
			var closed = new bool[nodes.Length];
			Array.Fill(cost, float.PositiveInfinity);
			var open = new PriorityQueue<int, float>();
			cost[start] = 0f;
			from[start] = -1;
			open.Enqueue(start, 0f);
			int nearest = start;
			while (open.TryDequeue(out int i, out _))
			{
				if (i == goal)
				{
					nearest = goal;
					break;
				}
				if (closed[i])
					continue;
				closed[i] = true;
				if (XZ.SqrDistance(nodes[i].position, end) < XZ.SqrDistance(nodes[nearest].position, end))
					nearest = i;
				for (int d = 0; d < 8; d++)
				{
					if (!Step(i, d, true))
						continue;
					int n = i + DZ[d] * width + DX[d];
					float c = cost[i] + (d < 4 ? 1f : 1.41421356f) * cellSize;
					if (c < cost[n])
					{
						cost[n] = c;
						from[n] = i;
						int dx = Math.Abs(n % width - goal % width), dz = Math.Abs(n / width - goal / width);
						open.Enqueue(n, c + (Math.Max(dx, dz) + 0.41421356f * Math.Min(dx, dz)) * cellSize);
					}
				}
			}
			var route = new List<GraphNode>();
			for (int j = nearest; j != -1; j = from[j])
				route.Add(nodes[j]);
			route.Reverse();
			return route;
		}

		// Drops the points that a straight walk over walkable cells can skip.
		List<Vector3> Smooth(List<Vector3> points)
		{
			var result = new List<Vector3> { points[0] };
			for (int i = 0; i < points.Count - 1;)
			{
				int j = i + 1;
				while (j + 1 < points.Count && Clear(points[i], points[j + 1]))
					j++;
				result.Add(points[j]);
				i = j;
			}
			return result;
		}

		// Walks the cells the segment crosses (XZ); where it passes exactly through a corner, both side cells must be walkable.
		bool Clear(Vector3 a, Vector3 b)
		{
			float fx = (a.x - origin.x) / cellSize, fz = (a.z - origin.z) / cellSize;
			float tx = (b.x - origin.x) / cellSize, tz = (b.z - origin.z) / cellSize;
			int x = Mathf.FloorToInt(fx), z = Mathf.FloorToInt(fz), ex = Mathf.FloorToInt(tx), ez = Mathf.FloorToInt(tz);
			int sx = Math.Sign(tx - fx), sz = Math.Sign(tz - fz);
			float stepX = sx == 0 ? float.PositiveInfinity : 1f / Math.Abs(tx - fx);
			float stepZ = sz == 0 ? float.PositiveInfinity : 1f / Math.Abs(tz - fz);
			float nextX = sx == 0 ? float.PositiveInfinity : (sx > 0 ? x + 1 - fx : fx - x) * stepX;
			float nextZ = sz == 0 ? float.PositiveInfinity : (sz > 0 ? z + 1 - fz : fz - z) * stepZ;
			for (int left = Math.Abs(ex - x) + Math.Abs(ez - z); left >= 0; left--)
			{
				if (!Open(x, z, true))
					return false;
				if (x == ex && z == ez)
					return true;
				if (Math.Abs(nextX - nextZ) < 1e-5f)
				{
					if (!Open(x + sx, z, true) || !Open(x, z + sz, true))
						return false;
					x += sx;
					z += sz;
					nextX += stepX;
					nextZ += stepZ;
					left--;
				}
				else if (nextX < nextZ)
				{
					x += sx;
					nextX += stepX;
				}
				else
				{
					z += sz;
					nextZ += stepZ;
				}
			}
			return false;
		}
	}
}
