/*
 * On click, sends the message named in functionName, with game as its argument, to target, or to
 * this GameObject when target is unset.
 */
using UnityEngine;

public class GameEntrance : MonoBehaviour
{
	public GameReference game;

	public GameObject target;
	public string functionName;
	
	public UILabel label;
	
	private void OnClick()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}

		if (target == null)
		{
			target = gameObject;
		}

		target.SendMessage(functionName, game, SendMessageOptions.DontRequireReceiver);
	}
}
