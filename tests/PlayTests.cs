/*
 * Exercises the core play loop: tapping to walk, pressing to aim and releasing to throw, the
 * spear's flight effects, kill scoring with the multiplier, the NPC cap and the play area's width.
 * Each test builds a fresh Game, starts play and calms the NPCs so that positions set by hand
 * hold. It then advances time in "wait" steps and reads state from GameMgr, PcMgr and named UI
 * labels.
 */
using UnityEngine;
using Xunit;

public class PlayTests {

	[Fact]
	public void Move () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		PcMgr pc = g.pc.GetComponent<PcMgr>();
		// The tap shows the destination marker and starts the walking sound at once, before any
		// time passes.
		game.Tap(new Vector3(30f, 0f, 0f));
		Assert.True(pc.destCube.gameObject.activeSelf);
		Assert.True(g.pc.GetComponent<AudioSource>().isPlaying);
		game.Do("wait 4");
		Assert.InRange(g.pc.position.x, 29f, 31f);
		// a barrel in the way holds the player up, and the NPCs stop
		foreach (Transform npc in game.Npcs) {
			npc.GetComponent<NavMeshAgent>().enabled = true;
			npc.GetComponent<NavMeshAgent>().SetDestination(Vector3.zero);
		}
		// Alpha2 adds a barrel, and every barrel is then moved to x 20, across the path from x 30
		// back to 0.
		game.Do("key Alpha2");
		foreach (Transform barrel in g.features) {
			barrel.position = new Vector3(20f, 0f, 0f);
		}
		game.Tap(new Vector3(0f, 0f, 0f)).Do("wait 2");
		// The player stops before the barrel, between x 21 and 24, instead of reaching 0.
		Assert.InRange(g.pc.position.x, 21f, 24f);
		foreach (Transform npc in game.Npcs) {
			// Zero remaining distance shows the agents' paths were cleared, which logs the line
			// checked below.
			Assert.Equal(0f, npc.GetComponent<NavMeshAgent>().remainingDistance);
		}
		Assert.Contains("bail NPC nav!", game.Log);
	}

	[Fact]
	public void AimAndThrow () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		PcMgr pc = g.pc.GetComponent<PcMgr>();
		// At turns a world point into screen coordinates for the touch-down command; holding for
		// 0.3 s turns the player to face left.
		game.Do("down " + game.At(new Vector3(-40f, 0f, 0f)), "wait 0.3");
		Assert.True(pc.aimLine.gameObject.activeSelf);
		Assert.True(g.pc.forward.x < -0.9f);
		// two fingers cancel the aim, and the release does nothing
		game.Do("touch 100 100 200 200", "touch", "up 400 300");
		Assert.False(pc.aimLine.gameObject.activeSelf);
		Assert.False(pc.destCube.gameObject.activeSelf);
		Assert.False(pc.spearMgr.thrown);
		Assert.True(g.uiInGameInstructions.gameObject.activeSelf);
		// The instruction panel stays up until the first real throw.
		game.Throw(new Vector3(-40f, 0f, 0f));
		Assert.True(pc.spearMgr.thrown);
		Assert.False(g.uiInGameInstructions.gameObject.activeSelf);
		game.Do("wait 1");
		Assert.InRange(pc.spear.position.x, -44f, -36f);
	}

	[Fact]
	public void TheCancelTipShowsOnEarlyAimsOnly () {
		// Prefs are cleared so that only the instruction flag set below is present for this run.
		PlayerPrefs.DeleteAll();
		Game game = new Game(false);
		PlayerPrefs.SetInt("hasShownInstructions", 1);
		game.Play().Calm().Do("down 100 100", "wait 0.3");
		Assert.True(game.gMgr.tipTouchToCancel.gameObject.activeSelf);
		// After one cancel, the tip no longer shows on the next aim.
		game.Do("touch 100 100 200 200", "touch", "up 100 100", "down 100 100", "wait 0.3");
		Assert.False(game.gMgr.tipTouchToCancel.gameObject.activeSelf);
	}

	[Fact]
	public void TheSpear () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		SpearMgr spear = g.pc.GetComponent<PcMgr>().spearMgr;
		Transform first = game.Npcs[0], second = game.Npcs[1];
		first.position = new Vector3(-20f, 0f, 0f);
		second.position = new Vector3(-30f, 0f, 0f);
		game.Throw(new Vector3(-40f, 0f, 0f));
		// the camera sways wider and the music filter is on while it flies
		Assert.True(g.musicDistort.enabled);
		game.Do("wait 0.1");
		// 0.1 s into the flight the field of view lies in the widened band from 32.4 to 34.6.
		Assert.InRange(g.camera1camera.fieldOfView, 32.4f, 34.6f);
		game.Do("wait 0.6");
		// Destroyed Unity objects compare equal to null, which is how these checks see the NPCs
		// are gone.
		Assert.True(first == null);
		Assert.True(second == null);
		Assert.Equal("DOUBLE KILL", game.Label("award"));
		// it stops once slow, out of reach, until the player walks to it
		game.Do("wait 1");
		// A slowed spear is marked discarded while it still counts as thrown.
		Assert.True(spear.discarded);
		Assert.True(spear.thrown);
		// Walking onto the spear parents it to the player again and turns the filter off.
		game.Tap(spear.transform.position).Do("wait 4");
		Assert.False(spear.thrown);
		Assert.Equal(g.pc, spear.transform.parent);
		Assert.False(g.musicDistort.enabled);
	}

	[Fact]
	public void TheWindPushesSpearsOnSnowMapsOnly () {
		// Runs the same throw twice, on the default map and on the next one, and records the
		// spear's sideways drift each time.
		float[] drift = new float[2];
		for (int i = 0; i < 2; i++) {
			Game game = new Game();
			if (i == 1) {
				game.Do("click Button-Next-Map", "wait 0.2");
			}
			game.Play().Calm();
			foreach (Transform npc in game.Npcs) {
				// The NPCs are moved far off so the spear hits none and flies its full path along
				// z.
				npc.position = new Vector3(70f, 0f, 40f);
			}
			game.Throw(new Vector3(0f, 0f, 40f)).Do("wait 1");
			drift[i] = game.gMgr.pc.GetComponent<PcMgr>().spear.position.x;
		}
		// With no wind the spear stays near x 0; on the snow map it drifts past x 3.
		Assert.InRange(drift[0], -1f, 1f);
		Assert.True(drift[1] > 3f);
	}

	[Fact]
	public void KillScoring () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		game.Npcs[0].position = new Vector3(-20f, 0f, 0f);
		game.Throw(new Vector3(-20f, 0f, 0f));
		// Polls in 0.04 s steps, up to 2 s, until the kill registers, so the next check still sees
		// the shown score counting.
		for (int i = 0; i < 50 && g.killCount == 0; i++) {
			game.Do("wait 0.04");
		}
		// the shown score counts up to the real one
		Assert.NotEqual("12,595", game.Label("score"));
		game.Do("wait 0.3");
		Assert.Equal("12,595", game.Label("score"));
		Assert.Equal("KILL", game.Label("award"));
		Assert.Equal("+12,595", game.Label("award-amount"));
		Assert.Equal("2x Multiplier", game.Label("centre-multiplier"));
		Assert.Equal("2x", game.Label("multiplier"));
		Assert.Equal("KILLS: 1", game.Label("kill-count"));
		// 1.3 s clears the award label; the amount label lasts until 2.8 s.
		game.Do("wait 1.3");
		Assert.Null(game.Label("award"));
		game.Do("wait 1.5");
		Assert.Null(game.Label("award-amount"));
		// a new NPC comes 5 s (and a spawn delay) after, and the next kill counts times two
		game.Do("wait 4");
		Assert.Equal(2, g.npcContainer.childCount);
		Transform next = game.Calm().Npcs[1];
		// The player fetches the spear first, since a thrown spear cannot be thrown again.
		game.Tap(g.pc.GetComponent<PcMgr>().spear.position).Do("wait 3");
		// The NPC is placed 20 units behind the player; the -2.1 offset cancels the player's 2.1
		// height.
		next.position = g.pc.position + new Vector3(0f, -2.1f, -20f);
		game.Throw(next.position).Do("wait 1");
		Assert.Equal("+12,595 x2", game.Label("award-amount"));
		// 12595 from the first kill plus 12595 × 2 from the second gives 12595 × 3.
		Assert.Equal(12595 * 3, g.actualScore);
		// the last award does not stay into the next game
		game.Do("key Escape").Play();
		Assert.Null(game.Label("award"));
		Assert.Null(game.Label("award-amount"));
	}

	[Fact]
	public void ASpearMatchThrowThatKillsNothingCancelsTheMultiplier () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		// At x -7 the spear hits, comes to rest and is picked up within the 2 s wait.
		game.Npcs[0].position = new Vector3(-7f, 0f, 0f);
		game.Throw(new Vector3(-7f, 0f, 0f)).Do("wait 2");
		// the throw that killed stopped and was picked up, and the multiplier stays
		Assert.False(g.pc.GetComponent<PcMgr>().spearMgr.thrown);
		Assert.Equal("2x", game.Label("multiplier"));
		// A throw the other way hits nothing, which clears the multiplier label and shows the lost
		// notice.
		game.Throw(new Vector3(0f, 0f, -7f)).Do("wait 2");
		Assert.Equal(string.Empty, g.uiLabelMultInGamePerm.text);
		Assert.Equal("MULTIPLIER LOST", game.Label("centre-multiplier-lost"));
	}

	[Fact]
	public void NoMoreThanFiveNpcs () {
		// The Alpha1 presses ask for more NPCs than the cap allows.
		Game game = new Game().Play().Do("key Alpha1", "key Alpha1", "key Alpha1", "key Alpha1");
		Assert.Equal(5, game.gMgr.npcContainer.childCount);
	}

	[Fact]
	public void ThePlayAreaFollowsTheScreensAspect () {
		// Screen.width is set back to 1280 in the finally block, so later tests see the default
		// width even if an assert fails.
		Screen.width = 960;
		try {
			Game game = new Game();
			// At width 960 the surface half-width is 60 and the left barrier sits 0.5 inside it;
			// at 1280 the right barrier is at 79.5.
			Assert.Equal(60f, game.gMgr.surfaceMaxX, 3);
			Assert.Equal(-59.5f, game.gMgr.leftBarrier.position.x, 3);
		} finally {
			Screen.width = 1280;
		}
	}
}
