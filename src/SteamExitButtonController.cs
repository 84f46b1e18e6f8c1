/*
 * Destroys its own GameObject as soon as the component wakes.
 */
using UnityEngine;

public class SteamExitButtonController : MonoBehaviour
{
	private void Awake()
	{
		Object.Destroy(base.gameObject);
	}
}
