/*
 * Weapon trail settings of a character, looked up by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrailsContainer : MonoBehaviour
{
	public List<WeaponTrailData> trails = new List<WeaponTrailData>();

	public WeaponTrailData GetByName(string name)
	{
		// First match or null; returns the shared entry itself, not a copy.
		return trails.Find(x => x.name == name);
	}
}
