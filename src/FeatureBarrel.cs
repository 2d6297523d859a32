/*
 * An explosive barrel that blows up once, either when a thrown spear hits it or 0.2 s after
 * ExplodeAfterDelay. Explode swaps the model for particles, clears its obstacle and collider,
 * pushes the rigidbody and kills players inside a radius scaled to the play area. It then destroys
 * the object 5 s later.
 */
using UnityEngine;

public class FeatureBarrel : MonoBehaviour {

	public Transform pfxTrickle;
	public Transform pfx;
	public Transform shadow;
	public Transform barrelRender;
	const float PSP_EXP_FORCE=0.5f;
	const float PSP_KILL_RADIUS = 0.09f;
	
	public bool exploded = false;
	public bool timerSet = false;
	
	GameMgr gMgr;
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}	
	
	void Awake ()
	{	
		GameObject gTemp = GameObject.Find("state");
		gMgr = gTemp.GetComponent<GameMgr>();
	}
	
	void OnCollisionEnter (Collision c)
	{
		Transform t = c.gameObject.transform;
		
		if (t.GetComponent<SpearMgr>()!=null)
		{
			SpearMgr spear = t.GetComponent<SpearMgr>();
			
			if (spear.thrown==true)
			{
				spear.BlewUpBarrel();
				
				Explode();
			}
		}
	}
	
	public void ExplodeAfterDelay ()
	{
		// Repeated calls are ignored once a timer is pending or the barrel has already exploded.
		if (timerSet || exploded)
			return;
			
		timerSet = true;
		Invoke ("Explode",0.2f);
	}
	
	public void Explode ()
	{
		// Both a spear hit and a pending Invoke can arrive here, so the flag keeps the effects to
		// a single run.
		if (exploded) 
			return;
		
		exploded = true;
		pfx.gameObject.SetActive(true);
		barrelRender.gameObject.SetActive(false);
		pfxTrickle.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
		GetComponent<NavMeshObstacle>().enabled = false;
		collider.enabled = false;
		rigidbody.AddExplosionForce(100.0f, transform.position, gMgr.GetPlayAreaDistance(PSP_EXP_FORCE));
		gMgr.KillPlayersNear (transform.position,gMgr.GetPlayAreaDistance(PSP_KILL_RADIUS));

		gMgr.sfxRootExpl1.audio.Play();
		
		gMgr.barrelsExploded++;
		
		// The object stays alive for 5 s so the explosion particles can finish.
		Invoke ("DestroyMe",5.0f);
	}
	
	void DestroyMe ()
	{
		Destroy (gameObject);
	}
	
}
