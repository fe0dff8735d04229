/*
 * Drives a wheeled rigidbody through HingeJoint motors: it starts held in place, run powers the
 * wheels tagged Motor and plays the engine sound, and breaks locks every wheel again and stops the
 * sound.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {
	public float velocity, force;
	public Rigidbody torsoRB;
	public GameObject[] wheels;

	// Use this for initialization
	void Start () {
		breaks ();
	}

	public void run() {
		torsoRB.centerOfMass = Vector3.zero;
		for (int i = 0; i < wheels.Length; i++) {
			if (wheels [i].tag == "Motor") {
				HingeJoint hinge = wheels [i].GetComponent<HingeJoint> ();
				// JointMotor is a struct, so the copy is changed and then assigned back for the
				// joint to use it.
				JointMotor motor = hinge.motor;
				motor.targetVelocity = velocity;
				motor.force = force;
				hinge.useMotor = true;
				wheels [i].GetComponent<HingeJoint> ().motor = motor;
			} else {
				// Wheels not tagged Motor have their motor turned off and spin freely.
				wheels [i].GetComponent<HingeJoint> ().useMotor = false;
			}
		}

		// The sound plays when the sounds setting is absent or parses as true; bool.Parse throws
		// on any other text.
		if (PlayerPrefs.HasKey ("sounds") && bool.Parse (PlayerPrefs.GetString ("sounds"))) {
			torsoRB.gameObject.GetComponent<AudioSource> ().Play ();
		} else if (!PlayerPrefs.HasKey ("sounds")) {
			torsoRB.gameObject.GetComponent<AudioSource> ().Play ();
		}
	}

	public void breaks() {
		for (int i = 0; i < wheels.Length; i++) {

			HingeJoint hinge = wheels [i].GetComponent<HingeJoint> ();
			JointMotor motor = hinge.motor;
			motor.targetVelocity = 0;
			// A zero target velocity with force 1 makes every wheel resist turning.
			motor.force = 1;
			wheels [i].GetComponent<HingeJoint> ().motor = motor;
			wheels [i].GetComponent<HingeJoint> ().useMotor = true;
		}
		torsoRB.gameObject.GetComponent<AudioSource> ().Stop ();
	}

}
