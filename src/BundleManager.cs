using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The game's asset-bundle cache. No bundle is downloaded here: an asset asked of a bundle is
/// served from Resources under the asset's name, and kept, so later loads of that name reuse it.
/// </summary>
public class BundleManager
{
    public static readonly BundleManager Instance = new BundleManager();

    private Dictionary<string, Object> assets = new Dictionary<string, Object>();

    /// <summary>
    /// Only assets already taken from a bundle are found; anything else gives null.
    /// </summary>
    public Object GetObject(string path)
    {
        return GetObject(path, typeof(Object));
    }

    public Object GetObject(string path, Type type)
    {
        Object asset;
        if (assets.TryGetValue(path, out asset) && asset != null && type.IsInstanceOfType(asset))
            return asset;
        return null;
    }

    /// <summary>
    /// The asset is named by the last part of the bundle's URL, without its extension.
    /// </summary>
    public void LoadAssetFromBundle(int bundleUID, string bundleURL, Type type, Callback<Object, bool> onLoaded)
    {
        LoadAsset(bundleUID, System.IO.Path.GetFileNameWithoutExtension(bundleURL ?? string.Empty), type, onLoaded);
    }

    /// <summary>
    /// The callback gets the asset (null when Resources lacks it) and true when it was already
    /// cached, so the caller can show it at once.
    /// </summary>
    public void LoadAsset(int bundleUID, string assetName, Type type, Callback<Object, bool> onLoaded)
    {
        Object asset = GetObject(assetName, type);
        bool cached = asset != null;
        if (!cached)
        {
            asset = Resources.Load(assetName, type);
            if (asset != null)
                assets[assetName] = asset;
        }
        if (onLoaded != null)
            onLoaded(asset, cached);
    }

    public void Clear()
    {
        assets.Clear();
    }
}
