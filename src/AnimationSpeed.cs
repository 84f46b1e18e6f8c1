/*
 * Sets the playback speed of this object's "stand" animation clip once at start.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour
{
	public float animationSpeed = 1f;
	
	private Animation animator;
	
	private void Start()
	{
		animator = GetComponent<Animation>();
		animator["stand"].speed = animationSpeed;
	}
}
