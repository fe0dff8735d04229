/*
 * Camera follow: once start is set, each frame damps the camera toward the vehicle's x and y over
 * about smoothTime seconds, keeping z. It then clamps the position so the view stays inside the
 * left, right, top and bottom markers.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
 
	public Transform vehicle;
	public Transform left;
	public Transform top;
	public Transform right;
	public Transform bottom;
	private Transform target;
	private Transform thisTransform;
	
	public bool start;
	
	// The speed at which the camera will be smoothed
	private float smoothTime = 0.3F;
	
	private Vector2 velocity = new Vector2(0.0F, 0.0F);
	 
	void Start(){
		thisTransform = transform;
	}
	
	void Update(){
		
		// Following happens only while the vehicle is within 10 units of the camera.
		if (start == true && Vector3.Distance(transform.position, vehicle.position) < 10) {
		
			thisTransform.position = new Vector3(Mathf.SmoothDamp(thisTransform.position.x, vehicle.position.x, ref velocity.x, smoothTime),
			                                     Mathf.SmoothDamp(thisTransform.position.y, vehicle.position.y , ref velocity.y, smoothTime),
			                                     transform.position.z);
			
			// The view size comes from the tk2d orthographic size and pixels per meter. The width
			// is the height scaled by the screen aspect; for example, 1920x1080 gives a width of
			// 1.78 times the height.
			float cameraViewHeight = (GetComponent<tk2dCamera>().camera.orthographicSize) / GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter;
			float cameraViewWidth = (cameraViewHeight * (Screen.width / GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter) / (Screen.height / GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter));
			
			// Half the view, divided by the zoom factor, is kept between the camera centre and
			// each boundary marker.
			float minX = left.position.x + (cameraViewWidth) /(2 * GetComponent<tk2dCamera>().ZoomFactor);
			float maxX = right.position.x - (cameraViewWidth) /(2 * GetComponent<tk2dCamera>().ZoomFactor);
			
			float minY = bottom.position.y + (cameraViewHeight) /(2 * GetComponent<tk2dCamera>().ZoomFactor);
			float maxY = top.position.y - (cameraViewHeight) /(2 * GetComponent<tk2dCamera>().ZoomFactor);
			
			Vector3 v3 = transform.position;
			v3.x = Mathf.Clamp(v3.x, minX, maxX);
			v3.y = Mathf.Clamp(v3.y, minY, maxY);
			thisTransform.position = v3;
			
		}
	}
}
