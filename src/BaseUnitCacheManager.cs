/*
 * Keeps one lazily created list of preset unit entries and answers lookups by UID. Every access
 * through Instance first calls Init, which creates the singleton and fills its list from the JSON
 * file once; later calls reuse it. Lookups scan the list and return the first entry whose UID
 * matches, so isContainsUnit and getUnit both rest on parserUnitCache.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the preset units loaded from Config.BASE_UNIT_CACHE_PATH. Instance loads them on its first
/// use.
/// </summary>
public class BaseUnitCacheManager
{
    private static BaseUnitCacheManager _Instance;
    private List<BaseUnitCache> m_listBaseUnitCache = new List<BaseUnitCache>();

    public static BaseUnitCacheManager Instance
    {
        get
        {
            Init();
            return _Instance;
        }
    }

    public static void Init()
    {
        if (_Instance == null)
        {
            _Instance = new BaseUnitCacheManager();
            _Instance.parserBaseUnitCache();
        }
    }

    /// <summary>
    /// Empties the list but keeps the instance, so Instance will not reload it; call
    /// parserBaseUnitCache to refill it.
    /// </summary>
    public void Clear()
    {
        m_listBaseUnitCache.Clear();
    }

    public void parserBaseUnitCache()
    {
        m_listBaseUnitCache.Clear();
        ResourcesHelper.Init();
        m_listBaseUnitCache = ResourcesHelper.LoadJsonToList<BaseUnitCache>(Config.BASE_UNIT_CACHE_PATH);
    }


    public void AddBaseUnitCache(BaseUnitCache baseUnitCache)
    {
        // Entries with a UID of zero or less are logged and dropped. Duplicates are not checked,
        // and a later duplicate is never returned because lookups stop at the first match.
        if (baseUnitCache.UID> 0)
        {
            m_listBaseUnitCache.Add(baseUnitCache);
        }
        else
        {
            DebugUtils.LogError("Don't BaseUnitCache:" + baseUnitCache.path);
        }    
    }

    public BaseUnitCache parserUnitCache(int UID)
    {
        foreach (BaseUnitCache baseUnitCache in m_listBaseUnitCache)
        {
            if (baseUnitCache.UID == UID)
            {
                return baseUnitCache;
            }
        }
       return null;
    }

    public bool isContainsUnit(int UID)
    {
        BaseUnitCache baseUnitCache = parserUnitCache(UID);
		return (baseUnitCache == null)?false:true;
    }

    public UnitInfo getUnit(int UID)
    {
        BaseUnitCache baseUnitCache = parserUnitCache(UID);
		return (baseUnitCache == null)?null:baseUnitCache.unit;
    }
}
