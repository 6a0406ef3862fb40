using System.Collections;
using UnityEngine;

/// <summary>
/// Points along a Bezier curve.
/// </summary>
public class BezierCurve
{
	/// <summary>
	/// Samples the Bezier curve of the control points (of degree controlPoints.Length - 1) at
	/// count evenly spaced parameters; the first sample is the first control point and the last
	/// sample the last one. The result holds Vector3 values.
	/// </summary>
	public static ArrayList compute(Vector3[] controlPoints, int count)
	{
		ArrayList points = new ArrayList();
		if (controlPoints == null || controlPoints.Length == 0 || count <= 0)
		{
			return points;
		}
		if (count == 1)
		{
			points.Add(controlPoints[0]);
			return points;
		}

		Vector3[] work = new Vector3[controlPoints.Length];
		for (int i = 0; i < count - 1; i++)
		{
			float t = (float)i / (count - 1);
			// De Casteljau: interpolate neighbouring points until one is left.
			controlPoints.CopyTo(work, 0);
			for (int level = work.Length - 1; level > 0; level--)
			{
				for (int k = 0; k < level; k++)
				{
					work[k] = work[k] + (work[k + 1] - work[k]) * t;
				}
			}
			points.Add(work[0]);
		}
		points.Add(controlPoints[controlPoints.Length - 1]);
		return points;
	}
}
