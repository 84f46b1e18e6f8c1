using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Абстрактное окружение (типа лес, тундра, песок, пещеры и т.п.).
/// В таком окружении генерируется игровая карта.
/// 
/// Атрибуты и используемые ресурсы (iso-объекты, биомы, картинки и т.п.)
/// из этого окружения определяются здесь.
/// 
/// Одно окружение может иметь несколько детализаций (<see cref="MapConfig"/>).
/// </summary>
public class MapEnvironment : JsonInterface
{
	#region public properties
	public static int DEFAULT_ENVIRONMENT_UID = 1;

	/// <summary>
	/// The Resources list GameMapCacheManager loads the environments from.
	/// </summary>
	public const string PATH_CONFIGS = "Configs/MAP_ENVIRONMENTS";

	public int UID;
	public string shaderName;

	/// <summary>
	/// The scene a game in this environment is played in.
	/// </summary>
	public string prefabName;

	#endregion

	#region private variables

	private List<MapConfig> hintMapInfoList = new List<MapConfig>();

	#endregion

	#region public methods

	public MapConfig GetRandomHintMap()
	{
		// Only active configs are candidates. If none are active, the list is empty and no config
		// is returned.
		List<MapConfig> list = hintMapInfoList.FindAll(x => x.isActive);
		if (list.Count == 0)
		{
			return default(MapConfig);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public void AddMapInfo(MapConfig mapInfo)
	{
		// Duplicates are skipped, so calling OnDownLoad again does not make a config more likely
		// to be picked.
		if (!hintMapInfoList.Contains(mapInfo))
		{
			hintMapInfoList.Add(mapInfo);
		}
	}

	#endregion

	#region serialization

	/// <summary>
	/// Serialize from Hashtable
	/// </summary>
	public override void FromJson(Hashtable jsonObject)
	{
		if (jsonObject.Contains("idMapEnvironment"))
		{
			UID = (int)jsonObject["idMapEnvironment"];
		}

		if (jsonObject.Contains("prefabName"))
		{
			prefabName = (string)jsonObject["prefabName"];
		}

		if (jsonObject.Contains("shaderName"))
		{
			shaderName = (string)jsonObject["shaderName"];
		}
	}

	/// <summary>
	/// Serialize data in a hashtable as a member jsonObject.
	/// </summary>
	public override void ToJsonObject(Hashtable jsonObject)
	{
		jsonObject["idMapEnvironment"] = UID;
		jsonObject["shaderName"] = shaderName;
		jsonObject["prefabName"] = prefabName;
	}

	#endregion
}
