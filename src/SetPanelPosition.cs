/*
 * At start, moves its panel to position and negates the clip offset so the clipped area holds
 * still.
 */
using UnityEngine;

public class SetPanelPosition : MonoBehaviour
{
	[HideInInspector]
	public Vector2 position;

	void Start()
	{
		UIPanel panel = GetComponent<UIPanel>();
		panel.transform.localPosition = position;
		panel.clipOffset = new Vector2(-position.x, -position.y);
	}
}
