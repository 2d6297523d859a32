/*
 * Drives the two non-default game modes through the Game helper, which clicks menu buttons,
 * advances time with "wait" steps and reads UI labels by name. Each test picks its mode with the
 * previous or next mode button, starts play and calms the NPCs. It then checks the score, labels
 * and objects against fixed values.
 */
using UnityEngine;
using Xunit;

public class ModeTests {

	[Fact]
	public void DeathRace () {
		// The 0.2 s wait lets the mode change show before Play starts the round.
		Game game = new Game().Do("click Button-Prev-Mode", "wait 0.2").Play().Calm();
		GameMgr g = game.gMgr;
		Assert.Equal("1", game.Label("race-counter"));
		Assert.Equal("MAX RACE: 0", game.Label("kill-count"));
		// a barrel comes with the first leg
		Assert.Equal(1, g.features.childCount);
		// Putting the race target on the tapped point lets the player reach it within 1.5 s, which
		// completes the first leg.
		g.drMgr.transform.position = new Vector3(15f, 0f, 0f);
		game.Tap(new Vector3(15f, 0f, 0f)).Do("wait 1.5");
		Assert.Equal("LEG 1", game.Label("award"));
		Assert.Equal(5000, g.actualScore);
		Assert.Equal("2x", game.Label("multiplier"));
		Assert.Equal("MAX RACE: 1", game.Label("kill-count"));
		Assert.Equal("2", game.Label("race-counter"));
		// After a leg the target is placed again, more than 5 units from the player.
		Assert.True(Vector3.Distance(g.drMgr.transform.position, g.pc.position) > 5f);
		// it blinks from 5.5 s, and at 8 s the legs and the multiplier reset
		game.Do("wait 3.5");
		Assert.True(g.drMgr.renderCube.gameObject.activeSelf);
		bool blinked = false;
		// Visibility is sampled every 0.1 s, because one frame may catch the cube lit between
		// blinks.
		for (int i = 0; i < 20; i++) {
			blinked |= !game.Do("wait 0.1").gMgr.drMgr.renderCube.gameObject.activeSelf;
		}
		Assert.True(blinked);
		// 5 + 2 + 2.5 puts the clock past the 8 s reset.
		game.Do("wait 2.5");
		Assert.Equal("1", game.Label("race-counter"));
		Assert.Equal(string.Empty, g.uiLabelMultInGamePerm.text);
		Assert.Equal("MAX RACE: 1", game.Label("kill-count"));
	}

	[Fact]
	public void CaptureTheFlag () {
		Game game = new Game().Do("click Button-Next-Mode", "wait 0.2").Play().Calm();
		GameMgr g = game.gMgr;
		Transform flag = g.gmodeCtfRoot;
		Assert.True(flag.gameObject.activeSelf);
		Assert.Equal("FLAGS: 0", game.Label("kill-count"));
		// Once reached, the flag moves with the player, so their positions match exactly.
		game.Tap(flag.position).Do("wait 10");
		Assert.Equal(g.pc.position, flag.position);
		Assert.Equal(2000, g.actualScore);
		// Carrying it back to the origin captures it: 2000 + 15000 gives 17000.
		game.Tap(Vector3.zero).Do("wait 10");
		Assert.Equal("FLAGS: 1", game.Label("kill-count"));
		Assert.Equal(17000, g.actualScore);
		Assert.Equal("2x", game.Label("multiplier"));
		Assert.True(g.sfxRootCtfCapture.GetComponent<AudioSource>().isPlaying);
		Assert.True(Vector3.Distance(flag.position, Vector3.zero) > 5f);
		// an NPC takes the flag, and killing it denies it the flag
		Transform npc = game.Npcs[0];
		npc.position = new Vector3(-25f, 0f, 0f);
		flag.position = npc.position;
		game.Do("wait 0.1").Throw(npc.position).Do("wait 1.2");
		Assert.True(npc == null);
		Assert.Equal("FLAG DENIED!", game.Label("award"));
		// The kill under the 2x multiplier adds 12595 × 2 and the denial adds 4000 × 2.
		Assert.Equal(17000 + 12595 * 2 + 4000 * 2, g.actualScore);
		// The flag stays where the killed NPC held it.
		Assert.Equal(new Vector3(-25f, 0f, 0f), flag.position);
	}
}
