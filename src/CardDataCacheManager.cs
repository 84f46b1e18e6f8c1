/*
 * A process-wide list of card definitions, loaded lazily. The first access to Instance creates the
 * manager and fills the list from the CardData resource. GetCardDataByUID scans it in order and
 * returns the first entry with a matching UID, or null, which Card.LoadCardData logs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDataCacheManager
{
    private static CardDataCacheManager _instance;

    private List<CardData>      _data = new List<CardData>();

    //////////////////////////////////////////////////////////////////////

    public static CardDataCacheManager Instance
    {
        get
        {
            Init();
            return _instance;
        }
    }

    public static void Init()
    {
        if (_instance == null)
        {
            _instance = new CardDataCacheManager();
            // Refresh runs only once here, when the instance is first created; later calls must be
            // made explicitly.
            _instance.Refresh();
        }
    }    

    public void Clear()
    {
        _data.Clear();
    }

    public void Refresh()    
    {
        _data.Clear();                
        ResourcesHelper.Init();
        _data = ResourcesHelper.LoadJsonToList<CardData>("CardData");                
    }

    public void Add(CardData data)
    {
        // Only positive UIDs are stored; zero or a negative UID is logged and dropped.
        if (data.UID > 0)
        {
            _data.Add(data);
        }
        else
        {
            DebugUtils.LogError("Invalid UID");
        }
    }
    
    public CardData GetCardDataByUID(int uid)
    {
        foreach(CardData data in _data)
        {
            if (data.UID == uid)
            {
                return data;
            }
        }
        
        return null;
    }

    public bool ContainsCardData(int uid)
    {
        return GetCardDataByUID(uid) != null;
    }
}
