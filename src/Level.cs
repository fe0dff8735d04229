/*
 * Drives a level scene. Start fills the HUD counters, records the level number in GlobalVars and
 * spawns the chosen vehicle. startLevel switches between building and running, using
 * globalVars.levelStart as the mode flag. Going to run, it creates pivots, releases the planes,
 * starts the camera follow and runs the vehicle. Going back, it restores constructions and planes
 * and respawns the vehicle. The set methods choose what the build tool places.
 */
using UnityEngine;

public class Level : MonoBehaviour {
		
	public tk2dTextMesh levelText;
	public tk2dTextMesh railText;
	public tk2dTextMesh propText;
	public tk2dTextMesh ropeText;
	public bool endLevel;
	
	public int levelNumber;
	public int rails;
	public int props;
	public int ropes;
	
	public SmoothFollow follow;
	
	private Vehicle vehicle;
	private GlobalVars globalVars;
	private GameObject[] planes;
	
	// Use this for initialization
	void Start () {
		if (endLevel) {
			Destroy(GameObject.Find("Next button"));
		}
		
		levelText.text = "Level: " + levelNumber.ToString();
		railText.text = rails.ToString();
		propText.text = props.ToString();
		ropeText.text = ropes.ToString();
		globalVars = GameObject.Find("Scripts").GetComponent<GlobalVars>();
		globalVars.level = levelNumber;
		spawnCar();
		planes = GameObject.FindGameObjectsWithTag("Plane");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void nextLevel() {
		if (endLevel) {
		} else {
			Application.LoadLevel("Level" + (levelNumber+1).ToString());
		}
	}
	
	public void startLevel() {
		Pool pool = this.gameObject.GetComponent<Pool>();
		// Null entries, which Pool.removeConstruction leaves behind, are skipped. Each remaining
		// construction loses its colliders and is locked to Z position and Z-only rotation. For a
		// Rope, the bodies of its BeginPivot, EndPivot and Middle children are constrained
		// instead.
		for (int i = 0; i < pool.constructionsCount; i = i+1){
			if (pool.constructions[i] != null) {
				
				pool.constructions[i].GetComponent<Construction>().removeCollider();
				if (pool.constructions[i].tag != "Rope") {
					Rigidbody rigidbody = pool.constructions[i].GetComponent<Rigidbody>();
					rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
				} else {
					Rigidbody bP = pool.constructions[i].transform.Find("BeginPivot").GetComponent<Rigidbody>();
						bP.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					Rigidbody eP = pool.constructions[i].transform.Find("EndPivot").GetComponent<Rigidbody>();
						eP.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					Rigidbody mid = pool.constructions[i].transform.Find("Middle").GetComponent<Rigidbody>();
						mid.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
				}
			}	
		}
		
		// levelStart being false means the level is in build mode, so this branch starts the run.
		if (globalVars.levelStart == false) {
			follow.start = true;
			globalVars.levelStart = true;
			
			for (int i = 0; i < pool.constructionsCount; i = i+1){
				if (pool.constructions[i] != null) {
					pool.constructions[i].GetComponent<Construction>().createPivots(i);
				}
			}
			for (int i = 0; i < planes.Length; i = i+1){
				if (planes[i] != null) {
					planes[i].GetComponent<PlaneConstruction>().StartLevel();
				}
			}
			vehicle.run();
		} else {
			
			globalVars.levelStart = false;
			for (int i = 0; i < pool.constructionsCount; i = i+1){
				if (pool.constructions[i] != null) {
					pool.constructions[i].GetComponent<Construction>().restore();
				}
			}
			for (int i = 0; i < planes.Length; i = i+1){
				if (planes[i] != null) {
					planes[i].GetComponent<PlaneConstruction>().Restore();
				}
			}
			reSpawnCar();
			follow.start = false;
		}
	}
	
	public void spawnCar(){
		// The prefab is chosen by the saved Vehicle preference; for example, 2 loads
		// Prefabs/Vehicles/Vehicle2. With no key, GetInt returns 0.
		GameObject car = Instantiate(Resources.Load("Prefabs/Vehicles/Vehicle"+PlayerPrefs.GetInt("Vehicle").ToString(), typeof(GameObject))) as GameObject;
		vehicle = car.GetComponent<Vehicle>();
		car.transform.position = GameObject.FindGameObjectWithTag("Respawn").transform.position;
		follow.vehicle = vehicle.transform.Find("Torso").transform;
	}
	public void reSpawnCar(){
		// The old vehicle is destroyed and a new one is spawned at the Respawn object, resetting
		// it for the next run.
		Destroy(vehicle.gameObject);
		vehicle = null;
		spawnCar();
	}
	
	public void setRail(){
		globalVars.buildType = "Rail";
	}
	public void setProp(){
		globalVars.buildType = "Prop";
	}
	public void setRope(){
		globalVars.buildType = "Rope";
	}
	public void setRemove(){
		globalVars.buildType = "Remove";
	}
}
