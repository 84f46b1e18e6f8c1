using UnityEngine;

/// <summary>
/// This script demonstrates how to spin an object without rigidbody. In contrast to the 'Spin' script,
/// it's controlled by a simple drag. Note how it uses the OnDrag event in its own collider, and doesn't
/// require a full-screen backdrop collider.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
	/// <summary>
	/// Dragging turns the target around Y. The auto Spin pauses while dragging and resumes when the
	/// spring settles or on release.
	/// </summary>
	public Transform target;
    public GameObject balloons;
    public float speed = 1f;
	public Vector3 defaultRotation = Vector3.zero;
	
	public void ResetRotation()
	{
		if (target != null)
		{
			// Restores the default rotation, restarts the spin and shows the balloons.
			target.localRotation = Quaternion.Euler(defaultRotation);		
		}
		EnableSpin ();
		
		if (balloons != null)
		{
			balloons.SetActive (true);
		}
	}

	void OnDrag (Vector2 delta)
	{	
		// prevent onClick event
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

		SpringRotation springRotation;

		if(target != null)
		{
			springRotation = target.GetComponent<SpringRotation>();

			if(springRotation != null)
			{
				springRotation.enabled = false;
			}

			// Turns at once by 0.5° per pixel of horizontal drag times speed, for example 20 px at
			// speed 1 gives -10°.
			target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;

			// The target must carry a Spin component; these calls do not check for one.
			target.GetComponent<Spin>().enabled = false;

	        // The spring then carries on toward a point 3× the drag further, for example -60° for
	        // 20 px, at strength 10.
	        SpringRotation test =  SpringRotation.Play(target.gameObject, Quaternion.Euler(0f, -3f * delta.x * speed, 0f) * target.localRotation, 10f);

			test.onFinished = OnRotationFinished;
		}
	}

	public void DisableSpin()
	{
		target.GetComponent<Spin>().enabled = false;
	}
	
	public void EnableSpin ()
	{
		target.GetComponent<Spin>().enabled = true;
	}

	void OnRotationFinished(SpringRotation sr)
	{
		target.GetComponent<Spin>().enabled = true;
	}
	
	// manage spinning for other reasons (i.e. touching)
	public void OnPress(bool isPressed)
	{
		if( isPressed ) 
		{
			target.GetComponent<Spin>().enabled = false;
		}
		else
		{
			SpringRotation sr = target.GetComponent<SpringRotation>();

			// Release restarts Spin only when no spring is running; otherwise OnRotationFinished
			// restarts it.
			if(sr == null || (sr != null && sr.enabled == false))
			{
				target.GetComponent<Spin>().enabled = true;
			}
		}
	}
}
