// Stand-in for Unity's Resources: loads the data files under Resources/ (copied beside the program);
// art that isn't there loads as a blank placeholder where a GameObject, texture or sound is asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".xml", ".json", ".txt", ".bytes", ".csv" };

        /// <summary>The folder Resources.Load reads; by default Resources/ beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Missing art asked for untyped is the blank prefab asked for as a GameObject: one asset, one object.
            if (systemTypeInstance == typeof(Object) && FindFile(path) == null) systemTypeInstance = typeof(GameObject);
            string key = path + "|" + systemTypeInstance.Name;
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            var obj = LoadFile(path, systemTypeInstance);
            if (obj != null) s_Cache[key] = obj;
            return obj;
        }

        static Object LoadFile(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (file != null && TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()) && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            return Placeholder(name, type);
        }

        /// <summary>A blank asset of the type asked for: a prefab carrying the game's component named like the file, a texture, a sound, a settings asset.</summary>
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                PlayerLoop.CreatingAssets = true;
                try
                {
                    var go = new GameObject(name);
                    var component = PlayerLoop.FindType(name);
                    if (component != null) PlayerLoop.FillBlanks(go.AddComponent(component));
                    return go;
                }
                finally { PlayerLoop.CreatingAssets = false; }
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset) || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in s_Cache.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToList()) s_Cache.Remove(k);
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }
}
