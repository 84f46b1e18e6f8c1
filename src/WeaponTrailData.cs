using System;
using UnityEngine;

/// <summary>
/// Settings of one weapon trail: the prefab attached to a socket of the character, and how long
/// the trail's points stay after they are laid.
/// </summary>
[Serializable]
public class WeaponTrailData
{
	public string name;
	public GameObject trailPrefab;
	public string socket;
	public float lifeTime = 0.3f;
}
