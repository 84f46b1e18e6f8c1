using UnityEngine;

/// <summary>
/// Keeps a UI object (a balloon, a pointer, a popup) over the screen position of a 3D target. With
/// NeedZoom set, its scale also follows the camera's zoom: it shrinks as the camera moves away from
/// the target and grows as it comes closer, from the scale it had when it started following.
/// </summary>
[AddComponentMenu("NGUI/Examples/Follow Target 2")]
public class UIFollow2 : MonoBehaviour
{
	public Transform target;
	public bool NeedZoom;

	Camera gameCamera;
	Camera uiCamera;
	float baseDistance;
	Vector3 baseScale;

	void LateUpdate ()
	{
		if (target == null) return;
		if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		if (gameCamera == null || uiCamera == null) return;

		Vector3 pos = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.position));
		pos.z = transform.position.z;
		transform.position = pos;

		if (NeedZoom)
		{
			float distance = Vector3.Distance(gameCamera.transform.position, target.position);
			if (baseDistance <= 0f)
			{
				baseDistance = distance;
				baseScale = transform.localScale;
			}
			if (distance > 0f) transform.localScale = baseScale * (baseDistance / distance);
		}
	}
}
