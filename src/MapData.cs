/*
 * Holds one map's settings (name, lights, scenery prefabs, floor material, keys) and relays the
 * game's setup, start and teardown phases by broadcast to components on this object and its
 * children, skipping any without a handler.
 */
using UnityEngine;

public class MapData : MonoBehaviour {

	public string mapName;

	public Transform light1;
	public Transform light2;
	public Transform treeFab;
	public Transform rockFab;
	public Material floorMat;
	public string physKey;
	public string leaderboardKey;

	public int sceneryCount = 0;


	// Use this for initialization
	void Start () {
	
	}


	public void SetupGame () {
		BroadcastMessage("SetupWithMgr", SendMessageOptions.DontRequireReceiver);
	}

	public void StartGame () {
		BroadcastMessage("StartGameWithMgr", SendMessageOptions.DontRequireReceiver);
	}

	public void EndGame () {
		BroadcastMessage("TeardownWithMgr", SendMessageOptions.DontRequireReceiver);
	}

}
