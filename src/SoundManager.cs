/*
 * Plays clickButtonSound through the tk2d UI audio manager on each click of uiItem, unless the
 * saved sounds setting is false. OnEnable attaches the handler and OnDisable detaches it, so a
 * disabled control stays silent and the handler is not added twice.
 */
using UnityEngine;

public class SoundManager: tk2dUIBaseItemControl {
    public AudioClip clickButtonSound;
    protected void OnEnable() {
        if (uiItem && clickButtonSound != null) {
            uiItem.OnClick += PlayClickSound;
        }
    }
 
    protected void OnDisable() {
        if (uiItem && clickButtonSound != null) {
            uiItem.OnClick -= PlayClickSound;
        }
    }
 
    void PlayClickSound() {
        PlaySound(clickButtonSound);
    }
	
	void PlaySound(AudioClip source) {
		if (PlayerPrefs.HasKey("sounds") && bool.Parse(PlayerPrefs.GetString("sounds"))==true) {
                tk2dUIAudioManager.Instance.Play(source);
            }else if (PlayerPrefs.HasKey("sounds") == false){
				tk2dUIAudioManager.Instance.Play(source);
		}
	}
}
