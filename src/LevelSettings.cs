using UnityEngine;

public class LevelSettings : MonoBehaviour {
		
	public int levelNumber;
	public int ropes;
	public int rails;
	public int props;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
