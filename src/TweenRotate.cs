using UnityEngine;

public class TweenRotate : MonoBehaviour {
	
	public float tweenTime;

	// Use this for initialization
	void Start () {

		// Absolute full turn on y, eased at each loop's ends, repeated forever.
		var config = new GoTweenConfig().localEulerAngles(new Vector3(0, 360, 0), false);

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
