using System;
using System.Collections.Generic;
using UnityEngine;

public class AtlasKeeper : MonoBehaviour
{
	private static AtlasKeeper instance;
	public List<UIAtlas> atlases = new List<UIAtlas>();

	public static AtlasKeeper Instance
	{
		get
		{
			if (instance == null)
			{
				// Created from the prefab on first access. GetAtlas returns null when no name
				// matches exactly.
				GameObject obj = (GameObject) Instantiate((ResourcesHelper.Load("Prefabs/AtlasKeeper", typeof(GameObject)) as GameObject));
				instance = obj.GetComponent<AtlasKeeper>();
			}

			return AtlasKeeper.instance;
		}
	}

	public UIAtlas GetAtlas(string name)
	{
		return atlases.Find(it =>
			{
				return it.name.Equals(name);
			}
		);
	}
}
