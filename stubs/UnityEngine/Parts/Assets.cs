// Stand-in for Unity's asset types: plain objects that keep what is set on them (nothing is drawn or played).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>No bundles ship with this build.</summary>
    public class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    public static class Caching
    {
        public static bool IsVersionCached(string url, int version) { return false; }
    }
}
