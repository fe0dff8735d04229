/*
 * Lets a plane be frozen and reset. Start records its pose. StartLevel frees it to move in the XY
 * plane and spin about Z. Restore freezes it fully and puts it back at the recorded pose.
 */
using UnityEngine;

public class PlaneConstruction : MonoBehaviour {
	
	public Vector3 defaultPosition;
	public Quaternion defaultRotation;
	// Use this for initialization
	void Start () {
		defaultPosition = this.transform.position;
		defaultRotation = this.transform.rotation;
	}
	
	public void Restore() {
		Freeze ();
		this.transform.position = defaultPosition;
		this.transform.rotation = defaultRotation;
	}
	
	public void StartLevel() {
		UnFreeze();
	}
	
	private void Freeze() {
		this.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	
	private void UnFreeze() {
		this.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
	}
}
