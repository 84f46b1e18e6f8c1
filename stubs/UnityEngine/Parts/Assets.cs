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

        /// <summary>Takes a PNG or JPEG's size (its pixels are not kept: nothing is drawn); false for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            // PNG: signature, then the IHDR chunk holding width and height as big-endian ints.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            // JPEG: walk the segments to a start-of-frame marker, which holds height then width.
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BigEndian(data, i + 5, 2);
                        width = BigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        static int BigEndian(byte[] data, int offset, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | data[offset + i];
            return v;
        }
    }

    /// <summary>A dynamic font asset; no glyphs are rasterised.</summary>
    public class Font : Object { }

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
