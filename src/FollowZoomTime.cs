/*
 * Serializable name and time pair whose private constructor defaults to its own type name and
 * zero.
 */
using System;

[Serializable]
public class FollowZoomTime
{
	public string name;
	public float time;

	private FollowZoomTime()
	{
		name = "FollowZoomTime";
		time = 0.0f;
	}
}
