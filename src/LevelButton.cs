/*
 * Unlocks a level-select button when its level is 1 or at most one past the saved Levels value;
 * for example, Levels 4 unlocks up to level 5. Locked buttons are disabled and greyed out. A click
 * stores the level and notifies MessageController.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	
	public GameObject output;
	public int level;
	
	private tk2dUIItem levelButton;

	// Use this for initialization
	void Start () {
		
		levelButton = GetComponent<tk2dUIItem>();

		if (PlayerPrefs.HasKey("Levels") && PlayerPrefs.GetInt("Levels") + 1 >= level || level == 1) {
			levelButton.enabled = true;
		} else {
			levelButton.enabled = false;
			this.transform.GetComponentInChildren<tk2dSlicedSprite>().color = new Color(154 / 255f, 154 / 255f, 154 / 255f, 0.4f);
		}
		
	}
	
	public void clickButton() {
		PlayerPrefs.SetInt("Level", level);
		output.GetComponent<MessageController>().levelButtonClick(level);
	}	
	
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
