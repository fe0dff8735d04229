/*
 * Keeps a toggle in step with the music setting. Start loads GlobalVars into the toggle, and
 * onToggle saves the new state and has MusicManager re-read it from PlayerPrefs.
 */
using UnityEngine;

public class MusicButton : MonoBehaviour {
	
	private GlobalVars globalVars;
	private tk2dUIToggleButton button;
	public MusicManager musicManager;
	
	// Use this for initialization
	void Start () {
		 globalVars = GameObject.Find("Scripts").GetComponent<GlobalVars>();
		 globalVars.load();
		 button = GetComponent<tk2dUIToggleButton>();
		 button.IsOn = globalVars.music;
	}
	
	public void onToggle (){
		globalVars.music = button.IsOn;
		globalVars.save();
		musicManager.mute();      
	}
}
