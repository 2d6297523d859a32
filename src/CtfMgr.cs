using UnityEngine;

/// <summary>
/// The flag for capture the flag. A free flag is taken by whoever comes within PICKUP_RANGE and
/// follows its holder. The player captures it by bringing it to the centre; killing the NPC that
/// holds it denies the NPC the flag, which stays where it fell.
/// </summary>
public class CtfMgr : MonoBehaviour {
	
	public GameMgr gMgr;
	private const float PICKUP_RANGE = 5.0f;
	
	public int flagsCaptured = 0;
	Transform holder;
	bool npcHolds = false;
	
	void Awake ()
	{
		GameObject gTemp = GameObject.Find("state");
		gMgr = gTemp.GetComponent<GameMgr>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (gMgr.gameState == 0)
		{
			// A destroyed holder reads as null, so an NPC holder that is gone was killed.
			if (npcHolds && holder == null)
			{
				npcHolds = false;
				gMgr.AttributeScore(GameMgr.SCORE_FLAG_DENIED, "FLAG DENIED!");
			}
			
			if (holder == null)
			{
				TakeFlag();
			}
			else
			{
				transform.position = holder.position;
				
				if (holder == gMgr.pc && Vector3.Distance(transform.position, gMgr.GetCentrePos()) < PICKUP_RANGE)
				{
					CaptureFlag();
				}
			}
		}
	}
	
	public void StartGame ()
	{
		flagsCaptured = 0;
		DestroyGame();
		transform.position = gMgr.GetCleanLocationInPlayArea();
	}
	
	public void DestroyGame ()
	{
		holder = null;
		npcHolds = false;
	}
	
	void TakeFlag ()
	{
		if (Vector3.Distance(transform.position, gMgr.pc.position) < PICKUP_RANGE)
		{
			holder = gMgr.pc;
			gMgr.AttributeScore(GameMgr.SCORE_FLAG_CONTROL, "FLAG TAKEN");
			return;
		}
		foreach (Transform npc in gMgr.npcContainer)
		{
			if (Vector3.Distance(transform.position, npc.position) < PICKUP_RANGE)
			{
				holder = npc;
				npcHolds = true;
				return;
			}
		}
	}
	
	void CaptureFlag ()
	{
		flagsCaptured++;
		gMgr.AttributeScore(GameMgr.SCORE_FLAG_CAPTURE, "FLAG CAPTURED!");
		gMgr.sfxRootCtfCapture.audio.Play();
		gMgr.IncreaseMultiplier();
		gMgr.UpdateLabels();
		
		// the flag stands free again somewhere new
		holder = null;
		transform.position = gMgr.GetCleanLocationInPlayArea();
	}
}
