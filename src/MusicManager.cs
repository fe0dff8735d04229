/*
 * Mutes the attached AudioSource when the saved music setting is false, and unmutes it when the
 * setting is true or missing.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	void Start () {
		mute();
	}
	
	public void mute() {
		if (PlayerPrefs.HasKey("music")) {
			GetComponent<AudioSource>().mute = !bool.Parse(PlayerPrefs.GetString("music"));
		}else if (PlayerPrefs.HasKey("music") == false){
			GetComponent<AudioSource>().mute = false;
		}
	}
}
