/*
 * Drives an NPC that wanders the navmesh and throws its spear at players. A self-rescheduling
 * LookForTarget sweep raycasts for players and either starts a throw or sets a chase destination.
 * Update moves the NPC to a random point, or to its own thrown spear, on a timer. While
 * waitingOnThrow is set, both wandering and scanning pause until the delayed throw fires.
 */
using UnityEngine;

public class Ai1 : MonoBehaviour {

	// a good way to store constants
	private const float NEXT_MOVE_MIN = 2f;
	private const float NEXT_MOVE_MAX = 8f;
	private const float NEXT_LOOK_MIN = 0.5f;
	private const float NEXT_LOOK_MAX = 2f;
	private const float TARGET_FACE_AWAY_ANGLE = 30f;
	private const float CTF_TARGET_FACE_AWAY_ANGLE = 50f;

	private GameMgr gMgr;
	private NavMeshAgent nmagent;
	public Transform spear;
	public SpearMgr spearMgr;
	
	/// <summary>
	/// The sweep starts directly behind the NPC, and each of the 24 rays turns 10° further about
	/// world up, so the rays cover 230° from the back.
	/// </summary>
	private Quaternion startingAngle = Quaternion.AngleAxis(-180, Vector3.up); // for looking around
	private Quaternion stepAngle = Quaternion.AngleAxis(10, Vector3.up);
	
	private float nextMove; // aye aye captain
	private Vector3 throwTarget;
	private bool waitingOnThrow;
	private Quaternion targetRotation;
	private Quaternion targetStartRotation;
	private float targetTurnTime;
	private float turnElapsedTime;
	

	// Use this for initialization
	void Start () {
		TriggerLook();
		
	}

	void TriggerLook (){
		// Scanning stops while a throw is pending; ActuallyThrowSpear clears the flag and restarts
		// it.
		if (!waitingOnThrow) {
			Invoke("LookForTarget",Random.Range(NEXT_LOOK_MIN,NEXT_LOOK_MAX));
		}
	}
	
	void Awake () {
		GameObject stateObj = GameObject.Find("state");
		gMgr = stateObj.GetComponent<GameMgr>();
		nmagent = GetComponent<NavMeshAgent>();
		// The spear field must already be set when Awake runs, because its SpearMgr is read here.
		spearMgr = spear.GetComponent<SpearMgr>();
	}
	
	// Update is called once per frame
	void Update () {
		nextMove -= Time.deltaTime;
		if ( nextMove <= 0f && !waitingOnThrow) {
			Vector3 dest;
			// After its spear is thrown, the NPC walks to the spear and re-targets every 0.5–2 s;
			// otherwise it picks a new random point every 2–8 s.
			if (spearMgr.thrown) {
				dest = spear.position;
			} else {
				dest = GetDestinationPosition();
			}
			SetDestination(dest);
			if (spearMgr.thrown) {
				nextMove = Random.Range(NEXT_LOOK_MIN,NEXT_LOOK_MAX);
			} else {
				nextMove = Random.Range(NEXT_MOVE_MIN,NEXT_MOVE_MAX);
			}
		} else if (waitingOnThrow) {
			turnElapsedTime += Time.deltaTime;
			// Slerp clamps t at 1, so the NPC holds its final facing until the invoked throw
			// fires.
			transform.rotation = Quaternion.Slerp (targetStartRotation, targetRotation, turnElapsedTime / targetTurnTime);
		}
	}
	
	public void StopMoving() {
		nmagent.ResetPath();
	}

	Vector3 GetDestinationPosition() {

		if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {
			// In capture the flag, the NPC picks a point within 30 units of the ctfMgr object,
			// flattened onto the ground plane.
			Vector3 dest = Random.insideUnitSphere * TARGET_FACE_AWAY_ANGLE;
			dest += gMgr.ctfMgr.transform.position;
			return new Vector3(dest.x, 0f, dest.z);
		} else {
			return new Vector3(Random.Range(gMgr.surfaceMinX, gMgr.surfaceMaxX), 0f, Random.Range(-45f, 45f));
		}
	}

	void SetDestination (Vector3 v) {
		nmagent.SetDestination(v);
	}
	
	void ThrowMySpearAt (Vector3 p) {
		// some stuff to make this look more realistic..
		throwTarget = p;
		// Targeting its own position halts the agent, so the NPC throws while standing still.
		SetDestination (transform.position);
		Quaternion rot = Quaternion.LookRotation(p - transform.position, transform.up);
		targetRotation = rot;
		// can't just look at, need more of a turn time
		targetStartRotation = transform.rotation;
		turnElapsedTime = 0f;
		targetTurnTime = Random.Range(0.25f, 1.3f);
		waitingOnThrow = true;
		Invoke("ActuallyThrowSpear", targetTurnTime);
	
	}

	void ActuallyThrowSpear () {
		transform.LookAt(throwTarget);
		spearMgr.ThrowSpear (throwTarget);
		nextMove = Random.Range(0.5f,2f);
		// The flag is cleared before TriggerLook, which would otherwise not reschedule the scan.
		waitingOnThrow = false;
		audio.PlayOneShot(gMgr.GetNpcThrowSound());
		TriggerLook();
	}
		
	void LookForTarget () {		
		RaycastHit hit;	
		Quaternion searchAngle = transform.rotation * startingAngle;
		
		Vector3 direction = searchAngle * Vector3.forward;
		
		Vector3 position = transform.position;
	
		bool foundTargetToThrowAt = false;
		for ( int i = 0; i < 24; i++ ) {

			if (Physics.Raycast(position, direction, out hit, 500f)) {	
				PcMgr pcm = hit.collider.GetComponent<PcMgr>();
				if ( pcm ) {
					// The angle is near 0 when the player's forward points along the line from
					// this NPC to the player, meaning the player faces away. A player running
					// straight away gives 0°, which passes the 30° limit (50° in capture the
					// flag).
					float targetAngle = Vector3.Angle ( pcm.transform.position - transform.position, pcm.transform.forward );
					// added to avoid suicide
					bool targetIsFacing = targetAngle <= TARGET_FACE_AWAY_ANGLE;
					
					//added for ctf, since someone goes away at least they are holding flag, make it so that there is a better chance ai will throw
					if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {
						targetIsFacing = targetAngle <= CTF_TARGET_FACE_AWAY_ANGLE;
					}
					if ( pcm.spearMgr.thrown || targetIsFacing || gMgr.gMode == GameMgr.G_MODE.DeathRace ) {
						//throw at him, or near him
						if (!spearMgr.thrown) {
							// Aims 5–15 units ahead of the player and up to 3 units to the side.
							Vector3 tPos = pcm.transform.position + (pcm.transform.forward * Random.Range( 5f, 15f )) + (pcm.transform.right * Random.Range(-3f, 3f));
							ThrowMySpearAt ( tPos );
							foundTargetToThrowAt = true;
							break;
						}
					} 
					// run towards him
					if ( !spearMgr.thrown ) {
						Vector3 tPos = pcm.transform.position + (pcm.transform.forward * Random.Range( -10f, -5f )) + (pcm.transform.right * Random.Range(-3f, 3f));
						// added to allow NPCs to retrieve Flag
						if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag && Random.Range(0,2) == 0) {
							tPos = GetDestinationPosition();
						}
						SetDestination ( tPos );
						audio.PlayOneShot(gMgr.GetNpcMoveSound());
						foundTargetToThrowAt = true;
						break;
					}
				}
			}
			direction = stepAngle * direction;
		}
		TriggerLook();
	}
}
