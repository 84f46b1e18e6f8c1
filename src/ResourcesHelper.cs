/*
 * Loads game assets, preferring BundleManager's objects while playing and falling back to
 * Resources; in the editor outside play mode it uses Resources alone. Team prefab loaders rewrite
 * a path prefix into the team's folder and record the final path on the prefab's BaseUnit, and
 * JSON configs load into typed lists. Texture helpers set, download and unload UITexture images,
 * and LoadLevelAsync clears the bundle cache before moving to an empty scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public static class ResourcesHelper
{
    private static Dictionary<string, object> resourceCache = new Dictionary<string, object>();

    public static GameObject LoadPrefab(Team team, string path)
    {
        // Only a path starting with the prefix is rewritten, but Replace swaps every occurrence of
        // it. The team's folder name from the config goes between two fixed parts.
        if (path.StartsWith(E.lk(1168641596)))
            path = path.Replace(E.lk(1168641596), E.lk(1168641548) + TeamHelper.GetTeamFractionNameFromConfig(team) + E.lk(1168674634));
        return GetGameObject(path);
    }

    /// <summary>
    /// Same rewrite as the Team overload, keyed by team id.
    /// </summary>
    public static GameObject LoadPrefab(int teamId, string path)
    {
        if (path.StartsWith(E.lk(1168641596)))
            path = path.Replace(E.lk(1168641596), E.lk(1168641548) + TeamHelper.GetTeamFractionNameFromConfig(teamId) + E.lk(1168674634));
        return GetGameObject(path);
    }
    
    /// <summary>
    /// A missing prefab is logged and returned as null. A found prefab's BaseUnit, if it has one,
    /// is stamped with the path it was loaded from, on the loaded prefab itself.
    /// </summary>
    private static GameObject GetGameObject(string path)
    {
        GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            DebugUtils.LogError(E.lk(1168641563) + path + E.lk(1168641779));
        }
        else
        {
            BaseUnit prefabBase = prefab.GetComponent<BaseUnit>();
            if (prefabBase != null)
            {
                prefabBase.path = path;
            }
        }
        return prefab;

    }

    /// <summary>
    /// Loads like GetGameObject and returns a new instance, setting the path on the instance's
    /// BaseUnit as well.
    /// </summary>
    public static GameObject ReferencePrefab(string path)
    {
        GameObject prefab = GetGameObject(path);
        GameObject newObject = Object.Instantiate(prefab) as GameObject;
        BaseUnit prefabBase = newObject.GetComponent<BaseUnit>();
        if (prefabBase != null)
        {
            prefabBase.path = path;
        }
        return newObject;

    }

    /// <summary>
    /// Reads a TextAsset under a fixed folder prefix and turns its JSON array into a list of T. A
    /// missing or empty file logs an error and returns an empty list, and a file that yields no
    /// items also logs an error.
    /// </summary>
    public static List<T> LoadJsonToList<T>(string jsonPath) where T : JsonInterface, new()
    {
        TextAsset jsonText = Load(E.lk(1168641787) + jsonPath, typeof(TextAsset)) as TextAsset;
        List<T> returnList = new List<T>();
        if (jsonText != null && !string.IsNullOrEmpty(jsonText.text))
        {
            ArrayList items = MiniJsonExtensions.arrayListFromJson(jsonText.text);
            returnList = items.toList<T>();
            if (returnList.Count == 0)
            {
                DebugUtils.LogError(jsonPath + E.lk(1168641734));
            }
            else
            {
                DebugUtils.Log(jsonPath + E.lk(1168641753));
            }
        }
        else
        {
            DebugUtils.LogError(E.lk(1168641724));
        }
        return returnList;
    }

    /// <summary>
    /// Swaps a placeholder in the path for a mobile or a non-mobile variant, chosen by
    /// Platform.IsMobile, wherever the placeholder appears, then loads bundle-first while playing.
    /// The typed overload below makes no such swap, so paths holding the placeholder must come
    /// through this one.
    /// </summary>
    public static Object Load(string path)
    {
        path = path.Replace(E.lk(1168641690), Platform.IsMobile() ? E.lk(1168641905) : E.lk(1168641916));
        if (Application.isPlaying)
            return BundleManager.Instance.GetObject(path) ?? Resources.Load(path);
        else
            return Resources.Load(path);
    }

    /// <summary>
    /// Uses the path exactly as given: bundle-first with a Resources fallback while playing, and
    /// Resources only when not playing.
    /// </summary>
    public static Object Load(string path, System.Type type)
    {
        if (Application.isPlaying)
            return BundleManager.Instance.GetObject(path, type) ?? Resources.Load(path, type);
        else
            return Resources.Load(path, type);
    }

    /// <summary>
    /// Drops what the bundle cache holds, so configs read next come fresh from Resources.
    /// </summary>
    public static void Init()
    {
        BundleManager.Instance.Clear();
    }

    /// <summary>
    /// The deck prefab sits at the team's path in the teams config.
    /// </summary>
    public static GameObject TeamDeckPrefab(int teamId)
    {
        TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(teamId);
        return teamConfig == null ? null : LoadPrefab(teamId, teamConfig.path);
    }

    /// <summary>
    /// Switches off the loading popup shown while something was being fetched, when one is up.
    /// </summary>
    public static void SwitchLoadingPopup()
    {
        if (PopupStack.Instance != null && PopupStack.Instance.connectionPopup != null)
        {
            PopupStack.Instance.RemovePopup(PopupStack.Instance.connectionPopup);
            PopupStack.Instance.connectionPopup = null;
        }
    }

    /// <summary>
    /// The empty level loaded between two scenes: what the scene left behind held is gone before
    /// the next scene loads.
    /// </summary>
    public const string EMPTY_LEVEL = "Empty";

    /// <summary>
    /// The bundle cache is cleared before the empty scene starts loading; the operation is returned
    /// so the caller can wait on it.
    /// </summary>
    public static AsyncOperation LoadLevelAsync()
    {
        BundleManager.Instance.Clear();
        return Application.LoadLevelAsync(EMPTY_LEVEL);
    }

    public static void Unload(Object asset)
    {
        Resources.UnloadAsset(asset);
    }

    public static AsyncOperation UnloadUnusedAssets()
    {
        return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Goes through the untyped Load, so the platform placeholder is swapped. An asset that is not
    /// a Texture2D leaves mainTexture null, and a null widget is ignored.
    /// </summary>
    public static void UpdateTexture(this UITexture uiTexture, string textureResource)
    {
        if (uiTexture != null)
        {
            uiTexture.mainTexture = Load(textureResource) as Texture2D;
        }
    }
    /// <summary>
    /// Downloads the texture from the URL and sets it once it arrives; a failed download leaves
    /// the widget as it was.
    /// </summary>
    public static void SetServerTexture(UITexture uiTexture, string url)
    {
        if (uiTexture != null && !string.IsNullOrEmpty(url))
        {
            uiTexture.StartCoroutine(LoadServerTexture(uiTexture, url));
        }
    }

    /// <summary>
    /// Runs as the widget's own coroutine, so it ends with the widget; the widget is checked again
    /// after the download because it may be gone by then.
    /// </summary>
    private static IEnumerator LoadServerTexture(UITexture uiTexture, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (uiTexture != null && string.IsNullOrEmpty(www.error))
        {
            uiTexture.mainTexture = www.texture;
        }
    }

    /// <summary>
    /// Unloads the current texture and clears the reference; a widget with no texture is left
    /// alone.
    /// </summary>
    public static void TryUnloadTexture(this UITexture uiTexture)
    {
        if (uiTexture != null && uiTexture.mainTexture != null)
        {
            Unload(uiTexture.mainTexture);
            uiTexture.mainTexture = null;
        }
    }
}
