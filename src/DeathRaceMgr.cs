/*
 * Runs a timed checkpoint that the player chases. Each time the player comes within 5 units, the
 * leg scores, the multiplier rises and the marker moves to a new spot. After 5.5 s without a
 * pickup the marker starts to blink, and at 8 s the sequence resets and the multiplier is
 * cancelled. Barrels are spawned at legs that grow further apart. StartGame must run before the
 * label can be written.
 */
using UnityEngine;

public class DeathRaceMgr : MonoBehaviour {
	
	public GameMgr gMgr;
	private const float PICKUP_RANGE = 5.0f;
	private const float PICKUP_FLASH_TIME = 5.5f;
	private const float PICKUP_TIME = 8.0f;
	private const float FLASH_TIME = 0.2f;
	
	UILabel labelDeathRaceCounter;
	public Transform renderCube;

	int locationNumber = 0;
	int nextNpcAt = 1;
	int lastNpcAt = 0;
	float timeSinceMove = 0.0f;
	float flashTime = 0.0f;
	bool flashOn = true;
	public int maxLeg = 0;
	
	void Start ()
	{
	
	}
	
	void Awake ()
	{	
		// Looks up GameMgr on the object named "state"; Update reads gMgr every frame.
		GameObject gTemp = GameObject.Find("state");
		
		Transform t = gTemp.transform;
		Transform tLabel = t.transform;
		gMgr = tLabel.GetComponent<GameMgr>();
	}
	
	// Update is called once per frame
	void Update () { 
		
		if (gMgr.gameState == 0)
		{
			
			float distToPlayer = Vector3.Distance(transform.position, gMgr.pc.position);
			
			if (distToPlayer<PICKUP_RANGE)
			{
				
				PickupLocation();
				
				GetLocation();
			}
			
			UpdateLabelPos();
			
			timeSinceMove += Time.deltaTime;
			
			// From 5.5 s on, the cube toggles every 0.2 s, which gives about a dozen blinks before
			// the 8 s reset.
			if (timeSinceMove>=PICKUP_FLASH_TIME)
			{
	
				flashTime += Time.deltaTime;

				if (flashTime>=FLASH_TIME)
				{
					flashOn = !flashOn;
					renderCube.gameObject.SetActive(flashOn);
					flashTime = 0.0f;
				}
				
			}
			
			if (timeSinceMove>=PICKUP_TIME)
			{
				ResetSeq();	
			}
			
		}
	}
	
	void ResetSeq()
	{
		locationNumber = 0;
		lastNpcAt = 0;
		nextNpcAt = 1;
		
		flashTime = 0.0f;
		timeSinceMove = 0.0f;
		flashOn = true;
		renderCube.gameObject.SetActive(true);
		gMgr.CancelMultiplier();
		GetLocation();
		UpdateLabel();
	}
	
	public void StartGame ()
	{
		gMgr.deathRaceCounter.gameObject.SetActive(true);
		// This must be fetched before ResetSeq, because ResetSeq ends in UpdateLabel, which writes
		// this label.
		labelDeathRaceCounter = gMgr.deathRaceCounter.GetComponent<UILabel>();
		ResetSeq();
		maxLeg = 0;
		
		gMgr.CreateNpc();
	}
	
	public void DestroyGame ()
	{
		gMgr.deathRaceCounter.gameObject.SetActive(false);
	}	
	
	void PickupLocation()
	{
		// locationNumber is not incremented yet, so the score text names the leg just reached.
		gMgr.AttributeScore (5000,"LEG "+locationNumber.ToString());
		
		gMgr.sfxRootDRleg.audio.Play ();
		
		gMgr.IncreaseMultiplier();
	}
	
	void UpdateLabel()
	{
		labelDeathRaceCounter.text = locationNumber.ToString();
	}
	
	void UpdateLabelPos ()
	{
		Vector3 guiPos = gMgr.ScreenPointToNGuiPoint(gMgr.gameCamera.WorldToScreenPoint(transform.position));
		
		gMgr.deathRaceCounter.localPosition = guiPos;	
	}

	void GetLocation ()
	{
		locationNumber++;
		
		// locationNumber-1 is the number of legs completed. A reset brings it back to 0, so maxLeg
		// keeps the best run.
		if (locationNumber-1>maxLeg)
		{
			maxLeg = locationNumber-1;
			gMgr.UpdateLabels();
		}
		
		Vector3 newPos = gMgr.GetCleanLocationInPlayArea();
		
		transform.position = newPos;

		UpdateLabelPos();
		
		UpdateLabel();
		
		// The gap between barrels grows by one each time. Starting from nextNpcAt=1 and
		// lastNpcAt=0, barrels come at legs 1, 3, 6, 10 and so on, and the reset's own GetLocation
		// call spawns the one at leg 1.
		if (locationNumber >= lastNpcAt+nextNpcAt)
		{
			nextNpcAt ++;
			lastNpcAt = locationNumber;
			gMgr.CreateBarrelNow();
		}
		timeSinceMove = 0.0f;
		flashTime = 0.0f;
		flashOn = true;
		renderCube.gameObject.SetActive(true);
	}

}
