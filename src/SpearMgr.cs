/*
 * Drives one spear through its held, thrown, stopped and picked-up states. ThrowSpear detaches the
 * spear and sets a starting force from the target distance, and FixedUpdate pushes it forward
 * while that force decays each physics step. Update stops the spear once it slows after a grace
 * period and returns it to its owner when in range. Hits on other players report kills to the
 * shared GameMgr, and a player's Spear Match throw that ends with no kill and no barrel cancels
 * the multiplier. Orphaned spears freeze in place and are destroyed after five seconds.
 */
using UnityEngine;

public class SpearMgr : MonoBehaviour {

	// the fall-off each fixedupdate (used for our decaying force)
	private const float THROW_FALL_OFF = 0.9f;
	// the max starting throw force, affected by fall off
	private const float THROW_START_FORCE = 950.0f;
	// spears velocity must stop to be caught, linear must be below this value
	private const float THROW_VEL_STOP = 5.0f;
	// a small amount of time in which we allow for velocity to decrease and pickup, set in seconds, this gives us our "sticky zone"
	private const float THROW_VEL_TIME_IGNORE = 1.0f;
	// the distance from which we can pickup our spear, seems resonable
	private const float PICKUP_DISTANCE = 9.0f;
	// the throw distance at which the full start force is used
	private const float THROW_MAX_DISTANCE = 160.0f;

	// different states
	// thrown specifies that the spear is currently being thrown and should be caught by players
	public bool thrown;
	// discarded specifies that the spear has been discarded and CAN be picked up by a player
	public bool discarded;
	// an orphan spear is dead and should be killed (e.g. not counted)
	public bool orphaned;

	// keep track of force we use to throw, cleared when discarded
	float throwForce;
	// time the spear was thrown, used to detect when its ran out of momentum
	float timeThrown;

	// who owns my spear?
	public Transform ownedBy;
	// the spear parent
	Transform thrownSpears;

	// references
	GameMgr gMgr;

	/// <summary>
	/// Particle effect object. It must be assigned before Awake, which reads its ParticleSystem and
	/// hides it.
	/// </summary>
	public Transform myFx;
	private ParticleSystem pfx;

	// how many kills have my spear had
	public int killCount;
	// did our spear blow up a barrel?
	bool blewUpBarrel;


	/// <summary>
	/// Relies on Awake having set gMgr, and needs colliders on the starting parent and on the
	/// player's spear. Spears not owned by the player also ignore the player's spear.
	/// </summary>
	void Start () {
		// each spear ignores its "parent" for ignoring collisions
		Physics.IgnoreCollision(transform.collider, transform.parent.collider, true);
		// ignore the player's spear
		if (ownedBy != gMgr.pc){ // our spears are ok, we need them
			Physics.IgnoreCollision(transform.collider, gMgr.pc.GetComponent<PcMgr>().spearMgr.transform.collider, true);
		}
	}

	/// <summary>
	/// Finds the "thrown-spears" container and the GameMgr on the "state" object by name, so both
	/// objects must exist when the spear wakes.
	/// </summary>
	void Awake() {
		thrownSpears = GameObject.Find("thrown-spears").transform;
		GameObject stateObject = GameObject.Find("state");
		gMgr = stateObject.GetComponent<GameMgr>();

		// fx
		pfx = myFx.GetComponent<ParticleSystem>();
		myFx.gameObject.SetActive(false);
	}

	/// <summary>
	/// Once orphaned, Update returns at once and FixedUpdate no longer pushes the spear.
	/// </summary>
	public void OrphanMe() {
		orphaned = true;
		Invoke("DestroyMe", 5.0f);
	}
	private void DestroyMe() {
		Destroy(transform.gameObject);
	}

	void Update () {

		// dead spears! dead spears!
		if (orphaned) return;

		// count each spear's interval, then we force greater than THROW_VEL_TIME_IGNORE so that we can check velocity and see if we hit the end of our throw arc
		// thus holding our spear there
		if (thrown) {
			timeThrown += Time.deltaTime;
		}
		// timeThrown grows only while thrown and is reset on pickup. After one second, any speed
		// under 5 units per second counts as the end of the throw.
		if (timeThrown > THROW_VEL_TIME_IGNORE) {
			if (rigidbody.velocity.magnitude < THROW_VEL_STOP) {
				StopSpear();
			}
		}

		// same logic enabled for a discarded spear
		// if our owner has dropped the spear, but we are unable to pickup (like being *just* thrown)
		if (discarded || timeThrown > THROW_VEL_TIME_IGNORE) {
			// check our distance from our parent, if within range, pickup our spear
			if (Vector3.Distance(transform.position, ownedBy.transform.position) <= PICKUP_DISTANCE) {
				// The owner collects the spear within 9 units, either once it is discarded or once
				// the grace second has passed.
				PickupSpear();
			}
		}
	}

