// Stand-in for LeanTween: bezier paths (groups of Point1, Handle2, Handle1, Point2) and Catmull-Rom splines (first and last points are control points).
using UnityEngine;

public class LTBezierPath
{
	public Vector3[] pts;

	public LTBezierPath(Vector3[] pts)
	{
		this.pts = (Vector3[])pts.Clone();
	}

	/// <summary>
	/// Splits ratio evenly over the curves (with two curves, 0.75 gives the second curve at u 0.5),
	/// where LeanTween weights each curve by its measured length.
	/// </summary>
	internal Vector3 point(float ratio)
	{
		int curves = pts.Length / 4;
		if (curves == 0)
		{
			return pts.Length > 0 ? pts[0] : Vector3.zero;
		}
		float scaled = Mathf.Clamp(ratio, 0f, 1f) * curves;
		int i = Mathf.Min((int)scaled, curves - 1);
		float u = scaled - i;
		float v = 1f - u;
		Vector3 p0 = pts[4 * i];
		Vector3 h2 = pts[4 * i + 1];
		Vector3 h1 = pts[4 * i + 2];
		Vector3 p1 = pts[4 * i + 3];
		return p0 * (v * v * v) + h1 * (3f * v * v * u) + h2 * (3f * v * u * u) + p1 * (u * u * u);
	}
}

public class LTSpline
{
	public Vector3[] pts;

	public LTSpline(params Vector3[] pts)
	{
		this.pts = (Vector3[])pts.Clone();
	}

	internal Vector3 point(float ratio)
	{
		ratio = Mathf.Clamp(ratio, 0f, 1f);
		if (pts.Length < 4)
		{
			if (pts.Length == 0)
			{
				return Vector3.zero;
			}
			float s = ratio * (pts.Length - 1);
			int k = Mathf.Min((int)s, Mathf.Max(pts.Length - 2, 0));
			return pts.Length == 1 ? pts[0] : pts[k] + (pts[k + 1] - pts[k]) * (s - k);
		}
		int segments = pts.Length - 3;
		float scaled = ratio * segments;
		int i = Mathf.Min((int)scaled, segments - 1);
		float u = scaled - i;
		Vector3 a = pts[i];
		Vector3 b = pts[i + 1];
		Vector3 c = pts[i + 2];
		Vector3 d = pts[i + 3];
		return (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
	}
}
