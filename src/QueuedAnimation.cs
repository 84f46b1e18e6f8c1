using UnityEngine;

/// <summary>
/// Pairs an AnimationState with a float time for a queued animation.
/// </summary>
public struct QueuedAnimation {
	public AnimationState state;
	public float time;
}
