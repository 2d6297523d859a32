/*
 * Tests drive a scripted `Game` through input commands ("touch", "wait", "key", "click", "show")
 * and then check `GameMgr` state, UI labels, saved `PlayerPrefs` values and log lines. Each test
 * starts a fresh game, often with `Play()` and `Calm()`, and some replay several games to see what
 * carries over between them. They cover the two-corner pause gesture, the game-over card and
 * high-score rules, score submission, achievements earned only once, summed versus maximum
 * metrics, and the debug keys.
 */
using UnityEngine;
using Xunit;

public class GameOverTests {

	[Fact]
	public void Pause () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		// The first touch in a bottom corner only shows the hint; the pause needs the opposite
		// corner as well.
		game.Do("touch 10 710", "touch");
		Assert.Equal("Touch another corner to pause", game.Label("pause-hint"));
		// The second corner comes 0.3 s after the first, well inside the 2.5 s window, so the game
		// pauses: state 2 goes with the pause panel being active.
		game.Do("wait 0.3", "touch 1270 710", "touch", "wait 0.6");
		Assert.Equal(2, g.gameState);
		Assert.True(g.uiPause.gameObject.activeSelf);
		game.Do("show");
		Assert.Contains("shown: Button-Resume, Button-Quit", game.Log);
		game.Do("click Button-Resume");
		Assert.Equal(0, g.gameState);
		Assert.False(g.uiPause.gameObject.activeSelf);
		// one corner alone times out after 2.5 s
		game.Do("touch 10 10", "touch", "wait 2.6", "touch 1270 10", "touch", "wait 0.6");
		Assert.Equal(0, g.gameState);
		// Quitting from the pause panel ends the game, and state 1 goes with the game-over panel
		// being shown.
		game.Do("wait 2", "touch 10 10 1270 10", "touch", "click Button-Quit");
		Assert.True(g.uiGameOver.gameObject.activeSelf);
		Assert.Equal(1, g.gameState);
	}

	[Fact]
	public void GameOver () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		// The first NPC is put on the throw target so that the throw kills it, which gives the one
		// kill checked below.
		game.Npcs[0].position = new Vector3(-20f, 0f, 0f);
		game.Throw(new Vector3(-20f, 0f, 0f)).Do("wait 1.2", "key Escape");
		// The card shows the score with a thousands separator, while the leaderboard submissions
		// below send the raw number 12595.
		Assert.Equal("12,595", game.Label("over-score"));
		Assert.Equal("NEW HIGH SCORE: 12,595", game.Label("over-new-high-score"));
		// When the run sets a new high score, only the new-high-score label is filled in and the
		// plain high-score label is left empty.
		Assert.Null(game.Label("over-high-score"));
		Assert.Equal("KILLS:", game.Label("over-context"));
		Assert.Equal("1", game.Label("over-context-count"));
		Assert.Equal("1", game.Label("over-high-kills"));
		Assert.Equal("none", game.Label("over-achievements"));
		Assert.Equal("Spear Match\nJungle", game.Label("over-map"));
		Assert.False(g.uiInGame1.gameObject.activeSelf);
		game.Do("wait 0.1");
		// Destroy is deferred, so the NPCs and the player are gone only after a further frame,
		// here 0.1 s later.
		Assert.Equal(0, g.npcContainer.childCount);
		Assert.True(g.pc == null);
		Assert.Contains("PlayGameServices submit PLAY_LB_ID_SMATCH_JUNGLE 12595", game.Log);
		Assert.Contains("PlayGameServices submit PLAY_LB_ID_SMATCH_ALLMAPS 12595", game.Log);
		Assert.Contains("PlayGameServices submit PLAY_LB_ID_SAVAGESKILLED_JUNGLE 1", game.Log);
		Assert.Contains("could not reach http://scores.example/scoreh/?clientid=" + g.clientId + "&platformid=android&scoreid=grp.smatch.jungle&score=12595", game.Log);
		Assert.Equal(12595, PlayerPrefs.GetInt("grp.smatch.allmaps"));
		// in Death Race the card tells the longest race
		game.Do("click Button-Back", "click Button-Prev-Mode", "wait 0.2", "click Button-Play", "key Escape");
		Assert.Equal("MAX LEG:", game.Label("over-context"));
		Assert.Equal("0", game.Label("over-context-count"));
		Assert.Equal("HIGH SCORE: 0", game.Label("over-high-score"));
		Assert.Contains("PlayGameServices submit PLAY_LB_ID_LONGESTRACE_JUNGLE 0", game.Log);
	}

	[Fact]
	public void ATieWithTheHighScoreIsNoNewHighScore () {
		Game game = new Game();
		// A stored best that equals this run's 12595 makes the card show the old high score,
		// because a tie is not a new record.
		PlayerPrefs.SetInt("grp.smatch.jungle", 12595);
		game.Play().Calm();
		game.Npcs[0].position = new Vector3(-20f, 0f, 0f);
		game.Throw(new Vector3(-20f, 0f, 0f)).Do("wait 1.2", "key Escape");
		Assert.Equal("HIGH SCORE: 12,595", game.Label("over-high-score"));
		Assert.Null(game.Label("over-new-high-score"));
	}

	[Fact]
	public void Achievements () {
		Game game = new Game().Play();
		GameMgr g = game.gMgr;
		// A kill count of 15 at game over unlocks both the 5-kill and the 15-kill achievement, as
		// the listed text shows.
		g.killCount = 15;
		game.Do("key Escape");
		Assert.Equal("jungle 5kills\nsmatch 15kills\n", g.uiLabelGameOverAchievementList.text);
		Assert.True(PlayerPrefs.HasKey("grp.ach.smatch.15kills"));
		Assert.Contains("PlayGameServices unlock PLAY_ACH_ID_JUNGLE_5KILLS", game.Log);
		game.Do("click Button-Back");
		Assert.Equal("jungle 5kills", g.mMgr.mmAchievementButtons.Find("_ach1").Find("Label").GetComponent<UILabel>().text);
		Assert.True(g.mMgr.mmAchievementButtons.Find("_ach1").gameObject.activeSelf);
		Assert.False(g.mMgr.mmUnachievedButtons.Find("_ach1").gameObject.activeSelf);
		Assert.Equal("jungle 250kscore", g.mMgr.mmUnachievedButtons.Find("_ach2").Find("Label").GetComponent<UILabel>().text);
		// earned once: the next game reports it no more
		game.Play();
		g.killCount = 15;
		game.Do("key Escape");
		Assert.Equal("none", game.Label("over-achievements"));
		// `Split` gives two pieces only if the unlock line appears exactly once, so the second
		// game does not unlock the achievement again.
		Assert.Equal(2, game.Log.Split("unlock PLAY_ACH_ID_SMATCH_15KILLS").Length);
	}

	[Fact]
	public void Metrics () {
		Game game = new Game();
		// The three games give 5, 3 and 2 barrels: the total metric sums them to 10, while the
		// plain metric keeps the maximum, 5, and `maxMultiplier` is kept only as a maximum, with
		// no total.
		foreach (int barrels in new[] { 5, 3, 2 }) {
			game.Play();
			game.gMgr.barrelsExploded = barrels;
			game.gMgr.maxMultiplier = barrels;
			game.Do("key Escape");
		}
		Assert.Equal(10, PlayerPrefs.GetInt("metric.smatch.jungle.total.barrelsExploded"));
		Assert.Equal(5, PlayerPrefs.GetInt("metric.smatch.jungle.barrelsExploded"));
		Assert.Equal(5, PlayerPrefs.GetInt("metric.smatch.jungle.maxMultiplier"));
		Assert.False(PlayerPrefs.HasKey("metric.smatch.jungle.total.maxMultiplier"));
		Assert.InRange(PlayerPrefs.GetFloat("metric.smatch.jungle.total.timeElapsed"), 5.9f, 6.2f);
		Assert.True(PlayerPrefs.HasKey("metric.smatch.jungle.total.skinsTaken"));
	}

	[Fact]
	public void DebugKeys () {
		// The debug key does nothing before a game starts; during play, Alpha1 and Alpha2 together
		// give three NPCs and one feature.
		Game game = new Game().Do("key Alpha1");
		Assert.Equal(0, game.gMgr.npcContainer.childCount);
		game.Play().Do("key Alpha1", "key Alpha2");
		Assert.Equal(3, game.gMgr.npcContainer.childCount);
		Assert.Equal(1, game.gMgr.features.childCount);
		foreach (Transform npc in game.Npcs) {
			npc.GetComponent<NavMeshAgent>().SetDestination(new Vector3(50f, 0f, 50f));
		}
		// Alpha3 leaves every agent with no remaining distance, even though each was just sent far
		// away.
		game.Do("key Alpha3");
		foreach (Transform npc in game.Npcs) {
			Assert.Equal(0f, npc.GetComponent<NavMeshAgent>().remainingDistance);
		}
		game.Do("key Escape");
		Assert.Equal(1, game.gMgr.gameState);
	}
}
