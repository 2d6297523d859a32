using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started as host/ starts it, on a fresh scene with no saved preferences, driven by the
/// host's typed commands; what the scripts and stand-ins print is kept in Log.
/// </summary>
public class Game {
	public readonly GameMgr gMgr;
	readonly StringWriter output = new StringWriter();

	public Game () : this(true) { }

	// a device's second run keeps its PlayerPrefs
	public Game (bool fresh) {
		if (fresh) {
			PlayerPrefs.DeleteAll();
		}
		UnityEngine.Random.seed = 7;
		AdMobAndroidManager.interstitialReceivedAdEvent = null;
		AdMobAndroid.displayInterstital();
		PlayGameServices.signedIn = false;
		Console.SetOut(output);
		gMgr = Program.Start();
	}

	public Game Do (params string[] commands) {
		foreach (string c in commands) {
			Program.Command(gMgr, c);
		}
		return this;
	}

	public string Log { get { return output.ToString(); } }

	// from the title card or the game-over card
	public Game Play () {
		return Do(GameObject.Find("Button-Play") != null ? "click Button-Play" : "click Button-Again", "wait 2");
	}

	public List<Transform> Npcs {
		get {
			List<Transform> npcs = new List<Transform>();
			foreach (Transform npc in gMgr.npcContainer) {
				npcs.Add(npc);
			}
			return npcs;
		}
	}

	public Game Tap (Vector3 world) {
		return Do("down " + At(world), "up " + At(world));
	}

	// a hold long enough to aim, then the release
	public Game Throw (Vector3 world) {
		return Do("down " + At(world), "wait 0.3", "up " + At(world));
	}

	// NPCs that stand still and never throw, for jobs that are not theirs
	public Game Calm () {
		foreach (Transform npc in Npcs) {
			npc.GetComponent<NavMeshAgent>().enabled = false;
			npc.GetComponent<Ai1>().enabled = false;
			npc.GetComponent<Ai1>().CancelInvoke();
		}
		return this;
	}

	// the text of the active label of that name, or null when none is shown
	public string Label (string name) {
		GameObject g = GameObject.Find(name);
		return g == null ? null : g.GetComponent<UILabel>().text;
	}

	// the screen point of a world position, as "x y" for the typed commands
	public string At (Vector3 world) {
		Vector3 p = gMgr.gameCamera.WorldToScreenPoint(world);
		return p.x.ToString("F0") + " " + p.y.ToString("F0");
	}
}
