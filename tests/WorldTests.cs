/*
 * Covers world hazards and pickups during play: an NPC turning on the player, NPC spears,
 * exploding barrels, skins left by kills and volcano lava. Each test starts a calmed round and
 * places NPCs or features by hand. It then advances time in "wait" steps and checks GameMgr
 * counters, labels and whether objects were destroyed.
 */
using UnityEngine;
using Xunit;

public class WorldTests {

	[Fact]
	public void Npcs () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		Transform npc = game.Npcs[0];
		// it stands behind the player, looking his way
		npc.position = new Vector3(15f, 0f, 0f);
		npc.LookAt(Vector3.zero);
		// The AI is enabled by hand; with RequireReceiver the send fails if no component on the
		// NPC takes TriggerLook.
		npc.GetComponent<Ai1>().enabled = true;
		npc.GetComponent<Ai1>().SendMessage("TriggerLook", SendMessageOptions.RequireReceiver);
		// Throwing away from the NPC leaves the player without a spear.
		game.Throw(new Vector3(-40f, 0f, 0f));
		// Polls for up to 4 s until the player is dying.
		for (int i = 0; i < 40 && !g.pc.GetComponent<PcMgr>().dying; i++) {
			game.Do("wait 0.1");
		}
		Assert.True(g.pc.GetComponent<PcMgr>().dying);
		// The game state reads 0 while the player dies, and the game-over panel follows within 1.1
		// s.
		Assert.Equal(0, g.gameState);
		game.Do("wait 1.1");
		Assert.True(g.uiGameOver.gameObject.activeSelf);
	}

	[Fact]
	public void AKillByAnNpcsSpearScoresNothing () {
		Game game = new Game().Play().Calm();
		Transform thrower = game.Npcs[0], target = game.Npcs[1];
		thrower.position = new Vector3(30f, 0f, 30f);
		target.position = new Vector3(30f, 0f, 10f);
		thrower.LookAt(target.position);
		// A kill made with an NPC's own spear must leave the player's score, kill count and award
		// untouched.
		thrower.GetComponent<Ai1>().spearMgr.ThrowSpear(target.position);
		game.Do("wait 1.5");
		Assert.True(target == null);
		Assert.Equal(0, game.gMgr.actualScore);
		Assert.Equal(0, game.gMgr.killCount);
		Assert.Null(game.Label("award"));
	}

	[Fact]
	public void Barrels () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		// Two barrels are spawned and placed 10 apart, the first at x -25 and the second at -35.
		game.Do("key Alpha2", "key Alpha2");
		Vector3 at = new Vector3(-25f, 0f, 0f);
		foreach (Transform barrel in g.features) {
			barrel.position = at;
			at.x -= 10f;
		}
		// The first NPC stands near the second barrel, inside its blast; the second NPC is kept
		// far away.
		game.Npcs[0].position = new Vector3(-30f, 0f, 10f);
		game.Npcs[1].position = new Vector3(60f, 0f, 40f);
		game.Throw(new Vector3(-25f, 0f, 0f)).Do("wait 1.2");
		Assert.Equal("BARREL KILL", game.Label("award"));
		Assert.Equal(1, g.killCount);
		// A destroyed Unity object tests false, so this shows the player survived the blast.
		Assert.True(g.pc);
		// the one beside it goes 0.2 s later
		Assert.Equal(2, g.barrelsExploded);
	}

	[Fact]
	public void Skins () {
		Game game = new Game().Play().Calm();
		GameMgr g = game.gMgr;
		game.Npcs[0].position = new Vector3(-20f, 0f, 0f);
		game.Npcs[1].position = new Vector3(-20f, 0f, 30f);
		game.Throw(new Vector3(-20f, 0f, 0f)).Do("wait 1.2");
		// The kill leaves one skin feature.
		Assert.Equal(1, g.features.childCount);
		game.Tap(new Vector3(-20f, 0f, 0f)).Do("wait 2");
		// Standing on the skin counts down: 3 after 2 s and 2 after 1.2 s more.
		Assert.Equal("3", game.Label("skin-count"));
		Assert.True(g.tipSkinning.gameObject.activeSelf);
		game.Do("wait 1.2");
		Assert.Equal("2", game.Label("skin-count"));
		game.Do("wait 1.5");
		Assert.Equal("SKINNED!", game.Label("award"));
		// The 5250 skin award is doubled by the 2x multiplier from the kill.
		Assert.Equal("+5,250 x2", game.Label("award-amount"));
		Assert.Equal(1, g.skinsTaken);
		Assert.False(g.tipSkinning.gameObject.activeSelf);
		// Finishing a skin stores this pref, so the skinning tip is marked as done.
		Assert.True(PlayerPrefs.HasKey("tipstate_has_skinned"));
		// a skin left alone for 5 s goes
		game.Throw(new Vector3(-20f, 0f, 30f)).Do("wait 1.5");
		FeatureSkin alone = null;
		foreach (Transform feature in g.features) {
			// The second kill's skin is picked out by its z, near 30.
			if (feature.position.z > 25f) {
				alone = feature.GetComponent<FeatureSkin>();
			}
		}
		Assert.NotNull(alone);
		game.Do("wait 5");
		Assert.True(alone == null);
	}

	[Fact]
	public void VolcanoMaps () {
		Game game = new Game().Do("click Button-Next-Map", "click Button-Next-Map", "wait 0.2");
		GameMgr g = game.gMgr;
		Volcano volcano = g.map.GetComponent<MapData>().transform.Find("volcano-cone").GetComponent<Volcano>();
		foreach (Transform o in g.obstacles) {
			// Obstacles are kept at least 15 units from the cone.
			Assert.True(Vector3.Distance(o.position, volcano.transform.position) >= 15f);
		}
		game.Do("wait 3");
		Assert.True(volcano.pfxOnErupt.particleCount > 0);
		// Eruptions on the title screen leave no lava in the junk container.
		Assert.Equal(0, g.mapJunk.childCount);
		game.Play().Calm();
		lava piece = null;
		// Polls for up to 6 s until a lava piece appears in the junk container.
		for (int i = 0; i < 60 && piece == null; i++) {
			game.Do("wait 0.1");
			foreach (Transform junk in g.mapJunk) {
				piece = piece ?? junk.GetComponent<lava>();
			}
		}
		Assert.NotNull(piece);
		Transform npc = game.Npcs[0];
		// Lava placed just above an NPC kills it within 0.1 s, with no score or kill for the
		// player.
		piece.transform.position = npc.position + new Vector3(0f, 0.5f, 0f);
		game.Do("wait 0.1");
		Assert.True(npc == null);
		Assert.Equal(0, g.actualScore);
		Assert.Equal(0, g.killCount);
		// the puffs go on after the game
		game.Do("key Escape");
		// The count is taken after the game ends so the next check shows new puffs.
		int puffs = volcano.pfxOnErupt.particleCount;
		game.Do("wait 3");
		Assert.True(volcano.pfxOnErupt.particleCount > puffs);
	}
}
