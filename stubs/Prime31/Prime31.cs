// Plain stand-ins for the ad service (AdMob) and the game services (Play Games) plug-ins: no
// network, each call prints what it was given.
using System;
using UnityEngine;

public static class AdMobAndroid {
	internal static bool ready;

	public static void init (string publisherId) { Debug.Log("AdMob init " + publisherId); }

	// the requested ad arrives one second of game time later, as on a device
	public static void requestInterstital (string unitId) {
		Debug.Log("AdMob request interstitial " + unitId);
		new GameObject("AdMobAndroidManager").AddComponent<AdMobAndroidManager>().Invoke("Arrive", 1f);
	}

	public static bool isInterstitalReady () { return ready; }

	public static void displayInterstital () {
		Debug.Log("AdMob shows an interstitial");
		ready = false;
	}
}

// the plug-in's manager, on an object of its own, raises the arrival of an ad
public class AdMobAndroidManager : MonoBehaviour {
	public static Action interstitialReceivedAdEvent;

	void Arrive () {
		AdMobAndroid.ready = true;
		if (interstitialReceivedAdEvent != null) {
			interstitialReceivedAdEvent();
		}
		Destroy(gameObject);
	}
}

public static class PlayGameServices {
	public static bool signedIn;

	public static void authenticate () {
		Debug.Log("PlayGameServices sign-in");
		signedIn = true;
	}
	public static bool isSignedIn () { return signedIn; }
	public static void showLeaderboards () { Debug.Log("PlayGameServices show leaderboards"); }
	public static void submitScore (string leaderboardId, long score) { Debug.Log("PlayGameServices submit " + leaderboardId + " " + score); }
	public static void unlockAchievement (string achievementId, bool showsCompletionNotification) { Debug.Log("PlayGameServices unlock " + achievementId); }
}
