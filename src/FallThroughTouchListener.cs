/*
 * Receives touches that hit no other widget by registering as the camera's fall-through object;
 * clicks become a queued command, while presses and drags go to SmallInfoManager.
 */
using UnityEngine;

public class FallThroughTouchListener : MonoBehaviour
{
	void Awake()
	{
		UICamera.fallThrough = gameObject;
	}

	void OnClick()
	{
		ClientCommandQueue.AddCommand(ClientProcessingEvents.FallThroughClick);
	}

	void OnPress(bool state)
	{
		SmallInfoManager.OnPress(state);
	}

	void OnDrag(Vector2 newPos)
	{
		SmallInfoManager.OnDrag(newPos);
	}
}
