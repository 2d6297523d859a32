using UnityEngine;

public class TweenPulse : MonoBehaviour {

	public float tweenTime = 0.5f;
	public bool randomStart = true;
	public float tweenAmt = 20;

	// Use this for initialization
	void Start () {
		if (randomStart) {
			// A random delay within one period keeps objects that start together out of step.
			Invoke("StartTweening", Random.Range(0,tweenTime));
		} else {
			StartTweening();
		}
	}

	void StartTweening () {
		// Relative, so tweenAmt is added to the current scale.
		var config = new GoTweenConfig().scale(
						new Vector3(tweenAmt, tweenAmt, tweenAmt),
						true
						);

		config.loopType = GoLoopType.PingPong;
		config.iterations = -1;
		
		// create the tween and play it
		var tween = new GoTween(transform, tweenTime, config);
		Go.addTween(tween);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
