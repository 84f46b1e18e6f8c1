using System;
using UnityEngine;

/// <summary>
/// One projectile a character can fire: its prefab and flight settings, and, filled in when it is
/// fired, where it flies from and to and what runs when it hits.
/// </summary>
[Serializable]
public class ProjectileData
{
	public string name;
	public GameObject prefab;
	public string socket;
	public float speed = 10f;
	public float heightOfTarget;
	public bool applyActionOnHit;
	public bool killAfterHit;

	[HideInInspector] public Vector3 startPoint;
	[HideInInspector] public Quaternion startRotation = Quaternion.identity;
	[HideInInspector] public Vector3 targetPoint;
	[HideInInspector] public Callback hitCallback;

	/// <summary>
	/// Shallow copy: the prefab and the callback are shared.
	/// </summary>
	public ProjectileData MakeCopy()
	{
		return (ProjectileData)MemberwiseClone();
	}
}
