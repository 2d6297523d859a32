using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in: builds the scene, then passes on typed input, one
/// command a line (see README.md). PlayerPrefs are kept in a file in the working folder.
/// </summary>
public static class Program {

	public const float FRAME = 1f / 30f;
	const string PREFS_FILE = "playerprefs.txt";

	public static void Main (string[] args) {
		if (args.Length > 0) {
			UnityEngine.Random.seed = int.Parse(args[0]);
		}
		PlayerPrefs.Load(PREFS_FILE);
		GameMgr gMgr = Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Command(gMgr, line);
			PlayerPrefs.Save(PREFS_FILE);
		}
	}

	/// <summary>
	/// Builds the scene and runs the frames that starting takes: the scripts' Start, then the
	/// Start of what they add (the client's report).
	/// </summary>
	public static GameMgr Start () {
		GameMgr gMgr = Scene.Build();
		Engine.Frame(FRAME);
		Engine.Frame(FRAME);
		return gMgr;
	}

	static float Num (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Passes on one typed command as the engine would pass the player's input.
	/// </summary>
	public static void Command (GameMgr gMgr, string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		if (w[0] == "wait") {
			Engine.Run(Num(w[1]), FRAME);
			return;
		}
		if (w[0] == "show") {
			Show(gMgr);
			return;
		}
		if (w[0] == "click") {
			// the UI library's click on the active object of that name
			GameObject button = GameObject.Find(w[1]);
			if (button == null) {
				Console.WriteLine("no active " + w[1]);
				return;
			}
			button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		} else if (w[0] == "key") {
			Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
		} else if (w[0] == "touch") {
			Vector2[] points = new Vector2[(w.Length - 1) / 2];
			for (int i = 0; i < points.Length; i++) {
				points[i] = new Vector2(Num(w[1 + 2 * i]), Num(w[2 + 2 * i]));
			}
			Input.SetTouches(points);
		} else if (w[0] == "down" || w[0] == "move" || w[0] == "up") {
			Input.mousePosition = new Vector3(Num(w[1]), Num(w[2]), 0f);
			if (w[0] == "down") {
				Input.Press(0);
			} else if (w[0] == "up") {
				Input.Release(0);
			}
		} else {
			Console.WriteLine("unknown command: " + line);
			return;
		}
		Engine.Frame(FRAME);
	}

	/// <summary>
	/// What the screen shows: the active labels, the buttons with no text of their own, the tips
	/// and instructions, and where the player, NPCs, barrels, skins, the race checkpoint and the
	/// flag stand on the screen.
	/// </summary>
	static void Show (GameMgr gMgr) {
		foreach (UILabel label in Engine.All<UILabel>()) {
			if (label.text != string.Empty && label.alpha > 0f) {
				// an achievement slot's label reads as its panel
				string who = label.name == "Label" ? label.transform.parent.parent.name : label.name;
				Console.WriteLine(who + ": " + label.text.Trim().Replace("\n", " / "));
			}
		}
		List<string> shown = new List<string>();
		foreach (UiButtons button in Engine.All<UiButtons>()) {
			if (button.GetComponent<UILabel>().text == string.Empty) {
				shown.Add(button.name);
			}
		}
		foreach (Transform tip in new[] { gMgr.tipTouchToCancel, gMgr.tipSkinning, gMgr.uiInGameInstructions }) {
			if (tip.gameObject.activeInHierarchy) {
				shown.Add(tip.name);
			}
		}
		if (shown.Count > 0) {
			Console.WriteLine("shown: " + string.Join(", ", shown));
		}
		if (gMgr.gameState != (int)GameMgr.G_STATE.InGame && gMgr.gameState != (int)GameMgr.G_STATE.Paused) {
			return;
		}
		Point(gMgr, "player", gMgr.pc);
		foreach (Transform npc in gMgr.npcContainer) {
			Point(gMgr, "npc " + npc.name, npc);
		}
		foreach (Transform feature in gMgr.features) {
			FeatureBarrel barrel = feature.GetComponent<FeatureBarrel>();
			// a barrel until it has blown up
			if (barrel == null) {
				Point(gMgr, "skin", feature);
			} else if (barrel.barrelRender.gameObject.activeSelf) {
				Point(gMgr, "barrel", feature);
			}
		}
		// the checkpoint while its cube shows: it blinks before the legs reset
		if (gMgr.gmodeDeathRaceRoot.GetComponent<DeathRaceMgr>().renderCube.gameObject.activeInHierarchy) {
			Point(gMgr, "checkpoint", gMgr.gmodeDeathRaceRoot);
		}
		if (gMgr.gmodeCtfRoot.gameObject.activeSelf) {
			Point(gMgr, "flag", gMgr.gmodeCtfRoot);
		}
	}

	static void Point (GameMgr gMgr, string what, Transform t) {
		Vector3 p = gMgr.gameCamera.WorldToScreenPoint(t.position);
		Console.WriteLine(what + ": " + (int)p.x + " " + (int)p.y);
	}
}
