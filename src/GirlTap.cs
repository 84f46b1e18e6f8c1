/*
 * Forwards mouse clicks on this object's collider to the linked GirlAnimation's tap handler.
 */
using UnityEngine;

public class GirlTap : MonoBehaviour
{
	public GirlAnimation _girlAnimation;

	void OnMouseDown()
	{
		_girlAnimation.PressOnGirl_Tap(transform.rotation.y);
	}
}
