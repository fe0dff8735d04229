using UnityEngine;

/// <summary>
/// Holds no state or behaviour; kept as a scene component.
/// </summary>
public class GameOptions : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
