using UnityEngine;
using System.Collections;

public class CRSpline : MonoBehaviour {
	// Points drawn from each control point to the next
	private int steps = 10;

	/// <summary>
	/// World points along a Catmull-Rom curve through the rope's BeginPivot, Middle and EndPivot,
	/// from the begin end to the end end. The curve's two outer tangents repeat the end points.
	/// </summary>
	public ArrayList getSpline() {
		Vector3[] points = new Vector3[] {
			transform.Find("BeginPivot").position,
			transform.Find("Middle").position,
			transform.Find("EndPivot").position
		};
		ArrayList spline = new ArrayList();
		for (int i = 0; i < points.Length - 1; i = i+1) {
			Vector3 p0 = points[i > 0 ? i - 1 : i];
			Vector3 p3 = points[i + 2 < points.Length ? i + 2 : i + 1];
			for (int j = 0; j < steps; j = j+1) {
				spline.Add(interpolate(p0, points[i], points[i + 1], p3, (float) j / steps));
			}
		}
		spline.Add(points[points.Length - 1]);
		return spline;
	}

	// The curve between p1 (t = 0) and p2 (t = 1); p0 and p3 set its tangents.
	Vector3 interpolate(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (3f * p1 - p0 - 3f * p2 + p3) * t * t * t);
	}
}