	/***
	 * Stopspear is called when a spear should be put into a state ready for pickup
	 */
	public void StopSpear() {
		rigidbody.isKinematic = true;
		discarded = true;
		myFx.gameObject.SetActive(false);
		ConsiderCancelMultiplier();
	}
	/// <summary>
	/// Zeroing the force and setting discarded stops FixedUpdate from pushing, but the body stays
	/// non-kinematic and keeps its current momentum.
	/// </summary>
	public void DisableAndSlowDownSpear () {
		throwForce = 0.0f;
		discarded = true;
	}

	public void BlewUpBarrel() {
		blewUpBarrel = true;
	}

	/// <summary>
	/// PickupSpear calls this before resetting thrown and killCount, so the check judges the throw
	/// that just ended.
	/// </summary>
	private void ConsiderCancelMultiplier(){
		if (thrown && !blewUpBarrel && killCount == 0 && ownedBy == gMgr.pc && gMgr.gMode == GameMgr.G_MODE.SpearMatch){
			gMgr.CancelMultiplier();
		}
	}

	/***
	 * When we're picking up
	 */
	public void PickupSpear(){
		transform.parent = ownedBy;
		rigidbody.isKinematic = true;
		// Fixed offset, in the owner's local space, for a held spear.
		transform.localPosition = new Vector3(0.3126377f,0.7581162f,0.0f);
		transform.localEulerAngles = Vector3.zero;

		// called on pickup since the owner may be the player?
		ConsiderCancelMultiplier();

		// stop threw spear effects if its for pc owner
		if (ownedBy == gMgr.pc){
			gMgr.StopThrewSpearEffects();
		}

		killCount = 0;
		thrown = false;
		timeThrown = 0.0f;
		discarded = false;
		blewUpBarrel = false;
	}

	public void ThrowSpear(Vector3 at){

		killCount = 0;
		transform.parent = thrownSpears;
		rigidbody.isKinematic = false;

		// work out our force to throw
		float proposedLength = (ownedBy.position - at).magnitude;
		// For example, a target 80 units away gives 80/160 = 0.5 and a force of 475, while 200
		// units clamps to the full 950.
		float forceX = Mathf.Clamp01(proposedLength / THROW_MAX_DISTANCE) * THROW_START_FORCE;

		thrown = true;
		throwForce = forceX;
		timeThrown = 0.0f;

		// start threw spear effects if its for pc owner
		if (ownedBy == gMgr.pc){
			gMgr.StartThrewSpearEffects();
		}

		// enable fx
		myFx.gameObject.SetActive(true);
		pfx.Clear();

	}

	void FixedUpdate() {
		if (thrown && !discarded && !orphaned) {
			// throw kapow!
			rigidbody.AddForce(transform.forward * throwForce);
			// The force decays by 0.9 each physics step, so 475 drops to about 166 after ten
			// steps.
			throwForce = throwForce * THROW_FALL_OFF;

			if (gMgr.map.physKey == "snowstorm") {
				// On snowstorm physics, the environment vector is scaled by twice the already
				// decayed force, so its push fades along with the throw.
				rigidbody.AddForce(gMgr.environmentSpearForce * (throwForce * 2.0f));
			}
		}
	}

	void OnCollisionEnter (Collision c) {
		// if its a player, then kill it
		if(c.gameObject.tag == "Player" && c.gameObject.transform != ownedBy) {
			killCount++;
			bool isAi = false;
			// is owned by AI
			if (ownedBy != null){
				isAi = ownedBy.GetComponent<Ai1>() != null;
			}
			gMgr.KillPlayer(c.gameObject.transform, isAi);
		} else {
			audio.Play();
		}

		// The effect turns off on any hit except against an object named "floor".
		if (c.gameObject.name != "floor") {
			myFx.gameObject.SetActive(false);
		}
	}
}
