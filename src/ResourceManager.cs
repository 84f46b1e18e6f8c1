/*
 * Shared instance that loads an AudioClip through ResourcesHelper and wraps it in an Audio.Sound;
 * a missing clip is passed on as null.
 */
using UnityEngine;

public class ResourceManager
{
    public static readonly ResourceManager Get = new ResourceManager();

    public Audio.Sound GetSound(string resourcePath)
    {
        return new Audio.Sound(ResourcesHelper.Load(resourcePath, typeof(AudioClip)) as AudioClip);
    }
}
