// Stand-in for the GameAnalytics Unity SDK (the GA_* classes GA.cs and its callers use): accepts the calls and sends nothing.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The SDK's settings asset; it keeps the values set on it.</summary>
public class GA_Settings : Object
{
    public int MinimumAPILevelSDCard;
    public int MinimumAPILevelInternal;
    public bool OverrideUnique32BitUserID;
    public bool LogInformation;
    public bool DebugMode;
    public string SecretKey;
    public string CustomUserID;

    public void SetKeys(string gameKey, string secretKey)
    {
        SecretKey = secretKey;
    }

    public void SetCustomUserID(string customID) { CustomUserID = customID; }

    /// <summary>Only one SDK build is present here, so there are no mismatched versions to report.</summary>
    public void FindMismatchedVersions(int minimumAPILevelSDCard, int minimumAPILevelInternal) { }

    /// <summary>There is no analytics server here: the loop ends at once and submits nothing.</summary>
    public IEnumerator SubmitLoop(bool loop) { yield break; }
}

/// <summary>The object that runs the SDK's coroutines.</summary>
public class GA_GameObjectManager : MonoBehaviour
{
    public void RunCoroutine(IEnumerator routine) { StartCoroutine(routine); }
}

public class GA_AdSupport : MonoBehaviour { }

public class GA_Error { }

public class GA_Design { }

public class GA_Business { }

public class GA_Debug { }

public class GA_Archive { }

public class GA_User { }

public class GA_GenericInfo
{
    /// <summary>No advertising service runs here, so there is no advertising ID.</summary>
    public string AdvertisingIdentifier { get { return string.Empty; } }
}

public class GA_Submit
{
    public enum CategoryType { GA_Event }

    public class Item
    {
        public CategoryType Type;
        public float AddTime;
    }
}

public static class GA_ServerFieldTypes
{
    public enum FieldType { EventID, Value }

    public static readonly Dictionary<FieldType, string> serverFieldIndexMap = new Dictionary<FieldType, string>
    {
        { FieldType.EventID, "event_id" },
        { FieldType.Value, "value" },
    };
}

public static class GA_Queue
{
    /// <summary>Accepts an event; nothing is kept or sent.</summary>
    public static void AddItem(Hashtable parameters, GA_Submit.CategoryType type, bool stack) { }
}
