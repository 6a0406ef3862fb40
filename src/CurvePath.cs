using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drawn path of a hold or slide note: a strip of the given width along the points that the
/// note controller hands over each frame, and for slides the arrow tips that run along it. The
/// strip's edge points and the arrow tips' places are kept as the path's geometry.
/// </summary>
public class CurvePath : MonoBehaviour
{
	// Width of a slide path; the hold ring is scaled CURVE_WIDTH / 125 of its sprite.
	public static int CURVE_WIDTH = 80;
	// Length of the path's start that stays hidden under the note (half the path width).
	public static float FROM_OFFSET = 40f;
	// Distance between two arrow tips along a slide path.
	public static float ARROW_BETWEEN_DIS = 60f;

	public GameObject m_arrowTips;

	// Two edge points (left, right) per path point, from the start index on.
	private Vector3[] m_edgePoints = new Vector3[0];
	// Place and direction (degrees counter-clockwise from +x) of each arrow tip.
	private Vector3[] m_arrowTipPositions = new Vector3[0];
	private float[] m_arrowTipAngles = new float[0];

	/// <summary>
	/// A slide path: points[start..] at the full path width.
	/// </summary>
	public void updatePath(Vector3[] points, int start)
	{
		buildStrip(points, start, CURVE_WIDTH, CURVE_WIDTH);
	}

	/// <summary>
	/// A hold path: points[start..], its width going from fromWidth at the first point to toWidth at
	/// the last one along the path's length.
	/// </summary>
	public void updateHoldPath(Vector3[] points, int start, float fromWidth, float toWidth)
	{
		buildStrip(points, start, fromWidth, toWidth);
	}

	/// <summary>
	/// Places arrow tips along points[start..]: the first at distance offset from the start, then
	/// one every ARROW_BETWEEN_DIS, each pointing along the path.
	/// </summary>
	public void updateArrowTips(float offset, Vector3[] points, int start)
	{
		List<Vector3> positions = new List<Vector3>();
		List<float> angles = new List<float>();

		float next = offset;
		float walked = 0f;
		for (int i = start; i + 1 < points.Length; i++)
		{
			Vector3 from = points[i];
			Vector3 to = points[i + 1];
			float length = Vector3.Distance(from, to);
			if (length <= 0f)
			{
				continue;
			}
			float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
			while (next <= walked + length)
			{
				positions.Add(from + (to - from) * ((next - walked) / length));
				angles.Add(angle);
				next += ARROW_BETWEEN_DIS;
			}
			walked += length;
		}

		m_arrowTipPositions = positions.ToArray();
		m_arrowTipAngles = angles.ToArray();
	}

	private void buildStrip(Vector3[] points, int start, float fromWidth, float toWidth)
	{
		int count = points.Length - start;
		if (count < 2)
		{
			m_edgePoints = new Vector3[0];
			return;
		}

		float total = 0f;
		for (int i = start + 1; i < points.Length; i++)
		{
			total += Vector3.Distance(points[i - 1], points[i]);
		}

		m_edgePoints = new Vector3[count * 2];
		float walked = 0f;
		for (int i = start; i < points.Length; i++)
		{
			if (i > start)
			{
				walked += Vector3.Distance(points[i - 1], points[i]);
			}
			// The strip crosses each point at right angles to the path through its neighbours.
			Vector3 dir = points[Mathf.Min(i + 1, points.Length - 1)] - points[Mathf.Max(i - 1, start)];
			dir.z = 0f;
			dir = dir.normalized;
			Vector3 normal = new Vector3(-dir.y, dir.x, 0f);
			float width = total > 0f ? Mathf.Lerp(fromWidth, toWidth, walked / total) : fromWidth;

			m_edgePoints[(i - start) * 2] = points[i] + normal * (width / 2f);
			m_edgePoints[(i - start) * 2 + 1] = points[i] - normal * (width / 2f);
		}
	}
}
