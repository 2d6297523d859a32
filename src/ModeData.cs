using UnityEngine;

/// <summary>
/// Holds a mode's display name only.
/// </summary>
public class ModeData : MonoBehaviour {

	public string modeName;


	// Use this for initialization
	void Start () {
	
	}
}
