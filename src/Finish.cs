/*
 * Finish trigger: a wheel, motor or vehicle contact makes the Vehicle brake. A wheel contact also
 * starts a countdown of timer seconds. When the countdown ends, Update saves progress through
 * GlobalVars and swaps the level interface for the level-complete panel.
 */
using UnityEngine;

public class Finish : MonoBehaviour {
	
	protected bool triggered;
	protected Vehicle vehicle;
	
	public float timer;
	private float time;
	private bool active;
	public MessageController output;
	
	void OnTriggerEnter(Collider collider)
    {
        if( collider.gameObject.tag == "Wheel" || collider.gameObject.tag == "Motor" || collider.gameObject.tag == "Vehicle" ) {
			vehicle = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<Vehicle>();
			vehicle.breaks ();	
			if (collider.gameObject.tag == "Wheel") {
				active = true;
				time = timer;
			}
		}	
    }
    void OnTriggerExit(Collider collider)
    {
    }
	// Update is called once per frame
	void Update () {
		
		time = time - Time.deltaTime;
		if (time <= 0 && active == true){
			print (GameObject.Find("Torso").gameObject.rigidbody.angularVelocity);
			GlobalVars globalVars = GameObject.Find("Scripts").GetComponent<GlobalVars>();
			// load runs before save so that levelsPass is refreshed for the comparison inside
			// save.
			globalVars.load();
			globalVars.save();
			active = false;
			output.SendMessage("HideLevelInterface");
            output.SendMessage("ShowLevelComplete");
		}
	}
}
