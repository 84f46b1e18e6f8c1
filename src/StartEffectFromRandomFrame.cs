/*
 * Stops the object's ParticleSystem on Awake and plays it again after a random delay between
 * minValue and maxValue seconds.
 */
using UnityEngine;

public class StartEffectFromRandomFrame : MonoBehaviour
{
	public float minValue;

	public float maxValue = 1f;

	private void Awake()
	{
		base.gameObject.GetComponent<ParticleSystem>().Stop();
		Invoke("IM_PlayParticle", Random.Range(minValue, maxValue));
	}

	private void IM_PlayParticle()
	{
		base.gameObject.GetComponent<ParticleSystem>().Play();
	}
}
