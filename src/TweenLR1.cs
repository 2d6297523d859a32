using UnityEngine;

public class TweenLR1 : MonoBehaviour {

	public float tweenTime;
	public float yMove;
	
	// Use this for initialization
	void Start () {

		// Relative move by yMove on y, ping-ponging forever since -1 iterations never ends.
		var config = new GoTweenConfig().position(new Vector3(0, yMove, 0), true);

		config.loopType = GoLoopType.PingPong;
		config.easeType = GoEaseType.QuadInOut;
		config.iterations = -1;

		// create the tween and play it
		var tween = new GoTween(transform, tweenTime, config);
		Go.addTween( tween );
	}
	
	// Update is called once per frame
	void Update () {
	}
}
