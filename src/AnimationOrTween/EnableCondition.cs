/*
 * Chooses whether to enable an object and then play, or do nothing.
 */
namespace AnimationOrTween {
public enum EnableCondition {
	DoNothing = 0,
	EnableThenPlay = 1,
}
}
