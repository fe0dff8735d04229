/*
 * A vehicle selection button that unlocks once the saved level progress reaches levelsPass; until
 * then it shows the progress and a dimmed sprite. Clicking saves the chosen vehicle index and
 * loads the saved level's scene.
 */
using UnityEngine;

public class VehicleButton : MonoBehaviour {
	public GameObject output;
	public int vehicle;
	public int levelsPass;
	private int levels;
	private tk2dUIItem button;
	private tk2dTextMesh text;
	 
	// Use this for initialization
	void Start () {
		button = GetComponent<tk2dUIItem> ();
		text = transform.GetComponentInChildren<tk2dTextMesh> ();
		print (text);
		if (PlayerPrefs.HasKey ("Levels")) {
			// Progress shows as reached/required, with 1 assumed when nothing is saved.
			text.text = PlayerPrefs.GetInt ("Levels").ToString () + "/" + levelsPass.ToString();
		} else {
			text.text = "1/" + levelsPass.ToString();
		}

		if (PlayerPrefs.HasKey ("Levels")) {
			levels = PlayerPrefs.GetInt("Levels");
		}
		else {
			levels = 1;
		}
		
		// Unlocked buttons drop the progress text; locked ones stay disabled and are dimmed below.
		if (levels >= levelsPass) {
			button.enabled = true;
			Object.DestroyObject(text);
		} else {
			button.enabled = false;
		}

		if (!button.enabled) {
			transform.GetComponentInChildren<tk2dSlicedSprite>().color = new Color(154f / 255f, 154f / 255f, 154f / 255f, 0.4f);
		}
	}

	public void clickButton() {
		PlayerPrefs.SetInt ("Vehicle", vehicle);
		// The scene name is Level plus the saved Level number; GetInt returns 0 when that key is
		// missing.
		Application.LoadLevel ("Level" + PlayerPrefs.GetInt ("Level").ToString ());

	}

	// Update is called once per frame
	void Update () {
		
	}
}
