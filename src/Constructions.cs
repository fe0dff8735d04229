using UnityEngine;

public class Constructions : MonoBehaviour {
	
	private GameObject[] props;
	private GameObject[] rails;
	private Pool pool;
	// Use this for initialization
	void Start () {
	}
	void removeCollider() {
	}
	/// <summary>
	/// Each call creates a fresh physics material, so colliders never share one.
	/// </summary>
	void createCollider(GameObject gO, Vector3 center, Vector3 size) {
		BoxCollider boxCollider = gO.AddComponent<BoxCollider>();
		boxCollider.center = center;
		boxCollider.size = size;
		boxCollider.material = new PhysicMaterial("Rail material");
	}
	
	/// <summary>
	/// Only objects tagged "Rail" with no box collider and exactly one hinge joint get a collider;
	/// running this twice never adds a second one.
	/// </summary>
	public void createColliders() {
		props = GameObject.FindGameObjectsWithTag("Rail");
		for (int i = 0; i < props.Length; i++) {
			BoxCollider[] cArray = props[i].GetComponents<BoxCollider>();
			HingeJoint[] hArray = props[i].GetComponents<HingeJoint>();
			if (cArray.Length == 0 && hArray.Length == 1) {
				createCollider(props[i], new Vector3(0, 0, 0), new Vector3(1, 1, 1));
			}
		}
	}
	void garbageCollector() {
		
	}
}
