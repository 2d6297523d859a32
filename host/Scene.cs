/*
 * Wire builds every object and stores each reference in the fields of GameMgr, MenuMgr and the
 * other components the scripts read. Build runs Wire inside Engine.Load, so nothing wakes until
 * all that wiring is in place. Every helper goes through Make, which names an object, hangs it
 * under a parent or leaves it at the root, and sets whether it starts active; the other helpers
 * attach one component on top. Maps and achievement entries come from loops over the key arrays,
 * so their order and names follow those arrays.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds in code the objects the scripts look up or are handed, as a scene file would in the
/// engine, wired as the scripts read them, with blank placeholders for art and sound.
/// Templates are inactive objects that the scripts Instantiate.
/// </summary>
public static class Scene {

	/// <summary>
	/// Parallel to mapNames: index i gives a map's key and its shown name, so 3 gives "jungleii"
	/// and "Jungle II". The key names the map object and its leaderboard, its prefix picks the snow
	/// physics key and the volcano cone in Map, and index 0 becomes the default map.
	/// </summary>
	static readonly string[] mapKeys = { "jungle", "snowstorm", "volcano", "jungleii", "snowstormii", "volcanoii" };
	static readonly string[] mapNames = { "Jungle", "Snow Storm", "Volcano", "Jungle II", "Snow Storm II", "Volcano II" };

	// the achievements ScoreMgr.CheckAchievementState reports, per root
	static readonly string[][] achievements = {
		new[] { "jungle", "snowstorm", "volcano", "5kills", "250kscore", "1_5mscore", "5skins", "10xmult" },
		new[] { "jungleii", "snowstormii", "volcanoii", "20kills", "2_5mscore", "10mscore", "10skins", "20xmult" },
		new[] { "smatch", "15kills", "5doublekills", "1_5mscore", "50kills", "20xmult" },
		new[] { "ctf", "5flags", "500kscore", "15flags", "20xmult", "2_5mscore" },
		new[] { "drace", "20legs", "5mscore", "10leg10kill", "20leg20kill", "volcanoii.40legs" },
	};

	/// <summary>
	/// A null parent leaves a root object, and only roots are signalled by Engine.Load once the
	/// build ends.
	/// </summary>
	static GameObject Make (string name, Transform parent, bool active) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}

	static T Add<T> (string name, Transform parent, bool active) where T : Component, new() {
		return Make(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Only the size is set, so the box is centred on its object; a caller that needs an offset
	/// sets center on the result, as the floor does.
	/// </summary>
	static BoxCollider Box (GameObject g, float x, float y, float z) {
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		return box;
	}

	static UILabel Label (string name, Transform parent, bool active) {
		return Add<UILabel>(name, parent, active);
	}

	static UILabel Button (string name, Transform parent) {
		UILabel label = Label(name, parent, true);
		label.gameObject.AddComponent<UiButtons>();
		return label;
	}

	/// <summary>
	/// An inactive root: Engine.All skips objects that are not active in the hierarchy, so a
	/// template gets no frame calls and serves only as a source for Instantiate.
	/// </summary>
	static Transform Template (string name) {
		return Make(name, null, false).transform;
	}

	static Transform Effect (string name) {
		Transform t = Template(name);
		t.gameObject.AddComponent<ParticleSystem>();
		t.gameObject.AddComponent<KillGOTimer>();
		return t;
	}

	/// <summary>
	/// Each call makes a fresh one-element array, so no clip list is empty and no two fields share
	/// one.
	/// </summary>
	static AudioClip[] Clips () {
		return new[] { new AudioClip() };
	}

	static Transform Sound (string name) {
		return Add<AudioSource>(name, null, true).transform;
	}

	// A thrower: the player or an NPC, with its spear as a child.
	static GameObject Thrower (string name, float speed) {
		// Player and NPC templates share this shape and both carry the Player tag; Wire gives the
		// player speed 10 and NPCs 5. The thrower's box is 3 by 6 by 3, and its spear is an active
		// child whose ownedBy points back at the thrower.
		GameObject g = Make(name, null, false);
		g.tag = "Player";
		g.AddComponent<NavMeshAgent>().speed = speed;
		g.AddComponent<AudioSource>();
		Box(g, 3f, 6f, 3f);
		SpearMgr spear = Add<SpearMgr>("spear", g.transform, true);
		spear.transform.localPosition = new Vector3(0.3126377f, 0.7581162f, 0f);
		spear.ownedBy = g.transform;
		spear.myFx = Add<ParticleSystem>("spear-fx", spear.transform, true).transform;
		// Kinematic and without gravity, the spear's body is not moved by physics while it rides
		// on the thrower; its own 2 by 2 by 2 box is separate from the thrower's.
		Rigidbody body = spear.gameObject.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		// a throw ends near the point aimed at
		body.mass = 0.3f;
		body.drag = 3.6f;
		BoxCollider tip = spear.gameObject.AddComponent<BoxCollider>();
		tip.size = new Vector3(2f, 2f, 2f);
		spear.gameObject.AddComponent<AudioSource>();
		return g;
	}

	/// <summary>
	/// Makes map i as an inactive child of maps, named by its key. Both snow maps get physKey
	/// "snowstorm" and the rest an empty one, and only "volcano" keys get a cone: for i 4
	/// ("snowstormii") the physKey is "snowstorm" and no cone is made, and for i 5 ("volcanoii") a
	/// cone is made with its lava spawn point 10 above it.
	/// </summary>
	static MapData Map (int i, Transform parent, Transform tree, Transform rock, Transform lava) {
		MapData map = Add<MapData>(mapKeys[i], parent, false);
		map.mapName = mapNames[i];
		map.leaderboardKey = mapKeys[i];
		map.physKey = mapKeys[i].StartsWith("snowstorm") ? "snowstorm" : string.Empty;
		map.sceneryCount = 15;
		map.treeFab = tree;
		map.rockFab = rock;
		if (mapKeys[i].StartsWith("volcano")) {
			Volcano volcano = Add<Volcano>("volcano-cone", map.transform, true);
			volcano.fabLava = lava;
			volcano.lavaSpawnPoint = Make("lava-spawn", volcano.transform, true).transform;
			volcano.lavaSpawnPoint.localPosition = new Vector3(0f, 10f, 0f);
			volcano.pfxOnErupt = Add<ParticleSystem>("erupt-fx", volcano.transform, true);
		}
		return map;
	}

	/// <summary>
	/// Builds five children named prefix plus 1 to 5, each holding one label named Label; "_ach"
	/// gives _ach1 to _ach5. An achieved panel and its unachieved twin use the same prefix, so
	/// their children's names repeat.
	/// </summary>
	static Transform Achievements (string name, Transform parent, string prefix) {
		Transform panel = Make(name, parent, true).transform;
		for (int i = 1; i <= 5; i++) {
			Label("Label", Make(prefix + i, panel, true).transform, true);
		}
		return panel;
	}

	/// <summary>
	/// Builds the scene and lets the engine stand-in wake it; returns the game's manager.
	/// </summary>
	public static GameMgr Build () {
		// Engine.Load calls the lambda before it returns, so gMgr holds Wire's result when it is
		// returned, and the objects wake only after every field is set.
		GameMgr gMgr = null;
		Engine.Load(() => gMgr = Wire());
		return gMgr;
	}

	static GameMgr Wire () {
		GameObject state = Make("state", null, true);
		GameMgr gMgr = state.AddComponent<GameMgr>();
		MenuMgr mMgr = state.AddComponent<MenuMgr>();
		state.AddComponent<ScoreMgr>();
		state.AddComponent<AudioSource>();
		gMgr.platformMode = "android";

		// the ground, its edges and the ceiling the lava passes through
		Box(Make("floor", null, true), 400f, 2f, 400f).center = new Vector3(0f, -1f, 0f);
		// The floor above is 2 high with its centre lowered by 1, which puts its top at y 0. The
		// ceiling spans the same 400 by 400 and sits at y 200.
		Box(Make("blocking-ceiling", null, true), 400f, 1f, 400f).transform.position = new Vector3(0f, 200f, 0f);
		gMgr.leftBarrier = Box(Make("barrier-left", null, true), 1f, 20f, 200f).transform;
		gMgr.rightBarrier = Box(Make("barrier-right", null, true), 1f, 20f, 200f).transform;
		Make("thrown-spears", null, true);

		// the main camera over the play area, looking down
		Camera cam = Add<Camera>("camera", null, true);
		cam.gameObject.tag = "MainCamera";
		cam.fieldOfView = 33.5f;
		// The height puts half the field of view at 45 units of ground: tan(16.75°) is about
		// 0.301, so the camera sits near y 149.5. Pitched 90° about x, it looks straight down with
		// screen up along world +z. On the 1280 by 720 screen it covers z from -45 to 45 and x
		// from -80 to 80.
		cam.transform.position = new Vector3(0f, 45f / (float)Math.Tan(33.5f / 2f * Mathf.Deg2Rad), 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		gMgr.camera1 = cam.transform;
		gMgr.gameCamera = cam;

		// templates
		GameObject pc = Thrower("Player", 10f);
		// PcMgr's spear, aim line and destination cube are the template's own children, so each
		// copy Instantiate makes gets its own; the aim line and cube start hidden.
		PcMgr pcMgr = pc.AddComponent<PcMgr>();
		pcMgr.spear = pc.transform.Find("spear");
		pcMgr.aimLine = Add<LineRenderer>("aim-line", pc.transform, false).transform;
		pcMgr.destCube = Make("dest-cube", pc.transform, false).transform;
		pc.AddComponent<Renderer>();
		gMgr.pcFab = pc.transform;
		GameObject npc = Thrower("NPC", 5f);
		npc.AddComponent<Ai1>().spear = npc.transform.Find("spear");
		gMgr.npcFab = npc.transform;

		Transform barrel = Template("barrel");
		FeatureBarrel fb = barrel.gameObject.AddComponent<FeatureBarrel>();
		fb.pfxTrickle = Make("trickle-fx", barrel, true).transform;
		fb.pfx = Make("explode-fx", barrel, false).transform;
		fb.shadow = Make("shadow", barrel, true).transform;
		fb.barrelRender = Make("render", barrel, true).transform;
		// The barrel's enabled NavMeshObstacle and its 3 by 5 by 3 box are what
		// NavMeshAgent.Blocked tests, so walkers halt against a barrel. Its Rigidbody is
		// kinematic, so physics does not move it.
		barrel.gameObject.AddComponent<NavMeshObstacle>();
		barrel.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Box(barrel.gameObject, 3f, 5f, 3f);
		gMgr.featureFabs = new[] { barrel };

		// The lava template is stored on no GameMgr field and reaches only the volcano maps,
		// through Map; its Rigidbody is left non-kinematic, unlike the barrel's.
		Transform lavaFab = Template("lava");
		lava l = lavaFab.gameObject.AddComponent<lava>();
		l.pfx = Make("lava-fx", lavaFab, false).transform;
		l.renderObject = Make("render", lavaFab, true).transform;
		l.shadowObject = Make("shadow", lavaFab, true).transform;
		lavaFab.gameObject.AddComponent<Rigidbody>();
		Box(lavaFab.gameObject, 2f, 2f, 2f);

		Transform tree = Template("tree");
		Box(tree.gameObject, 3f, 12f, 3f);
		Transform rock = Template("rock");
		Box(rock.gameObject, 5f, 3f, 5f);
		gMgr.fabFeatureSkin = Template("skin");
		gMgr.fabFeatureSkin.gameObject.AddComponent<FeatureSkin>();
		gMgr.fabFloorSpots = Template("floor-spots");
		gMgr.fabPfxKillNpc = Effect("kill-npc-fx");
		gMgr.fabPfxKillPc = Effect("kill-pc-fx");

		// parents the game fills
		gMgr.npcContainer = Make("npcs", null, true).transform;
		gMgr.obstacles = Make("obstacles", null, true).transform;
		gMgr.features = Make("features", null, true).transform;
		gMgr.mapJunk = Make("map-junk", null, true).transform;

		// maps
		Transform maps = Make("maps", null, true).transform;
		// mapMap follows the mapKeys order, so index i names the same map in both; the default map
		// is index 0, Jungle.
		mMgr.mapMap = new Transform[mapKeys.Length];
		for (int i = 0; i < mapKeys.Length; i++) {
			mMgr.mapMap[i] = Map(i, maps, tree, rock, lavaFab).transform;
		}
		gMgr.defaultMap = mMgr.mapMap[0].GetComponent<MapData>();

		// game modes
		gMgr.gmodeCtfRoot = Add<CtfMgr>("flag", null, false).transform;
		DeathRaceMgr dr = Add<DeathRaceMgr>("checkpoint", null, false);
		dr.renderCube = Make("checkpoint-cube", dr.transform, true).transform;
		gMgr.gmodeDeathRaceRoot = dr.transform;

		// achievements, one root per map and mode
		foreach (string[] group in achievements) {
			// In each group the first Length - 5 entries are roots, and every one of those roots
			// gets the last five as achievements. The first group has 8 entries, so jungle,
			// snowstorm and volcano each get 5kills, 250kscore, 1_5mscore, 5skins and 10xmult; the
			// smatch, ctf and drace groups have 6 entries, so one root each. An entry is named
			// like grp.ach.drace.volcanoii.40legs, with fullName "drace volcanoii.40legs".
			int roots = group.Length - 5;
			for (int r = 0; r < roots; r++) {
				Transform root = Make("ach_" + group[r], null, true).transform;
				for (int k = roots; k < group.Length; k++) {
					Add<AchData>("grp.ach." + group[r] + "." + group[k], root, true).fullName = group[r] + " " + group[k];
				}
			}
		}

		// sound
		gMgr.npcMoveClips = Clips();
		gMgr.npcThrowClips = Clips();
		gMgr.npcDieClips = Clips();
		gMgr.pcMoveClips = Clips();
		gMgr.pcThrowClips = Clips();
		gMgr.pcDieClips = Clips();
		gMgr.music = Sound("music");
		gMgr.music.gameObject.AddComponent<AudioLowPassFilter>();
		gMgr.musicDistort = gMgr.music.gameObject.AddComponent<AudioHighPassFilter>();
		gMgr.sfxRootCtfCapture = Sound("sfx-ctf-capture");
		gMgr.sfxRootDRleg = Sound("sfx-race-leg");
		gMgr.sfxRootSkinned = Sound("sfx-skinned");
		gMgr.sfxRootDoubleKill = Sound("sfx-double-kill");
		gMgr.sfxRootTripleKill = Sound("sfx-triple-kill");
		gMgr.sfxRootExpl1 = Sound("sfx-explosion-1");
		gMgr.sfxRootExpl2 = Sound("sfx-explosion-2");
		gMgr.environmentSpearForce = new Vector3(0.05f, 0f, -0.05f);

		// the title card
		Transform ui = Make("ui", null, true).transform;
		gMgr.uiTitle = Make("title", ui, true).transform;
		gMgr.uiLabelTitleModeScore = Button("label-score-mode", gMgr.uiTitle);
		gMgr.uiLabelTitleAllMapsScore = Button("label-score-allmaps", gMgr.uiTitle);
		Button("Button-Play", gMgr.uiTitle);
		mMgr.labelMapNext = Button("Button-Next-Map", gMgr.uiTitle);
		mMgr.labelMapPrev = Button("Button-Prev-Map", gMgr.uiTitle);
		mMgr.labelModeNext = Button("Button-Next-Mode", gMgr.uiTitle);
		mMgr.labelModePrev = Button("Button-Prev-Mode", gMgr.uiTitle);
		foreach (UILabel arrow in new[] { mMgr.labelMapNext, mMgr.labelMapPrev, mMgr.labelModeNext, mMgr.labelModePrev }) {
			arrow.gameObject.AddComponent<UILabelTintTrigger>().tintTo = new Color(1f, 0.6f, 0f);
		}
		Transform gc = Button("Button-GCmenu", gMgr.uiTitle).transform;
		mMgr.labelGameCentreGame = Label("gc-game", gc, true);
		mMgr.labelGameCentreCentre = Label("gc-centre", gc, true);
		Button("Button-web", gMgr.uiTitle);
		Button("Button-review", gMgr.uiTitle);
		// their first text, which the scripts set only on a change
		mMgr.labelMapName = Label("map-name", gMgr.uiTitle, true);
		// Taken from the default map, so it reads "Jungle" at start; the mode name below is a
		// fixed literal.
		mMgr.labelMapName.text = gMgr.defaultMap.mapName;
		mMgr.labelModeName = Label("mode-name", gMgr.uiTitle, true);
		mMgr.labelModeName.text = "Spear Match";
		// Map panels use the "_ach" prefix and mode panels "_tach".
		mMgr.mmAchievementButtons = Achievements("map-achieved", gMgr.uiTitle, "_ach");
		mMgr.mmUnachievedButtons = Achievements("map-unachieved", gMgr.uiTitle, "_ach");
		mMgr.mtAchievementButtons = Achievements("mode-achieved", gMgr.uiTitle, "_tach");
		mMgr.mtUnachievedButtons = Achievements("mode-unachieved", gMgr.uiTitle, "_tach");

		// the game-over card
		Transform over = gMgr.uiGameOver = Make("gameover", ui, false).transform;
		gMgr.uiLabelGameOverScore = Label("over-score", over, true);
		gMgr.uiLabelGameOverHighScore = Label("over-high-score", over, true);
		gMgr.uiLabelGameOverHighScoreNew = Label("over-new-high-score", over, false);
		gMgr.uiLabelGameOverHighKills = Label("over-high-kills", over, true);
		gMgr.uiLabelGameOverContext = Label("over-context", over, true);
		gMgr.uiLabelGameOverContextCount = Label("over-context-count", over, true);
		gMgr.uiLabelGameOverAchievementList = Label("over-achievements", over, true);
		gMgr.uiLabelGameOverAllMaps = Label("over-all-maps", over, true);
		gMgr.uiLabelGameOverMapModeRank = Label("over-map-rank", over, true);
		gMgr.uiLabelGameOverAllMapsModeRank = Label("over-all-maps-rank", over, true);
		mMgr.labelGameOverMapLabel = Label("over-map", over, true);
		Button("Button-Again", over);
		Button("Button-Back", over);

		// the pause panel
		gMgr.uiPause = Make("pause", ui, false).transform;
		Button("Button-Resume", gMgr.uiPause);
		Button("Button-Quit", gMgr.uiPause);

		// in game
		gMgr.uiInGame1 = Make("ingame1", ui, true).transform;
		gMgr.uiLabelInGameKillCount = Label("kill-count", gMgr.uiInGame1, true);
		gMgr.uiLabelScoreDisplay = Label("score", gMgr.uiInGame1, true);
		gMgr.uiLabelMultInGamePerm = Label("multiplier", gMgr.uiInGame1, true);
		gMgr.uiLabelInGamePause = Label("pause-hint", gMgr.uiInGame1, true);
		gMgr.uiLabelHighScore = Label("high-score", gMgr.uiInGame1, true);
		gMgr.uiInGame2 = Make("ingame2", ui, true).transform;
		gMgr.uiLabelScoreIncrAmt = Label("award-amount", gMgr.uiInGame2, false);
		gMgr.uiLabelScoreIncrLabel = Label("award", gMgr.uiInGame2, false);
		Transform centre = Make("centre", gMgr.uiInGame2, true).transform;
		gMgr.uiPanelScoreNotfyCentre = centre.gameObject.AddComponent<UIPanelAlpha>();
		gMgr.uiLabelScoreIncrLabelCentre = Label("centre-award", centre, false);
		gMgr.uiLabelScoreAmtLabelCentre = Label("centre-amount", centre, false);
		gMgr.uiLabelMultCentre = Label("centre-multiplier", centre, false);
		gMgr.uiLabelMultLostCentre = Label("centre-multiplier-lost", centre, false);
		gMgr.uiLabelMultLostCentre.text = "MULTIPLIER LOST";
		gMgr.uiInGame3 = Make("ingame3", ui, true).transform;
		// Instructions, both tips and the two counters hang straight under ui; the skin count
		// starts active, the rest start hidden, and only their transforms are stored.
		gMgr.uiInGameInstructions = Make("instructions", ui, false).transform;
		gMgr.tipTouchToCancel = Make("tip-cancel", ui, false).transform;
		gMgr.tipSkinning = Make("tip-skinning", ui, false).transform;
		gMgr.skinCountLabel = Label("skin-count", ui, true).transform;
		gMgr.deathRaceCounter = Label("race-counter", ui, false).transform;
		return gMgr;
	}
}
