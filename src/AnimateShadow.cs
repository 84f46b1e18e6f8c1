/*
 * Each late frame, except in development mode, offsets this object's starting local position by
 * the target's position in parent space, with height flattened to zero.
 */
using UnityEngine;

public class AnimateShadow : MonoBehaviour
{
	public Transform target;
	
	private Transform _parent;
	
	private Vector3 _originalPosition = Vector3.zero;
	
	
	private void Awake()
	{
		_parent = transform.parent.transform;
		_originalPosition = transform.localPosition;
	}
	
	private void LateUpdate()
	{
		if (GameController.isDevelopment())
		{
			return;
		}
		Vector3 a = _parent.InverseTransformPoint(target.position);
		a.y = 0f;
		transform.localPosition = _originalPosition + a;
	}
}
