/*
 * Plays the assigned Animation after a delay from Start: the fixed delay, or a random 0 to
 * maxValueForRandomDelay seconds.
 */
using UnityEngine;

public class StartAnimationWithDelay : MonoBehaviour
{
	public float delay;

	public bool useRandomDelay;

	public Animation animation;

	public float maxValueForRandomDelay = 3f;

	private void Start()
	{
		if (useRandomDelay)
		{
			delay = Random.Range(0f, maxValueForRandomDelay);
		}
		Invoke("IM_StartAnimation", delay);
	}

	private void IM_StartAnimation()
	{
		animation.Play();
	}
}
