using UnityEngine;

public class Volcano : MonoBehaviour {

	private GameMgr gMgr;
	public Transform fabLava;
	public Transform lavaSpawnPoint;
	public ParticleSystem pfxOnErupt;
	private bool started;

	// runs automatically once during mode setup
	void Start () {
		TriggerPfx();
	}

	void OnEnable () {
	}

	public void SetupWithMgr() {
		transform.position = gMgr.GetCleanLocationInPlayArea(0.75f);
		gMgr.largeObstacles.Add(transform);
	}

	public void TeardownWithMgr() {
		gMgr.largeObstacles.Remove(transform);
	}

	void Awake () {
		GameObject stateObj = GameObject.Find("state");
		gMgr = stateObj.GetComponent<GameMgr>();
	}
	
	// Update is called once per frame
	void Update () {

		// One eruption chain per play while gameState is 0; leaving it cancels the pending
		// eruption, and the puffs of TriggerPfx go on.
		if( !started && gMgr.gameState == 0) {
			Erupt();
			started = true;
		} else if ( started && gMgr.gameState != 0 ) {
			CancelInvoke("Erupt");
			started = false;
		}
	}

	void Erupt (){
		Transform lavaBit = (Transform) Instantiate(fabLava,lavaSpawnPoint.position, Quaternion.identity);
		lavaBit.gameObject.SetActive(true);
		lavaBit.localEulerAngles = new Vector3(Random.Range(0f, 360f),Random.Range(0f, 360f),Random.Range(0f, 360f));
		lavaBit.parent = gMgr.mapJunk;
		pfxOnErupt.Emit(10);
		// Reschedules itself every 1 to 6 seconds until Update cancels it.
		Invoke("Erupt",Random.Range(1f,6f));
	}

	void TriggerPfx(){
		pfxOnErupt.Emit(Random.Range( 1,5));
		// Small bursts every 0.5 to 2.5 seconds, begun in Start.
		Invoke("TriggerPfx",Random.Range(0.5f, 2.5f));
	}



}
