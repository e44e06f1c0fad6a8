// Stand-in for the A* pathfinding package (Pathfinding): Seeker computes a straight path of waypoints.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;
	}

	public class Seeker : MonoBehaviour
	{
		// Waypoints about a unit apart from start to end (both included); the callback runs at once.
		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			Path p = new Path();
			float d = Vector3.Distance(start, end);
			int n = float.IsNaN(d) || float.IsInfinity(d) ? 1 : System.Math.Max(1, (int)System.Math.Ceiling(d));
			for (int i = 0; i <= n; i++)
			{
				Vector3 v = Vector3.Lerp(start, end, (float)i / n);
				if (float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z)) p.error = true;
				p.vectorPath.Add(v);
			}
			if (callback != null) callback(p);
			return p;
		}
	}
}
