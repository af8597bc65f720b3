// Stand-in for DOTween's path tweens (DG.Tweening.Plugins.Core.PathCore): moves a Vector3 along
// waypoints, linearly or on a Catmull-Rom curve, at constant speed along the path's length.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	/// <summary>
	/// Tweens a position along a path that starts where the target is when the tween starts and runs
	/// through the waypoints. The position is taken at the same share of the path's length as the
	/// eased share of time.
	/// </summary>
	internal sealed class PathTweener : Tweener
	{
		readonly DOGetter<Vector3> getter;
		readonly DOSetter<Vector3> setter;
		readonly Vector3[] waypoints;
		readonly PathType pathType;
		internal readonly PathMode pathMode;
		readonly int resolution;

		Vector3[] wps;
		//! Points sampled along the path and the length up to each.
		readonly List<Vector3> samples = new List<Vector3>();
		readonly List<float> lengths = new List<float>();
		float totalLength;

		internal PathTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode, int resolution)
		{
			this.getter = getter;
			this.setter = setter;
			this.waypoints = waypoints;
			this.duration = duration;
			this.speed = duration;
			this.pathType = pathType;
			this.pathMode = pathMode;
			this.resolution = resolution < 1 ? 1 : resolution;
		}

		internal override bool Startup()
		{
			if (waypoints == null || waypoints.Length == 0)
				return false;
			Vector3 start = getter();
			wps = new Vector3[waypoints.Length + 1];
			wps[0] = start;
			for (int i = 0; i < waypoints.Length; ++i)
				wps[i + 1] = isRelative ? start + waypoints[i] : waypoints[i];

			samples.Clear();
			lengths.Clear();
			int steps = pathType == PathType.Linear ? 1 : resolution;
			samples.Add(wps[0]);
			lengths.Add(0f);
			totalLength = 0f;
			for (int seg = 0; seg < wps.Length - 1; ++seg)
			{
				for (int s = 1; s <= steps; ++s)
				{
					Vector3 p = SegmentPoint(seg, (float)s / steps);
					totalLength += (p - samples[samples.Count - 1]).magnitude;
					samples.Add(p);
					lengths.Add(totalLength);
				}
			}

			if (isSpeedBased)
				duration = speed > 0f ? totalLength / speed : 0f;
			return true;
		}

		/// <summary>
		/// The point at t (0-1) of the segment from waypoint seg to seg + 1.
		/// </summary>
		Vector3 SegmentPoint(int seg, float t)
		{
			Vector3 p1 = wps[seg];
			Vector3 p2 = wps[seg + 1];
			if (pathType == PathType.Linear)
				return Vector3.LerpUnclamped(p1, p2, t);
			// End control points mirror the neighbouring waypoint.
			Vector3 p0 = seg > 0 ? wps[seg - 1] : p1 + (p1 - p2);
			Vector3 p3 = seg + 2 < wps.Length ? wps[seg + 2] : p2 + (p2 - p1);
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
		}

		/// <summary>
		/// The point at the share perc (0-1) of the path's length.
		/// </summary>
		Vector3 GetPoint(float perc)
		{
			if (samples.Count == 1 || totalLength <= 0f)
				return samples[samples.Count - 1];
			if (perc <= 0f)
				return samples[0];
			if (perc >= 1f)
				return samples[samples.Count - 1];
			float d = perc * totalLength;
			int lo = 0, hi = lengths.Count - 1;
			while (hi - lo > 1)
			{
				int mid = (lo + hi) / 2;
				if (lengths[mid] < d)
					lo = mid;
				else
					hi = mid;
			}
			float segLen = lengths[hi] - lengths[lo];
			float f = segLen > 0f ? (d - lengths[lo]) / segLen : 0f;
			return Vector3.LerpUnclamped(samples[lo], samples[hi], f);
		}

		internal override void Apply(float eased, int incrementalLoops)
		{
			Vector3 p = GetPoint(eased);
			if (incrementalLoops > 0)
				p += (wps[wps.Length - 1] - wps[0]) * incrementalLoops;
			setter(p);
		}
	}
}
