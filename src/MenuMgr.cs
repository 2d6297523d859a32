/*
 * Drives the title and game-over cards. It cycles the chosen map and mode, pushes the choice into
 * the GameMgr on this object, and refreshes high-score labels and achievement buttons. Arrow
 * presses wrap the index, tint the label, then apply the change 0.1 s later. Scores are kept in
 * PlayerPrefs under keys built as grp.<type>.<leaderboardKey> plus a grp.<type>.allmaps key, and
 * each result also goes to ScoreMgr.ReportScore.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuMgr : MonoBehaviour {

	GameMgr gMgr;
	ScoreMgr sMgr;

	/// <summary>
	/// Which card last asked for scores: THISMAP-GO after game over, THISMAP-TS after a title
	/// refresh. GetUpdatedGameCentreScores reads it to choose a per-map or all-maps board id.
	/// </summary>
	string gcScoreType;



	int mapIndex = 0;
	public Transform[] mapMap;
	/// <summary>
	/// modeIndex runs from 0 to modeMax inclusive, so modeMax 2 gives three modes, one for each
	/// case in UpdateMode.
	/// </summary>
	int modeIndex = 0;
	int modeMax = 2;

	public UILabel labelMapName;
	public UILabel labelModeName;

	public Transform mmAchievementButtons;
	public Transform mmUnachievedButtons;
	public Transform mtAchievementButtons;
	public Transform mtUnachievedButtons;

	public UILabel labelMapNext;
	public UILabel labelMapPrev;
	public UILabel labelModeNext;
	public UILabel labelModePrev;

	public UILabel labelGameCentreGame;
	public UILabel labelGameCentreCentre;

	public UILabel labelGameOverMapLabel;



	/////////////////////////////////////////////////
	/// ADMOB
	int adMobTimeToShowAd = 3;



	// Use this for initialization
	void Start () {

		AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
		AdMobAndroidManager.interstitialReceivedAdEvent += interstitialReceivedAdEvent;

		labelGameCentreGame.text = "High";
		labelGameCentreCentre.text = "Scores";
	}



	/// <summary>
	/// GameMgr and ScoreMgr must sit on this same GameObject, and every other method reads them
	/// through these cached fields.
	/// </summary>
	void Awake () {
		gMgr = this.GetComponent<GameMgr>();
		sMgr = this.GetComponent<ScoreMgr>();
	}



	/// <summary>
	/// Run by Invoke 0.1 s after an arrow press, so the pressed label's tint shows briefly. It then
	/// applies the map, clears both tints and rebuilds the achievement buttons for the new choice.
	/// </summary>
	void CallUpdateMap() {

		UpdateMap();

		labelMapNext.GetComponent<UILabelTintTrigger>().TintOff();
		labelMapPrev.GetComponent<UILabelTintTrigger>().TintOff();
		BuildListOfAchievements();
	}

	void CallUpdateMode() {

		UpdateMode();

		labelModeNext.GetComponent<UILabelTintTrigger>().TintOff();
		labelModePrev.GetComponent<UILabelTintTrigger>().TintOff();
		BuildListOfAchievements();
	}



	public void NextMap () {

		// Wraps forward: with three maps the index goes 0, 1, 2, then back to 0. PrevMap wraps the
		// other way, from 0 to 2.
		if (mapIndex < (mapMap.Length-1)) {
			mapIndex ++;
		} else {
			mapIndex = 0;
		}

		labelMapNext.GetComponent<UILabelTintTrigger>().TintOn();
		Invoke("CallUpdateMap", 0.1f);
	}

	public void PrevMap () {

		if (mapIndex > 0) {
			mapIndex --;
		} else {
			mapIndex = (mapMap.Length-1);
		}

		labelMapPrev.GetComponent<UILabelTintTrigger>().TintOn();
		Invoke("CallUpdateMap", 0.1f);
	}


	void UpdateMap () {
		// Each mapMap entry must carry a MapData component. It is handed to GameMgr.ChangeMap
		// before the labels and scores refresh.
		Transform mapToUse = (Transform)mapMap.GetValue(mapIndex);
		MapData mData = mapToUse.GetComponent<MapData>();
		gMgr.ChangeMap(mData);

		labelMapName.text = mData.mapName;

		UpdateTitleCardScores();
	}
	




	public void NextMode () {

		// Same wrap as the maps, bounded by modeMax: 2 steps to 0, and PrevMode steps 0 to 2.
		if (modeIndex < modeMax) {
			modeIndex ++;
		} else {
			modeIndex = 0;
		}

		labelModeNext.GetComponent<UILabelTintTrigger>().TintOn();
		Invoke("CallUpdateMode", 0.1f);
	}
	
	
	public void PrevMode () {
	
		if (modeIndex > 0) {
			modeIndex --;
		} else {
			modeIndex = modeMax;
		}

		labelModePrev.GetComponent<UILabelTintTrigger>().TintOn();
		Invoke("CallUpdateMode", 0.1f);
	}


	void UpdateMode () {

		if (modeIndex == 0) {
			labelModeName.text = "Spear Match";
		}
		if (modeIndex == 1) {
			labelModeName.text = "Capture The Flag";
		}
		if (modeIndex == 2) {
			labelModeName.text = "Death Race";
		}
		// The labels above assume indices 0, 1 and 2 are the G_MODE values for Spear Match,
		// Capture the Flag and Death Race, because the same index is cast to the enum here.
		gMgr.gMode = (GameMgr.G_MODE)modeIndex;

		UpdateTitleCardScores();

	}


	public void ShowTitleCard () {

		// interstitialReceivedAdEvent checks this title state before it displays an ad that
		// arrives.
		gMgr.gameState = (int)GameMgr.G_STATE.Title;

		BuildListOfAchievements();

		UpdateTitleCardScores();

		gMgr.uiGameOver.gameObject.SetActive(false);
		gMgr.uiTitle.gameObject.SetActive(true);
	}



	public void ShowGameOverCard () {

		sMgr.CheckAchievementState();

		// A ready interstitial is shown at once; otherwise the countdown drops by one. When the
		// countdown reaches zero it is reset to 3, 4 or 5, because int Random.Range excludes 6,
		// and a new interstitial is requested.
		if (AdMobAndroid.isInterstitalReady()) {
			AdMobAndroid.displayInterstital();
		} else {
			adMobTimeToShowAd --;
		}
		if (adMobTimeToShowAd == 0) {
			adMobTimeToShowAd = UnityEngine.Random.Range(3,6);
			AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		}


		gMgr.uiGameOver.gameObject.SetActive(true);

		// Best kills for this map, read before this run is saved so that the test below compares
		// against the old record.
		int gcScore = PlayerPrefs.GetInt("grp.savageskilled." + gMgr.map.leaderboardKey, 0);
		string gcScoreString = gcScore.ToString();
		string ksShow = "0";


		// Each mode sets its own context label and its own record, then calls CheckAndUpdateScore
		// with its type string to handle the points high score.
		if (gMgr.gMode == GameMgr.G_MODE.SpearMatch) {
			gMgr.uiLabelGameOverContext.text = "KILLS:";
			gMgr.uiLabelGameOverContextCount.text = gMgr.killCount.ToString();

			ksShow = CheckAndUpdateScore("smatch", gMgr.actualScore);
		} else if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {

			gMgr.uiLabelGameOverContext.text = "FLAGS:";

			string flagKey = "grp.flagscaptured." + gMgr.map.leaderboardKey;

			int flagCheckCount = PlayerPrefs.GetInt(flagKey, 0);
			string flagDone = gMgr.ctfMgr.flagsCaptured.ToString();
			// Only a higher count replaces the stored best. The current count is still reported to
			// ScoreMgr and shown on the card in every case. The Death Race branch does the same
			// with maxLeg.
			if (gMgr.ctfMgr.flagsCaptured > flagCheckCount) {
				PlayerPrefs.SetInt(flagKey, gMgr.ctfMgr.flagsCaptured);
				flagDone = gMgr.ctfMgr.flagsCaptured.ToString();
			}

			gMgr.sMgr.ReportScore(gMgr.ctfMgr.flagsCaptured, flagKey);

			ksShow = CheckAndUpdateScore("ctf", gMgr.actualScore);

			gMgr.uiLabelGameOverContextCount.text = flagDone;

		} else if (gMgr.gMode == GameMgr.G_MODE.DeathRace) {
			gMgr.uiLabelGameOverContext.text = "MAX LEG:";

			string raceKey = "grp.longestrace." + gMgr.map.leaderboardKey;

			int raceCheckCount = PlayerPrefs.GetInt(raceKey, 0);
			string raceDone = gMgr.drMgr.maxLeg.ToString();
			if (gMgr.drMgr.maxLeg > raceCheckCount) {
				PlayerPrefs.SetInt(raceKey, gMgr.drMgr.maxLeg);
				raceDone = gMgr.drMgr.maxLeg.ToString();
			}


			gMgr.sMgr.ReportScore(gMgr.drMgr.maxLeg, raceKey);


			ksShow = CheckAndUpdateScore("drace", gMgr.actualScore);

			gMgr.uiLabelGameOverContextCount.text = raceDone;

		}




		// {0:n0} adds group separators and no decimals, so 12345 shows as 12,345 under an English
		// culture.
		string scString = string.Format("{0:n0}", gMgr.actualScore);
		
		gMgr.uiLabelGameOverScore.text = scString;
		gMgr.uiLabelGameOverHighKills.text = gcScore.ToString();


		// The old best is shown first. If this run's kills beat it, the new count is saved, and
		// the label is overwritten with that count after the report.
		if (gMgr.killCount > gcScore) {
			PlayerPrefs.SetInt("grp.savageskilled." + gMgr.map.leaderboardKey, gMgr.killCount);
			gcScoreString = gMgr.killCount.ToString();
		}

		gMgr.sMgr.ReportScore(gMgr.killCount, "grp.savageskilled." + gMgr.map.leaderboardKey);


		gMgr.uiLabelGameOverHighKills.text = gcScoreString;
		// GetUpdatedPlayServicesScores, the last call in this method, clears this rank text again.
		gMgr.uiLabelGameOverMapModeRank.text = "#... world";
		gMgr.uiLabelGameOverAllMapsModeRank.text = "#... world";


		gcScoreType = "THISMAP-GO";

		string modeName = "Spear Match\n";
		if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {
			modeName = "Capture the Flag\n";
		} else if (gMgr.gMode == GameMgr.G_MODE.DeathRace) {
			modeName = "Death Race\n";
		}
		modeName = modeName + gMgr.map.mapName;
		labelGameOverMapLabel.text = modeName;

		GetUpdatedPlayServicesScores();

	}


	/// <summary>
	/// Fills the title labels from ScoreMgr.HighScoreFor for the current game type, first per map
	/// and then for allmaps. The closing GetUpdatedPlayServicesScores call rewrites both labels
	/// without the world suffix.
	/// </summary>
	public void UpdateTitleCardScores () {
		
		string modeName = "Spear Match";
		if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {
			modeName = "Capture the Flag";
		} else if (gMgr.gMode == GameMgr.G_MODE.DeathRace) {
			modeName = "Death Race";
		}
		gMgr.uiLabelTitleModeScore.text = "(" + modeName + ") YOUR HIGH SCORE: " + sMgr.HighScoreFor(gMgr.CurrentGameType()) + " -- #... WORLD";
		gMgr.uiLabelTitleAllMapsScore.text = "(ALL MAPS) YOUR HIGH SCORE: " + sMgr.HighScoreFor(gMgr.CurrentGameType(), "allmaps") + " -- #... WORLD";


		gcScoreType = "THISMAP-TS";

		GetUpdatedPlayServicesScores();
	}




	/// <summary>
	/// Compares the run's score with the stored per-map and all-maps bests, saves whichever is
	/// beaten, shows either the NEW HIGH SCORE or the HIGH SCORE label, reports the score to both
	/// boards and returns the label text. Example: smatch on a map keyed jungle uses
	/// grp.smatch.jungle; a score of 1500 against a stored 1200 saves 1500 and returns NEW HIGH
	/// SCORE: 1,500.
	/// </summary>
	public string CheckAndUpdateScore (string gameType, int actualScore) {

		string levelKey = "grp." + gameType + "." + gMgr.map.leaderboardKey;
		string allMapKey = "grp." + gameType + ".allmaps";

		string ksShow = "0";

		int levelCheckCount = UnityEngine.PlayerPrefs.GetInt(levelKey, 0);
		int allMapCheckCount = UnityEngine.PlayerPrefs.GetInt(allMapKey, 0);


		Debug.Log("actual score: " + actualScore + " / high score: " + levelCheckCount);
		// The test is strictly greater, so a tie keeps the old record. Exactly one of the two
		// high-score labels is left active.
		if (actualScore > levelCheckCount) {
			string aString = string.Format("{0:n0}", actualScore);
			UnityEngine.PlayerPrefs.SetInt(levelKey, actualScore);
			ksShow = "NEW HIGH SCORE: " + aString;
			gMgr.uiLabelGameOverHighScoreNew.text = ksShow;
			gMgr.uiLabelGameOverHighScoreNew.gameObject.SetActive(true);
			gMgr.uiLabelGameOverHighScore.gameObject.SetActive(false);

		} else {

			string aString = string.Format("{0:n0}", levelCheckCount);
			ksShow = "HIGH SCORE: " + aString;
			gMgr.uiLabelGameOverHighScore.text = ksShow;
			gMgr.uiLabelGameOverHighScore.gameObject.SetActive(true);
			gMgr.uiLabelGameOverHighScoreNew.gameObject.SetActive(false);
		}
		

		// The all-maps best is tested against its own stored value, apart from the per-map result.
		if (actualScore > allMapCheckCount) {
			UnityEngine.PlayerPrefs.SetInt(allMapKey, actualScore);
		}

		gMgr.sMgr.ReportScore(actualScore, levelKey);
		gMgr.sMgr.ReportScore(actualScore, allMapKey);

		return ksShow;
	}




	/// <summary>
	/// Builds a board id from gcScoreType: the THISMAP tags give grp.&lt;type&gt;.&lt;map&gt;, and
	/// the ALLMAPS tags give grp.&lt;type&gt;.allmaps. With no map loaded, the map part falls back
	/// to jungle.
	/// </summary>
	void GetUpdatedGameCentreScores () {
		Debug.Log("UPDATE GC SCORES FOR " + gcScoreType);

		string gameType = gMgr.CurrentGameType();
		string leaderboardId = string.Empty;

		string scMapId = "jungle";
		if (gMgr.map != null) {
			scMapId = gMgr.map.leaderboardKey;
		}



		if (gcScoreType == "THISMAP-GO" || gcScoreType == "THISMAP-TS") {

			leaderboardId = "grp." + gameType + "." + scMapId;

		} else if (gcScoreType == "ALLMAPS-GO" || gcScoreType == "ALLMAPS-TS") {

			leaderboardId = "grp." + gameType + ".allmaps";

		}
		
	}



	/// <summary>
	/// Final step of both score refreshes: rewrites the title high-score labels without the world
	/// suffix and blanks the game-over rank and all-maps labels.
	/// </summary>
	void GetUpdatedPlayServicesScores () {

		string modeName = "Spear Match";
		if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {
			modeName = "Capture the Flag";
		} else if (gMgr.gMode == GameMgr.G_MODE.DeathRace) {
			modeName = "Death Race";
		}
		gMgr.uiLabelTitleModeScore.text = "(" + modeName + ") YOUR HIGH SCORE: " + sMgr.HighScoreFor(gMgr.CurrentGameType());
		gMgr.uiLabelTitleAllMapsScore.text = "(ALL MAPS) YOUR HIGH SCORE: " + sMgr.HighScoreFor(gMgr.CurrentGameType(), "allmaps");


		gMgr.uiLabelGameOverMapModeRank.text = string.Empty;
		gMgr.uiLabelGameOverAllMapsModeRank.text = string.Empty;
		gMgr.uiLabelGameOverAllMaps.text = string.Empty;

	}

	void submitScoreSucceeded(Dictionary<string, object> retDict) {

    }
 
 
    void submitScoreFailed(string retString) {

    }



	void interstitialReceivedAdEvent()
		{
			// this means that the ad is now ready to be shown

			// display the ad, but only if they are on the title screen
			if( gMgr.gameState == (int)GameMgr.G_STATE.Title && AdMobAndroid.isInterstitalReady())
				AdMobAndroid.displayInterstital();
		}


	public void HideTitleCard () {

		gMgr.uiTitle.gameObject.SetActive(false);
	}

	public void HideGameOverCard () {

		gMgr.uiGameOver.gameObject.SetActive(false);
	}

	public void ShowInGame () {

		gMgr.uiInGame1.gameObject.SetActive(true);
		gMgr.uiInGame2.gameObject.SetActive(true);
	}

	/// <summary>
	/// Also hides the instruction panel and both tips, so none of them remains on screen after
	/// play.
	/// </summary>
	public void HideInGame () {
		gMgr.uiInGame1.gameObject.SetActive(false);
		gMgr.uiInGame2.gameObject.SetActive(false);
		gMgr.uiInGameInstructions.gameObject.SetActive(false);
		gMgr.tipTouchToCancel.gameObject.SetActive(false);
		gMgr.tipSkinning.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closing the instructions stores hasShownInstructions as 1 in PlayerPrefs.
	/// </summary>
	public void HideInstructions () {
		gMgr.uiInGameInstructions.gameObject.SetActive(false);
		gMgr.showingInGameInstructions = false;


		PlayerPrefs.SetInt("hasShownInstructions",1);
	}



	/// <summary>
	/// Sorts the achievements for the current map and mode into earned and unearned lists for
	/// UpdateMainMenuAchievements. Each achievement is a child of a GameObject named
	/// ach_&lt;mapKey&gt; or ach_&lt;modeKey&gt;. A child counts as earned when PlayerPrefs holds
	/// any value under its name.
	/// </summary>
	void BuildListOfAchievements () {

		// FIRST build list of earned achievements for THIS MAP.
		List<string> completeMapAchievements = new List<string>();
		List<string> incompleteMapAchievements = new List<string>();
		// THEN build list of earned achievements for THIS TYPE across ALL MAPS.
		List<string> completeTypeAchievements = new List<string>();
		List<string> incompleteTypeAchievements = new List<string>();


		string modeKey = gMgr.CurrentGameType();
		string mapKey = string.Empty; 
		if (gMgr.map != null) {
			mapKey = gMgr.map.GetComponent<MapData>().leaderboardKey;
		}
		if (mapKey == string.Empty) {
			mapKey = "jungle";
		}


		// GameObject.Find returns null for a missing or inactive object, so both roots must exist
		// and be active, or reading .transform throws.
		Transform thisMapAchRoot = GameObject.Find("ach_" + mapKey).transform;
		Transform thisModeAchRoot = GameObject.Find("ach_" + modeKey).transform;



		foreach (Transform achG in thisMapAchRoot) {
			if (PlayerPrefs.HasKey(achG.name)) {
				completeMapAchievements.Add(achG.name);
			} else {
				incompleteMapAchievements.Add(achG.name);
			}
		}

		foreach (Transform achG in thisModeAchRoot) {
			if (PlayerPrefs.HasKey(achG.name)) {
				completeTypeAchievements.Add(achG.name);
			} else {
				incompleteTypeAchievements.Add(achG.name);
			}
		}

		UpdateMainMenuAchievements(
			completeMapAchievements,
			incompleteMapAchievements,
			completeTypeAchievements,
			incompleteTypeAchievements
		);

	}


	/// <summary>
	/// Lists one achievement per line by the AchData.fullName on the GameObject with that name, or
	/// shows none when the list is empty. Each name must match an active GameObject.
	/// </summary>
	public void UpdateLastAchievements (List<string> theseAchievements) {
		if (theseAchievements.Count == 0) {
			gMgr.uiLabelGameOverAchievementList.text = "none";
		} else {
			gMgr.uiLabelGameOverAchievementList.text = string.Empty;
		}

		foreach (string ach in theseAchievements) {
			string displayString = GameObject.Find(ach).GetComponent<AchData>().fullName + "\n";
			gMgr.uiLabelGameOverAchievementList.text = gMgr.uiLabelGameOverAchievementList.text + displayString;
		}
	}

	/// <summary>
	/// Turns off every button under the four roots, then fills five slots in each row. A slot shows
	/// the next earned achievement if any remain, otherwise the next unearned one from the matching
	/// unachieved root. Map slots are named _ach&lt;n&gt; and mode slots _tach&lt;n&gt;.
	/// </summary>
	public void UpdateMainMenuAchievements (
			List<string> completeMapAchievements, 
			List<string> incompleteMapAchievements,
			List<string> completeTypeAchievements, 
			List<string> incompleteTypeAchievements
		) {

		foreach (Transform cg in mmAchievementButtons) {
			cg.gameObject.SetActive(false);
		}
		foreach (Transform ug in mmUnachievedButtons) {
			ug.gameObject.SetActive(false);
		}
		foreach (Transform ctg in mtAchievementButtons) {
			ctg.gameObject.SetActive(false);
		}
		foreach (Transform utg in mtUnachievedButtons) {
			utg.gameObject.SetActive(false);
		}


		// init counts
		int b1 = 0;
		int b2 = 0;
		int b3 = 0;
		int b4 = 0;

		// b1 to b4 walk the four lists separately. Example: 2 earned and 4 unearned map
		// achievements give earned buttons in slots 1 and 2, and unearned items 0 to 2 in slots 3
		// to 5. Each row needs at least five achievements across its two lists.
		for (int i = 0; i < 5; i ++) {
			if (b1 < completeMapAchievements.Count) {
				Transform achGo = mmAchievementButtons.Find("_ach" + (i+1));

				UILabel achLabel = null;

				string achKey = completeMapAchievements[b1];

				Debug.Log("show achievement " + achKey + " / achGo name: " + achGo.name + " / achGo parent: " + achGo.parent.name);

				achGo.gameObject.SetActive(true);

				// The caption is the first child named Label. A slot without one leaves achLabel
				// null, and the assignment below throws.
				foreach (Transform child in achGo) {
					if (child.name == "Label") {
						achLabel = child.GetComponent<UILabel>();
						break;
					}
				}
				achLabel.text = GameObject.Find(achKey).GetComponent<AchData>().fullName;

				b1 ++;
			} else {

				Transform achGo = mmUnachievedButtons.Find("_ach" + (i+1));

				UILabel achLabel = null;

				string achKey = incompleteMapAchievements[b2];

				Debug.Log("show INCOMPLETE achievement " + achKey + " / achGo name: " + achGo.name + " / achGo parent: " + achGo.parent.name);

				achGo.gameObject.SetActive(true);

				foreach (Transform child in achGo) {
					if (child.name == "Label") {
						achLabel = child.GetComponent<UILabel>();
						break;
					}
				}
				achLabel.text = GameObject.Find(achKey).GetComponent<AchData>().fullName;


				b2 ++;
			}

			if (b3 < completeTypeAchievements.Count) {
				Transform achGo = mtAchievementButtons.Find("_tach" + (i+1));

				UILabel achLabel = null;

				string achKey = completeTypeAchievements[b3];

				Debug.Log("show achievement " + achKey + " / achGo name: " + achGo.name + " / achGo parent: " + achGo.parent.name);

				achGo.gameObject.SetActive(true);

				foreach (Transform child in achGo) {
					if (child.name == "Label") {
						achLabel = child.GetComponent<UILabel>();
						break;
					}
				}
				achLabel.text = GameObject.Find(achKey).GetComponent<AchData>().fullName;

				b3 ++;
			} else {

				Transform achGo = mtUnachievedButtons.Find("_tach" + (i+1));

				UILabel achLabel = null;

				string achKey = incompleteTypeAchievements[b4];

				Debug.Log("show INCOMPLETE achievement " + achKey + " / achGo name: " + achGo.name + " / achGo parent: " + achGo.parent.name);

				achGo.gameObject.SetActive(true);

				foreach (Transform child in achGo) {
					if (child.name == "Label") {
						achLabel = child.GetComponent<UILabel>();
						break;
					}
				}
				achLabel.text = GameObject.Find(achKey).GetComponent<AchData>().fullName;


				b4 ++;
			}

		}

	}

}
