/*
 * Scans every object tagged Rail and adds a unit box collider with a new physics material to each
 * one that has no BoxCollider and exactly one HingeJoint.
 */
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
	void createCollider(GameObject gO, Vector3 center, Vector3 size) {
		BoxCollider boxCollider = gO.AddComponent<BoxCollider>();
		boxCollider.center = center;
		boxCollider.size = size;
		boxCollider.material = new PhysicMaterial("Rail material");
	}
	
	public void createColliders() {
		rails = GameObject.FindGameObjectsWithTag("Rail");
		for (int i = 0; i < rails.Length; i++) {
			BoxCollider[] cArray = rails[i].GetComponents<BoxCollider>();
			HingeJoint[] hArray = rails[i].GetComponents<HingeJoint>();
			// Requiring no existing BoxCollider means repeated calls never stack a second collider
			// on the same rail.
			if (cArray.Length == 0 && hArray.Length == 1) {
				createCollider(rails[i], new Vector3(0, 0, 0), new Vector3(1, 1, 1));
			}
		}
	}
	void garbageCollector() {
		
	}
}
