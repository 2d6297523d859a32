/*
 * Tracks scores, achievements and per-player metrics, keeping each locally in PlayerPrefs and
 * mirroring results to PlayGameServices and to a FireForget component given a report URL. At the
 * end of a round, CheckAchievementState compares counters read from the sibling GameMgr against
 * fixed thresholds for each map and game mode. Each newly met threshold goes through
 * ReportAchievement, which flags it in PlayerPrefs, unlocks it on Play using the id from
 * ConvertToPlayAchievement, and queues it in lastAchievements for the MenuMgr. ReportScore works
 * the same way for leaderboards through ConvertToPlayLeaderboard. The leaderboard screen retries
 * sign-in on a timer, and the metric methods keep a stored best value and an optional running
 * total for each game type and map.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScoreMgr : MonoBehaviour {

	// refs
	GameMgr gMgr;
	MenuMgr mMgr;

	/// <summary>
	/// Achievement keys unlocked during the current CheckAchievementState call. ReportAchievement
	/// fills it, and it is emptied once it has been handed to the MenuMgr.
	/// </summary>
	List<string> lastAchievements;

	// handle retry of authentication, for submission
	// you absolutely must have been authenticated, before uploading
	int retryCount;


	/// <summary>
	/// Creates the list here because ReportAchievement adds to it without checking, so it must
	/// exist before any achievement check runs.
	/// </summary>
	void Awake () {
		gMgr = GetComponent<GameMgr>();
		mMgr = GetComponent<MenuMgr>();
		lastAchievements = new List<string>();
	}
	
	void Start () {
		// Sign-in is requested once at startup. ShowGCTopLevel requests it again if the player is
		// still not signed in when the leaderboards are opened.
		PlayGameServices.authenticate();
	}

	void Update() {
	}

	/// <summary>
	/// Shows the Play leaderboard UI straight away if signed in. Otherwise it starts a new sign-in,
	/// resets the retry counter and lets ShowGCTopLevelRetry poll for the result, so nothing is
	/// shown on this call.
	/// </summary>
	public void ShowGCTopLevel() {
		Debug.Log("showing GC");
		if (PlayGameServices.isSignedIn()){
			PlayGameServices.showLeaderboards();
		} else {
			// not authenticated for some reason - try again
			PlayGameServices.authenticate();
			// Resetting here gives every press of the leaderboard button its own full set of
			// retries.
			retryCount = 0;

			// Invoke finds the method by its name string, so renaming ShowGCTopLevelRetry would
			// silently stop the retries.
			Invoke("ShowGCTopLevelRetry", 2.0f);
		}
	}

	/// <summary>
	/// Polls the sign-in state after ShowGCTopLevel asked for authentication and opens the
	/// leaderboards once it succeeds.
	/// </summary>
	public void ShowGCTopLevelRetry() {

		// attempt /n/ times - auth is horrible
		retryCount++;
		// The counter is incremented before the test, so the sign-in state is checked on calls 1
		// to 4, at roughly 2, 3, 4 and 5 seconds after the request. The fifth call reaches 5 and
		// gives up without showing anything or scheduling again.
		if (retryCount < 5) {
			if (PlayGameServices.isSignedIn()){
				PlayGameServices.showLeaderboards();
			} else {
				// weep and cry
				Invoke("ShowGCTopLevelRetry", 1.0f);
			}
		}

	}

	/// <summary>
	/// Submits one score to two places: to Play under the identifier from ConvertToPlayLeaderboard,
	/// and to a FireForget component.
	/// </summary>
	public void ReportScore(int score, string leaderboardId) {
		Debug.Log("reporting score (" + score + ") for: " + leaderboardId);
		// An unlisted leaderboard key converts to an empty string, and that empty id is passed on
		// to submitScore unchanged.
		PlayGameServices.submitScore(ConvertToPlayLeaderboard(leaderboardId), score);
		// my internal leaderboards as well
		FireForget fireReport = (FireForget)gameObject.AddComponent("FireForget");
		// A new FireForget component is added on every call. Its URL carries the client id,
		// platform mode, raw local leaderboard key and score as query parameters.
		fireReport.fireUrl = "http://scores.example/scoreh/?clientid=" + gMgr.clientId + "&platformid=" + gMgr.platformMode + "&scoreid=" + leaderboardId + "&score=" + score;
	}

	/// <summary>
	/// Runs two independent stages, first by map key and then by game mode, so one round can unlock
	/// achievements from both. Each test is skipped when its PlayerPrefs key already exists, and
	/// ReportAchievement writes that key, so every achievement is reported at most once per device.
	/// A map key outside the six listed, or any other mode, unlocks nothing in that stage.
	/// </summary>
	public void CheckAchievementState() {

		// The three original maps share one set of thresholds: 5 kills, 250,000 and 1,500,000
		// score, 5 skins and a 10x multiplier. The key tested with HasKey must equal st plus the
		// reported suffix exactly, or the achievement would be reported again every round.
		if (gMgr.map.leaderboardKey == "jungle") {
			string st = "grp.ach.jungle.";
			// Thresholds use >=, so exactly 5 kills qualifies.
			if (!PlayerPrefs.HasKey("grp.ach.jungle.5kills") && gMgr.killCount >= 5) {
				// 5 kills
				ReportAchievement(st + "5kills");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungle.250kscore") && gMgr.actualScore >= 250000) {
				// 250k score
				ReportAchievement(st + "250kscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungle.1_5mscore") && gMgr.actualScore >= 1500000) {
				// 1.5m score
				ReportAchievement(st + "1_5mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungle.5skins") && gMgr.skinsTaken >= 5) {
				// 5 skins taken
				ReportAchievement(st + "5skins");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungle.10xmult") && gMgr.maxMultiplier >= 10) {
				// got 10x mult
				ReportAchievement(st + "10xmult");
			}
		} else if (gMgr.map.leaderboardKey == "snowstorm") {
			string st = "grp.ach.snowstorm.";
			if (!PlayerPrefs.HasKey("grp.ach.snowstorm.5kills") && gMgr.killCount >= 5) {
				// 5 kills
				ReportAchievement(st + "5kills");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstorm.250kscore") && gMgr.actualScore >= 250000) {
				// 250k score
				ReportAchievement(st + "250kscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstorm.1_5mscore") && gMgr.actualScore >= 1500000) {
				// 1.5m score
				ReportAchievement(st + "1_5mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstorm.5skins") && gMgr.skinsTaken >= 5) {
				// 5 skins taken
				ReportAchievement(st + "5skins");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstorm.10xmult") && gMgr.maxMultiplier >= 10) {
				// got 10x mult
				ReportAchievement(st + "10xmult");
			}
		} else if (gMgr.map.leaderboardKey == "volcano") {
			string st = "grp.ach.volcano.";
			if (!PlayerPrefs.HasKey("grp.ach.volcano.5kills") && gMgr.killCount >= 5) {
				// 5 kills
				ReportAchievement(st + "5kills");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcano.250kscore") && gMgr.actualScore >= 250000) {
				// 250k score
				ReportAchievement(st + "250kscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcano.1_5mscore") && gMgr.actualScore >= 1500000) {
				// 1.5m score
				ReportAchievement(st + "1_5mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcano.5skins") && gMgr.skinsTaken >= 5) {
				// 5 skins taken
				ReportAchievement(st + "5skins");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcano.10xmult") && gMgr.maxMultiplier >= 10) {
				// got 10x mult
				ReportAchievement(st + "10xmult");
			}
		} else if (gMgr.map.leaderboardKey == "jungleii") {
			// The "ii" maps use higher thresholds: 20 kills, 2,500,000 and 10,000,000 score, 10
			// skins and a 20x multiplier. For example, a jungleii round scoring 12,000,000 passes
			// both score tests and reports both achievements in the same call.
			string st = "grp.ach.jungleii.";
			if (!PlayerPrefs.HasKey("grp.ach.jungleii.20kills") && gMgr.killCount >= 20) {
				// 20 kills
				ReportAchievement(st + "20kills");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungleii.2_5mscore") && gMgr.actualScore >= 2500000) {
				// 2.5m score
				ReportAchievement(st + "2_5mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungleii.10mscore") && gMgr.actualScore >= 10000000) {
				// 10m score
				ReportAchievement(st + "10mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungleii.10skins") && gMgr.skinsTaken >= 10) {
				// 10 skins taken
				ReportAchievement(st + "10skins");
			}
			if (!PlayerPrefs.HasKey("grp.ach.jungleii.20xmult") && gMgr.maxMultiplier >= 20) {
				// got 20x mult
				ReportAchievement(st + "20xmult");
			}
		} else if (gMgr.map.leaderboardKey == "snowstormii") {
			string st = "grp.ach.snowstormii.";
			if (!PlayerPrefs.HasKey("grp.ach.snowstormii.20kills") && gMgr.killCount >= 20) {
				// 20 kills
				ReportAchievement(st + "20kills");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstormii.2_5mscore") && gMgr.actualScore >= 2500000) {
				// 2.5m score
				ReportAchievement(st + "2_5mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstormii.10mscore") && gMgr.actualScore >= 10000000) {
				// 10m score
				ReportAchievement(st + "10mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstormii.10skins") && gMgr.skinsTaken >= 10) {
				// 10 skins taken
				ReportAchievement(st + "10skins");
			}
			if (!PlayerPrefs.HasKey("grp.ach.snowstormii.20xmult") && gMgr.maxMultiplier >= 20) {
				// got 20x mult
				ReportAchievement(st + "20xmult");
			}
		} else if (gMgr.map.leaderboardKey == "volcanoii") {
			string st = "grp.ach.volcanoii.";
			if (!PlayerPrefs.HasKey("grp.ach.volcanoii.20kills") && gMgr.killCount >= 20) {
				// 20 kills
				ReportAchievement(st + "20kills");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcanoii.2_5mscore") && gMgr.actualScore >= 2500000) {
				// 2.5m score
				ReportAchievement(st + "2_5mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcanoii.10mscore") && gMgr.actualScore >= 10000000) {
				// 10m score
				ReportAchievement(st + "10mscore");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcanoii.10skins") && gMgr.skinsTaken >= 10) {
				// 10 skins taken
				ReportAchievement(st + "10skins");
			}
			if (!PlayerPrefs.HasKey("grp.ach.volcanoii.20xmult") && gMgr.maxMultiplier >= 20) {
				// got 20x mult
				ReportAchievement(st + "20xmult");
			}
		}


		// Mode achievements are checked whichever map branch ran above, using the counters from
		// the same round.
		if (gMgr.gMode == GameMgr.G_MODE.SpearMatch){
			string st = "grp.ach.smatch.";
			// 15 kills
			if (!PlayerPrefs.HasKey("grp.ach.smatch.15kills") && gMgr.killCount >= 15) {
				ReportAchievement(st + "15kills");
			}
			// 5 doublekills in a round
			if (!PlayerPrefs.HasKey("grp.ach.smatch.5doublekills") && gMgr.doubleKills >= 5) {
				ReportAchievement(st + "5doublekills");
			}
			// 1.5 m score
			if (!PlayerPrefs.HasKey("grp.ach.smatch.1_5mscore") && gMgr.actualScore >= 1500000) {
				ReportAchievement(st + "1_5mscore");
			}
			// better than 50 kills
			if (!PlayerPrefs.HasKey("grp.ach.smatch.50kills") && gMgr.killCount >= 50) {
				ReportAchievement(st + "50kills");
			}
			// better than 20 max mult
			if (!PlayerPrefs.HasKey("grp.ach.smatch.20xmult") && gMgr.maxMultiplier >= 20) {
				ReportAchievement(st + "20xmult");
			}
		} else if (gMgr.gMode == GameMgr.G_MODE.CaptureTheFlag) {
			string st = "grp.ach.ctf.";
			// 5 flags
			if (!PlayerPrefs.HasKey("grp.ach.ctf.5flags") && gMgr.ctfMgr.flagsCaptured >= 5) {
				ReportAchievement(st + "5flags");
			}
			// 500k score
			if (!PlayerPrefs.HasKey("grp.ach.ctf.500kscore") && gMgr.actualScore >= 500000) {
				ReportAchievement(st + "500kscore");
			}
			// 15 flags
			if (!PlayerPrefs.HasKey("grp.ach.ctf.15flags") && gMgr.ctfMgr.flagsCaptured >= 15) {
				ReportAchievement(st + "15flags");
			}
			// got 20x mult
			if (!PlayerPrefs.HasKey("grp.ach.ctf.20xmult") && gMgr.maxMultiplier >= 20) {
				ReportAchievement(st + "20xmult");
			}
			// 2.5m score
			if (!PlayerPrefs.HasKey("grp.ach.ctf.2_5mscore") && gMgr.actualScore >= 2500000) {
				ReportAchievement(st + "2_5mscore");
			}
		} else if (gMgr.gMode == GameMgr.G_MODE.DeathRace) {
			string st = "grp.ach.drace.";
			// better than 20 legs
			if (!PlayerPrefs.HasKey("grp.ach.drace.20legs") && gMgr.drMgr.maxLeg >= 20) {
				ReportAchievement(st + "20legs");
			}
			// better than 5m score
			if (!PlayerPrefs.HasKey("grp.ach.drace.5mscore") && gMgr.actualScore >= 5000000) {
				ReportAchievement(st + "5mscore");
			}
			// better than 10 leg, 10 kills
			if (!PlayerPrefs.HasKey("grp.ach.drace.10leg10kill") && gMgr.killCount >= 10 && gMgr.drMgr.maxLeg >= 10) {
				ReportAchievement(st + "10leg10kill");
			}
			// better than 20 leg, 20 kills
			if (!PlayerPrefs.HasKey("grp.ach.drace.20leg20kill") && gMgr.killCount >= 20 && gMgr.drMgr.maxLeg >= 20) {
				ReportAchievement(st + "20leg20kill");
			}
			// better than 40 legs on volcano 2
			if (!PlayerPrefs.HasKey("grp.ach.drace.volcanoii.40legs") && gMgr.map.GetComponent<MapData>().leaderboardKey == "volcanoii" && gMgr.drMgr.maxLeg >= 40) {
				ReportAchievement(st + "volcanoii.40legs");
			}
		}


		// The menu receives only the unlocks from this call. The list is cleared afterwards so the
		// next check starts empty.
		mMgr.UpdateLastAchievements(lastAchievements);
		lastAchievements.Clear();
	}

	/// <summary>
	/// Passing an empty map name makes the overload below use the current map.
	/// </summary>
	public string HighScoreFor(string gameType) {
		return this.HighScoreFor(gameType, string.Empty);
	}
	/// <summary>
	/// Reads the stored best under "grp.&lt;gameType&gt;.&lt;map&gt;" and returns it formatted for
	/// display. A missing key reads as 0.
	/// </summary>
	public string HighScoreFor(string gameType, string lName) {

		// lName can be empty when we need a global score
		// default to jungle
		if (lName == string.Empty) {
			// An empty lName falls back to the loaded map's key, or stays "jungle" when no map is
			// loaded.
			lName = "jungle";
			if (gMgr.map != null) {
				lName = gMgr.map.leaderboardKey;
			}
		}

		string key = "grp." + gameType + "." + lName;
		int hi = PlayerPrefs.GetInt(key);

		// The n0 format adds group separators and drops decimals, so a stored 1500000 displays as
		// "1,500,000" under a comma-grouping culture.
		return string.Format("{0:n0}", hi);
	}

	/// <summary>
	/// The PlayerPrefs flag is written first, so later CheckAchievementState calls skip this key
	/// whatever the Play call does afterwards.
	/// </summary>
	void ReportAchievement(string thisAch) {
		PlayerPrefs.SetInt(thisAch, 1);
		PlayGameServices.unlockAchievement(ConvertToPlayAchievement(thisAch), true);
		lastAchievements.Add(thisAch);
		// my internal to track progress
		FireForget fireReport = (FireForget)gameObject.AddComponent("FireForget");
		// Each unlock also adds a new FireForget component whose URL carries the client id and the
		// local achievement key.
		fireReport.fireUrl = "http://scores.example/ach/?clientid=" + gMgr.clientId + "&achid=" + thisAch;
		// The log looks up a scene GameObject named exactly after the achievement key and reads
		// its AchData, so every reported key needs a matching object carrying an AchData
		// component.
		UnityEngine.Debug.Log("ACHIEVEMENT: " + thisAch + " (" + GameObject.Find(thisAch).GetComponent<AchData>().fullName + ")");
	}

	/// <summary>
	/// Maps a local achievement key to its Play identifier constant. Any key not listed returns an
	/// empty string, so a new achievement must be added both here and in CheckAchievementState.
	/// </summary>
	string ConvertToPlayAchievement(string thisAch) {

		// jungle
		if (thisAch == "grp.ach.jungle.5kills") {
			return "PLAY_ACH_ID_JUNGLE_5KILLS";
		} else if (thisAch == "grp.ach.jungle.250kscore") {
			return "PLAY_ACH_ID_JUNGLE_250KSCORE";
		} else if (thisAch == "grp.ach.jungle.1_5mscore") {
			return "PLAY_ACH_ID_JUNGLE_1_5MSCORE";
		} else if (thisAch == "grp.ach.jungle.5skins") {
			return "PLAY_ACH_ID_JUNGLE_5SKINS";
		} else if (thisAch == "grp.ach.jungle.10xmult") {
			return "PLAY_ACH_ID_JUNGLE_10XMULT";
		}
			// snowstorm
		else if (thisAch == "grp.ach.snowstorm.5kills") {
			return "PLAY_ACH_ID_SNOWSTORM_5KILLS";
		} else if (thisAch == "grp.ach.snowstorm.250kscore") {
			return "PLAY_ACH_ID_SNOWSTORM_250KSCORE";
		} else if (thisAch == "grp.ach.snowstorm.1_5mscore") {
			return "PLAY_ACH_ID_SNOWSTORM_1_5MSCORE";
		} else if (thisAch == "grp.ach.snowstorm.5skins" ) {
			return "PLAY_ACH_ID_SNOWSTORM_5SKINS";
		} else if (thisAch == "grp.ach.snowstorm.10xmult") {
			return "PLAY_ACH_ID_SNOWSTORM_10XMULT";
		}
			// volcano
		else if (thisAch == "grp.ach.volcano.5kills") {
			return "PLAY_ACH_ID_VOLCANO_5KILLS";
		} else if (thisAch == "grp.ach.volcano.250kscore") {
			return "PLAY_ACH_ID_VOLCANO_250KSCORE";
		} else if (thisAch == "grp.ach.volcano.1_5mscore") {
			return "PLAY_ACH_ID_VOLCANO_1_5MSCORE";
		} else if (thisAch == "grp.ach.volcano.5skins") {
			return "PLAY_ACH_ID_VOLCANO_5SKINS";
		} else if (thisAch == "grp.ach.volcano.10xmult") {
			return "PLAY_ACH_ID_VOLCANO_10XMULT";
		}
			// jungleii
		else if (thisAch == "grp.ach.jungleii.20kills") {
			return "PLAY_ACH_ID_JUNGLEII_20KILLS";
		} else if (thisAch == "grp.ach.jungleii.2_5mscore") {
			return "PLAY_ACH_ID_JUNGLEII_2_5MSCORE";
		} else if (thisAch == "grp.ach.jungleii.10mscore") {
			return "PLAY_ACH_ID_JUNGLEII_10MSCORE";
		} else if (thisAch == "grp.ach.jungleii.10skins") {
			return "PLAY_ACH_ID_JUNGLEII_10SKINS";
		} else if (thisAch == "grp.ach.jungleii.20xmult") {
			return "PLAY_ACH_ID_JUNGLEII_20XMULT";
		}
			// snowstormii
		else if (thisAch == "grp.ach.snowstormii.20kills") {
			return "PLAY_ACH_ID_SNOWSTORMII_20KILLS";
		} else if (thisAch == "grp.ach.snowstormii.2_5mscore") {
			return "PLAY_ACH_ID_SNOWSTORMII_2_5MSCORE";
		} else if (thisAch == "grp.ach.snowstormii.10mscore") {
			return "PLAY_ACH_ID_SNOWSTORMII_10MSCORE";
		} else if (thisAch == "grp.ach.snowstormii.10skins" ) {
			return "PLAY_ACH_ID_SNOWSTORMII_10SKINS";
		} else if (thisAch == "grp.ach.snowstormii.20xmult") {
			return "PLAY_ACH_ID_SNOWSTORMII_20XMULT";
		}
			// volcanoii
		else if (thisAch == "grp.ach.volcanoii.20kills") {
			return "PLAY_ACH_ID_VOLCANOII_20KILLS";
		} else if (thisAch == "grp.ach.volcanoii.2_5mscore") {
			return "PLAY_ACH_ID_VOLCANOII_2_5MSCORE";
		} else if (thisAch == "grp.ach.volcanoii.10mscore") {
			return "PLAY_ACH_ID_VOLCANOII_10MSCORE";
		} else if (thisAch == "grp.ach.volcanoii.10skins") {
			return "PLAY_ACH_ID_VOLCANOII_10SKINS";
		} else if (thisAch == "grp.ach.volcanoii.20xmult") {
			return "PLAY_ACH_ID_VOLCANOII_20XMULT";
		}

		// single match
		else if (thisAch == "grp.ach.smatch.15kills") {
			return "PLAY_ACH_ID_SMATCH_15KILLS";
		} else if (thisAch == "grp.ach.smatch.5doublekills") {
			return "PLAY_ACH_ID_SMATCH_5DOUBLEKILLS";
		} else if (thisAch == "grp.ach.smatch.1_5mscore") {
			return "PLAY_ACH_ID_SMATCH_1_5MSCORE";
		} else if (thisAch == "grp.ach.smatch.50kills") {
			return "PLAY_ACH_ID_SMATCH_50KILLS";
		} else if (thisAch == "grp.ach.smatch.20xmult") {
			return "PLAY_ACH_ID_SMATCH_20XMULT";
		}
			// ctf
		else if (thisAch == "grp.ach.ctf.5flags") {
			return "PLAY_ACH_ID_CTF_5FLAGS";
		} else if (thisAch == "grp.ach.ctf.500kscore") {
			return "PLAY_ACH_ID_CTF_500KSCORE";
		} else if (thisAch == "grp.ach.ctf.15flags") {
			return "PLAY_ACH_ID_CTF_15FLAGS";
		} else if (thisAch == "grp.ach.ctf.20xmult") {
			return "PLAY_ACH_ID_CTF_20XMULT";
		} else if (thisAch == "grp.ach.ctf.2_5mscore") {
			return "PLAY_ACH_ID_CTF_2_5MSCORE";
		}
			// race
		else if (thisAch == "grp.ach.drace.20legs") {
			return "PLAY_ACH_ID_DRACE_20LEGS";
		} else if (thisAch == "grp.ach.drace.5mscore") {
			return "PLAY_ACH_ID_DRACE_5MSCORE";
		} else if (thisAch == "grp.ach.drace.10leg10kill") {
			return "PLAY_ACH_ID_DRACE_10LEG10KILL";
		} else if (thisAch == "grp.ach.drace.20leg20kill") {
			return "PLAY_ACH_ID_DRACE_20LEG20KILL";
		} else if (thisAch == "grp.ach.drace.volcanoii.40legs") {
			// The only map-specific race achievement keeps the map name inside its key, so the
			// lookup uses the full dotted string.
			return "PLAY_ACH_ID_DRACE_VOLCANOII_40LEGS";
		}

		return string.Empty;
	}


	/// <summary>
	/// Maps leaderboard keys of the form "grp.&lt;type&gt;.&lt;map&gt;" to Play identifiers. It
	/// covers six types (ctf, drace, flagscaptured, longestrace, savageskilled, smatch) across the
	/// six maps plus "allmaps". Unknown keys return an empty string.
	/// </summary>
	public string ConvertToPlayLeaderboard(string leaderboardId) {

		if (leaderboardId == "grp.ctf.allmaps") {
			return "PLAY_LB_ID_CTF_ALLMAPS";
		} else if (leaderboardId == "grp.drace.allmaps") {
			return "PLAY_LB_ID_DRACE_ALLMAPS";
		} else if (leaderboardId == "grp.flagscaptured.allmaps") {
			return "PLAY_LB_ID_FLAGSCAPTURED_ALLMAPS";
		} else if (leaderboardId == "grp.longestrace.allmaps") {
			return "PLAY_LB_ID_LONGESTRACE_ALLMAPS";
		} else if (leaderboardId == "grp.savageskilled.allmaps") {
			return "PLAY_LB_ID_SAVAGESKILLED_ALLMAPS";
		} else if (leaderboardId == "grp.smatch.allmaps") {
			return "PLAY_LB_ID_SMATCH_ALLMAPS";
		} else if (leaderboardId == "grp.ctf.jungle") {
			return "PLAY_LB_ID_CTF_JUNGLE";
		} else if (leaderboardId == "grp.drace.jungle") {
			return "PLAY_LB_ID_DRACE_JUNGLE";
		} else if (leaderboardId == "grp.flagscaptured.jungle") {
			return "PLAY_LB_ID_FLAGSCAPTURED_JUNGLE";
		} else if (leaderboardId == "grp.longestrace.jungle") {
			return "PLAY_LB_ID_LONGESTRACE_JUNGLE";
		} else if (leaderboardId == "grp.savageskilled.jungle") {
			return "PLAY_LB_ID_SAVAGESKILLED_JUNGLE";
		} else if (leaderboardId == "grp.smatch.jungle") {
			return "PLAY_LB_ID_SMATCH_JUNGLE";
		} else if (leaderboardId == "grp.ctf.jungleii") {
			return "PLAY_LB_ID_CTF_JUNGLEII";
		} else if (leaderboardId == "grp.drace.jungleii") {
			return "PLAY_LB_ID_DRACE_JUNGLEII";
		} else if (leaderboardId == "grp.flagscaptured.jungleii") {
			return "PLAY_LB_ID_FLAGSCAPTURED_JUNGLEII";
		} else if (leaderboardId == "grp.longestrace.jungleii") {
			return "PLAY_LB_ID_LONGESTRACE_JUNGLEII";
		} else if (leaderboardId == "grp.savageskilled.jungleii") {
			return "PLAY_LB_ID_SAVAGESKILLED_JUNGLEII";
		} else if (leaderboardId == "grp.smatch.jungleii") {
			return "PLAY_LB_ID_SMATCH_JUNGLEII";
		} else if (leaderboardId == "grp.ctf.snowstorm") {
			return "PLAY_LB_ID_CTF_SNOWSTORM";
		} else if (leaderboardId == "grp.drace.snowstorm") {
			return "PLAY_LB_ID_DRACE_SNOWSTORM";
		} else if (leaderboardId == "grp.flagscaptured.snowstorm") {
			return "PLAY_LB_ID_FLAGSCAPTURED_SNOWSTORM";
		} else if (leaderboardId == "grp.longestrace.snowstorm") {
			return "PLAY_LB_ID_LONGESTRACE_SNOWSTORM";
		} else if (leaderboardId == "grp.savageskilled.snowstorm") {
			return "PLAY_LB_ID_SAVAGESKILLED_SNOWSTORM";
		} else if (leaderboardId == "grp.smatch.snowstorm") {
			return "PLAY_LB_ID_SMATCH_SNOWSTORM";
		} else if (leaderboardId == "grp.ctf.snowstormii") {
			return "PLAY_LB_ID_CTF_SNOWSTORMII";
		} else if (leaderboardId == "grp.drace.snowstormii") {
			return "PLAY_LB_ID_DRACE_SNOWSTORMII";
		} else if (leaderboardId == "grp.flagscaptured.snowstormii") {
			return "PLAY_LB_ID_FLAGSCAPTURED_SNOWSTORMII";
		} else if (leaderboardId == "grp.longestrace.snowstormii") {
			return "PLAY_LB_ID_LONGESTRACE_SNOWSTORMII";
		} else if (leaderboardId == "grp.savageskilled.snowstormii") {
			return "PLAY_LB_ID_SAVAGESKILLED_SNOWSTORMII";
		} else if (leaderboardId == "grp.smatch.snowstormii") {
			return "PLAY_LB_ID_SMATCH_SNOWSTORMII";
		} else if (leaderboardId == "grp.ctf.volcano") {
			return "PLAY_LB_ID_CTF_VOLCANO";
		} else if (leaderboardId == "grp.drace.volcano") {
			return "PLAY_LB_ID_DRACE_VOLCANO";
		} else if (leaderboardId == "grp.flagscaptured.volcano") {
			return "PLAY_LB_ID_FLAGSCAPTURED_VOLCANO";
		} else if (leaderboardId == "grp.longestrace.volcano") {
			return "PLAY_LB_ID_LONGESTRACE_VOLCANO";
		} else if (leaderboardId == "grp.savageskilled.volcano") {
			return "PLAY_LB_ID_SAVAGESKILLED_VOLCANO";
		} else if (leaderboardId == "grp.smatch.volcano") {
			return "PLAY_LB_ID_SMATCH_VOLCANO";
		} else if (leaderboardId == "grp.ctf.volcanoii") {
			return "PLAY_LB_ID_CTF_VOLCANOII";
		} else if (leaderboardId == "grp.drace.volcanoii") {
			return "PLAY_LB_ID_DRACE_VOLCANOII";
		} else if (leaderboardId == "grp.flagscaptured.volcanoii") {
			return "PLAY_LB_ID_FLAGSCAPTURED_VOLCANOII";
		} else if (leaderboardId == "grp.longestrace.volcanoii") {
			return "PLAY_LB_ID_LONGESTRACE_VOLCANOII";
		} else if (leaderboardId == "grp.savageskilled.volcanoii") {
			return "PLAY_LB_ID_SAVAGESKILLED_VOLCANOII";
		} else if (leaderboardId == "grp.smatch.volcanoii") {
			return "PLAY_LB_ID_SMATCH_VOLCANOII";
		}
		return string.Empty;
	}

	/***
	 * callers are responsible for detecting max values, this method just stores the value and adds
	 * 
	 * the game type comes from the game manager (single-match, ctf or drace)
	 * leaderboard key is our map identifier (for achievements and leaderboards)
	 * 
	 * metric type is the specific piece of data
	 * metric value is the value
	 * update total just tells us if we need to update a cumulative value
	 * 
	 */
	public void CheckAndUpdatePlayerMetric(string metricType, float metricValue, bool updateTotal) {

		// Keys are "metric.<gameType>.<mapKey>.<metricType>" for the best value, with ".total."
		// placed before metricType for the sum. gMgr.map must be set here, unlike in HighScoreFor.
		string gt = gMgr.CurrentGameType();
		float metric = PlayerPrefs.GetFloat("metric." + gt + "." + gMgr.map.leaderboardKey + "." + metricType);
		// A missing key reads as 0, so zero or negative values never create a best entry. For
		// example, a stored 3.5 and a new 4.0 store 4.0, while a new 2.0 leaves the stored value
		// unchanged.
		if (metricValue > metric) {
			PlayerPrefs.SetFloat("metric." + gt + "." + gMgr.map.leaderboardKey + "." + metricType, metricValue);
			UnityEngine.Debug.Log("METRIC: Update high value for " + metricType + ", old: " + metric + " / new: " + metricValue);
		}

		if (updateTotal) {
			// The total grows by every reported value, not only by new bests: a stored 10 plus a
			// reported 4 saves 14.
			float total = PlayerPrefs.GetFloat("metric." + gt + "." + gMgr.map.leaderboardKey + ".total." + metricType) + metricValue;
			PlayerPrefs.SetFloat("metric." + gt + "." + gMgr.map.leaderboardKey + ".total." + metricType, total);
			UnityEngine.Debug.Log("METRIC: Set sum for " + metricType + ": " + total);
		}
	}

	/// <summary>
	/// Integer twin of the float overload. The two store through different PlayerPrefs types, so
	/// any one metric should always be reported through the same overload.
	/// </summary>
	public void CheckAndUpdatePlayerMetric(string metricType, int metricValue, bool updateTotal) {
		
		string gt = gMgr.CurrentGameType();
		int metric = PlayerPrefs.GetInt("metric." + gt + "." + gMgr.map.leaderboardKey + "." + metricType);
		if (metricValue > metric) {
			PlayerPrefs.SetInt("metric." + gt + "." + gMgr.map.leaderboardKey + "." + metricType, metricValue);
			UnityEngine.Debug.Log("METRIC: Update high value for " + metricType + ", old: " + metric + " / new: " + metricValue);
		}
		
		if (updateTotal) {
			// An int total can overflow if very large values are summed repeatedly, because the
			// addition is unchecked.
			int total = PlayerPrefs.GetInt("metric." + gt + "." + gMgr.map.leaderboardKey + ".total." + metricType) + metricValue;
			PlayerPrefs.SetInt("metric." + gt + "." + gMgr.map.leaderboardKey + ".total." + metricType, total);
			UnityEngine.Debug.Log("METRIC: Set sum for " + metricType + ": " + total);
		}
	}

}
