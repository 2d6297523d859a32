/*
 * Runs one arena game from title to game over: it sizes the play area to the screen, builds map
 * scenery, spawns and respawns NPCs and pickup features, turns kills into score, multiplier and
 * labels, and detects the corner-touch pause. Awake fetches MenuMgr and ScoreMgr, Start sizes the
 * barriers and loads the default map, and StartGame resets stats and spawns the player. A player
 * death goes through StartGameOver to GameOver, which submits metrics and tears the game down
 * through DestroyGame. Each Update advances timers, the kill-count window, pause detection, the
 * rolling score display and the camera wobble. Delayed work is scheduled with Invoke, so
 * DestroyGame's CancelInvoke stops all of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class GameMgr : MonoBehaviour {
	
	/// <summary>
	/// Base score per kill; AttributeKills multiplies it by the number of kills counted together,
	/// so a double kill is 25190 before the multiplier.
	/// </summary>
	public const int SCORE_KILL = 12595;
	public const int SCORE_SKIN = 5250;
	/// <summary>
	/// Starting step for the rolling score display; AttributeScore resets the step to this on every
	/// award and UpdateLabelsOnTick shrinks it each tick.
	/// </summary>
	public const int SCORE_INCRMENT_AMT = 5000;
	/// <summary>
	/// Factor applied to the display step each tick, truncated to int and floored at 1, so the step
	/// runs about 5000, 4995, 4990 and slowly shrinks.
	/// </summary>
	public const float SCORE_INCREMENT_DIV = 0.999f;
	public const int SCORE_FLAG_DENIED = 4000;
	public const int SCORE_FLAG_CAPTURE = 15000;
	public const int SCORE_FLAG_CONTROL = 2000;
	public const int SCORE_DEATHRACE_LEG = 5000;

    public enum G_MODE
    {
        SpearMatch,
        CaptureTheFlag,
        DeathRace
    }

    public enum G_STATE
    {
        /// <summary>
        /// These values match the raw ints stored in gameState: -1 before the first game, 0
        /// playing, 1 after game over, 2 paused.
        /// </summary>
        Title = -1,
        InGame = 0,
        GameOver = 1,
        Paused = 2
    }
	
	// Kiosk
	public bool inKioskDemo;
	
	// menu
	public MenuMgr mMgr;
	public ScoreMgr sMgr;
	public string clientId;
	public string platformMode = string.Empty;
	
	// surface vars
	public Transform leftBarrier;
	public Transform rightBarrier;
	/// <summary>
	/// Horizontal play bounds, scaled in Start by screen aspect relative to 16:9; the vertical
	/// bounds below stay fixed.
	/// </summary>
	public float surfaceMinX = -80;
	public float surfaceMaxX = 80;
	private const float REF_surfaceMinX = -80;
	private const float REF_surfaceMaxX = 80;
	public const float SURFACE_MIN_Y = -45;
	public const float SURFACE_MAX_Y = 45;
	/// <summary>
	/// Each barrier sits this far inside its horizontal bound.
	/// </summary>
	private const float BARRIER_INSET = 0.5f;


    /// <summary>
    /// Minimum distance a spawn point must keep from each large obstacle and each scenery item,
    /// checked in GetCleanLocationInPlayArea.
    /// </summary>
    private const float MIN_OBSTACLE_PROX = 15f;
    private const float MIN_LARGE_OBSTACLE_PROX = 15f;
	public const float FEATURE_PICKUP_STD = 8f;
	

    /// <summary>
    /// For multi-kills, it's possible for the NPCs in the scene to
    /// still be hanging around in transit when a new one has appeared.
    /// e.g. they were killed over a short period enough but far enough apart
    /// that they have multiple arrows still flying.
    /// This counter is used to allow a temporary re-count, to allow for the
    /// kill to be registered correctly.
    /// </summary>
    private const float KILL_COUNTER_RESET = 1f;
    /// <summary>
    /// Seconds left before currentKillCountEnv is zeroed; each scoring environment kill sets it
    /// back to KILL_COUNTER_RESET, so kills less than a second apart keep adding up.
    /// </summary>
    private float resetKillCountCounter;
    public int killCount;
    /// <summary>
    /// Scoring environment kills in the current window; KillPlayer adds it to the player's spear
    /// kill count to choose the multi-kill label.
    /// </summary>
    public int currentKillCountEnv;
	
	// npc vars
	public Transform npcFab;
	public Transform npcContainer;
	public Transform pcFab;
	public Transform pc;
	public int npcCount;

    /// <summary>
    /// The overall game state.
    /// 0 = in game
    /// 1 = game over
    /// 2 = paused
    /// </summary>
    public int gameState = -1;

    /// <summary>
    /// A pause needs a second corner touched within 2.5 s of the last new corner, then fires once
    /// 0.5 s have passed since that corner, unless two corners arrive in the same frame; a touch
    /// counts for a corner within 60 pixels of it.
    /// </summary>
    private const float MAX_TIME_BETWEEN_PAUSE_TOUCHES = 2.5f;
    private const float MIN_TIME_BETWEEN_PAUSE_TOUCHES = 0.5f;
    private const float MAX_DISTANCE_FROM_CORNER_FOR_PAUSE = 60f;
    /// <summary>
    /// Per-corner flags keep each corner from counting twice; all of them are cleared together when
    /// a pause attempt succeeds or times out.
    /// </summary>
    private int pauseTouches;
    private float pauseLastTouchTime;
    private bool pauseTouchTopLeft;
    private bool pauseTouchTopRight;
    private bool pauseTouchBotLeft;
    private bool pauseTouchBotRight;

    /// <summary>
    /// Kill total at which an extra NPC respawn is queued; it doubles each time it is reached, so
    /// 4, 8, 16 and so on.
    /// </summary>
    private int doubleNpcAt = 4;
    public float timeToRespawnNpc = 5f;
    private const int START_NPC_COUNT = 2;
	
	private const int START_SCENERY_COUNT = 15;
	
	private const float CREATE_OFFSET_MIN = 0.2f;
	private const float CREATE_OFFSET_MAX = 2f;
	/// <summary>
	/// CreateNpc refuses to spawn once npcContainer holds this many children.
	/// </summary>
	private const int NPC_HARD_CAP = 5;
	private const int START_DOUBLE_NPC_AT = 4;
	private const float TIME_TO_RESPAWN_NPC = 5f;
	/// <summary>
	/// Set by StartGameOver so repeated player deaths schedule GameOver only once; StartGame clears
	/// it.
	/// </summary>
	private bool gameOverStarted = false;
    /// <summary>
    /// Counts down while not playing; GameOver sets it to half a second.
    /// </summary>
    public float interactTime;

    // ui
    public Transform uiTitle;
    public Transform uiGameOver;
    public Transform uiPause;
    public Transform uiInGame1;
    public Transform uiInGame2;
    public Transform uiInGame3;
	public Transform uiInGameInstructions;
	public bool showingInGameInstructions;
	
	// textual UI
	public UILabel uiLabelTitleModeScore;
	public UILabel uiLabelTitleAllMapsScore;
	public UILabel uiLabelGameOverScore;
	public UILabel uiLabelGameOverHighScore;
	public UILabel uiLabelGameOverHighScoreNew;
	public UILabel uiLabelGameOverHighKills;
	public UILabel uiLabelGameOverContext;
	public UILabel uiLabelGameOverContextCount;
	public UILabel uiLabelGameOverAchievementList;
	public UILabel uiLabelGameOverAllMaps;
    public UILabel uiLabelInGameKillCount;
    public UILabel uiLabelInGamePause;
    public UILabel uiLabelHighScore;
	public UILabel uiLabelScoreIncrAmt;
    public UILabel uiLabelScoreIncrLabel;
    public UILabel uiLabelScoreDisplay;
	public UILabel uiLabelScoreIncrLabelCentre;
	public UILabel uiLabelScoreAmtLabelCentre;
	public UIPanelAlpha uiPanelScoreNotfyCentre;
	public UILabel uiLabelMultCentre;
	public UILabel uiLabelMultLostCentre;
	public UILabel uiLabelMultInGamePerm;
	public UILabel uiLabelGameOverMapModeRank;
	public UILabel uiLabelGameOverAllMapsModeRank;
	public Transform tipTouchToCancel;
	public Transform tipSkinning;
	
	
	// audio
	public AudioClip[] npcMoveClips;
	public AudioClip[] npcThrowClips;
	public AudioClip[] npcDieClips;
	public AudioClip[] pcMoveClips;
	public AudioClip[] pcThrowClips;
	public AudioClip[] pcDieClips;	
	public Transform fabPfxKillNpc;
	public Transform fabPfxKillPc;
	// persistent obstacles (trees and rocks)
	public Transform obstacles;
    // regen-everytime items
    public Transform features;
	public Transform mapJunk;
    // camera for FOV adjustments
    public Transform camera1;
    public Camera camera1camera;
    public Transform[] featureFabs;
	
	public MapData defaultMap;
	public MapData map;
	
	public Camera gameCamera;
	/// <summary>
	/// True once the current map's scenery exists; ChangeMap sets it so the first StartGame reuses
	/// that scenery, and DestroyGame clears it so later games rebuild it.
	/// </summary>
	private bool madeScenery = false;
	public Transform music;
	
	public Transform fabFeatureSkin;
	public Transform skinCountLabel;
	public Transform fabFloorSpots;
	
	// scoring
	public int actualScore;
	/// <summary>
	/// Score shown on screen, which climbs toward actualScore in steps of incrementScoreAmt.
	/// </summary>
	private int displayedScore;
	/// <summary>
	/// Multiplies every award in AttributeScore; starts at 1, rises per SpearMatch kill and drops
	/// back to 1 in CancelMultiplier.
	/// </summary>
	private int scoreMultiplier = 1;
	private int incrementScoreAmt = 1;
	/// <summary>
	/// Seconds accumulated since the last score display tick.
	/// </summary>
	private float labelTick = 0f;
	
	// game mode
	public G_MODE gMode;

    // ctf Mode
	public Transform gmodeCtfRoot;
	public CtfMgr ctfMgr;
	
	// dr Mode
	public Transform gmodeDeathRaceRoot;
	public DeathRaceMgr drMgr;
	public Transform deathRaceCounter;
	
	// sounds and room effects
	public AudioHighPassFilter musicDistort;
	/// <summary>
	/// Positions GetCleanLocationInPlayArea checks first, keeping spawns MIN_LARGE_OBSTACLE_PROX
	/// away from each.
	/// </summary>
	public List<Transform> largeObstacles = new List<Transform>();
	
	public int featureCap = 1;
	
	public Transform sfxRootCtfCapture;
	public Transform sfxRootDRleg;
	public Transform sfxRootSkinned;
	public Transform sfxRootDoubleKill;
	public Transform sfxRootTripleKill;
	public Transform sfxRootExpl1;
	public Transform sfxRootExpl2;
	
	// analytics etc
	public float timeElapsed;
	public int barrelsExploded;
	public int skinsTaken;
	public int doubleKills;
	public int tripleKills;
	public int maxMultiplier;
	
	public Vector3 environmentSpearForce;
	
	/// <summary>
	/// Label prefix for kills caused by an explosion; KillPlayersNear sets it only while its own
	/// kills run and blanks it afterwards, so ordinary kills get the plain labels.
	/// </summary>
	private string currentKillDesc = string.Empty;
	
	private const float FEATURE_CREATE_TIME = 5f;


    // camera fov variables
    private float fovLerpProp = 0.9f;
    /// <summary>
    /// Current wobble bounds; StartThrewSpearEffects widens them to 1 either side of FOV_BASE and
    /// StopThrewSpearEffects narrows them back to 0.2.
    /// </summary>
    private float fovTargetMax = 33.7f;
    private float fovTargetMin = 33.3f;
    /// <summary>
    /// 1 while the field of view is widening, -1 while it is narrowing.
    /// </summary>
    private int fovDir = 1;
    private const float FOV_BASE = 33.5f;
    private const float FOV_ADJ_NORMAL = 0.2f;
    private const float FOV_ADJ_EXG = 1f;
	
	// Use this for initialization
	void Start () {

        /**
         * At runtime we're going to assume 16:9 as the aspect ratio, and scale
         * the play area x-axis based on the width relative to that aspect.
         */
		// Set the play space barriers based on aspect
        float base16By9 = 16 / 9f;
        // For example a 4:3 screen gives 1.333 / 1.778 = 0.75, so the horizontal bounds shrink
        // from -80..80 to -60..60; a wider screen scales them up the same way.
        float cRatio = (float)Screen.width / (float)Screen.height;
        // if the aspect isnt 16:9, we need to scale the surface x axis proportionately
        if (cRatio != base16By9)
        {
            // for now the x-axis is the only 
            // scaling is based on aspect
            float newRatio = (cRatio / base16By9);
            surfaceMaxX *= newRatio;
            surfaceMinX *= newRatio;
        }

		// With the 4:3 example the barriers land at -59.5 and 59.5.
		leftBarrier.position = new Vector3(surfaceMinX + BARRIER_INSET, 0, 0);
		rightBarrier.position = new Vector3(surfaceMaxX - BARRIER_INSET, 0, 0);
		
		// create something to start on the title screen
		mMgr.ShowTitleCard();
		mMgr.HideInGame();
		// ChangeMap also sets madeScenery, so the first StartGame keeps the scenery built here.
		ChangeMap(defaultMap);
		// A client id is generated once and kept in PlayerPrefs; only on that first run is a
		// FireForget component added, with the id, platformMode and URL-escaped device model, type
		// and OS in its fireUrl.
		if (PlayerPrefs.HasKey("clientid"))
		{
			clientId = PlayerPrefs.GetString("clientid");
		} 
		else 
		{
			clientId = Guid.NewGuid().ToString();
			PlayerPrefs.SetString("clientid", clientId);
			string devInfo = SystemInfo.deviceModel + ";" + SystemInfo.deviceType + ";" + SystemInfo.operatingSystem;
			FireForget f = (FireForget)gameObject.AddComponent("FireForget");
			f.fireUrl = "http://scores.brateno.example/client/?clientid=" + clientId + "&platformid=" + platformMode + "&plat=" + WWW.EscapeURL(devInfo);
		}
		skinCountLabel.gameObject.SetActive(false);
	}

    /// <summary>
    /// Camera FOV lerp
    /// makes the screen field of view do a tipy tappy dance
    /// This just gives a subtle impression of movement in fixed cameras
    /// </summary>
    private void TweenCameraFov()
    {
        // Each frame lerps toward a point beyond the current bound by (fovTargetMax - FOV_BASE),
        // so the value actually crosses the bound and flips direction; with normal bounds it heads
        // for 33.9 until past 33.7, then for 33.1 until under 33.3, using a lerp factor of 0.9
        // times frame time.
        if (this.fovDir == 1)
        {
            this.camera1camera.fieldOfView = Mathf.Lerp(this.camera1camera.fieldOfView, this.fovTargetMax + (this.fovTargetMax - GameMgr.FOV_BASE), (this.fovLerpProp * Time.deltaTime));
            if (this.camera1camera.fieldOfView > this.fovTargetMax)
            {
                this.fovDir = -1;
            }
        }
        else
        {
            this.camera1camera.fieldOfView = Mathf.Lerp(this.camera1camera.fieldOfView, this.fovTargetMin - (this.fovTargetMax - GameMgr.FOV_BASE), (this.fovLerpProp * Time.deltaTime));
            if (this.camera1camera.fieldOfView < this.fovTargetMin)
            {
                this.fovDir = 1;
            }
        }
    }
	void Awake () {
		// Awake runs before Start, so the managers and the camera are in place before Start uses
		// mMgr and ChangeMap.
		mMgr = GetComponent<MenuMgr>();
		sMgr = GetComponent<ScoreMgr>();
        this.camera1camera = this.camera1.camera;

    }
	
	/// <summary>
	/// Removes only the scenery under obstacles; NPCs, features and the player are handled by
	/// DestroyGame.
	/// </summary>
	void DestroyScenery () {
		// remove the existing obstacles
		foreach(Transform toBlank in obstacles) {
			Destroy( toBlank.gameObject );
		}
	}
	
	/// <summary>
	/// Tears down one game's objects, but leaves the scenery under obstacles for StartGame or
	/// ChangeMap to rebuild.
	/// </summary>
	void DestroyGame () {
		uiPause.gameObject.SetActive(false);
		
		// remove enemies goes first to remove the spearbodies
		foreach(Transform npc in npcContainer) {
			Destroy( npc.GetComponent<Ai1>().spear.gameObject );
			Destroy( npc.gameObject );
		}
		
		// remove existing features
		foreach(Transform feature in features) {
			Destroy( feature.gameObject );
		}
		
		// remove map junk
		foreach(Transform junk in mapJunk) {
			Destroy( junk.gameObject );
		}
		
		// remove gamemode junk
		if (drMgr != null) {
			drMgr.DestroyGame();
		}
		if (ctfMgr != null) {
			ctfMgr.DestroyGame();
		}
		
		// remove pc junk
		pc.GetComponent<PcMgr>().CleanUpAndDie();
		
		// blank scheduled procedures, and the award labels they would have hidden
		CancelInvoke();
		HideScoreIncrLabels();
		HideScoreIncrAttLabel();
		// Forces the next StartGame to rebuild scenery and rerun the map's SetupGame.
		madeScenery = false;
	}
	
	public void StartGame () {
		mMgr.HideTitleCard();
		mMgr.HideGameOverCard();
		mMgr.ShowInGame();

        // scores and sundry
        actualScore = 0;
		// All per-game stats go back to zero here, so UpdateAllMetrics reports only this game.
		displayedScore = 0;
		scoreMultiplier = 1;
		incrementScoreAmt = SCORE_INCRMENT_AMT;
        timeElapsed = 0f;
		barrelsExploded = 0;
		skinsTaken = 0;
		doubleKills = 0;
		tripleKills = 0;
		maxMultiplier = 0;

        // enable the relevant gmode root
        this.gmodeCtfRoot.gameObject.SetActive(this.gMode == G_MODE.CaptureTheFlag);
        this.gmodeDeathRaceRoot.gameObject.SetActive(this.gMode == G_MODE.DeathRace);
		
		// Instructions always show in kiosk demo; otherwise they show only until the
		// hasShownInstructions key exists in PlayerPrefs.
		if (inKioskDemo) {
			this.uiInGameInstructions.gameObject.SetActive(true);
			showingInGameInstructions = true;
		} else if (PlayerPrefs.HasKey("hasShownInstructions")){
			this.uiInGameInstructions.gameObject.SetActive(false);
		} else {
			this.uiInGameInstructions.gameObject.SetActive(true);
			showingInGameInstructions = true;
		}
		
		// start pc
		this.pc = (Transform)Instantiate(pcFab, new Vector3(0, 2.1f, 0), Quaternion.identity);
		this.pc.gameObject.SetActive(true);
		
		// create ennemies
		if (!madeScenery) {
			// Scenery is rebuilt only when the previous game tore it down; otherwise the scenery
			// from ChangeMap is reused and only the map's StartGame runs.
			this.DestroyScenery();
			this.MakeScenery();
			this.map.GetComponent<MapData>().SetupGame();
		}
		this.map.GetComponent<MapData>().StartGame();
		// Each spawn is delayed by a random 0.2 to 2 s through Invoke, so npcCount is zeroed below
		// before the first NPC is named.
		for (int i = 0; i < START_NPC_COUNT; i++) {
			TriggerCreateNpc();
		}
		
		// start music
		this.music.GetComponent<AudioLowPassFilter>().enabled = false;
		
		// start feature spawnings
        Invoke("ReplenishFeature", FEATURE_CREATE_TIME);

        // reset specing
		this.StopThrewSpearEffects();

        // resetting stats
        npcCount = 0;
        this.killCount = 0;
        // Play begins here; Update only runs the timers, the kill window and pause detection while
        // this is 0.
        gameState = 0;

        // vars
        doubleNpcAt = START_DOUBLE_NPC_AT;
        timeToRespawnNpc = 5f;
		gameOverStarted = false;

        // specific gametypes
        if (this.gMode == G_MODE.CaptureTheFlag)
        {
			// The manager is fetched only for its own mode, so ctfMgr or drMgr can still be null
			// when that mode was never played, which DestroyGame checks for.
			this.ctfMgr = this.gmodeCtfRoot.GetComponent<CtfMgr>();
            this.ctfMgr.StartGame();
        }
		if (this.gMode == G_MODE.DeathRace) {
			this.drMgr = this.gmodeDeathRaceRoot.GetComponent<DeathRaceMgr>();
			this.drMgr.StartGame();
		}
		
		this.ResetLabels();
		this.UpdateLabelsOnTick();
	}
	
	public void ChangeMap (MapData toMap) {
		// The outgoing map gets EndGame and is hidden before its scenery is destroyed and the new
		// map is set up and populated.
		if (this.map != null) {
			this.map.GetComponent<MapData>().EndGame();
			this.map.gameObject.SetActive(false);
		}
		this.DestroyScenery();
		this.map = toMap;
		this.map.gameObject.SetActive(true);
		this.map.GetComponent<MapData>().SetupGame();
		this.MakeScenery();
	}
	
	/// <summary>
	/// The item count comes from the map's sceneryCount.
	/// </summary>
	private void MakeScenery () {
		// create new ones
		for (int i = 0; i < this.map.sceneryCount; i++) {
			this.CreateSceneryItem();
		}
		madeScenery = true;
	}
	
	/// <summary>
	/// Each stat goes to ScoreMgr by name; maxMultiplier is the only one passed false for the last
	/// argument.
	/// </summary>
	private void UpdateAllMetrics () {
		// submit this game's metrics
		this.sMgr.CheckAndUpdatePlayerMetric("timeElapsed", timeElapsed, true);
		this.sMgr.CheckAndUpdatePlayerMetric("barrelsExploded", barrelsExploded, true);
		this.sMgr.CheckAndUpdatePlayerMetric("skinsTaken", skinsTaken, true);
		this.sMgr.CheckAndUpdatePlayerMetric("doubleKills", doubleKills, true);
		this.sMgr.CheckAndUpdatePlayerMetric("tripleKills", tripleKills, true);
		this.sMgr.CheckAndUpdatePlayerMetric("maxMultiplier", maxMultiplier, false);
	}
	
	// pc killed
	private void StartGameOver () {
		// Deaths that come in the one-second window before GameOver are ignored.
		if (gameOverStarted) {
			return;
		}
		pc.GetComponent<PcMgr>().PlayDead();
		// PlayDead runs first and GameOver follows one second later.
		Invoke("GameOver", 1f);
		gameOverStarted = true;
	}
	
	/// <summary>
	/// Metrics are submitted before DestroyGame, which leaves the stat fields alone; Escape in
	/// Update calls this directly, without the one-second delay.
	/// </summary>
	public void GameOver () {
		// update metrics
		this.UpdateAllMetrics();
		
		// remove the existing items
		this.DestroyGame();
		
		// show gameover card
		mMgr.ShowGameOverCard();
		// hide in game ui
		mMgr.HideInGame();
		
		// restore normal game music
		this.music.GetComponent<AudioLowPassFilter>().enabled = true;
		
		// Counts down in Update while not playing.
		interactTime = 0.5f;
		gameState = 1;
	}

    public void ResumeFromPause()
    {
        // Only clears the paused state; the corner flags were already reset when the pause was
        // taken.
        this.gameState = 0;
        this.uiPause.gameObject.SetActive(false);
    }
	
	
	public void StopAllNpcs () {
		foreach (Transform npc in npcContainer) {
			npc.GetComponent<Ai1>().StopMoving();
		}
	}
	public void TriggerCreateNpc () {
		// Random 0.2 to 2 s delay before CreateNpc, which still applies the NPC cap when it fires.
		Invoke("CreateNpc", UnityEngine.Random.Range(CREATE_OFFSET_MIN, CREATE_OFFSET_MAX));
	}
	
	// Update is called once per frame
	void Update () {
        // Counts corners newly touched in this frame; two in one frame pause at once.
        int tI = 0;
        // Escape ends a running game at once through GameOver, skipping the player death delay.
        if (this.gameState == 0 && Input.GetKeyUp(KeyCode.Escape)) { 
            GameOver();
        }

        // debug/test via keyboard
        if (this.gameState == 0 && Input.GetKeyUp(KeyCode.Alpha1)) { CreateNpc(); }
        if (this.gameState == 0 && Input.GetKeyUp(KeyCode.Alpha2)) { CreateBarrelNow(); }
        if (this.gameState == 0 && Input.GetKeyUp(KeyCode.Alpha3)) { this.StopAllNpcs(); }
        else if (this.gameState != 0 && this.interactTime > 0)
        {
			// Outside play, interactTime counts down toward zero.
			interactTime = interactTime - Time.deltaTime;
		}
		
        if (this.gameState == 0)
        {
            // increment timer for metrics
			this.timeElapsed += Time.deltaTime;
			
			// reduce the resetCounter
            if (this.resetKillCountCounter > 0f)
            {
                this.resetKillCountCounter -= Time.deltaTime;
				// Once the window runs out the environment kill count is zeroed, so a later
				// explosion starts counting from zero.
				if (this.resetKillCountCounter <= 0f)
				{
					this.resetIncrKillCount();	
				}
            }
	
			/**
			 * Pause - touching two corners of the screen pauses the game
			 */
			for (int indx = 0; indx < Input.touchCount; indx++) {
				// Touch positions are in pixels with the origin at the bottom left, so the top
				// corners have y equal to Screen.height.
				Vector2 pt = Input.GetTouch(indx).position;
				Vector2 ptTL = new Vector2(0, (float)Screen.height);
				Vector2 ptTR = new Vector2((float)Screen.width, (float)Screen.height);
				Vector2 ptBL = new Vector2(0, 0);
				Vector2 ptBR = new Vector2((float)Screen.width, 0);
				
				if (!pauseTouchTopLeft && (pt - ptTL).magnitude < MAX_DISTANCE_FROM_CORNER_FOR_PAUSE) {
					pauseTouchTopLeft = true;
					pauseTouches++;
					tI++;
					pauseLastTouchTime = 0;
				} else if (!pauseTouchTopRight && (pt - ptTR).magnitude < MAX_DISTANCE_FROM_CORNER_FOR_PAUSE) {
					pauseTouchTopRight = true;
					pauseTouches++;
					tI++;
					pauseLastTouchTime = 0;
				} else if (!pauseTouchBotLeft && (pt - ptBL).magnitude < MAX_DISTANCE_FROM_CORNER_FOR_PAUSE) {
					pauseTouchBotLeft = true;
					pauseTouches++;
					tI++;
					pauseLastTouchTime = 0;
				}
				// This check stands apart from the chain above, so the bottom-right corner is
				// tested on every touch as well.
				if (!pauseTouchBotRight && (pt - ptBR).magnitude  < MAX_DISTANCE_FROM_CORNER_FOR_PAUSE) {
					pauseTouchBotRight = true;
					pauseTouches++;
					tI++;
					pauseLastTouchTime = 0;
				}
			}
		}
		
		// Runs every frame while any corner is registered.
		if (pauseTouches > 0) {
			bool doPauseReset = false;
			// Time since the last new corner; each new corner resets it to 0 before this add.
			pauseLastTouchTime = pauseLastTouchTime + Time.deltaTime;
			this.uiLabelInGamePause.text = "Touch another corner to pause";
			
			
			// if they only do one - it doesnt count....
			// unless they do it quickly enough
			if (pauseLastTouchTime > MAX_TIME_BETWEEN_PAUSE_TOUCHES) {
				doPauseReset = true;
			}
			
			// Example: touch top-left, then top-right 1 s later; the timer restarts at the second
			// touch and the game pauses about 0.5 s after it, while touching both corners in the
			// same frame pauses at once through tI.
			if ((pauseTouches > 1 && pauseLastTouchTime > MIN_TIME_BETWEEN_PAUSE_TOUCHES) || tI > 1) {
				doPauseReset = true;
				this.uiLabelInGamePause.text = string.Empty;
				// actually pause
				gameState = 2;
				this.uiPause.gameObject.SetActive(true);
			}
			
			// All corner flags clear on success or timeout, so the next attempt starts fresh.
			if (doPauseReset) {
				pauseTouches = 0;
				pauseTouchTopLeft = false;
				pauseTouchTopRight = false;
				pauseTouchBotLeft = false;
				pauseTouchBotRight = false;
				pauseLastTouchTime = 0;
				this.uiLabelInGamePause.text = string.Empty;
			}
		}

        // updating scores etc upon multiplier changes
        UpdateLabelsOnTick();
        // update camera FOV consistently via lerp/max/min method
        this.TweenCameraFov();

    }
	
	/// <summary>
	/// The cap counts all children of npcContainer.
	/// </summary>
	public void CreateNpc () {
		// always test..
		if ( this.npcContainer.childCount >= NPC_HARD_CAP ) {
			return;
		}
		// NPCs spawn anywhere inside the full bounds, unlike scenery, which uses the inset and the
		// obstacle-clear search.
		Vector3 pos = new Vector3(
			UnityEngine.Random.Range(surfaceMinX, surfaceMaxX), 
			0, 
			UnityEngine.Random.Range(SURFACE_MIN_Y, SURFACE_MAX_Y));
		Transform n = (Transform)Instantiate(npcFab, pos, Quaternion.identity);
		n.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0);
		// npcCount only grows within a game, giving each NPC a unique name: npc0, npc1 and so on.
		n.name = "npc" + npcCount.ToString();
		npcCount = npcCount + 1;
		n.parent = npcContainer;
		n.gameObject.SetActive(true);
	}
	
	public Vector3 GetCentrePos () {
		return new Vector3(0, 2, 0);
	}
	
	/// <summary>
	/// Diagonal of the play rectangle; at the default -80..80 by -45..45 it is the square root of
	/// 160 squared plus 90 squared, about 183.6.
	/// </summary>
	public float GetLongestPlayAreaDistance () {
		float sideX = (surfaceMaxX - surfaceMinX);
		float sideY = (SURFACE_MAX_Y - SURFACE_MIN_Y);
		float longestDistCalc = Mathf.Sqrt(((sideX * sideX) + (sideY * sideY)));
		
		return longestDistCalc;
	}
	
	/// <summary>
	/// Fraction of that diagonal, so distances scale with the screen-adjusted width.
	/// </summary>
	public float GetPlayAreaDistance (float prop) {
		return GetLongestPlayAreaDistance() * prop;
	}
	
	public Vector3 GetRandomLocationInPlayArea () {
		return this.GetRandomLocationInPlayArea(0.8f);
	}
	
	/// <summary>
	/// Scaling the whole vector pulls the point toward the origin, which is the centre of the area;
	/// with 0.8 the default ranges become x -64..64 and z -36..36, and y stays 0.
	/// </summary>
	public Vector3 GetRandomLocationInPlayArea (float reduceAreaBy) {
		Vector3 pos = new Vector3(
			UnityEngine.Random.Range(surfaceMinX, surfaceMaxX), 
			0, 
			UnityEngine.Random.Range(SURFACE_MIN_Y, SURFACE_MAX_Y));
		// we don't want things 20% close to edges and its hard to do a rectangular inset,
		// this should be ok since they are all in the exact middle
		pos *= reduceAreaBy;
		return pos;
	}
	
	/// <summary>
	/// About half the items are trees and half rocks from the current map, each stretched in x and
	/// z by the same random 0.8 to 1.2 and turned to a random heading.
	/// </summary>
	private void CreateSceneryItem () {
		Vector3 thisPos = this.GetCleanLocationInPlayArea();
		Transform newOne;
		if (UnityEngine.Random.Range(0, 2) == 0) {
			newOne = (Transform)Instantiate(this.map.treeFab, thisPos, Quaternion.identity);
		} else {
			newOne = (Transform)Instantiate(this.map.rockFab, thisPos, Quaternion.identity);
		}
		float ran = UnityEngine.Random.Range(0.8f, 1.2f);
		Vector3 scaleMult = new Vector3(ran, 1, ran);
		newOne.localScale = Vector3.Scale(newOne.localScale, scaleMult);
		newOne.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0);
		newOne.parent = obstacles;
		newOne.gameObject.SetActive(true);
		
		// make spot effect
		Vector3 floorSpotWorldPos = thisPos = thisPos + new Vector3(0, 0.01f, 0);
		// The floor spot is lifted 0.01 above the item's position and parented to the item, so it
		// is destroyed with it in DestroyScenery.
		Transform newOneFC = (Transform)Instantiate(this.fabFloorSpots, floorSpotWorldPos, Quaternion.identity);
		newOneFC.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0);
		newOneFC.parent = newOne;
	}
	
	public void KillPlayersNear (Vector3 p, float r) {
		this.KillPlayersNear(p, r, false);
	}
	/// <summary>
	/// Kills the player and every NPC within r of p and triggers barrel features in range. Unless
	/// doNotScore is set, each NPC hit raises currentKillCountEnv before its KillPlayer call and
	/// kills are labelled BARREL, so the second NPC in one blast scores as 2x BARREL KILL.
	/// </summary>
	public void KillPlayersNear (Vector3 p, float r, bool doNotScore) {
        // Null until a game has spawned a player.
        if (this.pc == null) { return; }
        int thisKillCount = 0;
        if (!doNotScore)
        {
            currentKillDesc = "BARREL";
        }
		if (Vector3.Distance(this.pc.position, p) < r) {		
			this.KillPlayer(pc, doNotScore);
		}
		foreach (Transform npc in npcContainer) {
			if (Vector3.Distance(npc.position, p) < r) {
				if (!doNotScore) {
                    this.currentKillCountEnv++;
                    this.resetKillCountCounter = KILL_COUNTER_RESET;
                }
				thisKillCount++;
				this.KillPlayer(npc, doNotScore);
			}
		}
		
		// explode features if barrels
		foreach (Transform feature in this.features) {
			// Only features with a FeatureBarrel component are triggered; the explosion itself is
			// left to FeatureBarrel.
			if (Vector3.Distance(feature.position, p) < r && feature.GetComponent<FeatureBarrel>() != null) {
				// blow it up!
				feature.GetComponent<FeatureBarrel>().ExplodeAfterDelay();
			}
		}
        // reset the currentKillDesc
        currentKillDesc = string.Empty;
	}

    /// <summary>
    /// Labels come from the count and the current description: with one it is BARREL KILL or Nx
    /// BARREL KILL; without one it is KILL, DOUBLE KILL or TRIPLE KILL (the last two also count
    /// stats and play sounds) or Nx KILL! for four or more. A triple is 37785 before the
    /// multiplier; a count of 0 awards nothing.
    /// </summary>
    private void AttributeKills(int thisKillCount)
    {
        string descStr = currentKillDesc;
        if (descStr != string.Empty)
        {
            if (thisKillCount == 1)
            {
                this.AttributeScore(GameMgr.SCORE_KILL, descStr + " KILL");
            }
            else
            {
                this.AttributeScore(GameMgr.SCORE_KILL * thisKillCount, thisKillCount.ToString() + "x " + descStr + " KILL");
            }
        }
        else
        {
            if (thisKillCount == 1)
            {
                this.AttributeScore(GameMgr.SCORE_KILL, "KILL");
            }
            else if (thisKillCount == 2)
            {
                this.AttributeScore(GameMgr.SCORE_KILL * thisKillCount, "DOUBLE KILL");
				this.doubleKills++;
				this.sfxRootDoubleKill.audio.Play();
            }
            else if (thisKillCount == 3)
            {
                this.AttributeScore(GameMgr.SCORE_KILL * thisKillCount, "TRIPLE KILL");
				this.tripleKills++;
				this.sfxRootTripleKill.audio.Play();
            }
			else
			{
				this.AttributeScore(GameMgr.SCORE_KILL * thisKillCount, thisKillCount.ToString() + "x KILL!");
			}
        }
    }

    /// <summary>
    /// Resets the killcount that is added up over a short period
    /// to get multiplie kills right... in the case that there
    /// are still spears flying about well after a kill, the 
    /// increment counter goes up to the new number of kills.
    /// </summary>
    private void resetIncrKillCount()
    {
        this.currentKillCountEnv = 0;
    }
	public void KillPlayer (Transform player) {
		this.KillPlayer(player, false);
	}
	/// <summary>
	/// Handles every death: the player goes to StartGameOver; any other Transform is treated as an
	/// NPC with an Ai1 component, which is scored unless doNotScore, gets kill effects and a skin,
	/// loses or releases its spear, is destroyed and gets a replacement queued.
	/// </summary>
	public void KillPlayer (Transform player, bool doNotScore) {
		
		// pc?
		if (player.gameObject == pc.gameObject) {
			Vector3 pfxPos = new Vector3(player.position.x, 0.3f, player.position.z);
			Transform pfx = (Transform)Instantiate(fabPfxKillPc, pfxPos, Quaternion.identity);
			pfx.gameObject.SetActive(true);
			audio.PlayOneShot(GetPcDieSound());
			this.StartGameOver();
		} else {
			if (!doNotScore) {
				killCount++;
				// Kills are counted together from the player spear's kill count plus environment
				// kills in the current window; for example a spear count of 2 with no environment
				// kills gives DOUBLE KILL.
				int thisKillCount = pc.GetComponent<PcMgr>().spearMgr.killCount;
                thisKillCount += this.currentKillCountEnv;
                
                // Scoring happens before the multiplier rises, so a kill pays the multiplier it
                // was made under: 12595 at 1x, then 25190 for the next single kill at 2x.
                this.AttributeKills(thisKillCount);
                // multiplier anytime
                if (this.gMode == G_MODE.SpearMatch)
                {
                    this.IncreaseMultiplier();
                }

                 
                UpdateLabels();
			}
			
            // Extra respawns: outside CTF, reaching doubleNpcAt queues one more NPC and doubles
            // the threshold; in CTF, unscored deaths queue one more. Both come on top of the
            // respawn queued at the end.
            if (killCount >= doubleNpcAt && gMode != G_MODE.CaptureTheFlag)
            {
                Invoke("ReplenishNPCs", TIME_TO_RESPAWN_NPC);
                doubleNpcAt *= 2;
            }
            else if (gMode == G_MODE.CaptureTheFlag && doNotScore)
            {
                Invoke("ReplenishNPCs", TIME_TO_RESPAWN_NPC);
            }
			
			// place the pfx in world coordinates
			Vector3 pfxPos = new Vector3(player.position.x, 0.3f, player.position.z);
			Transform pfx = (Transform)Instantiate(fabPfxKillNpc, pfxPos, Quaternion.identity);
			pfx.gameObject.SetActive(true);
			
			// leave a skin on the ground
			Transform feature = (Transform)Instantiate(fabFeatureSkin, player.position, Quaternion.identity);
			// The skin is not parented under features, so it does not count toward featureCap.
			feature.gameObject.SetActive(true);
			
			// remove the spear
			Ai1 npcAi = player.GetComponent<Ai1>();
			// An unthrown spear is destroyed with the NPC; a thrown one goes to OrphanMe instead
			// of being destroyed here.
			if (npcAi.spearMgr.thrown == false) {
				Destroy(npcAi.spear.gameObject);
			} else {
				npcAi.spearMgr.OrphanMe();
			}
			
			// remove the enemy
			Destroy(player.gameObject);
			
			audio.PlayOneShot(GetNpcDieSound());
			// Every NPC death queues a respawn after 5 s; the cap in CreateNpc limits the total.
			Invoke("ReplenishNPCs", TIME_TO_RESPAWN_NPC);
		}
	}
	

	/**
	 * Finds a point (in local scaled coordites that is within a certain distance
	 * away from an array of features, returns a vector3 if found otherwise
	 * if it tries too many times it just dumbs down to whatever it fond
	 */
	public Vector3 GetCleanLocationInPlayArea () {
		return this.GetCleanLocationInPlayArea(0.8f);
	}
	/// <summary>
	/// Tries up to 50 random points, rejecting any within 15 units of a large obstacle or a scenery
	/// item; after the 50th try the last candidate is returned even if it is too close.
	/// </summary>
	public Vector3 GetCleanLocationInPlayArea (float reduceAreaBy) {
		Vector3 cand = Vector3.zero;
		bool ok = true;
		int tc = 0;
		do {
			cand = this.GetRandomLocationInPlayArea(reduceAreaBy);
			ok = true;
			foreach (Transform feature in this.largeObstacles) {
                float tstDist = Vector3.Distance(cand, feature.position);
				// if it touches the bounding sphere
				if (tstDist < MIN_LARGE_OBSTACLE_PROX) {
					ok = false;
					break;
				}
			}
			// Scenery is only checked once the large obstacles have passed.
			if (ok) {
				foreach (Transform feature in this.obstacles) {
				    float tstDist = Vector3.Distance(cand, feature.position);
				    // if it touches the bounding sphere
				    if (tstDist < MIN_OBSTACLE_PROX) {
						ok = false;
						break;
					}
				}
			}
			tc++;
		} while (ok == false && tc < 50);
		return cand;
	}
	
	/// <summary>
	/// Adds at most one feature per 5 s cycle until featureCap is reached, then keeps polling;
	/// StartGame starts the loop and CancelInvoke ends it.
	/// </summary>
	void ReplenishFeature () {
		if (features.childCount < this.featureCap) {
			CreateFeature();
		}
		Invoke("ReplenishFeature", FEATURE_CREATE_TIME);
	}
	
    public void CreateFeatureNow () {
        this.CreateFeature();
    }
	/// <summary>
	/// Only maps whose GameObject is named jungle or jungleii get features; on others the replenish
	/// loop runs without creating anything.
	/// </summary>
	private void CreateFeature () {
		
		// features only on these maps
		if (this.map.gameObject.name != "jungle" && this.map.gameObject.name != "jungleii") {
			return;
		}
		
		// Integer Random.Range excludes its upper bound, so any prefab index can be picked;
		// featureFabs must not be empty.
		Transform useFab = featureFabs[UnityEngine.Random.Range(0, featureFabs.Length)];
		Transform newOne = (Transform)Instantiate(useFab, this.GetCleanLocationInPlayArea(), Quaternion.identity);
		newOne.parent = features;
		newOne.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Creates a random feature from featureFabs, the same as CreateFeatureNow.
	/// </summary>
	public void CreateBarrelNow () {
		this.CreateFeature();
	}
	
	/// <summary>
	/// Invoke target used by KillPlayer; TriggerCreateNpc adds its own random delay on top.
	/// </summary>
	private void ReplenishNPCs () {
            TriggerCreateNpc();
	}
	
	/// <summary>
	/// Turns on the music high-pass filter and widens the camera wobble to 32.5..34.5; the Stop
	/// method restores 33.3..33.7 and is also called by StartGame.
	/// </summary>
	public void StartThrewSpearEffects () {
		this.musicDistort.enabled = true;
		this.fovTargetMax = FOV_BASE + FOV_ADJ_EXG;
		this.fovTargetMin = FOV_BASE - FOV_ADJ_EXG;
	}
	
	public void StopThrewSpearEffects () {
		this.musicDistort.enabled = false;
		this.fovTargetMax = FOV_BASE + FOV_ADJ_NORMAL;
		this.fovTargetMin = FOV_BASE - FOV_ADJ_NORMAL;
	}
	
	/// <summary>
	/// The top counter shows kills, captured flags or the best race leg, depending on mode; the
	/// permanent multiplier label is blank at 1x.
	/// </summary>
	public void UpdateLabels () {
		if (this.gMode == G_MODE.SpearMatch) {
			this.uiLabelInGameKillCount.text = "KILLS: " + killCount.ToString();
		} else if (this.gMode == G_MODE.CaptureTheFlag) {
			this.uiLabelInGameKillCount.text = "FLAGS: " + ctfMgr.flagsCaptured.ToString();
		} else if (this.gMode == G_MODE.DeathRace) {
			this.uiLabelInGameKillCount.text = "MAX RACE: " + drMgr.maxLeg.ToString();
		}
		if (this.scoreMultiplier > 1) {
			this.uiLabelMultInGamePerm.text = this.scoreMultiplier.ToString() + "x";
		} else {
			this.uiLabelMultInGamePerm.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Example: actualScore jumps from 0 to 12595; ticks show 5000, about 9995, then clamp to
	/// 12595. Ticks come about every 1/15 s, at most one per frame.
	/// </summary>
	private void UpdateLabelsOnTick () {
		// this is called every update..
		labelTick += Time.deltaTime;
		if (labelTick >= 0.06666667f) {
			labelTick = 0f;
			if (displayedScore != actualScore) {
				displayedScore += (incrementScoreAmt);
				if (displayedScore > actualScore) {
					displayedScore = actualScore;
				}
				// The step shrinks only while the display is behind; float-to-int truncation and
				// the floor of 1 keep it from reaching zero.
				incrementScoreAmt = (int)((float)incrementScoreAmt * SCORE_INCREMENT_DIV);
				if (incrementScoreAmt < 1) {
					incrementScoreAmt = 1;
				}
				// The n0 format adds thousands separators and no decimals, e.g. 12,595 in cultures
				// that use commas.
				string scoreStr = String.Format("{0:n0}", displayedScore);
				this.uiLabelScoreDisplay.text = scoreStr;
			}
		}
	}
	
	/// <summary>
	/// Shows the raw score without separators until the first tick after a change; StartGame calls
	/// it after zeroing the score.
	/// </summary>
	private void ResetLabels () {
		this.uiLabelScoreDisplay.text = actualScore.ToString();
		UpdateLabels();
	}
	
	/// <summary>
	/// Raises the multiplier, tracks the highest reached for metrics, and pops a centre label that
	/// fades and grows over 2.5 s, a duration taken from MAX_TIME_BETWEEN_PAUSE_TOUCHES.
	/// </summary>
	public void IncreaseMultiplier () {
		this.scoreMultiplier = this.scoreMultiplier + 1;
		if (this.scoreMultiplier > this.maxMultiplier) {
			this.maxMultiplier = this.scoreMultiplier;
		}
		this.uiLabelMultCentre.gameObject.SetActive(true);
		this.uiLabelMultCentre.transform.localScale = new Vector3(30f, 30f, 1f);
		this.uiLabelMultCentre.alpha = 1;
		this.uiLabelMultCentre.text = this.scoreMultiplier.ToString() + "x Multiplier";
		GoTweenConfig fadeTweenConfig = new GoTweenConfig()
			.floatProp ("alpha", 0f, false);
        Go.addTween(new GoTween(this.uiLabelMultCentre, MAX_TIME_BETWEEN_PAUSE_TOUCHES, fadeTweenConfig));
		GoTweenConfig scaleTweenConfig = new GoTweenConfig()
			.scale ( new Vector3(200f, 200f, 1f) );
        Go.addTween(new GoTween(this.uiLabelMultCentre.transform, MAX_TIME_BETWEEN_PAUSE_TOUCHES, scaleTweenConfig));
		this.UpdateLabels();
	}
	public void CancelMultiplier () {
		// Does nothing at 1x, so no label flashes when there is no multiplier to lose.
		if (this.scoreMultiplier == 1) {
			return;
		}
		this.scoreMultiplier = 1;
		this.uiLabelMultLostCentre.gameObject.SetActive(true);
		this.uiLabelMultLostCentre.transform.localScale = new Vector3(30f, 30f, 1f);
		// The lost label starts at y -240 and drifts to -440, fading over 1 s and growing over 1.5
		// s.
		this.uiLabelMultLostCentre.transform.localPosition = new Vector3(-14f, -240f, 0f);
		this.uiLabelMultLostCentre.alpha = 1;
		GoTweenConfig fadeTweenConfig = new GoTweenConfig()
			.floatProp ("alpha", 0f, false);
		Go.addTween(new GoTween(this.uiLabelMultLostCentre, 1f, fadeTweenConfig));
		GoTweenConfig scaleTweenConfig = new GoTweenConfig()
			.scale ( new Vector3(100f, 100f, 1f) );
		Go.addTween(new GoTween(this.uiLabelMultLostCentre.transform, 1.5f, scaleTweenConfig));
		GoTweenConfig posTweenConfig = new GoTweenConfig()
			.localPosition ( new Vector3(-14f, -440f, 0f) );
		Go.addTween(new GoTween(this.uiLabelMultLostCentre.transform, 1.5f, posTweenConfig));
		this.UpdateLabels();
	}
	
	public void AttributeScore ( int score, string label ) {
		// Awards score times the multiplier, e.g. 12595 at 3x adds 37785, and restarts the display
		// step at 5000 so the ticker catches up quickly.
		actualScore += score * scoreMultiplier;
		incrementScoreAmt = SCORE_INCRMENT_AMT;
		// The labels show the base amount with the multiplier appended, not the product.
		string scoreNew = String.Format("{0:n0}", score);
		this.uiLabelScoreIncrAmt.gameObject.SetActive(true);
		if (scoreMultiplier == 1) {
			this.uiLabelScoreIncrAmt.text = "+" + scoreNew;
		} else {
			this.uiLabelScoreIncrAmt.text = "+" + scoreNew + " x" + scoreMultiplier.ToString();
		}
		this.uiLabelScoreIncrLabel.gameObject.SetActive(true);
		this.uiLabelScoreIncrLabel.text = label;
		// The amount label hides after 3 s and the text label after 1.5 s; Invoke calls stack, so
		// an earlier pending hide still fires after a newer award.
		Invoke("HideScoreIncrLabels", 3);
		Invoke("HideScoreIncrAttLabel", 1.5f);
		// Centre copies pop from scale 50 to 300 while fading: the text over 0.5 s, the amount
		// fading over 1.2 s and growing over 1 s.
		this.uiLabelScoreIncrLabelCentre.gameObject.SetActive(true);
		this.uiLabelScoreIncrLabelCentre.transform.localScale = new Vector3(50f, 50f, 1f);
		this.uiLabelScoreIncrLabelCentre.alpha = 1;
		this.uiLabelScoreIncrLabelCentre.text = label;
		GoTweenConfig fadeTweenConfig = new GoTweenConfig()
			.floatProp ("alpha", 0f, false);
		Go.addTween(new GoTween(this.uiLabelScoreIncrLabelCentre, 0.5f, fadeTweenConfig));
		GoTweenConfig scaleTweenConfig = new GoTweenConfig()
			.scale ( new Vector3(300f, 300f, 1f) );
		Go.addTween(new GoTween(this.uiLabelScoreIncrLabelCentre.transform, 0.5f, scaleTweenConfig));
		
		this.uiLabelScoreAmtLabelCentre.gameObject.SetActive(true);
		this.uiLabelScoreAmtLabelCentre.transform.localScale = new Vector3(50f, 50f, 1f);
		this.uiLabelScoreAmtLabelCentre.alpha = 1;
		if (scoreMultiplier == 1) {
			this.uiLabelScoreAmtLabelCentre.text = "+" + scoreNew;
		} else {
			this.uiLabelScoreAmtLabelCentre.text = "+" + scoreNew + " x" + scoreMultiplier.ToString();
		}
		GoTweenConfig fadeTweenConfig2 = new GoTweenConfig()
			.floatProp ("alpha", 0f, false);
		Go.addTween(new GoTween(this.uiLabelScoreAmtLabelCentre, 1.2f, fadeTweenConfig2));
		GoTweenConfig scaleTweenConfig2 = new GoTweenConfig()
			.scale ( new Vector3(300f, 300f, 1f) );
		Go.addTween(new GoTween(this.uiLabelScoreAmtLabelCentre.transform, 1f, scaleTweenConfig2));
	}
	
	private void HideScoreIncrLabels () {
		this.uiLabelScoreIncrAmt.gameObject.SetActive(false);
	}
	
	private void HideScoreIncrAttLabel () {
		this.uiLabelScoreIncrLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Short mode code, with SpearMatch as the default when neither other mode matches.
	/// </summary>
	public string CurrentGameType () {
		string gameType = "smatch";
		if (this.gMode == G_MODE.DeathRace) {
			gameType = "drace";
		}
		else if (this.gMode == G_MODE.CaptureTheFlag) {
			gameType = "ctf";
		}
		return gameType;
	}
	
	/// <summary>
	/// Converts pixels to UI units against a 640-pixel-high reference: on a 1080-high screen the
	/// scaler is 1.6875, so y 540 becomes 320. The Vector3 built here keeps z and is then narrowed
	/// to the Vector2 return.
	/// </summary>
	public Vector2 ScreenPointToNGuiPoint (Vector3 pin) {
		// to account for non iphone 3.5 inch resolution
		float scaler = Screen.height / 640f;

        // fixed scale for the editor preview
        if (this.platformMode == "preview") { scaler = 0.84375f; }
		return new Vector3(pin.x / scaler, pin.y / scaler, pin.z);
	}
	
	// sounds
	
	private AudioClip RandomSound (AudioClip[] clips) {
		// Integer Random.Range excludes its upper bound, so any clip can be picked; the array must
		// not be empty.
		return clips[UnityEngine.Random.Range(0, clips.Length)];
	}
	/// <summary>
	/// Each getter picks one clip at random from its own array.
	/// </summary>
	public AudioClip GetPcMoveSound () {
		return RandomSound(pcMoveClips);
	}
	public AudioClip GetPcThrowSound () {
		return this.RandomSound(pcThrowClips);
	}
	public AudioClip GetPcDieSound () {
		return this.RandomSound(pcDieClips);
	}
	public AudioClip GetNpcMoveSound () {
		return this.RandomSound(npcMoveClips);
	}
	public AudioClip GetNpcThrowSound () {
		return this.RandomSound(npcThrowClips);
	}
	public AudioClip GetNpcDieSound () {
		return this.RandomSound(npcDieClips);
	}
}
