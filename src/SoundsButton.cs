/*
 * Keeps a toggle in step with the sounds setting. Start loads GlobalVars into the toggle, and
 * onToggle saves the new state, which also switches the tk2d UI audio manager on or off.
 */
using UnityEngine;

public class SoundsButton : MonoBehaviour {
	
	private tk2dUIToggleButton button;
	private GlobalVars globalVars;
	// Use this for initialization
	void Start () {
		 globalVars = GameObject.Find("Scripts").GetComponent<GlobalVars>();
		 globalVars.load();
		 button = GetComponent<tk2dUIToggleButton>();
		 button.IsOn = globalVars.sounds;
			
	}
	
	public void onToggle (){
		globalVars.sounds = button.IsOn;
		globalVars.save();
	}
}
