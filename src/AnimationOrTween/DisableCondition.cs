/*
 * Whether to disable something once play ends, using the same signs as Direction.
 */
namespace AnimationOrTween {
public enum DisableCondition {
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}
}
