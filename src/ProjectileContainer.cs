using System.Collections.Generic;
using UnityEngine;

public class ProjectileContainer : MonoBehaviour
{
	public List<ProjectileData> projectiles = new List<ProjectileData>();

	/// <summary>
	/// A copy of the first entry with this name, so what a shot fills in stays off the shared entry;
	/// null when there is none.
	/// </summary>
	public ProjectileData GetByName(string name)
	{
		ProjectileData data = projectiles.Find(x => x.name == name);
		return data != null ? data.MakeCopy() : null;
	}
}
