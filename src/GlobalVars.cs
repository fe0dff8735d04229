/*
 * Holds shared settings and progress and lives on the object named Scripts, where other scripts
 * look it up. Awake and load read the highest level passed, the sound and music flags and the skip
 * count from PlayerPrefs. save writes them back and applies the sound flag to the tk2d UI audio
 * manager.
 */
using UnityEngine;
using System.Collections;

	public class GlobalVars : MonoBehaviour {
		public int level = 1;
		public int vehicle = 1;
		public bool levelStart;
		public ArrayList constructionTypes;
		public string buildType;
		public string currentCar;
		public GameObject[] bigPivotsList;
		public GameObject[] pivotsList;
		public int levelsSkip;
		public int levelsPass;
		public bool sounds = true;
		public bool music = true;
		
	
		public GlobalVars() {
	    	this.constructionTypes = new ArrayList();
			this.constructionTypes.Add("Rail");
	    	this.constructionTypes.Add("Prop");
			this.buildType = "Rail";
			this.currentCar = "Vehicle1";
			this.levelsSkip = 5;
		}
		
		void Awake(){
			load();
		}
		
		public void save(){
			// The stored Levels value never drops. For example, finishing level 3 when levelsPass
			// is 5 writes nothing, so 5 stays.
			if (level >= levelsPass){
				PlayerPrefs.SetInt("Levels", level);
			}
			PlayerPrefs.SetString("sounds", sounds.ToString());
			PlayerPrefs.SetString("music", music.ToString());
			tk2dUIAudioManager.Instance.enabled = sounds;
			PlayerPrefs.SetInt("Skip", levelsSkip);
		}
		
		public void load(){
			// Levels, sounds and music are read only when all three keys exist; Skip is read on
			// its own.
			if (PlayerPrefs.HasKey("Levels") && PlayerPrefs.HasKey("sounds") && PlayerPrefs.HasKey("music")){
				levelsPass = PlayerPrefs.GetInt("Levels");
				sounds = bool.Parse(PlayerPrefs.GetString("sounds"));
				music = bool.Parse(PlayerPrefs.GetString("music"));
				tk2dUIAudioManager.Instance.enabled = sounds;
			}
			if (PlayerPrefs.HasKey("Skip")){
				levelsSkip = PlayerPrefs.GetInt("Skip");
			}
		}
	
		// Update is called once per frame
		void Update () {
		
		}	
	}
