/*
 * Checks the title screen: the labels on start, the service calls made at startup, the first-run
 * client id report, map and mode selection with wraparound, starting a round and the fallback
 * leaderboard key. Selection works by clicking named buttons and waiting 0.2 s for the change to
 * show. State is read back from GameMgr and its MenuMgr.
 */
using UnityEngine;
using Xunit;

public class TitleTests {

	[Fact]
	public void StartTitleCard () {
		Game game = new Game();
		GameMgr g = game.gMgr;
		Assert.Equal("(Spear Match) YOUR HIGH SCORE: 0", game.Label("label-score-mode"));
		Assert.Equal("(ALL MAPS) YOUR HIGH SCORE: 0", game.Label("label-score-allmaps"));
		Assert.Equal("Jungle", game.Label("map-name"));
		Assert.Equal("Spear Match", game.Label("mode-name"));
		Assert.Equal("High", game.Label("gc-game"));
		Assert.Equal("Scores", game.Label("gc-centre"));
		// A right barrier at 79.5 matches the default 1280 screen width.
		Assert.Equal(79.5f, g.rightBarrier.position.x);
		Assert.Equal("jungle", g.map.name);
		Assert.Equal(15, g.obstacles.childCount);
		// Achievement button labels combine the map's key with the goal.
		Assert.Equal("jungle 5kills", g.mMgr.mmUnachievedButtons.Find("_ach1").Find("Label").GetComponent<UILabel>().text);
		Assert.Equal("smatch 20xmult", g.mMgr.mtUnachievedButtons.Find("_tach5").Find("Label").GetComponent<UILabel>().text);
		Assert.False(g.uiInGame1.gameObject.activeSelf);
		Assert.Contains("PlayGameServices sign-in", game.Log);
		Assert.Contains("AdMob init", game.Log);
		// The network cannot be reached in tests, so the first-run report of the new client id
		// fails and logs its URL.
		Assert.Contains("WWW Error: no network: could not reach http://scores.brateno.example/client/?clientid=" + g.clientId, game.Log);
		// the next run reads the id back and reports nothing
		Game again = new Game(false);
		Assert.Equal(g.clientId, again.gMgr.clientId);
		Assert.DoesNotContain("/client/", again.Log);
	}

	[Fact]
	public void ChooseAMap () {
		Game game = new Game();
		MenuMgr m = game.gMgr.mMgr;
		Color before = m.labelMapNext.color;
		game.Do("click Button-Next-Map");
		// The clicked label takes its trigger's tint at once and returns to its color within 0.1
		// s.
		Assert.Equal(m.labelMapNext.GetComponent<UILabelTintTrigger>().tintTo, m.labelMapNext.color);
		game.Do("wait 0.1");
		Assert.Equal(before, m.labelMapNext.color);
		Assert.Equal("snowstorm", game.gMgr.map.name);
		// The first map's root is hidden after the switch.
		Assert.False(m.mapMap[0].gameObject.activeSelf);
		Assert.Equal("Snow Storm", game.Label("map-name"));
		Assert.Equal("snowstorm 5kills", m.mmUnachievedButtons.Find("_ach1").Find("Label").GetComponent<UILabel>().text);
		// the old scenery goes at the end of the frame, the new stands
		Assert.Equal(15, game.gMgr.obstacles.childCount);
	}

	[Fact]
	public void MapsAndModesWrapAtBothEnds () {
		Game game = new Game();
		// From the first map, Prev wraps round to the last, and Next wraps back to the first.
		game.Do("click Button-Prev-Map", "wait 0.2");
		Assert.Equal("Volcano II", game.Label("map-name"));
		game.Do("click Button-Next-Map", "wait 0.2");
		Assert.Equal("Jungle", game.Label("map-name"));
		// Modes wrap the same way: Death Race comes before Spear Match and Capture The Flag after
		// it.
		game.Do("click Button-Prev-Mode", "wait 0.2");
		Assert.Equal("Death Race", game.Label("mode-name"));
		game.Do("click Button-Next-Mode", "wait 0.2");
		Assert.Equal("Spear Match", game.Label("mode-name"));
	}

	[Fact]
	public void ChooseAMode () {
		Game game = new Game();
		game.Do("click Button-Next-Mode", "wait 0.2");
		Assert.Equal("Capture The Flag", game.Label("mode-name"));
		Assert.Equal(GameMgr.G_MODE.CaptureTheFlag, game.gMgr.gMode);
		Assert.Equal("(Capture the Flag) YOUR HIGH SCORE: 0", game.Label("label-score-mode"));
		Assert.Equal("ctf 5flags", game.gMgr.mMgr.mtUnachievedButtons.Find("_tach1").Find("Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void Play () {
		Game game = new Game();
		GameMgr g = game.gMgr;
		game.Do("click Button-Play");
		Assert.False(g.uiTitle.gameObject.activeSelf);
		Assert.True(g.uiInGame1.gameObject.activeSelf);
		Assert.Equal("0", game.Label("score"));
		Assert.Equal("KILLS: 0", game.Label("kill-count"));
		// The player starts at the origin, 2.1 units up.
		Assert.Equal(new Vector3(0f, 2.1f, 0f), g.pc.position);
		Assert.True(g.uiInGameInstructions.gameObject.activeSelf);
		Assert.False(g.gmodeCtfRoot.gameObject.activeSelf);
		game.Do("wait 2");
		// Two NPCs appear within the first 2 s.
		Assert.Equal(2, g.npcContainer.childCount);
		// After calming, a barrel appears within 3 s, and none is added in the 5 s after.
		game.Calm().Do("wait 3");
		Assert.Equal(1, g.features.childCount);
		game.Do("wait 5");
		// featureCap is one
		Assert.Equal(1, g.features.childCount);
	}

	[Fact]
	public void AnEmptyLeaderboardKeyFallsBackToJungle () {
		Game game = new Game().Do("click Button-Next-Map", "wait 0.2");
		// On the snow map the leaderboard key is emptied; changing mode then rebuilds the labels
		// with the jungle key.
		game.gMgr.map.leaderboardKey = string.Empty;
		game.Do("click Button-Next-Mode", "wait 0.2");
		Assert.Equal("jungle 5kills", game.gMgr.mMgr.mmUnachievedButtons.Find("_ach1").Find("Label").GetComponent<UILabel>().text);
	}
}
