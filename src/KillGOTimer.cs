using UnityEngine;

/// <summary>
/// Destroys its own GameObject timeToKill seconds after Start runs.
/// </summary>
public class KillGOTimer : MonoBehaviour {

	public float timeToKill = 2.0f;


	// Use this for initialization
	void Start () {

		Invoke("KillMe", timeToKill);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void KillMe ()
	{
		GameObject.Destroy(this.transform.gameObject);
	}

}
