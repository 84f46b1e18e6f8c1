// Stand-in for Unity's rendering types: materials, shaders, meshes and their renderers keep what is set on them; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>A shader asset. There is no graphics device, so no shader is supported.</summary>
    public class Shader : Object
    {
        internal Shader() { }
        public bool isSupported { get { return false; } }
    }

    /// <summary>A shader and the named properties set on it.</summary>
    public class Material : Object
    {
        Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        public Shader shader { get; set; }
        /// <summary>Geometry (2000) until set.</summary>
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string name) { return m_Properties.TryGetValue(name, out var v) && v is T t ? t : default(T); }

        /// <summary>No shader declares properties here, so a material has those that were set on it.</summary>
        public bool HasProperty(string propertyName) { return m_Properties.ContainsKey(propertyName); }

        public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 vector) { m_Properties[propertyName] = vector; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Properties[propertyName] = matrix; }
        public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Properties[propertyName + "_ST.scale"] = scale; }
    }

    /// <summary>Mesh data as arrays; each setter replaces an array, so copies made by Instantiate never share a change.</summary>
    public class Mesh : Object
    {
        Vector2[] m_Uv = new Vector2[0];
        int[][] m_Triangles = new int[0][];

        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public int subMeshCount
        {
            get { return m_Triangles.Length; }
            set
            {
                var t = new int[value][];
                for (int i = 0; i < value; i++) t[i] = i < m_Triangles.Length ? m_Triangles[i] : new int[0];
                m_Triangles = t;
            }
        }
        public int[] GetTriangles(int submesh) { return (int[])m_Triangles[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh >= m_Triangles.Length) subMeshCount = submesh + 1;
            var t = (int[][])m_Triangles.Clone();
            t[submesh] = (int[])triangles.Clone();
            m_Triangles = t;
        }
        /// <summary>Would reorder the data for the GPU: there is none.</summary>
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public enum RenderTextureFormat { Depth = 1 }

    /// <summary>Editor drawing aids: the player draws none; the settings are kept.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>The machine the player runs on: the real operating system, and no graphics device.</summary>
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return false; }
    }
}
