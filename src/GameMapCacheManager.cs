using System.Collections.Generic;
using U = UnityEngine;

/// <summary>
/// Holds map and environment configs loaded from resources, looked up by UID with a linear scan.
/// Instance loads the configs on its first use.
/// </summary>
public class GameMapCacheManager
{
    #region private fields
    private static GameMapCacheManager cache;
    private List<MapConfig> maps = new List<MapConfig>();
    private List<MapEnvironment> environments = new List<MapEnvironment>();
    #endregion

    #region public properties
    public static GameMapCacheManager Instance
    {
        get
        {
            Init();
            return cache;
        }
    }
    #endregion

    #region public methods
    public static void Init()
    {
        // Init only builds and loads once; later calls do nothing, so LoadConfig has to be called
        // directly to reload.
        if (cache == null)
        {
            cache = new GameMapCacheManager();
            cache.LoadConfig();
        }
    }

    public void Clear()
    {
        maps.Clear();
        environments.Clear();
    }

    public void LoadConfig()
    {
        Clear();
        ResourcesHelper.Init();
        // Both lists are replaced by what the loader returns, so anything added with Add before
        // this call is dropped.
        environments = ResourcesHelper.LoadJsonToList<MapEnvironment>(MapEnvironment.PATH_CONFIGS);
        maps = ResourcesHelper.LoadJsonToList<MapConfig>(MapConfig.PATH_CONFIGS);
        // Each map registers with the environments it lists, once, at load time, so lookups can
        // return configs that are ready to use.
        foreach (MapConfig map in maps)
        {
            map.OnDownLoad();
        }
    }

    public void Add(MapConfig _map)
    {
        // Entries with a negative UID are logged and left out. Duplicate UIDs are still added, and
        // lookups return the first one found.
        if (_map.UID >= 0)
        {
            maps.Add(_map);
        }
        else
        {
            DebugUtils.Log("map config with UID < 0 will be not in cache");
        }
    }

    public void Add(MapEnvironment _map)
    {
        if (_map.UID >= 0)
        {
            environments.Add(_map);
        }
        else
        {
            DebugUtils.Log("map environment config with UID < 0 will be not in cache");
        }
    }

    public MapConfig GetMapConfigByUID(int _uid)
    {
        foreach (MapConfig map in maps)
        {
            if (map.UID == _uid)
            {
                return map;
            }
        }
        // Returns null when no config has the UID, so callers must check the result.
        return null;
    }

    public MapEnvironment GetMapEnvironmentByUID(int _uid)
    {
        foreach (MapEnvironment map in environments)
        {
            if (map.UID == _uid)
            {
                return map;
            }
        }
        return null;
    }

    public bool IsMapConfigByUID(int _uid)
    {
        return GetMapConfigByUID(_uid) != null;
    }
    #endregion
}
