using UnityEngine;

/// <summary>
/// Pairs an AnimationState with the fade time it starts with once the clip before it ends.
/// </summary>
public struct QueuedAnimation {
	public AnimationState animationState;
	public float fade;
}
