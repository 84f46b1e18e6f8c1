/*
 * Each frame, turns this object to face the camera, keeps it aligned with the camera's up
 * direction, and sets its first child's material color.
 */
using UnityEngine;

public class GlowPlaneOrient : MonoBehaviour
{
	
	public Camera m_Camera;
	
	/// <summary>
	/// Falls back to the main camera when none is assigned.
	/// </summary>
	private void Start()
	{
		// Set up references
		if (!m_Camera)
			m_Camera = Camera.main;
	}
	
	
	private void Update()
	{
		transform.rotation = Quaternion.LookRotation(-m_Camera.transform.forward,m_Camera.transform.up);
		float d =  (m_Camera.transform.position - transform.position).sqrMagnitude;
		(transform.GetChild(0)).renderer.material.color = new Color(0,0,0,d*0);
	}
}
