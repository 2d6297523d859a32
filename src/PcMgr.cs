/*
 * Turns mouse or touch input into player movement and spear throws. A press released before
 * TOUCH_TIME_AIM sends the NavMeshAgent to the raycast hit and marks the spot with destCube. A
 * longer hold while the spear is in hand stops the agent, turns the player toward the pointer and
 * draws an aim line; the release throws the spear there. Awake needs a GameObject named state that
 * carries GameMgr and MenuMgr.
 */
using UnityEngine;

public class PcMgr : MonoBehaviour {

	const float TOUCH_TIME_AIM = 0.25f;

	GameMgr gMgr;
	MenuMgr mMgr;
	NavMeshAgent nmagent;
	public Transform spear;
	public SpearMgr spearMgr;
	public bool dying = false;

	bool aiming = false;
	float touchTime = 0.0f;
	bool touching = false;
	bool cancelTouches = false;

	public Transform aimLine;
	LineRenderer aimRenderer;

	public Transform destCube;

	bool hasAssessedTip = false;

	float timeSinceMoveIns = 0.0f;


	

	// Use this for initialization
	void Start () {
	
		// Runs after Awake has fetched spearMgr from the spear, so the owner link is set on that
		// component.
		spearMgr.ownedBy = this.transform;
	}
	
	void Awake () {

		GameObject go = GameObject.Find("state");
		gMgr = go.GetComponent<GameMgr>();
		mMgr = go.GetComponent<MenuMgr>();
		nmagent = this.GetComponent<NavMeshAgent>();

		spearMgr = spear.GetComponent<SpearMgr>();
		aimRenderer = aimLine.GetComponent<LineRenderer>();
	}



	public void PlayDead () {
		dying = true;
		nmagent.ResetPath();
		this.renderer.enabled = false;
	}

	/// <summary>
	/// destCube is reparented under the game manager whenever a move is ordered, so it is no longer
	/// a child of this object and must be destroyed separately.
	/// </summary>
	public void CleanUpAndDie() {

		GameObject.Destroy(destCube.gameObject);
		GameObject.Destroy(spear.gameObject);
		GameObject.Destroy(this.transform.gameObject);
	}




	void ResetMoveTime () {

		timeSinceMoveIns = 0.0f;

	}




	void Update () {

		if (dying) {
			return;
		}


		bool anew = false;

		// After a cancel, all input is ignored until every finger and button is released, and in
		// the frame of that release too, so the release does not fire a move or throw.
		if (cancelTouches) {

			if (Input.touchCount == 0 && !Input.GetMouseButton(0) && !Input.GetMouseButton(1)) { //mouse 1 is 2-finger click on Mac
				cancelTouches = false;
			}
			return;
		}


		// The stored flag stops the touch-to-cancel tip from being offered on later aims.
		if (Input.touchCount > 1 || (Input.GetMouseButton(0) && Input.GetMouseButton(1))) { //mouse 1 is 2-finger click on Mac
			aiming = false;
			cancelTouches = true;
			touching = false;
			touchTime = 0.0f;
			ClearGuides();

			PlayerPrefs.SetInt("tipstate_has_cancelled_aim",1);

			gMgr.tipTouchToCancel.gameObject.SetActive(false);
			return;

		}

		if (Input.GetMouseButton(0)) {
			if (touching == false) {
				touching = true;
				touchTime = 0.0f;
			} else {

				touchTime += Time.deltaTime;

				// touchTime restarts at 0 on the press frame, so aiming begins once held frames
				// add up to 0.25 s, about 15 frames at 60 fps. The tip is judged once per aim, and
				// hasAssessedTip resets on the throw.
				if (touchTime >= TOUCH_TIME_AIM && !spearMgr.thrown) {
					aiming = true;
					anew = true;

					if (!hasAssessedTip) {
						if (!gMgr.showingInGameInstructions && !PlayerPrefs.HasKey("tipstate_has_cancelled_aim") && !gMgr.tipSkinning.active) {
							gMgr.tipTouchToCancel.gameObject.SetActive(true);
						}
						

						hasAssessedTip = true;
					}
				}


			}
		} 


		// Each move order gets 0.5 s to speed up. After that, a path with more than 1 unit left
		// but a speed under 1 counts as stuck, and gMgr.StopAllNpcs is called.
		timeSinceMoveIns += Time.deltaTime;
		if (timeSinceMoveIns > 0.5f && nmagent.remainingDistance > 1.0f) {
			if (nmagent.velocity.magnitude < 1.0f) {
				Debug.Log("bail NPC nav!");
				gMgr.StopAllNpcs();
				
			}
		}




		if (Input.GetMouseButtonUp(0) && !aiming) {

			Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.mainCamera.transform.position.z));
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {

				nmagent.SetDestination(hit.point);
				destCube.parent = gMgr.transform;
				destCube.position = hit.point;
				destCube.gameObject.SetActive(true);

				audio.PlayOneShot(gMgr.GetPcMoveSound());

				ResetMoveTime();
			}
			touchTime = 0.0f;
		}


		if (anew && !spearMgr.thrown) {
			nmagent.Stop();
			nmagent.SetDestination(transform.position);
			aiming = true;
		}

		if (aiming) {
			Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.mainCamera.transform.position.z));
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit)) {
				transform.LookAt(hit.point);
				ClearGuides();
				aimRenderer.gameObject.SetActive(true);
				// Both ends are placed at a height of 10, so the line stays level.
				aimRenderer.SetPosition(0, new Vector3(transform.position.x, 10.0f, transform.position.z));
				aimRenderer.SetPosition(1, new Vector3(hit.point.x, 10.0f, hit.point.z));
			}

		} else {
			aimRenderer.gameObject.SetActive(false);
		}

		if (Input.GetMouseButtonUp(0) && aiming) {

			Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.mainCamera.transform.position.z));
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {

				spearMgr.ThrowSpear(hit.point);
				audio.PlayOneShot(gMgr.GetPcThrowSound());

				if (gMgr.showingInGameInstructions) {
					mMgr.HideInstructions();
				}


				ClearGuides();
			}
			aiming = false;
			touchTime = 0.0f;

			gMgr.tipTouchToCancel.gameObject.SetActive(false);

			hasAssessedTip = false;
		}

	}



	void ClearGuides () {
		destCube.gameObject.SetActive(false);
		aimRenderer.gameObject.SetActive(false);
	}




}
