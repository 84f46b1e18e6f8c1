using UnityEngine;

/// <summary>
/// This script makes the object continually spin around. Attach to a game object and customize as desired.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	
	/// <summary>
	/// Spin the object around a circle at the specified speed.
	/// </summary>

	public void Rotate(float realTimeDelta)
	{
		// rotationsPerSecond counts whole turns; times 360 gives degrees. For example, 0.1 turns/s
		// over a 0.02 s frame gives 0.72°.
		realTimeDelta *= 360f;
		
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * realTimeDelta);
		
		if (cachedRigidbody == null)
		{
			cachedTransform.rotation = cachedTransform.rotation * rot;
		}
		else
		{
			cachedRigidbody.MoveRotation(cachedRigidbody.rotation * rot);
		}
	}

	
	Rigidbody cachedRigidbody;
	Transform cachedTransform;


	void Start()
	{
		cachedTransform = transform;
		cachedRigidbody = rigidbody;
	}


	void Update()
	{
		// Without a rigidbody the object turns every frame; with one, it turns in FixedUpdate
		// through MoveRotation so physics sees the turn.
		if (cachedRigidbody == null)
		{
			Rotate(Time.deltaTime);
		}
	}


	void FixedUpdate()
	{
		if (cachedRigidbody != null)
		{
			Rotate(Time.deltaTime);
		}
	}
}
