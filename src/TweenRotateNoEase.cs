using UnityEngine;

public class TweenRotateNoEase : MonoBehaviour {
	
	public float tweenTime;

	// Use this for initialization
	void Start () {

		// Same full turn without easing, so the spin keeps constant speed.
		var config = new GoTweenConfig().localEulerAngles(new Vector3(0, 360, 0), false);

		config.iterations = -1;

		// create the tween and play it
		var tween = new GoTween(transform, tweenTime, config);
		Go.addTween( tween );
	}
	
	// Update is called once per frame
	void Update () {
	}
}
