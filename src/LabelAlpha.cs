/*
 * Fades every UIWidget under this object by the ground-plane bearing from the followed player to a
 * target, measured from world forward, so the label is hidden while that bearing lies between 160
 * and 210 degrees.
 */
using UnityEngine;

public class LabelAlpha : MonoBehaviour {

	
	public GameObject target;
	private GameObject player;
	float visibilityLow = 100.0f;
	float visibilityHigh = 270.0f;
	float validrange = 60.0f;
	// Use this for initialization
	void Start () {
		// Needs a UIFollow2 on the same object; its target is taken as the player.
		player = gameObject.GetComponent<UIFollow2>().target.gameObject;
		
    }
	    
	
	/// <summary>
	/// Angle from A to B, signed by whether A×B points along refAxis, then folded to 0–360; for
	/// example A forward, B right and refAxis up give 90.
	/// </summary>
	float getAngleVect(Vector3 A, Vector3 B, Vector3 refAxis)
	{
		float angle = Vector3.Angle(A, B);
		float sign = Mathf.Sign(Vector3.Dot (refAxis, Vector3.Cross (A, B)));
		float signed_angle = angle * sign;
		return (signed_angle + 360) % 360;
	}

	void Update () {
		Vector3 pos2 = player.transform.position;
		Vector3 p1 = new Vector3(pos2.x,0,player.transform.position.z);
		Vector3 pos = target.transform.position;
		Vector3 p2 = new Vector3(pos.x,0,target.transform.position.z);
        Vector3 relative = p2 - p1;
        relative.y = 0;




        relative.Normalize();

        // Rounded to whole degrees; the sign is taken from x, so the result is folded into 0 to
        // 360 below.
        int angle = (int)(Vector3.Angle(relative, Vector3.forward) + 0.5f);
		if (relative.x < 0)
			angle = -angle;
		// adjust angle if needed to ensure that it falls between 0 - 360
		angle = (angle + 360) % 360;

		float visHigh = visibilityLow + validrange;
		float visLo = visibilityHigh - validrange;
		float visibility = 1.0f;

		// With the default fields: 100–160 fades out (130 gives 0.5), 210–270 fades in (240 gives
		// 0.5), 160–210 is hidden, and anything up to 100 or from 270 stays fully visible.
		if (angle <= visHigh && angle > visibilityLow) {
			float currValidRange = angle - visibilityLow;
			float fadinForNear = currValidRange / validrange;
			visibility = 1.0f - fadinForNear;
		} else if (angle >= visLo && angle < visibilityHigh) {
			float currValidRange = angle - visLo;
			float fadinForFar = currValidRange / validrange;
			visibility = fadinForFar;
		} else if (angle >= visHigh && angle < visLo) {
			visibility = 0.0f;
		}
		foreach (var renderer in gameObject.GetComponentsInChildren<UIWidget>() ){
			Color c = renderer.color;
			c.a = visibility;
			renderer.color = c;
		}
	}
}
