/*
 * Shows the remaining skip count and removes itself on the last level.
 */
using UnityEngine;

public class SkipButton : MonoBehaviour {
	
	private GlobalVars globalVars;
	private Level level;
	public tk2dTextMesh text;
	
	// Use this for initialization
	void Start () {
	
		globalVars = GameObject.Find("Scripts").GetComponent<GlobalVars>();
		level = GameObject.Find("Scripts").GetComponent<Level>();
		if (level.endLevel) {
			Destroy(gameObject);
		}
		text.text = globalVars.levelsSkip.ToString();
	}
	
	public void skip() {
		// Levels already passed can be skipped for free. A skip is spent only when the current
		// level is beyond levelsPass; for example, level 6 with levelsPass 5 and 2 skips loads
		// Level7 and leaves 1 skip.
		if (globalVars.levelsSkip > 0 || (globalVars.level <= globalVars.levelsPass)) {
			Application.LoadLevel("Level" + (globalVars.level + 1).ToString());
		}
		if (globalVars.level > globalVars.levelsPass && globalVars.levelsSkip > 0) {
			globalVars.load ();
			globalVars.levelsSkip--;
			globalVars.save();
			print ("Skip");
		}
	}
}
