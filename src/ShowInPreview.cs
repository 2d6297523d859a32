using UnityEngine;

public class ShowInPreview : MonoBehaviour {

	private GameMgr gMgr;

	// Use this for initialization
	void Start () {
		Debug.Log("platformMode is: " + gMgr.platformMode);
		if ( gMgr.platformMode == "preview" )  {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fetched in Awake so Start can use it; requires an object named "state".
	/// </summary>
	void Awake () {
		Transform stateTran = GameObject.Find("state").transform;
		gMgr = stateTran.GetComponent<GameMgr>();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
