/*
 * Copies the camera's local rotation once each time the object is enabled; it does not follow the
 * camera afterwards.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour
{
	public Camera cam;

	void OnEnable()
	{
		transform.localRotation = cam.transform.localRotation;
	}
	void Update()
	{
	}
}
