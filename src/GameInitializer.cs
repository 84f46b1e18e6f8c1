/*
 * On Awake, creates the controller and HUD prefabs, except in the Editor when the loaded scene
 * matches one token.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour
{
	public GameObject gameControllerPrefab;
	public GameObject gameHUDPrefab;

	private void Awake()
	{
		if ((!Application.isEditor) || (Application.loadedLevelName
		                                != HeartbeatEvent.FunctionToken.NewMethod(1168699629)))
		{
			Instantiate(gameControllerPrefab);
			Instantiate(gameHUDPrefab);
		}
	}
}
