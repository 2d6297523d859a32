/*
 * Checks small scenery, effect and view components by adding them to new GameObjects while a Game
 * runs, so its "wait" steps drive their updates. One test measures the tweens at fixed times. The
 * other checks that an effect stops and destroys itself, that wireframe is on only during one
 * camera's render, the viewport rect taken from two corner transforms, and that an object hides
 * outside preview.
 */
using UnityEngine;
using Xunit;

public class SceneryTests {

	[Fact]
	public void SceneryTweens () {
		Game game = new Game();
		GameObject g = new GameObject("spinner");
		TweenRotate spin = g.AddComponent<TweenRotate>();
		spin.tweenTime = 2f;
		// A fixed start keeps the pulse's scale predictable for the check below.
		g.AddComponent<TweenPulse>().randomStart = false;
		GameObject wheel = new GameObject("wheel");
		wheel.AddComponent<TweenRotateNoEase>().tweenTime = 2f;
		TweenLR1 bob = g.AddComponent<TweenLR1>();
		bob.tweenTime = 1f;
		bob.yMove = 4f;
		game.Do("wait 0.5");
		// eased: a quarter of the time turns an eighth of the way
		Assert.InRange(g.transform.localEulerAngles.y, 35f, 50f);
		Assert.InRange(g.transform.position.y, 1.5f, 2.5f);
		// The wheel turns at a steady rate: 0.5 s of a 2 s turn is 90 degrees, so it reads just
		// under that.
		Assert.InRange(wheel.transform.localEulerAngles.y, 80f, 90f);
		Assert.True(g.transform.localScale.x > 5f);
		game.Do("wait 4");
		// two turns later it stands as it did, and the bob has gone up and down twice
		Assert.InRange(g.transform.localEulerAngles.y, 35f, 50f);
		Assert.InRange(g.transform.position.y, 1.5f, 2.5f);
	}

	/// <summary>
	/// Records GL.wireframe as its camera starts rendering, because the flag is off again once
	/// rendering ends.
	/// </summary>
	class WireframeProbe : MonoBehaviour {
		public bool seen;
		void OnPreRender () { seen = GL.wireframe; }
	}

	[Fact]
	public void EffectAndViewComponents () {
		Game game = new Game();
		GameObject fx = new GameObject("fx");
		fx.AddComponent<ParticleSystem>();
		fx.AddComponent<CFX3_AutoStopLoopedEffect>();
		CFX3_Demo_Translate move = fx.AddComponent<CFX3_Demo_Translate>();
		fx.AddComponent<KillGOTimer>().timeToKill = 3f;
		game.Do("wait 1");
		// After 1 s the translate component has moved the object 25 to 30 units from the origin.
		Assert.InRange(fx.transform.position.magnitude, 25f, 30f);
		game.Do("wait 2");
		// At 3 s the looped effect is stopped and the mover disabled, and 0.1 s later the kill
		// timer has destroyed the object.
		Assert.False(fx.GetComponent<ParticleSystem>().isPlaying);
		Assert.False(move.enabled);
		game.Do("wait 0.1");
		Assert.True(fx == null);

		Camera cam = game.gMgr.gameCamera;
		cam.gameObject.AddComponent<RenderInWireframe>();
		WireframeProbe probe = cam.gameObject.AddComponent<WireframeProbe>();
		UIViewport view = new GameObject("viewport").AddComponent<UIViewport>();
		view.gameObject.AddComponent<Camera>();
		view.topLeft = new GameObject("top-left").transform;
		view.topLeft.position = new Vector3(-80f, 0f, 45f);
		view.bottomRight = new GameObject("bottom-right").transform;
		// With bottomRight left at the origin, the rect checked below starts halfway up and spans
		// half the width; fullSize 2 gives an orthographic size of 1.
		view.fullSize = 2f;
		GameObject preview = new GameObject("preview-only");
		preview.AddComponent<ShowInPreview>();
		game.Do("wait 0.1");
		Assert.True(probe.seen);
		Assert.False(GL.wireframe);
		Rect r = view.camera.rect;
		Assert.Equal(0.5f, r.y, 2);
		Assert.Equal(0.5f, r.width, 2);
		Assert.Equal(1f, view.camera.orthographicSize, 1);
		// Outside preview mode this object deactivates itself.
		Assert.False(preview.activeSelf);
	}
}
