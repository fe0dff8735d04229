/*
 * Unmutes engineSound when the saved sounds setting is true or absent; otherwise the mute state is
 * left unchanged.
 */
using UnityEngine;

public class EngineSound : MonoBehaviour {
	
	public AudioSource engineSound;
	
	void PlaySound(AudioClip source) {
		if (PlayerPrefs.HasKey("sounds") && bool.Parse(PlayerPrefs.GetString("sounds"))==true) {
				engineSound.mute = false;
		}else if (PlayerPrefs.HasKey("sounds") == false){
			engineSound.mute = false;
		}
	}
}
