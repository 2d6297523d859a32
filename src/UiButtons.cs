/*
 * Handles a click by choosing an action from this GameObject's name. Each action goes to the
 * GameMgr or the MenuMgr, both found on the "state" object in Awake. A name that matches no branch
 * does nothing, so renaming a button silently disables it.
 */
using UnityEngine;

public class UiButtons : MonoBehaviour {

	private GameMgr gMgr;
	private MenuMgr mMgr;

	// Use this for initialization
	void Start () {
	
	}

	void Awake () {
		GameObject stateObj = GameObject.Find("state");
		gMgr = stateObj.GetComponent<GameMgr>();
		mMgr = stateObj.GetComponent<MenuMgr>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClick ()
	{
		if (this.gameObject.name == "Button-Back") {
			mMgr.ShowTitleCard ();
		} else if (this.gameObject.name == "Button-Again" || this.gameObject.name == "Button-Play") {
			gMgr.StartGame();	
		} else if (this.gameObject.name == "Button-Next-Map") {
			mMgr.NextMap();
		} else if (this.gameObject.name == "Button-Prev-Map") {
			mMgr.PrevMap();
		} else if (this.gameObject.name == "Button-Next-Mode") {
			mMgr.NextMode();
		} else if (this.gameObject.name == "Button-Prev-Mode") {
			mMgr.PrevMode();
		} else if (this.gameObject.name == "Button-Quit") {
			gMgr.GameOver();
		} else if (this.gameObject.name == "Button-Resume") {
			gMgr.ResumeFromPause();
		} else if (this.gameObject.name == "label-score-allmaps") {
			// In platform mode "preview", the three entries that call ShowGCTopLevel do nothing.
			if( gMgr.platformMode != "preview" )
				gMgr.sMgr.ShowGCTopLevel();
		} else if (this.gameObject.name == "label-score-mode") {
			if( gMgr.platformMode != "preview" )
				gMgr.sMgr.ShowGCTopLevel();
		} else if (this.gameObject.name == "Button-GCmenu") {
			if( gMgr.platformMode != "preview" )
				gMgr.sMgr.ShowGCTopLevel();
		} else if (this.gameObject.name == "Button-web") {
			Application.OpenURL("http://game.example/onespearsavage/?ref=ingame");
		} else if (this.gameObject.name == "Button-review") {
			// Only the "ios" and "android" platform modes open a link here; any other mode does
			// nothing.
			if( gMgr.platformMode == "ios" ) {
				Application.OpenURL("itms-apps://itunes.apple.com/app/idAPP_ID_PLACEHOLDER?at=AFFILIATE_TOKEN_PLACEHOLDER");
			} else if( gMgr.platformMode == "android" ) {
				Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
			}
		}
	}
}
