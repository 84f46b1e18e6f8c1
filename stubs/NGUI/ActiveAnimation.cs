// Stand-in for NGUI's ActiveAnimation: plays a legacy Animation forward or in reverse and tells whether it is playing.
// The direction is the game's AnimationOrTween.Direction (Reverse -1, Toggle 0, Forward 1), taken as an enum value
// because that type is declared by the game's scripts, which this library can't refer to.
using System;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	Animation mAnim;
	int mLastDirection = 0;

	/// <summary>Whether the animation started last is still playing.</summary>
	public bool isPlaying { get { return mAnim != null && mAnim.isPlaying; } }

	/// <summary>Plays the animation's clip in the direction given (Toggle reverses the last one).</summary>
	static public ActiveAnimation Play (Animation anim, Enum playDirection)
	{
		if (anim == null) return null;
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;

		int dir = Convert.ToInt32(playDirection);
		if (dir == 0) dir = aa.mLastDirection == 0 ? 1 : -aa.mLastDirection;
		aa.mLastDirection = dir;

		anim.Play();
		aa.enabled = true;
		return aa;
	}
}
