using UnityEngine;
using Xunit;

public class SceneryTests {

	[Fact]
	public void ScenerytweensMoveTheirObjectsForever () {
		Game game = new Game();
		GameObject g = new GameObject("spinner");
		TweenRotate spin = g.AddComponent<TweenRotate>();
		spin.tweenTime = 2f;
		TweenLR1 bob = g.AddComponent<TweenLR1>();
		bob.tweenTime = 1f;
		bob.yMove = 4f;
		game.Do("wait 0.5");
		// eased: a quarter of the time turns an eighth of the way
		Assert.InRange(g.transform.localEulerAngles.y, 35f, 50f);
		Assert.InRange(g.transform.position.y, 1.5f, 2.5f);
		game.Do("wait 4");
		// two turns later it stands as it did, and the bob has gone up and down twice
		Assert.InRange(g.transform.localEulerAngles.y, 35f, 50f);
		Assert.InRange(g.transform.position.y, 1.5f, 2.5f);
	}
}
