/*
 * A skinning spot that the player completes by staying within 8 units for 3 s. A countdown label
 * follows it on screen. Leaving the range resets the countdown and hides the label and tip. On
 * completion it scores, spawns the next feature and saves a flag that stops the tip from showing
 * again. If the player spends more than 5 s out of range in total, the spot removes itself.
 */
using UnityEngine;

public class FeatureSkin : MonoBehaviour
{
	public GameMgr gMgr;
	const float TIME_TO_PICKUP = 3.0f;
		
	public Transform skinCountLabel;
	UILabel skinCountLabelLabel;
	
	const float TIME_TO_UNAVAILABLE = 5.0f;
	
	bool hasTriggered = false;
	float aliveTime = 0.0f;
	
	bool isActive = true;
	
	
	float timeRemaining = TIME_TO_PICKUP;
	
	void Start ()
	{
		// Awake has already run, so gMgr is set by this point.
		transform.parent = gMgr.features;
	}
	
	void Awake ()
	{	
		GameObject gTemp = GameObject.Find("state");
		Transform t = gTemp.transform;
		gMgr = t.GetComponent<GameMgr>();
		
		skinCountLabel = gMgr.skinCountLabel;
		
		skinCountLabelLabel = skinCountLabel.GetComponent<UILabel>();
	}
	
	void OnDestroy ()
	{
		if (hasTriggered && skinCountLabel!=null && hasTriggered)
		{
			skinCountLabel.gameObject.SetActive(false);
			
		}
	}
	
	void Update ()
	{
		if (isActive)
		{
			float distToPlayer = Vector3.Distance(transform.position, gMgr.pc.position);
			
			if (distToPlayer<8.0f)
			{
				if (hasTriggered)
				{
					timeRemaining -= Time.deltaTime;
					
					if (timeRemaining<=0.0f)
					{
						PickupFeature();
					}
					else
					{
						UpdateLabel ();
					}
				}
				else
				{
					hasTriggered = true;
					
					timeRemaining = TIME_TO_PICKUP;
					
					// The tip is shown only if the player has never skinned and the cancel tip is
					// not showing.
					if (!PlayerPrefs.HasKey ("tipstate_has_skinned") && !gMgr.tipTouchToCancel.active)
					{
						gMgr.tipSkinning.gameObject.SetActive(true);
					}
					
					UpdateLabel ();
				}
				
			}
			else
			{
				
				if (hasTriggered)
				{
					hasTriggered = false;
					
					timeRemaining = TIME_TO_PICKUP;
					
					skinCountLabel.gameObject.SetActive(false);
					
					gMgr.tipSkinning.gameObject.SetActive(false);
				}
				
			}
			
			// aliveTime never resets, so the 5 s limit adds up across separate spells out of
			// range.
			if (!hasTriggered)
			{
				aliveTime+=Time.deltaTime;
				if (aliveTime>TIME_TO_UNAVAILABLE)
				{
					RemoveFeature ();
				}
			}
		}
	}
	
	void UpdateLabel ()
	{
		skinCountLabel.gameObject.SetActive(true);
		
		Vector3 pos = gMgr.ScreenPointToNGuiPoint(gMgr.gameCamera.WorldToScreenPoint(transform.position));
		skinCountLabel.localPosition = pos;
		// Adding 0.99 rounds the count up. For example, 2.3 s left shows 3, while exactly 2.0
		// shows 2.
		skinCountLabelLabel.text = ((int)(timeRemaining+0.99f)).ToString();
	}
	
	void RemoveFeature()
	{
		isActive = false;
		Destroy (gameObject);
	}
	
	void PickupFeature ()
	{
		gMgr.AttributeScore (5250,"SKINNED!");
	
		gMgr.sfxRootSkinned.audio.Play();
		
		skinCountLabel.gameObject.SetActive(false);
		
		gMgr.skinsTaken++;
		
		gMgr.CreateFeatureNow();
		
		PlayerPrefs.SetInt("tipstate_has_skinned",1);
		gMgr.tipSkinning.gameObject.SetActive(false);
		
		Invoke ("DestroyMe", 5.0f);
		
		// This stops Update from running while the object waits 5 s to be destroyed.
		isActive = false;
	}
	void DestroyMe ()
	{
		Destroy (gameObject);
	}
}
