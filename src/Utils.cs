/*
 * Static geometry helpers for grid snapping, the distance from a point to a line, and where a line
 * crosses an axis-aligned segment; TouchActions uses them to snap and clamp dragged constructions.
 */
using UnityEngine;

public class Utils : MonoBehaviour {
	//округление точки до сетки
	public static float roundToGrid(float value, float gridSize) {
		// Rounds to the nearest multiple: 2.6 with grid 1 gives 3, and 0.74 with grid 0.5 gives
		// 0.5.
		return (Mathf.Round(value / gridSize) * gridSize);
	}

	public static Vector3 roundToGrid(Vector3 v, float gridSize) {
		// z is always set to 0.
		return new Vector3 (roundToGrid (v.x, gridSize), roundToGrid (v.y, gridSize), 0);
	}

	//Расстояние между точкой и прямой
	public static float pointConstrDistance(Vector2 a, Vector2 b, Vector2 c) {
		float AB = Vector2.Distance (a, b);
		float BC = Vector2.Distance (b, c);
		float CA = Vector2.Distance (a, c);

		// Heron's formula gives the triangle area, and twice that over base AB is the distance
		// from c to line ab: a(0,0), b(4,0), c(0,3) gives p 6, area 6, height 3; a and b must
		// differ.
		float p = (AB + BC + CA) / 2;
		float height = Mathf.Sqrt (p * (p - AB) * (p - BC) * (p - CA)) / AB * 2;

		return height;
	}

	public static Vector3 vectorIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
		// p3-p4 is taken as vertical when the x values match and as horizontal otherwise, so it
		// must be axis-aligned.
		if (p3.x == p4.x) {
			float y = p1.y + (p2.y - p1.y) * (p3.x - p1.x) / (p2.x - p1.x);
			// (0,0,-1) means no crossing: the hit lies outside p3-p4, or the segment's line lies
			// outside the x (or y) span of p1-p2.
			if (y > Mathf.Max (p3.y, p4.y) || y < Mathf.Min (p3.y, p4.y) || p3.x > Mathf.Max (p1.x, p2.x) || p3.x < Mathf.Min (p1.x, p2.x)) {
				return (new Vector3 (0, 0, -1));
			}
			return (new Vector3 (p3.x, y, 0));
		} else {
			float x = p1.x + (p2.x - p1.x) * (p3.y - p1.y) / (p2.y - p1.y);
			if (x > Mathf.Max (p3.x, p4.x) || x < Mathf.Min (p3.x, p4.x) || p3.y > Mathf.Max (p1.y, p2.y) || p3.y < Mathf.Min (p1.y, p2.y)) {
				return (new Vector3 (0, 0, -1));
			}
			return (new Vector3 (x, p3.y, 0));
		}

	}
}
