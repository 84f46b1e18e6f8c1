using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ribbon a weapon leaves: the positions its object passed through, each kept for the data's
/// life time. time is above 0 while the trail is laid or still fading; CharacterAnimation steps it.
/// </summary>
public class WeaponTrail : MonoBehaviour
{
	public float time;

	private WeaponTrailData data;
	private bool emitting;
	private readonly List<Vector3> points = new List<Vector3>();
	private readonly List<float> pointTimes = new List<float>();

	/// <summary>
	/// Starts laying points; the trail takes the data's name, by which CharacterAnimation finds it.
	/// </summary>
	public void activate(WeaponTrailData trailData)
	{
		data = trailData;
		gameObject.name = trailData.name;
		emitting = true;
		time = trailData.lifeTime;
		activate(true);
	}

	/// <summary>
	/// Shows or hides the trail's object; hidden, it lays no points.
	/// </summary>
	public void activate(bool isActive)
	{
		gameObject.SetActive(isActive);
		if (!isActive)
		{
			emitting = false;
			time = 0f;
		}
	}

	/// <summary>
	/// Stops laying points; the laid ones fade out over the life time.
	/// </summary>
	public void deactivate()
	{
		emitting = false;
	}

	public void clearMesh()
	{
		points.Clear();
		pointTimes.Clear();
	}

	/// <summary>
	/// Lays a point at the current position with the given time stamp and drops the points older
	/// than the life time.
	/// </summary>
	public void updateTrail(float now)
	{
		if (emitting)
		{
			points.Add(transform.position);
			pointTimes.Add(now);
		}
		float lifeTime = data != null ? data.lifeTime : 0f;
		while (pointTimes.Count > 0 && now - pointTimes[0] > lifeTime)
		{
			points.RemoveAt(0);
			pointTimes.RemoveAt(0);
		}
	}

	/// <summary>
	/// Ends the frame: a trail that lays no more points counts its time down by the frame time.
	/// </summary>
	public void updateLastFrame(float now, float frameTime)
	{
		updateTrail(now);
		if (!emitting)
		{
			time = Mathf.Max(0f, time - frameTime);
		}
	}
}
