using UnityEngine;

public class AchData : MonoBehaviour {

	/// <summary>
	/// Holds a display name only; the component has no behaviour.
	/// </summary>
	public string fullName;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
