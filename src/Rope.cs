using UnityEngine;
using System.Collections;

public class Rope : MonoBehaviour {
	private CRSpline spline;
	private LineRenderer rope;
	// Use this for initialization
	void Start () {
		spline = this.gameObject.GetComponent<CRSpline>();
		rope = this.gameObject.GetComponent<LineRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Writes one point per spline entry; the LineRenderer's vertex count must be at least the
		// spline length.
		ArrayList splineList = spline.getSpline();
		
		int splineCount = splineList.Count;
		
		for (int i = 0; i < splineCount; i = i+1){
			
			rope.SetPosition(i, ((Vector3) splineList[i]));	
		}
	}
}
