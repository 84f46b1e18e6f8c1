/*
 * Describes one map config read from JSON: its name, UID (read from key idMapInfo), grid config,
 * client environment id, hints and active flag. OnDownLoad registers the config with each
 * environment whose UID appears in hints, and logs an error for ids the cache can't find.
 * GetMapEnvironment looks up an environment and treats id 0 as idClientMapEnvironment.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapConfig : JsonInterface
{
	/// <summary>
	/// The Resources list GameMapCacheManager loads the maps from.
	/// </summary>
	public const string PATH_CONFIGS = "Configs/MAPS";

	public string name;
	public int UID;
	public GridConfig gridConfig;
	/// <summary>
	/// Stays 1 when the JSON has no idClientMapEnvironment key.
	/// </summary>
	public int idClientMapEnvironment = 1;
	public int[] hints;
	
	public bool isActive;

	public MapConfig()
	{
	}
	
	public MapConfig(Hashtable source) : base(source)
	{
	}

	public void OnDownLoad()
	{
		// With null or empty hints the config is registered nowhere. AddMapInfo skips a config it
		// already lists, so repeated calls add no duplicates.
		if (hints != null && hints.Length > 0)
        {
            for (int i = 0; i < hints.Length; i++)
            {
                MapEnvironment mapEnv = GameMapCacheManager.Instance.GetMapEnvironmentByUID(hints[i]);
                if (mapEnv != null)
                {
                    mapEnv.AddMapInfo(this);
                }
                else
                {
                    Debug.LogError("MapConfig[" + UID + "]: wrong id of map environment - " + hints[i]);
                }
            }
        }
	}

	public MapEnvironment GetMapEnvironment(int idClientEnvType) 
	{
		if (idClientEnvType == 0)
		{
			idClientEnvType = idClientMapEnvironment;
		}

		return GameMapCacheManager.Instance.GetMapEnvironmentByUID(idClientEnvType);
	}

	public override void FromJson(Hashtable jsonObject)
	{
		if (jsonObject.Contains("name"))
		{
			name = (string)jsonObject["name"];
		}

		if (jsonObject.Contains("idMapInfo"))
		{
			UID = (int)jsonObject["idMapInfo"];
		}

		if (jsonObject.Contains("gridConfig"))
		{
			gridConfig = ((Hashtable)jsonObject["gridConfig"]).toObject<GridConfig>();
		}

		if (jsonObject.Contains("idClientMapEnvironment"))
		{
			idClientMapEnvironment = (int)jsonObject["idClientMapEnvironment"];
		}

		if (jsonObject.Contains("hints"))
		{
			hints = ((ArrayList)jsonObject["hints"]).asArray<int>();
		}

		if (jsonObject.Contains("isActive"))
		{
			// Only the int 1 means true; any other value means false. ToJsonObject writes the flag
			// back as 1 or 0.
			isActive = (int)jsonObject["isActive"] == 1;
		}
	}

	public override void ToJsonObject(Hashtable jsonObject)
	{
		jsonObject["name"] = name;
		jsonObject["idMapInfo"] = UID;
		jsonObject["gridConfig"] = gridConfig;
		jsonObject["idClientMapEnvironment"] = idClientMapEnvironment;
		jsonObject["hints"] = hints;
		jsonObject["isActive"] = isActive ? 1 : 0;
	}
}
